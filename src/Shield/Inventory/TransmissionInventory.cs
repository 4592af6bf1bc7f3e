/*
 * Drives an inventory panel of owned characters in two modes: choosing a base character, and
 * choosing material characters that share the base's template. TurnOnInventory records the mode,
 * clears the selector and rebuilds the matching list. The base list is built once and later only
 * re-sorted and relabelled, while the material list is destroyed and rebuilt on every entry.
 * Clicks reach SelectItem: in base mode it stores the choice on uiRoot, calls the selection-end
 * delegate and hides the panel, and in material mode it passes eligible items to the selector.
 * Scrolling is mode-specific, and material mode converts between scroll view position and scroll
 * bar value in rows of six cells.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Shield.Inventory
{
	public class TransmissionInventory : BaseInventory   //移籍画面のインベントリ制御
	{
		public TransmissionScene uiRoot;

		/// <summary>
		/// Read by Update, SelectItem, GetCharacterInventoryFilter and RefreshScrollView, so it
		/// must be set in TurnOnInventory before any list is built.
		/// </summary>
		private TransmissionScene.SelectionMode mode;             // 現在の画面モード
		[SerializeField]
		private GameObject buttonSelect;                          // 素材キャラ選択画面での確定ボタン
		/// <summary>
		/// Filled only during the first base build; BlockDeckCharacter and UnblockDeckCharacter
		/// walk these same objects.
		/// </summary>
		private List<GameObject> equippedCharacterList = new List<GameObject>();			// デッキに編成されているキャラの一覧
		/// <summary>
		/// Holds real material cells plus any padding space cells, and ClearMaterialInventory
		/// destroys all of them.
		/// </summary>
		private List<GameObject> materialList = new List<GameObject>();			// 素材一覧（表示用）
		private SelectionEndDelegate selectionEndDelegate;        // 親オブジェクトに終了を通知するためのデリゲートの参照
		/// <summary>
		/// Once true, later base refreshes reuse the objects already in itemList instead of
		/// recreating them.
		/// </summary>
		private bool isInitialized = false;                       // 初期化フラグ
		/// <summary>
		/// Remembered so its "Selecting" label can be restored when another base is picked.
		/// </summary>
		private GameObject currentBaseCharacter = null;
		/// <summary>
		/// Set on entering material mode and used by GetCharacterInventoryFilter to keep only
		/// characters with this template.
		/// </summary>
		private string baseTemplateId = string.Empty;             // ベースキャラのマスタID

		public delegate void SelectionEndDelegate(GameObject selectedObject); // 選択終了通知用デリゲート
		

		public void SetSelectionEndDelegate(SelectionEndDelegate method)
		{
			selectionEndDelegate = method;
		}

		private void Awake()
		{
			maxSelectCount = 3;
			// The selector is built after maxSelectCount is set, so it receives the limit of
			// three.
			itemSelector = new ItemSelector(maxSelectCount);
			maxItemCount = AccountManager.Instance.Account.inventory.characterInventoryMaxCount;
		}

		private void OnEnable()
		{
		//画面を離れるボタンを有効にする
			BackButtonManager.Instance.PushPopup(gameObject, new BackButtonManager.Depth.CloseEventDelegate(Back));
			// On return from the detail popup, the viewed element's label is redrawn from current
			// data (protected, equipped or plain). The list is then re-sorted and the reference
			// cleared so the update runs only once.
			if (itemDetailObject != null)
			{
				if (itemDetailObject.GetComponent<CharacterElement>().character.isProtect)
				{
					itemDetailObject.GetComponent<CharacterElement>().ShowProtectImage();
					if (mode == TransmissionScene.SelectionMode.SelectMaterialCharacters)
					{
						itemDetailObject.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
					}
				}
				else if (AccountManager.Instance.Account.party.isEquiped(itemDetailObject.GetComponent<CharacterElement>().character.characterId))
				{
					//装備中
					itemDetailObject.GetComponent<CharacterElement>().HideProtectImage();
					itemDetailObject.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
				}
				else
				{
					itemDetailObject.GetComponent<CharacterElement>().HideProtectImage();
					itemDetailObject.GetComponent<CharacterElement>().HideStateLabel();
				}
				SortItemList(sort);
				itemDetailObject = null;
			}
		}

		private void OnDisable()
		{
			//画面を離れるボタンを無効にする
			BackButtonManager.Instance.PopPopup();
		}

		private void Start()
		{
			sort = Sort.ObtainTime;
			StartCoroutine(InitializeBase(true));
		}

		public override void Update()
		{
			// スクロール処理
			if (scrollView.isDragging)
			{
				// Base mode uses the same handler as momentum scrolling; material mode recomputes
				// the scroll bar from the view position.
				switch (mode)
				{
					case TransmissionScene.SelectionMode.SelectBaseCharacter:
						onScrollViewMoving();
						break;

					case TransmissionScene.SelectionMode.SelectMaterialCharacters:
						RepositionScrollView();
						break;
				}
			}
		}

		/// <summary>
		/// 表示と条件設定
		/// </summary>
		public void TurnOnInventory(TransmissionScene.SelectionMode mode)
		{
			this.mode = mode;
			if (itemSelector != null)
			{
				// Clears any earlier selection so each mode starts with nothing selected.
				itemSelector.AllClear();
			}

			switch (mode)
			{
				case TransmissionScene.SelectionMode.SelectBaseCharacter:
					ChangeHeaderDescription("SelectBaseCharacterToEnhance");
					buttonSelect.SetActive(false);
					UnblockDeckCharacter();
					sorting.SetActive(true);
					RefreshBaseCharacterInventory();
					break;

				case TransmissionScene.SelectionMode.SelectMaterialCharacters:
					// Requires uiRoot.currentBaseCharacter, which SelectItem sets in base mode.
					baseTemplateId = uiRoot.currentBaseCharacter.templateId;
					ChangeHeaderDescription("SelectMaterialCharacterToEnhance");
					buttonSelect.SetActive(true);
					BlockDeckCharacter();
					sorting.SetActive(false);
					RefreshMaterialInventory();
					StartCoroutine(RefreshScrollView());
					break;
			}
		}

		// ベースキャラ選択画面用の一覧を更新する
		private void RefreshBaseCharacterInventory()
		{
			// 一度一覧を表示して、他の画面から戻ってきた時にはElementの情報だけを更新する
			if (isInitialized)
			{
				// The handler is rebound because material mode replaces it with
				// RepositionScrollBar.
				scrollBar.GetComponent<UISlider>().onChange.Clear();
				scrollBar.GetComponent<UISlider>().onChange.Add(new EventDelegate(OnScrollBar));
				maxCellCount = itemList.Count + emptyList.Count;
				// Re-sorting happens only once a base has been chosen.
				if (uiRoot.currentBaseCharacter != null)
				{
					SortItemList(sort);
				}

				CountItems();
				// Destroys material cells left from an earlier material visit.
				ClearMaterialInventory();
				VisibleBaseInventory(true);
				// The scroll bar appears from 24 cells, which is four rows of six.
				VisibleScrollBar(maxCellCount >= 24);
				StartCoroutine(RefreshScrollView());
				return;
			}

			isInitialized = true;

			equippedCharacterList.Clear();

			itemList.Clear();
			emptyList.Clear();

			var itemCollection = GetCharacterInventoryFilter();
			if (itemCollection != null)
			{
				foreach (CharacterInventoryItem it in itemCollection)
				{
					// Skips entries with no character id and templates whose data forbids
					// equipping.
					if (string.IsNullOrEmpty(it.characterId) ||
					    TableManager.Instance.GetDataByKey<CharacterData>(it.templateId).canEquip == false)
					{
						continue;
					}

					var obj = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate", false) as GameObject);
					var element = obj.AddComponent<CharacterElement>();
					element.Factory(obj.GetComponent<BaseElement>());
					// Factory takes over the template's BaseElement, which is then removed so only
					// the CharacterElement remains.
					DestroyImmediate(obj.GetComponent<BaseElement>());
					element.SetData(it);
					element.RegisterOnClickDelegate(SelectItem);
					element.RegisterLongTimePressDelegate(OpenDetailPopup);
					if (AccountManager.Instance.Account.party.isEquiped(it.characterId))
					{
						//装備中
						element.ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
						equippedCharacterList.Add(obj);
					}
					if (it.isProtect)
					{
						element.ShowProtectImage();
					}
					itemList.Add(obj);
					// Only the first 41 objects start active, because Count is checked after
					// adding; indices 0 to 40 show.
					obj.SetActive(itemList.Count < 42);
				}
			}

			if (uiRoot.currentBaseCharacter != null)
			{
				// Matched by GameObject name against the character id.
				var selectedObject = GetSelectedBaseCharacter(uiRoot.currentBaseCharacter.characterId);
				selectedObject.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("Selecting"), BaseElement.dodgerBlue, false);
			}

			scrollBar.GetComponent<UISlider>().onChange.Clear();
			scrollBar.GetComponent<UISlider>().onChange.Add(new EventDelegate(OnScrollBar));
			maxCellCount = itemList.Count + emptyList.Count;

			// 一覧の表示
			VisibleBaseInventory(true);
			VisibleScrollBar(maxCellCount >= 24);
		}

		private void VisibleBaseInventory(bool enabled)
		{
			if (enabled)
			{
				VisibleItemList(0,7);
				// The base list follows momentum with onScrollViewMoving; hiding it switches the
				// handler to the material version.
				scrollView.onMomentumMove = onScrollViewMoving;
			}
			else
			{
				for (int ii = 0; ii < itemList.Count; ii++)
				{
					itemList[ii].SetActive(false);
				}
				for (int ii = 0; ii < emptyList.Count; ii++)
				{
					emptyList[ii].SetActive(false);
				}
				scrollView.onMomentumMove = RepositionScrollView;
			}
		}

		// 素材キャラ選択画面用の一覧を更新する
		private void RefreshMaterialInventory()
		{
			VisibleBaseInventory(false);
			ClearMaterialInventory();
			var materialCollection = GetCharacterInventoryFilter();
			if (materialCollection != null && materialCollection.Count() > 0)
			{
				// Materials are listed from highest level down.
				materialCollection = materialCollection.OrderByDescending(it => it.level);
				foreach (CharacterInventoryItem it in materialCollection)
				{
					if (string.IsNullOrEmpty(it.characterId) ||
					    TableManager.Instance.GetDataByKey<CharacterData>(it.templateId).canEquip == false ||
					    string.Compare(it.characterId, uiRoot.currentBaseCharacter.characterId) == 0)
					{
						continue;
					}

					var obj = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate", false) as GameObject);
					var element = obj.AddComponent<CharacterElement>();
					element.Factory(obj.GetComponent<BaseElement>());
					DestroyImmediate(obj.GetComponent<BaseElement>());
					element.SetData(it);
					element.RegisterOnClickDelegate(SelectItem);
					// Long press does nothing in material mode.
					element.RegisterLongTimePressDelegate(null);
					if (AccountManager.Instance.Account.party.isEquiped(it.characterId))
					{
						//装備中
						element.ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, true);
					}
					if (it.isProtect)
					{
						element.ShowProtectImage();
						// Protected characters are shown with a red "CannotSelect" label, and
						// SelectItem ignores them.
						element.ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
					}
					materialList.Add(obj);
				}
			}

			// Set before padding is added, so it counts real materials only.
			itemCountLabel.text = materialList.Count.ToString();

			if (materialList.Count < 6)
			{
				// The template is switched on only while cloning so the six space cells start
				// active; for example 2 materials become 8 entries.
				spaceTemplate.SetActive(true);

				for (int ii = 0; ii < 6; ii++)
				{
					var obj = NGUITools.AddChild(grid.gameObject, spaceTemplate);
					materialList.Add(obj);
				}

				spaceTemplate.SetActive(false);
			}

			// 選択中のものを、materialCharacterList にいれる
			if (materialList != null && materialList.Count > 0)
			{
				// Restores materials already chosen on uiRoot, matched by object name. SelectItem
				// still applies its equipped and protected checks.
				foreach (var item in uiRoot.currentMaterialCharacters)
				{
					foreach (var all in materialList)
					{
						if (string.Compare(all.name, item.characterId) == 0)
						{
							SelectItem(all);
						}
					}
				}
			}

			scrollBar.GetComponent<UISlider>().onChange.Clear();
			scrollBar.GetComponent<UISlider>().onChange.Add(new EventDelegate(RepositionScrollBar));
			maxCellCount = materialList.Count;
			VisibleScrollBar(materialList.Count >= 24);
		}

		/// <summary>
		/// スクロール時の制御
		/// </summary>
		private void RepositionScrollView()
		{
			isScrollViewMoving = true;

			// Rows are rounded up: 25 cells make 5 rows. For 30 cells (5 rows), a view raised one
			// cellHeight above -62 gives a value of 1 / (5 - 4) = 1.
			var maxRow = maxCellCount % 6 != 0 ? maxCellCount / 6 + 1 : maxCellCount / 6;
			scrollBar.value = ((scrollView.transform.localPosition.y - -62f) / grid.cellHeight) / (maxRow - 4);
		}

		public void RepositionScrollBar()
		{
			// While the view is driving the bar, bar changes are ignored so the two do not feed
			// back into each other.
			if (isScrollViewMoving)
				return;

			var maxRow = maxCellCount % 6 != 0 ? maxCellCount / 6 + 1 : maxCellCount / 6;
			// Example with 6 rows: a value of 0.5 gives (int)(0.5 * 3) = 1. A value of 1.0 gives
			// 3, which is decremented to 2, the last top row (maxRow - 4).
			var row = (int)(scrollBar.value * (maxRow - 4 + 1));
			if (scrollBar.value == 1.0f)
			{
				row--;
			}
			else
			{
				row = row >= 0 ? row : 0;
			}

			// An unchanged row is skipped, but a value of exactly 1.0 is always reapplied.
			if (scrollBarRow == row && scrollBar.value != 1.0f)
			{
				return;
			}

			scrollBarRow = row;
			// The view moves by whole rows, and the clip offset moves the opposite way so the
			// visible window stays aligned with the cells.
			scrollView.transform.localPosition = new Vector3(0, -62f + row * grid.cellHeight, 0);
			scrollView.panel.clipOffset = new Vector2(-18, SCROLLVIEW_BASE_CLIP_OFFSET_Y - row * grid.cellHeight);
		}

		public void DeleteMaterialInItemList(List<CharacterInventoryItem> materialCharacterList)
		{
			var elementObjectList = new List<GameObject>();
			foreach (var material in materialCharacterList)
			{
				// Each material's element is located in the base list by character id before the
				// base class removes them together.
				elementObjectList.Add(itemList.Find(a => string.Compare(a.GetComponent<CharacterElement>().character.characterId, material.characterId) == 0).gameObject);
			}
			DeleteItemInInventory(elementObjectList);
		}

		/// <summary>
		/// スクロールビュー再表示
		/// </summary>
		private IEnumerator RefreshScrollView()
		{
			// Defers the reset by one frame after the list was rebuilt.
			yield return null;
			ResetScrollView();
			// In material mode the inactive base cells are left out of the layout; in base mode
			// they keep their slots.
			grid.hideInactive = mode == TransmissionScene.SelectionMode.SelectMaterialCharacters;
			ResetGridPosition();
		}

		private void ClearMaterialInventory()
		{
			foreach (GameObject go in materialList)
			{
				DestroyImmediate(go);
			}
			materialList.Clear();
		}

		// 素材リストを取得する(所持キャラリストからベースキャラと同じTemplateを持つものだけを取り出す)
		public IEnumerable<CharacterInventoryItem> GetCharacterInventoryFilter()
		{
			// In base mode, or before a base template is known, every owned character is returned.
			if (string.IsNullOrEmpty(baseTemplateId) || mode == TransmissionScene.SelectionMode.SelectBaseCharacter)
			{
				return AccountManager.Instance.Account.CharacterInventory.Values;
			}
			return AccountManager.Instance.Account.CharacterInventory.Values.Where(a => string.Compare(a.templateId, baseTemplateId) == 0);
		}

		private GameObject GetSelectedBaseCharacter(string characterId)
		{
			var gameObjects = itemList.Where(a => string.Compare(a.name, characterId) == 0).ToList();
			if (gameObjects == null || gameObjects.Count == 0)
			{
				return null;
			}

			return gameObjects.First();
		}

		public void SelectItem(GameObject item)
		{
			SoundManager.Instance.OKSoundPlay();
			if (item == null)
			{
				Debug.Log("SelectItem() : item is null.");
			}

			switch (mode)
			{
				case TransmissionScene.SelectionMode.SelectBaseCharacter:
					// The previous base loses its "Selecting" label and returns to "Using" if it
					// is equipped.
					if (currentBaseCharacter != null)
					{
						if (AccountManager.Instance.Account.party.isEquiped(currentBaseCharacter.GetComponent<CharacterElement>().character.characterId))
						{
							//装備中
							currentBaseCharacter.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
						}
						else
						{
							currentBaseCharacter.GetComponent<CharacterElement>().HideStateLabel();
						}
					}

					item.GetComponent<CharacterElement>().ShowStateLabel(Localization.Get("Selecting"), BaseElement.dodgerBlue, false);
					currentBaseCharacter = item;
					// The account entry is looked up by the element's object name.
					uiRoot.currentBaseCharacter = AccountManager.Instance.Account.inventory.FindCharacter(item.name);
					// Picking a new base discards earlier material choices.
					uiRoot.currentMaterialCharacters.Clear();
					itemSelector.RemoveItem(item);
					if (selectionEndDelegate != null)
					{
						selectionEndDelegate(item);
					}
					// Closes the panel, and OnDisable then pops the back-button entry.
					Back();
					break;

				case TransmissionScene.SelectionMode.SelectMaterialCharacters:
					// Equipped or protected characters are ignored.
					if (!AccountManager.Instance.Account.party.isEquiped(item.GetComponent<CharacterElement>().character.characterId) &&
						!item.GetComponent<CharacterElement>().character.isProtect)
					{
						itemSelector.Select(item);
					}
					break;
			}
		}

		public void BlockDeckCharacter()
		{
			foreach (var obj in equippedCharacterList)
			{
				DisableItem(obj);
			}
		}

		public void UnblockDeckCharacter()
		{
			foreach (var obj in equippedCharacterList)
			{
				EnableItem(obj);
			}
		}

		public override void Back()
		{
			gameObject.SetActive(false);
		}

		public void RefreshElement(CharacterInventoryItem newItem)
		{
			// Only refreshes an element that is already in the list.
			var obj = FindElementObjectByObjectId(newItem.characterId);
			if (obj != null)
			{
				obj.GetComponent<CharacterElement>().SetData(newItem);
			}

		}
	}
}
