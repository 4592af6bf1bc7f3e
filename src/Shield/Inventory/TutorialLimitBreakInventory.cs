/*
 * Lists the player's equippable characters for a tutorial limit-break screen and lets the player
 * pick one as the base character. Initialize creates a grid element for each character that has a
 * characterId and whose template can be equipped. Clicks go to SelectItem, which enables the
 * previously chosen element again, reports the new one through the listener and closes the panel.
 */
namespace Shield.Inventory
{
	using UnityEngine;

	public class TutorialLimitBreakInventory : BaseInventory
	{
		public bool												isInitCompleted;

		private GameObject										selectedBaseCharacterObject;

		// The listener the scene registers through SetSelectionEndDelegate.
		private SelectionEndDelegate limitBreakEndDelegate { get { return this.onSelectionEnd; } }

		// Methods
		private void Awake()
		{
			// Built without a count, unlike the enhancement inventory, which caps its selector at
			// ten.
			itemSelector = new ItemSelector();
		}

		private void Start()
		{
			// always set rank sort at tutorial
			this.sort = Sort.Rank;
			this.StartCoroutine(this.InitializeBase(true));
		}

		public void TurnOnInventory()
		{
			this.gameObject.SetActive(true);
		}

		public override void Initialize()
		{
			this.maxItemCount = AccountManager.Instance.Account.inventory.characterInventoryMaxCount;
			foreach (CharacterInventoryItem item in AccountManager.Instance.Account.CharacterInventory.Values)
			{
				if (item.characterId == string.Empty)
				{
					continue;
				}

				// Characters that cannot be equipped get no element here at all.
				if( !TableManager.Instance.GetDataByKey<CharacterData>(item.templateId).canEquip )
				{
					continue;
				}

				GameObject go = NGUITools.AddChild(this.grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate", false) as GameObject);
				(go.GetComponent<UIDragScrollView>() as UIDragScrollView).enabled = false;
				CharacterElement ele = go.AddComponent<CharacterElement>();
				ele.Factory(go.GetComponent<BaseElement>());
				Object.DestroyImmediate(go.GetComponent<BaseElement>());
				ele.SetData(item);
				ele.RegisterOnClickDelegate(new BaseElement.OnClickDelegate(this.SelectItem));
				ele.RegisterLongTimePressDelegate(new BaseElement.OnLongTimePressDelegate(OpenDetailPopup));

				// Equipped characters are only labelled and remain selectable.
				if (AccountManager.Instance.Account.party.isEquiped(item.characterId)) 
				{
					ele.ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
				}

				this.itemList.Add(go);
				// The same visibility limit applies as in the enhancement inventory: only the
				// first 41 elements are active.
				go.SetActive(this.itemList.Count < 42);
			}

			this.isInitCompleted = true;
		}

		/// <summary>
		/// 이벤트핸들러: 인벤토리 아이템의 아이템 선택
		/// </summary>
		public void SelectItem(GameObject item)
		{
			// Each pick enables the previous base element again, then stores and disables the new
			// one and closes the panel after the listener has seen it.
			this.EnableItem(this.selectedBaseCharacterObject);
			this.selectedBaseCharacterObject = item;
			this.itemSelector.RemoveItem(item);

			if (this.limitBreakEndDelegate != null)
			{
				this.limitBreakEndDelegate(item);
			}

			this.DisableItem(item);
			this.Back();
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
			// Elements are found by characterId; an id with no element is ignored.
			GameObject _target = this.FindElementObjectByObjectId(newItem.characterId);
			if (_target != null)
			{
				CharacterElement _element = _target.GetComponent<CharacterElement>() as CharacterElement;
				_element.SetData(newItem);
			}
		}
	}
}
