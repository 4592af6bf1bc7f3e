/*
 * Lists the account's accessories in one grid with three modes. In equip mode a click picks the
 * accessory for accessoryDetail. In extract mode a click opens a detail popup, then an extract
 * popup, and the element is deleted once extraction is confirmed. In the default mode a click
 * either selects the element for multi-select or opens its details. SetElement is the one place
 * that turns an accessory's equipped, protected and table flags into labels and click handlers,
 * and both the refresh and the protection update use it. Outside scenes whose name contains
 * "Accessory", the panel claims the back button while it is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using UniLinq;
using Shield.Accessory;
using Shield.CharacterDetail;

namespace Shield.Inventory
{
	public class AccessoryInventory : BaseInventory
	{
		public bool isEquipMode = false;
		public bool isExtractMode = false;
		/// <summary>
		/// Needed in equip mode, where clicks are routed to its SelectChangedAccessory.
		/// </summary>
		public AccessoryDetail accessoryDetail = null;

		/// <summary>
		/// Set when an element is clicked in extract mode, and read later by OnExtractButton and
		/// AfterExtract. The extract chain depends on this click coming first.
		/// </summary>
		private GameObject selectedAccessory = null;
		/// <summary>
		/// The last element passed to SelectItem. UnblockProtectedAccessoey gives it back its click
		/// handler.
		/// </summary>
		private GameObject selectedAccessoryObject = null;
		/// <summary>
		/// Iterated by BlockProtectedAccessory and UnblockProtectedAccessoey.
		/// </summary>
		private List<GameObject> protectedCharacterList = new List<GameObject>();

		private void OnEnable()
		{
			if (SceneManager.Instance.CurrentSceneName.Contains("Accessory") == false)
			{
				BackButtonManager.Instance.PushPopup(gameObject, Back);
			}

			// The select limit is applied again on every enable, so a maxSelectCount changed while
			// the panel was hidden takes effect.
			itemSelector.SetMaxSelectCount(maxSelectCount);
		}

		private void OnDisable()
		{
			if (SceneManager.Instance.CurrentSceneName.Contains("Accessory") == false)
			{
				BackButtonManager.Instance.PopPopup();
			}
		}

		private void Start()
		{
			// Read before the base initialisation is started.
			maxItemCount = AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount;
			StartCoroutine(InitializeBase());
		}

		public override void Initialize()
		{
			sort = Sort.ObtainTime;
			RefreshInventory();
		}

		/// <summary>
		/// Reuses the element whose accessoryId matches, or creates one. Either way SetData and
		/// SetElement run, so repeated calls bring every element up to date.
		/// </summary>
		public void RefreshInventory()
		{
			List<AccessoryInventoryItem> list = AccountManager.Instance.Account.AccessoryInventory.Values.ToList();
			if (list == null || list.Count == 0)
				return;

			foreach (AccessoryInventoryItem accessory in list)
			{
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
					// Only the first 41 elements created start active.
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

				SetElement(element);
			}

			ResetGridPosition();
		}

		public void DeleteNotExistItem()
		{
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
				DeleteItemInInventory(deleteList.ToList());
			}
		}
		
		public void SortInventory()
		{
			SortItemList(sort, SortType.None);
		}
		
		private void SetElement(AccessoryElement accessoryElement)
		{
			// Labels and both handlers are cleared first so a re-run never keeps handlers from an
			// earlier state.
			accessoryElement.HideStateLabel(true);
			accessoryElement.RegisterOnClickDelegate(null);
			accessoryElement.RegisterLongTimePressDelegate(null);

			// Equip mode checks in order: equipped, then not equippable in the table. Protected
			// accessories can still be chosen and only get the protect image.
			if (isEquipMode == true)
			{
				if (accessoryElement.accessory.equipped == true)
				{
					accessoryElement.ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, true);
				}
				else if (TableManager.Instance.GetDataByKey<AccessoryData>(accessoryElement.accessory.templateId).canEquip == false)
				{
					accessoryElement.ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
				}
// 보호장구도 선택해서 장착시킬 수 있다
				else
				{
					if (accessoryElement.accessory.isProtect == true)
					{
						accessoryElement.ShowProtectImage();
					}
					accessoryElement.RegisterOnClickDelegate(accessoryDetail.SelectChangedAccessory);
					accessoryElement.RegisterLongTimePressDelegate(OpenDetailPopup);
				}
			}
			else if (isExtractMode == true)
			{
				if (accessoryElement.accessory.equipped == true)
				{
					accessoryElement.ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, true);
				}
				else if (TableManager.Instance.GetDataByKey<AccessoryData>(accessoryElement.accessory.templateId).canExtract == false)
				{
					accessoryElement.ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
				}
				else if (accessoryElement.accessory.isProtect == true)
				{
					accessoryElement.ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
				}
				else
				{
					accessoryElement.HideStateLabel(true);
					accessoryElement.RegisterOnClickDelegate(OnAccessoryClick);
					accessoryElement.RegisterLongTimePressDelegate(OpenDetailPopup);
				}
			}
			else
			{
				// Equipped or protected accessories open details on click only in single select.
				// In multi-select they get no click handler.
				if (accessoryElement.accessory.equipped == true)
				{
					if (isMultiSelect == false)
					{
						accessoryElement.RegisterOnClickDelegate(OpenDetailPopup);
						accessoryElement.RegisterLongTimePressDelegate(OpenDetailPopup);
					}
					
					accessoryElement.ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, isMultiSelect);
				}
				else if (accessoryElement.accessory.isProtect == true)
				{
					if (isMultiSelect == false)
					{
						accessoryElement.RegisterOnClickDelegate(OpenDetailPopup);
						accessoryElement.RegisterLongTimePressDelegate(OpenDetailPopup);
					}
					else
					{
						accessoryElement.ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
					}
				}
				else
				{
					// A free accessory always selects on click. The long press opens details only
					// in single select.
					if (isMultiSelect == false)
					{
						accessoryElement.RegisterLongTimePressDelegate(OpenDetailPopup);
					}
					accessoryElement.RegisterOnClickDelegate(SelectItem);
				}
			}
		}

		/// <summary>
		/// The first step of the extract chain. The detail popup's OK starts OnExtractButton.
		/// </summary>
		public void OnAccessoryClick(GameObject accessory)
		{
			selectedAccessory = accessory;
			GameObject obj = NGUITools.AddChild(gameObject, ObjectLoader.Load("Prefabs/ItemDetailPopup") as GameObject);
			obj.GetComponent<ItemDetailPopup>().SetData(accessory.GetComponent<AccessoryElement>().accessory, ItemDetailPopup.PopupType.Extract);
			obj.GetComponent<ItemDetailPopup>().selectOK = OnExtractButton;
		}

		public void OnExtractButton()
		{
			GameObject obj = NGUITools.AddChild(gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/ExtractPopup") as GameObject);
			obj.GetComponent<AccessoryExtractPopup>().SetData(selectedAccessory.GetComponent<AccessoryElement>().accessory);
			obj.GetComponent<AccessoryExtractPopup>().selectOK = AfterExtract;
		}

		/// <summary>
		/// Runs when the extract popup confirms. The element is removed and the item counts are
		/// refreshed.
		/// </summary>
		public void AfterExtract()
		{
			DeleteItemInInventory(selectedAccessory);
			// 갯수 갱신
			CountItems();
		}

		public void SelectItem(GameObject item)
		{
			selectedAccessoryObject = item;

			// Multi-select toggles the element in itemSelector, and single select opens its
			// details.
			if (isMultiSelect == true)
			{
				itemSelector.Select(item);
			}
			else
			{
				OpenDetailPopup(item);
			}
		}

		public void BlockProtectedAccessory()
		{
			foreach (var item in protectedCharacterList)
			{
				// Clicks on these elements now open details instead of selecting them.
				item.GetComponent<AccessoryElement>().RegisterOnClickDelegate(OpenDetailPopup);
				item.GetComponent<AccessoryElement>().ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
			}
		}

		public void UnblockProtectedAccessoey()
		{
			if ( selectedAccessoryObject != null )
			{
				// Only the last selected element gets SelectItem back, and the listed elements
				// keep the handler set by BlockProtectedAccessory.
				selectedAccessoryObject.GetComponent<AccessoryElement>().RegisterOnClickDelegate(SelectItem);
			}
			
			foreach (var item in protectedCharacterList)
			{
				// The label is decided from the account's current equipped flag, looked up by
				// accessoryId.
				if (item != null && AccountManager.Instance.Account.AccessoryInventory[item.GetComponent<AccessoryElement>().accessory.accessoryId].equipped == true)
				{
					item.GetComponent<AccessoryElement>().ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, true);
				}
				else
				{
					item.GetComponent<AccessoryElement>().HideStateLabel(true);
				}
			}
		}

		protected override void RefreshAccessoryProtectInfo()
		{
			if (itemDetailObject == null)
			{
				Debug.LogError("itemDetailObject is null.");
				return;
			}

			AccessoryElement accessoryElement = itemDetailObject.GetComponent<AccessoryElement>();
			
			// SetElement rebuilds labels and handlers under the new protection flag, and the
			// protect image is then set to match it.
			SetElement(accessoryElement);

			if (accessoryElement.accessory.isProtect == true)
			{
				accessoryElement.ShowProtectImage();
			}
			else
			{
				accessoryElement.HideProtectImage();
			}
		}
	}
}
