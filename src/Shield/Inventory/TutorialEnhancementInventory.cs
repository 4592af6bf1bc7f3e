/*
 * Shows the player's characters in a tutorial enhancement screen and lets the player pick either
 * one base character or up to ten material characters. Initialize builds one grid element per
 * owned character and sorts equipped characters and non-equippable ones into two lists.
 * TurnOnInventory then sets the selection mode and blocks or unblocks those lists to match it.
 * Clicks go to SelectItem, which in base mode reports the pick through the registered delegate and
 * closes the panel, and in material mode hands the item to the item selector.
 */
namespace Shield.Inventory
{
	using System.Collections.Generic;
	using UnityEngine;

	public class TutorialEnhancementInventory : BaseInventory
	{
		/// <summary>
		/// Receives the element picked as base character; SelectItem invokes it only in
		/// SelectBaseCharacter mode.
		/// </summary>
		public delegate void SelectionEndDelegate(GameObject selectedObject);

		/// <summary>
		/// Set true at the end of Initialize, so callers can tell when the grid has been filled.
		/// </summary>
		public bool												isInitCompleted;

		/// <summary>
		/// Read by SelectItem on every click, so TurnOnInventory must set it before the player can
		/// pick anything.
		/// </summary>
		private TutorialEnhancement.SelectionMode				mode;

		[SerializeField]
		private GameObject										buttonSelect;

		private TutorialEnhancementInventory.SelectionEndDelegate
																selectionEndDelegate;

		/// <summary>
		/// Elements of characters equipped in the party; disabled while choosing materials and
		/// enabled again while choosing the base.
		/// </summary>
		private List<GameObject>								equippedCharacterList = new List<GameObject>();

		/// <summary>
		/// Elements of characters whose template has canEquip false; they can only be clicked in
		/// material mode.
		/// </summary>
		private List<GameObject>								materialCharacterList = new List<GameObject>();
		    
		private List<GameObject>								disabledItemList;
		
		/// <summary>
		/// Currently chosen base element, enabled again when another base is picked; null until the
		/// first pick.
		/// </summary>
		private GameObject										selectedBaseCharacterObject;

		public void SetSelectionEndDelegate(TutorialEnhancementInventory.SelectionEndDelegate method)
		{
			this.selectionEndDelegate = method;
		}

		private void Awake()
		{
			// Material selection is capped at ten, and the selector is built with the same limit.
			this.maxSelectCount = 10;
			this.itemSelector = new ItemSelector(this.maxSelectCount);
			this.disabledItemList = new List<GameObject>();
		}

		private void OnEnable()
		{
            this.grid.Reposition();
			this.CountItems();
		}

		private void OnDisable()
		{
			// Selections are dropped whenever the panel is disabled, so reopening starts with
			// nothing chosen.
			itemSelector.AllClear();
		}

		private void Start()
		{
			this.sort = Sort.Rank;
			this.StartCoroutine(this.InitializeBase(true));
		}

		public void TurnOnInventory(TutorialEnhancement.SelectionMode mode)
		{
			this.mode = mode;
			// The mode is stored before the object is activated, so clicks handled afterwards use
			// it.
			this.gameObject.SetActive(true);

			TutorialEnhancement.SelectionMode _mode = mode;
			switch (_mode)
			{
				case TutorialEnhancement.SelectionMode.SelectBaseCharacter:
					// In base mode the select button is hidden, equipped characters may be chosen
					// and non-equippable ones may not.
					this.ChangeHeaderDescription("SelectBaseCharacterToEnhance");
					(this.buttonSelect as GameObject).SetActive(false);
					UnblockDeckCharacter();
					BlockMaterialCharacter();
					this.grid.Reposition();
					break;
				case TutorialEnhancement.SelectionMode.SelectMaterialCharacters:
					this.ChangeHeaderDescription("SelectMaterialCharacterToEnhance");
					(this.buttonSelect as GameObject).SetActive(true);
					// In material mode equipped characters are disabled, non-equippable ones
					// become clickable and the select button is shown.
					BlockDeckCharacter();
					UnblockMaterialCharacter();
					break;
			}
		}

		public override void Initialize()
		{
			this.itemList.Clear();
			this.materialCharacterList.Clear();

			this.maxItemCount = AccountManager.Instance.Account.inventory.characterInventoryMaxCount;

			foreach (CharacterInventoryItem item in AccountManager.Instance.Account.CharacterInventory.Values)
			{
				// Entries with an empty characterId get no element.
				if (item.characterId == string.Empty)
				{
					continue;
				}

				GameObject go = NGUITools.AddChild(this.grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate", false) as GameObject);
				(go.GetComponent<UIDragScrollView>() as UIDragScrollView).enabled = false;
				// The template's BaseElement is swapped for a CharacterElement: Factory is given
				// the old component, which is then destroyed at once so only the new element
				// component remains.
				CharacterElement ele = go.AddComponent<CharacterElement>();
				ele.Factory(go.GetComponent<BaseElement>());
				Object.DestroyImmediate(go.GetComponent<BaseElement>());
				ele.SetData(item);
				ele.RegisterOnClickDelegate(new BaseElement.OnClickDelegate(this.SelectItem));
				ele.RegisterLongTimePressDelegate(new BaseElement.OnLongTimePressDelegate(OpenDetailPopup));

				// Equipped characters stay clickable but are recorded for blocking; non-equippable
				// ones are recorded as materials and lose both click handlers until
				// UnblockMaterialCharacter.
				if (AccountManager.Instance.Account.party.isEquiped(item.characterId)) 
				{
					ele.ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
					equippedCharacterList.Add(go);
				}
				else if( !TableManager.Instance.GetDataByKey<CharacterData>(item.templateId).canEquip )
				{
					materialCharacterList.Add(go);
					ele.ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
					ele.RegisterOnClickDelegate(null);
					ele.RegisterLongTimePressDelegate(null);
				}

				this.itemList.Add(go);
				// Only the first 41 elements are active: after adding the 41st, Count is 41 and
				// the check passes; the 42nd gives 42 and is hidden.
				go.SetActive(this.itemList.Count < 42);
			}

			this.isInitCompleted = true;
		}

		/// <summary>
		/// 이벤트핸들러: 인벤토리 아이템의 아이템 선택
		/// </summary>
		public void SelectItem(GameObject item)
		{
			switch (mode)
			{
				case TutorialEnhancement.SelectionMode.SelectBaseCharacter:
					// The previous base element is enabled again before the new one is stored and
					// removed from the selector; then the delegate is told, the element is
					// disabled and the panel closes.
					this.EnableItem(this.selectedBaseCharacterObject);
					this.selectedBaseCharacterObject = item;
					this.itemSelector.RemoveItem(item);

					if (this.selectionEndDelegate != null)
					{
						this.selectionEndDelegate(item);
					}

					this.DisableItem(item);
					this.Back();
					break;
				case TutorialEnhancement.SelectionMode.SelectMaterialCharacters:
					// In material mode the selector alone tracks the pick, and it was built in
					// Awake with a cap of ten.
					this.itemSelector.Select(item);
					break;
			}
		}

		public void BlockDeckCharacter()
		{
			foreach (GameObject _go in equippedCharacterList)
			{
				DisableItem(_go);
			}
		}

		public void UnblockDeckCharacter()
		{
			foreach (GameObject _go in equippedCharacterList)
			{
				EnableItem(_go);
			}
		}

		/// <summary>
		/// 이벤트핸들러: 뒤로
		/// </summary>
		public override void Back()
		{
			this.gameObject.SetActive(false);
		}

		public void RefreshElement(CharacterInventoryItem newItem)
		{
			GameObject _target = this.FindElementObjectByObjectId(newItem.characterId);
			// Nothing happens if no element has that characterId.
			if (_target != null)
			{
				CharacterElement _element = _target.GetComponent<CharacterElement>() as CharacterElement;
				_element.SetData(newItem);
			}
		}

		public void BlockMaterialCharacter()
		{
			for ( int i = 0; i < materialCharacterList.Count; ++i )
			{
				// Destroyed elements compare equal to null in Unity; they are removed, and i is
				// stepped back so the element that shifts into slot i is not skipped.
				if( materialCharacterList[i] == null )
				{
					materialCharacterList.RemoveAt(i);
					--i;
					continue;
				}

				materialCharacterList[i].GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
				materialCharacterList[i].GetComponent<CharacterElement>().RegisterOnClickDelegate(null);
				materialCharacterList[i].GetComponent<CharacterElement>().RegisterLongTimePressDelegate(null);
			}
		}

		public void UnblockMaterialCharacter()
		{
			for ( int i = 0; i < materialCharacterList.Count; ++i )
			{
				if( materialCharacterList[i] == null )
				{
					materialCharacterList.RemoveAt(i);
					--i;
					continue;
				}

				// The state label is hidden and the click handler is registered again.
				materialCharacterList[i].GetComponent<CharacterElement>().HideStateLabel(true);
				materialCharacterList[i].GetComponent<CharacterElement>().RegisterOnClickDelegate(new BaseElement.OnClickDelegate(this.SelectItem));
			}
		}
	}
}
