/*
 * Shows the account's accessories as a picker for the enhancement screen, working in one of two
 * modes: choosing the base accessory, or choosing up to five material accessories. TurnOnInventory
 * sets the mode, drops elements whose accessory has left the account, and rebuilds labels and
 * click handlers. Sorting and counting follow. A base choice is written to
 * accessoryEnhancement.baseInventoryItem and passed to the selection-end delegate, and then the
 * panel closes itself. Material choices go through itemSelector. OnEnable and OnDisable claim and
 * release the back button and the other tabs, and OnDisable clears the material selection.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLinq;
using Shield.Accessory;

namespace Shield.Inventory
{
	public class AccessoryEnhancementInventory : BaseInventory
	{
		public AccessoryScene uiRoot;
		public AccessoryEnhancement accessoryEnhancement;
		/// <summary>
		/// Read by every refresh and click handler, so it must be set before RefreshInventory runs.
		/// TurnOnInventory does this.
		/// </summary>
		public AccessoryEnhancement.SelectionMode mode;
		
		public GameObject menuName;
		public GameObject subMenuName;
		public GameObject selectButton;
		
		public delegate void SelectionEndDelegate(GameObject selectedObject);
		/// <summary>
		/// Called with the chosen element once a base accessory is picked, just before the panel
		/// closes.
		/// </summary>
		private SelectionEndDelegate selectionEndDelegate;
		
		/// <summary>
		/// The element last picked as base. Each refresh restyles it as "Selecting", and in
		/// material mode it cannot be clicked.
		/// </summary>
		public GameObject currentBaseItem;
		
		public void SetSelectionEndDelegate(SelectionEndDelegate method)
		{
			selectionEndDelegate = method;
		}
		
		private void Awake()
		{
			// Caps material selection at 5, and the selector is built with that same cap.
			maxSelectCount = 5;
			itemSelector = new ItemSelector(maxSelectCount);
			maxItemCount = AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount;
		}
		
		private void OnEnable()
		{
			// Pairs with PopPopup in OnDisable, so the back button closes this panel through Back.
			BackButtonManager.Instance.PushPopup(gameObject, Back);

			uiRoot.DisableOtherTabs();

			// Restores the labels of the element whose detail popup was open, then clears the
			// reference.
			if (itemDetailObject != null)
			{
				if (itemDetailObject.GetComponent<AccessoryElement>().accessory.isProtect == true)
				{
					itemDetailObject.GetComponent<AccessoryElement>().ShowProtectImage();

					// In material mode a protected accessory is also labelled unselectable.
					if (mode == AccessoryEnhancement.SelectionMode.SelectMaterialAccessories)
					{
						itemDetailObject.GetComponent<AccessoryElement>().ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
					}
				}
				else
				{
					itemDetailObject.GetComponent<AccessoryElement>().HideProtectImage();

					if (AccountManager.Instance.Account.AccessoryInventory[itemDetailObject.GetComponent<AccessoryElement>().accessory.accessoryId].equipped == true)
					{
						itemDetailObject.GetComponent<AccessoryElement>().ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
					}
					else
					{
						itemDetailObject.GetComponent<AccessoryElement>().HideStateLabel(true);
					}
				}
				
				// Cleared so a later enable does not restyle the same element again.
				itemDetailObject = null;
			}

			grid.Reposition();
		}
		
		private void OnDisable()
		{
			uiRoot.EnableOtherTabs();
			// Any material selection is dropped when the panel closes.
			itemSelector.AllClear();
			BackButtonManager.Instance.PopPopup();
		}
		
		private void Start()
		{
			sort = Sort.ObtainTime;
			StartCoroutine(InitializeBase());
		}
		
		public void TurnOnInventory(AccessoryEnhancement.SelectionMode mode)
		{
			// Activated first, so OnEnable runs before the mode changes.
			gameObject.SetActive(true);
			this.mode = mode;
			
			switch ( mode )
			{
			case AccessoryEnhancement.SelectionMode.SelectBaseAccessory:
				ChangeHeaderDescription("SelectBaseAccessoryToEnhance");
				selectButton.SetActive(false);
				break;
				
			case AccessoryEnhancement.SelectionMode.SelectMaterialAccessories:
				ChangeHeaderDescription("SelectMaterialAccessoryToEnhance");
				selectButton.SetActive(true);
				break;
			}
			
			// Stale elements are removed first so the refresh, sort and count that follow work
			// only on accessories the account still owns.
			DeleteNotExistItem();
			RefreshInventory();
			SortInventory();
			CountItems();
		}

		public void DeleteNotExistItem()
		{
			// Elements are matched to account items by accessoryId. An empty grid returns early.
			List<AccessoryInventoryItem> list = AccountManager.Instance.Account.AccessoryInventory.Values.ToList();
			if (list == null || itemList == null || itemList.Count == 0)
				return;

			List<GameObject> deleteList = new List<GameObject>();
			foreach (GameObject item in itemList)
			{
				if (list.Find(data => { return data.accessoryId == item.GetComponent<AccessoryElement>().accessory.accessoryId; }) == null)
				{
					deleteList.Add(item);
				}
			}

			if (deleteList.Count > 0)
			{
				// Passes a list of elements, not account items, so the overload below that takes
				// accessory items is not the one called.
				DeleteItemInInventory(deleteList.ToList());
			}
		}

		public void RefreshInventory()
		{
			// Each pass resets every element's label and handlers and then rebuilds them for the
			// current mode, so switching modes leaves no stale state.
			List<AccessoryInventoryItem> list = AccountManager.Instance.Account.AccessoryInventory.Values.ToList();
			if (list == null || list.Count == 0)
				return;

			foreach (AccessoryInventoryItem accessory in list)
			{
				// Account entries with an empty id get no element.
				if (string.IsNullOrEmpty(accessory.accessoryId))
				{
					continue;
				}

				AccessoryData accessoryData = TableManager.Instance.GetDataByKey<AccessoryData>(accessory.templateId);
				GameObject obj = itemList.Find(data => { return data.GetComponent<AccessoryElement>().accessory.accessoryId == accessory.accessoryId; });
				AccessoryElement element = null;

				if (obj == null)
				{
					obj = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
					element = obj.AddComponent<AccessoryElement>();
					element.Factory(obj.GetComponent<BaseElement>());
					DestroyImmediate(obj.GetComponent<BaseElement>());
					element.SetData(accessory);
					itemList.Add(obj);
					// Count is read after the Add, so only the first 41 elements created start
					// active.
					obj.SetActive(itemList.Count < 42);

					if (isShowEmptyList && emptyList.Count > 0)
					{
						DeleteEmptyItem();
					}
				}
				else
				{
					element = obj.GetComponent<AccessoryElement>();
					element.SetData(accessory);
				}
				
				element.HideStateLabel(true);
				// Both handlers are cleared first. They are attached again only if no label below
				// marks the element disabled.
				element.RegisterOnClickDelegate(null);
				element.RegisterLongTimePressDelegate(null);
	
				if (mode == AccessoryEnhancement.SelectionMode.SelectBaseAccessory)
				{
					// An equipped accessory is labelled but may still be picked as base. A later
					// LVMAX or CannotSelect call overrides this label because it runs afterwards.
					if (accessory.equipped == true)
					{
						element.ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
					}

					if (accessory.level >= accessoryData.maxLevel)
					{
						element.ShowStateLabel(Localization.Get("LVMAX"), BaseElement.red, true);
					}
					
					if (accessoryData.canEnhance == false)
					{
						element.ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
					}
				}
				else // Material Selection
				{
					if (accessory.equipped == true)
					{
						element.ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, true);
					}

					if (accessory.isProtect == true)
					{
						element.ShowProtectImage();
						element.ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
					}
				}

				// disabled 아이템은 부가정보, 선택 등의 이벤트가 발생하지 않게 처리
				if (element.isDisabled == false)
				{
					element.RegisterOnClickDelegate(SelectItem);
					element.RegisterLongTimePressDelegate(OpenDetailPopup);
				}
			}

			if (mode == AccessoryEnhancement.SelectionMode.SelectMaterialAccessories)
			{
				// Reselects elements whose object name equals the id of an already chosen
				// material, so the earlier selection comes back. Equipped materials are skipped.
				foreach (var materialData in accessoryEnhancement.materialInventoryItems)
				{
					foreach (var item in itemList)
					{
						if (string.Compare(item.name, materialData.accessoryId) != 0)
						{
							continue;
						}
						if (materialData.equipped == true)
						{
							continue;
						}

						SelectItem(item);
					}
				}
			}
			
			if (currentBaseItem != null)
			{
				// In base mode the current base stays clickable so it can be picked again. In
				// material mode its handlers are removed so it cannot become its own material.
				if (mode == AccessoryEnhancement.SelectionMode.SelectBaseAccessory)
				{
					currentBaseItem.GetComponent<AccessoryElement>().RegisterOnClickDelegate(SelectItem);
					currentBaseItem.GetComponent<AccessoryElement>().RegisterLongTimePressDelegate(OpenDetailPopup);
					currentBaseItem.GetComponent<AccessoryElement>().ShowStateLabel(Localization.Get("Selecting"), BaseElement.dodgerBlue, false);
				}
				else
				{
					currentBaseItem.GetComponent<AccessoryElement>().RegisterOnClickDelegate(null);
					currentBaseItem.GetComponent<AccessoryElement>().RegisterLongTimePressDelegate(null);
					currentBaseItem.GetComponent<AccessoryElement>().ShowStateLabel(Localization.Get("Selecting"), BaseElement.dodgerBlue, true);
				}
			}

			ResetGridPosition();
		}
		
		public void SortInventory()
		{
			SortItemList(sort, SortType.None);
		}
		
		public void SelectItem(GameObject item)
		{
			if (item == null)
			{
				Debug.Log("SelectItem() : item is null.");
			}
			
			switch ( mode )
			{
			case AccessoryEnhancement.SelectionMode.SelectBaseAccessory:
				// An accessory at or above its table maxLevel cannot be the base, so the click is
				// ignored.
				if (item.GetComponent<AccessoryElement>().accessory.level >= item.GetComponent<AccessoryElement>().accessoryData.maxLevel)
				{
					return;
				}
				
				// base
				currentBaseItem = item;
				
				// check
				EnableItem(item);

				accessoryEnhancement.baseInventoryItem = item.GetComponent<AccessoryElement>().accessory;

				// A new base drops all chosen materials, and the item is taken out of the selector
				// in case it was picked as a material.
				accessoryEnhancement.materialInventoryItems.Clear();
				itemSelector.RemoveItem(item);

				if (selectionEndDelegate != null)
				{
					selectionEndDelegate(item);
				}

				// Closing the panel runs OnDisable, which clears the selector.
				Back();
				break;
				
			case AccessoryEnhancement.SelectionMode.SelectMaterialAccessories:

// 이미 보호장구로 되어있는 장비는 선택할 수 없음
				if (item.GetComponent<AccessoryElement>().accessory.isProtect == false && string.Compare(item.GetComponent<AccessoryElement>().accessory.accessoryId, accessoryEnhancement.baseInventoryItem.accessoryId, true) != 0)
				{
					itemSelector.Select(item);
				}
				
				break;
			}
		}
		
		public void DeleteItemInInventory(List<AccessoryInventoryItem> materialList)
		{
			foreach (AccessoryInventoryItem accessory in materialList)
			{
				// For each accessory, finds its element by case-insensitive id match and removes
				// it through the single-element overload.
				GameObject item = itemList.Find(data => { return string.Compare(data.GetComponent<AccessoryElement>().accessory.accessoryId, accessory.accessoryId, true) == 0; });
				
				DeleteItemInInventory(item);
			}
		}
		
		public override void Back()
		{
			// The title is restored before the panel is deactivated.
			accessoryEnhancement.SetTitleDescription();
			gameObject.SetActive(false);
		}
		
		public void RefreshElement(AccessoryInventoryItem newItem)
		{
			// Does nothing if no element exists for that id.
			GameObject item = FindElementObjectByObjectId(newItem.accessoryId);
			
			if (item != null)
			{
				item.GetComponent<AccessoryElement>().SetData(newItem);
			}
		}
		
		/// <summary>
		/// Re-derives one element's handlers and labels after its protection flag changed in the
		/// detail popup.
		/// </summary>
		protected override void RefreshAccessoryProtectInfo()
		{
			Debug.Log("RefreshAccessoryProtectInfo()");

			if (itemDetailObject == null)
			{
				return;
			}

			AccessoryElement accessoryElement = itemDetailObject.GetComponent<AccessoryElement>();
			AccessoryData accessoryData = TableManager.Instance.GetDataByKey<AccessoryData>(accessoryElement.accessory.templateId);

			if (accessoryElement.accessory.isProtect == true)
			{
				accessoryElement.ShowProtectImage();

				if (mode == AccessoryEnhancement.SelectionMode.SelectMaterialAccessories)
				{
					// A protected accessory in material mode opens details on click instead of
					// being selected.
					accessoryElement.RegisterOnClickDelegate(OpenDetailPopup);
					accessoryElement.ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
				}
				else // selectBaseAccessory
				{
					// A protected accessory is still allowed as base unless it is at max level.
					if (accessoryElement.accessory.level >= accessoryData.maxLevel)
					{
						accessoryElement.RegisterOnClickDelegate(null);
					}
					else
					{
						accessoryElement.RegisterOnClickDelegate(SelectItem);
					}
				}
			}
			else
			{
				// Selection is enabled first, and the equipped and max-level checks below can then
				// take it away.
				accessoryElement.RegisterOnClickDelegate(SelectItem);
				accessoryElement.HideProtectImage();

				if (AccountManager.Instance.Account.AccessoryInventory[accessoryElement.accessory.accessoryId].equipped == true)
				{
					if (mode == AccessoryEnhancement.SelectionMode.SelectMaterialAccessories)
					{
						accessoryElement.RegisterOnClickDelegate(null);
					}

					accessoryElement.ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, true);
				}
				else if (mode == AccessoryEnhancement.SelectionMode.SelectBaseAccessory && accessoryElement.accessory.level >= accessoryData.maxLevel)
				{
					accessoryElement.RegisterOnClickDelegate(null);
					accessoryElement.ShowStateLabel(Localization.Get("LVMAX"), BaseElement.red, true);
				}
				else
				{
					accessoryElement.HideStateLabel(true);
				}

				// Runs after the other labels so the current base always ends up showing
				// "Selecting".
				if (accessoryEnhancement.baseInventoryItem != null
					&& accessoryEnhancement.baseInventoryItem.accessoryId == accessoryElement.accessory.accessoryId)
				{
					accessoryElement.ShowStateLabel(Localization.Get("Selecting"), BaseElement.dodgerBlue, false);
				}
			}
		}
	}
}
