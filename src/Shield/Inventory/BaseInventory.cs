/*
 * Shared base for NGUI inventory screens that lay item cells and filler cells in a six-column grid
 * inside a scroll view. InitializeBase reads itemList, so items are expected to be in place first;
 * it builds the filler cells, sorts and reparents everything, resets the scroll position and hooks
 * the scroll callbacks. While the view scrolls, onScrollViewMoving and OnScrollBar keep the slider
 * and the view in step and call VisibleItemList, so only a band of rows around the view stays
 * active. itemList holds real items and emptyList holds the fillers that follow them, and sorting,
 * deleting and clearing keep both lists in line with the grid children.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Shield.Inventory {

	public class BaseInventory : MonoBehaviour {

		#region Delegates
		
		/// <summary>
		/// Callback type stored by SetSelectionEndDelegate; it receives the chosen object.
		/// </summary>
		public delegate void SelectionEndDelegate(GameObject selectedObject);
		
		#endregion

		#region Enums
		#region Sort

		/// <summary>
		/// SortList parses a button object's name into this enum, and each value's integer indexes
		/// SortNames, so the two must stay in the same order.
		/// </summary>
		public enum Sort {
			None,
			ObtainTime,
			Level,
			Cost,
			CharacterProperty,
			CharacterType,
			Rank,
			HP,
			AttackDamage,
			BreakAttackDamage,
			Combo,
			CriticalRate,
			Transmission
		}

		#endregion
		#region SortType

		public enum SortType {
			None,
			Ascending,
			Descending
		}

		#endregion
		#region Constants

		/// <summary>
		/// CELL_ROWS_TOP and CELL_ROWS_BOTTOM are row offsets around the current scroll row that
		/// bound the active band; e.g. at row 10, rows 7 through 16 are active.
		/// </summary>
		protected const int CELL_COLUMNS = 6;

		protected const int CELL_ROWS_TOP = 7;

		protected const int CELL_ROWS_BOTTOM = -3;

		/// <summary>
		/// Rows the viewport shows at once; subtracted from the total row count to get the
		/// scrollable range.
		/// </summary>
		protected const int CELL_ROWS_VIEW_COUNT = 4;

		/// <summary>
		/// Clip offset and position of the scroll panel at row 0; OnScrollBar and ResetScrollView
		/// shift them by whole cell heights.
		/// </summary>
		protected const float SCROLLVIEW_BASE_CLIP_OFFSET_X = -18f;

		protected const float SCROLLVIEW_BASE_CLIP_OFFSET_Y = -331f;

		protected const float SCROLLVIEW_BASE_POSITION_Y = -62f;



		#endregion

		#endregion
		#region Fields
		#region Number

		/// <summary>
		/// Capacity that sizes the filler list and the count label; e.g. 37 items with a capacity
		/// of 100 give 63 empty cells and a white "37/100".
		/// </summary>
		public int maxItemCount = 100;
		
		public int maxSelectCount = 100;

		[SerializeField]
		private UILabel headerDescription;

		[SerializeField]
		public string descriptionKey;

		public GameObject tabButtonBackground;

		[SerializeField]
		protected UIScrollView scrollView;

		[SerializeField]
		protected UIGrid grid;

		[SerializeField]
		protected UISlider scrollBar;

		protected SelectionEndDelegate onSelectionEnd;

		/// <summary>
		/// Total of item and filler cells, used for the scroll bar's row counts; set at the end of
		/// InitializeBase and by RefreshCellCount.
		/// </summary>
		protected int maxCellCount;

		/// <summary>
		/// True while the view is dragged or coasting, so OnScrollBar ignores the slider values
		/// that onScrollViewMoving writes back.
		/// </summary>
		protected bool isScrollViewMoving = false;

		protected int scrollBarRow = 0;

		#endregion
		
		#region Vector
		
		private Vector3 gridBasePosition = new Vector3(SCROLLVIEW_BASE_CLIP_OFFSET_X, 300, 0);

		#endregion
		#region etc

		protected Sort sort;

		public GameObject sorting;

		[SerializeField]
		private GameObject sortingMenu;

		[SerializeField]
		private GameObject sortingButton;

		[SerializeField]
		private UISprite sortingSprite;

		[SerializeField]
		private UISprite sortingArrow;

		[SerializeField]
		private UILabel sortingLabel;

		[SerializeField]
		private UILabel currentSortName;
		
		[SerializeField]
		private GameObject sortingFrame;

		[SerializeField]
		private UISprite sortingFrameTop;
		

		[SerializeField]
		protected GameObject spaceTemplate;
		

		public UILabel itemCountLabel;
		
		public ItemSelector itemSelector;

		public bool isMultiSelect = false;

		public bool closeAfterLoading = false;
		
		public InventoryType inventoryType;

		public bool isOpened = false;
		
		/// <summary>
		/// Label keys indexed by Sort value; each is passed through Localization.Get before
		/// display.
		/// </summary>
		public string[] SortNames = { "None", "GetItem", "Level", "COST", "PROPERTY", "TYPE", "Rare", "HP", "ATTACKDAMAGE", "BREAK", "COMBO", "CRITICAL", "Transmission"};

		public GameObject itemDetailObject;
		#endregion
		#region List

		public List<GameObject> itemList = new List<GameObject>();
		
		protected List<GameObject> emptyList = new List<GameObject>();
		
		protected ItemSorter itemSorter = new ItemSorter();

		#endregion
		#region Bool

		protected bool isShowEmptyList = true;

		#endregion

		#endregion

		#region Methods

		public void SetSelectionEndDelegate(SelectionEndDelegate method) {
			
			onSelectionEnd = method;
			
		}


		#region Unity Standard Methods

		void Awake() {
			
			// Starting unsorted makes InitializeBase skip its sort step until a sort has been
			// chosen.
			this.sort = Sort.None;
			this.itemSelector = new ItemSelector();
			
		}

		public virtual void Initialize() {

		}
		
		/// <summary>
		/// Coroutine: the yield lets one frame pass between creating the fillers and sorting and
		/// reparenting the cells.
		/// </summary>
		public IEnumerator InitializeBase(bool showEmptyList = true) {
			
			isShowEmptyList = showEmptyList;
			
			if(showEmptyList) {
				RefreshEmptyList();				
			}

			// In the deck edit scene, one row of six space cells is added to emptyList.
			if(SceneManager.Instance.CurrentSceneName == SceneName.DECKEDIT) {
				for(int i = 0; i < CELL_COLUMNS; i++) {
					AddSpaceTemplate();
				}
			}
			
			yield return null;
			
			// Cells are moved out to the scroll view, sorted, then re-added items first and
			// fillers after, so the grid's child order follows itemList and then emptyList.
			if(sort != Sort.None && itemList.Count > 0) {
				List<Transform> gridChildList = grid.GetChildList();
				foreach(Transform item in gridChildList) {
					item.parent = scrollView.transform;
				}
				
				itemList = itemSorter.Sort(itemList, sort);
				
				foreach(GameObject item in itemList) {
					item.transform.parent = grid.transform;
				}

				foreach(GameObject item in emptyList) {
					item.transform.parent = grid.transform;
				}
			}

			// Material inventories skip the count label.
			if(inventoryType != InventoryType.Material) {
				CountItems();
			}

			if(closeAfterLoading) {
				gameObject.SetActive(false);
			}

			ResetGridPosition();
			ResetScrollView();
			
			scrollView.ResetPosition();

			scrollView.onMomentumMove = onScrollViewMoving;
			scrollView.onStoppedMoving = onScrollViewStopMoving;
			
			// Only rows 0 through 6 are active at the start.
			VisibleItemList(0, CELL_ROWS_TOP);
			
			scrollBar.value = 0;
			
			maxCellCount = itemList.Count + emptyList.Count;
			// The scroll bar shows at 24 cells or more, which is four full rows of six, the height
			// of the viewport.
			VisibleScrollBar(maxCellCount >= 24);
		}
		
		public virtual void Update() {
			
			// Runs every frame while dragging, alongside the momentum callback set in
			// InitializeBase.
			if(scrollView.isDragging) {
				
				onScrollViewMoving();
				
			}
			
		}
		
		protected void onScrollViewMoving() {
			
			isScrollViewMoving = true;
			
			// Ceiling division, so 25 cells give 5 rows. The slider maps the view's offset in cell
			// heights over the rows beyond the visible four; e.g. 2 rows scrolled out of 10 gives
			// 2/6.
			int rowCount = maxCellCount % CELL_COLUMNS != 0 ? maxCellCount / CELL_COLUMNS + 1 : maxCellCount / CELL_COLUMNS;
			scrollBar.value = (((scrollView.transform.localPosition.y - SCROLLVIEW_BASE_POSITION_Y) / grid.cellHeight) / (rowCount - CELL_ROWS_VIEW_COUNT));
			
			// Fewer than 42 cells all fit in the first band of rows 0 to 6, so no new band is
			// needed.
			if(maxCellCount < CELL_COLUMNS * CELL_ROWS_TOP) {
				return;
			}
			
			int startRow = (int)((scrollView.transform.localPosition.y - SCROLLVIEW_BASE_POSITION_Y) / grid.cellHeight) + 1;

			if(prevStartRow == startRow) {
				return;
			}
			
			VisibleItemList(startRow + CELL_ROWS_BOTTOM, startRow + CELL_ROWS_TOP);
		}
		
		protected void onScrollViewStopMoving() {
			
			isScrollViewMoving = false;
			
		}
		
		protected int prevStartRow = -1;
		protected int prevEndRow = -1;
		
		/// <summary>
		/// Activates the item cells whose row lies in [startRow, endRow) and deactivates the rest;
		/// a start at or below 0 snaps the band to rows 0 through 6. The band is stored in
		/// prevStartRow and prevEndRow so that SortItemList can apply it again.
		/// </summary>
		protected void VisibleItemList(int startRow, int endRow) {
			
			if(startRow <= 0) {
				
				endRow = CELL_ROWS_TOP;
				
			}

			prevStartRow = startRow;
			prevEndRow = endRow;
			
			for(int i = 0; i < itemList.Count; i++) {
				
				itemList[i].SetActive(i >= startRow * CELL_COLUMNS && i < endRow * CELL_COLUMNS);
				
			}
			
			if(!isShowEmptyList) {
				return;
			}
			
			// Fillers come after the items, so their rows are shifted by the count of full item
			// rows; e.g. with 20 items (3 full rows) and band 2 to 9, fillers in their own rows 0
			// through 5 are shown.
			if(endRow > (itemList.Count / CELL_COLUMNS)) {
				
				int temp1 = startRow - itemList.Count / CELL_COLUMNS;
				int temp2 = endRow - itemList.Count / CELL_COLUMNS;
				
				for(int i = 0; i < emptyList.Count; i++) {
					
					emptyList[i].SetActive(i / CELL_COLUMNS >= temp1 && i / CELL_COLUMNS < temp2);

				}
				
			} else {
				
				// When the band ends before the items do, no filler can be in view.
				for(int i = 0; i < emptyList.Count; i++) {
					
					emptyList[i].SetActive(false);
					
				}
				
			}

		}

		/// <summary>
		/// Slider callback: turns the slider value into a row, moves the view and its clip offset
		/// by the same number of cell heights in opposite directions so the content stays aligned,
		/// then applies a new band.
		/// </summary>
		public void OnScrollBar() {
			
			if(isScrollViewMoving) {
				
				return;
				
			}
			
			// This row count is one more than the ceiling of cells/6; e.g. 25 cells give 6, so the
			// slider spans 2 rows and 0.6 maps to row 1. Negative results clamp to 0, and a full
			// slider steps back one row.
			int rowCount = maxCellCount % CELL_COLUMNS != 0 ? maxCellCount / CELL_COLUMNS + 2 : maxCellCount / CELL_COLUMNS + 1;
			int row = (int)(scrollBar.value * (rowCount - CELL_ROWS_VIEW_COUNT)) >= 0 ? (int)(scrollBar.value * (rowCount - CELL_ROWS_VIEW_COUNT)) : 0;
			
			if(scrollBar.value == 1f) {
				
				row--;
				
			}
			
			if(scrollBarRow == row) {
				return;
			}
			
			scrollBarRow = row;	
			
			scrollView.transform.localPosition = new Vector3(0, SCROLLVIEW_BASE_POSITION_Y + (row * grid.cellHeight), 0);
			scrollView.panel.clipOffset = new Vector2(SCROLLVIEW_BASE_CLIP_OFFSET_X, SCROLLVIEW_BASE_CLIP_OFFSET_Y - (row * grid.cellHeight));
			
			VisibleItemList(row + CELL_ROWS_BOTTOM, row + CELL_ROWS_TOP);
			
		}
		
		protected void ResetScrollView() {
			
			scrollBar.value = 0;
			
			scrollView.transform.localPosition = new Vector3(0, SCROLLVIEW_BASE_POSITION_Y, 0);
			scrollView.panel.clipOffset = new Vector2(SCROLLVIEW_BASE_CLIP_OFFSET_X, SCROLLVIEW_BASE_CLIP_OFFSET_Y);
			
		}
		
		protected void ResetGridPosition() {
			
			grid.transform.localPosition = gridBasePosition;
			grid.repositionNow = true;	
			
		}
		
		protected void VisibleScrollBar(bool enable) {
			
			scrollBar.gameObject.SetActive(enable);
			
		}
		
		public void RefreshCellCount() {
			
			maxCellCount = itemList.Count + emptyList.Count;
			
		}
		
		protected void DeleteEmptyItem() {
			
			// Callers must make sure emptyList has at least one entry, or the index throws.
			DestroyImmediate(emptyList[0].gameObject);
			emptyList.RemoveAt(0);
			
		}
		
		private void ClearEmptyList() {
			
			if(emptyList != null) {
				
				foreach(GameObject item in emptyList) {
					
					Destroy(item);
					
				}
				
				emptyList.Clear();
				
			}

		}
		
		protected void RefreshEmptyList() {
			
			// Material inventories get no fillers; others are refilled with empty cells up to
			// maxItemCount.
			if(inventoryType == InventoryType.Material) {
				return;
			}

			ClearEmptyList();
			
			if(itemList.Count < maxItemCount) {

				for(int i = 0; i < maxItemCount - itemList.Count; i++) {
					
					AddEmptyTemplate();
					
				}
				
			}
			
		}
		
		public int GetItemCount() {
			
			int itemCount = 0;
			
			// Reads the count from the account rather than from itemList; any other inventory type
			// returns 0.
			switch(inventoryType) {
			
				case InventoryType.Character:
					
					itemCount = AccountManager.Instance.Account.CharacterInventory.Count;
					
					break;
					
				case InventoryType.Accessory:
					
					itemCount = AccountManager.Instance.Account.AccessoryInventory.Count;
					
					break;
					
				case InventoryType.Material:
					
					itemCount = AccountManager.Instance.Account.MaterialInventory.Count;
					
					break;
					
			}

			return itemCount;
			
		}
		
		public void CountItems() {
			
			itemCountLabel.text = itemList.Count.ToString() + "/" + maxItemCount.ToString();
			// The label turns red once the list reaches capacity.
			itemCountLabel.color = itemList.Count < maxItemCount ? Color.white : Color.red;
			
		}
		
		public void ChangeHeaderDescription(string key) {
			
			headerDescription.GetComponent<RecursiveLocalize>().key = key;
			headerDescription.GetComponent<RecursiveLocalize>().OnLocalize();
			
		}

		public void DisableItem(GameObject item) {
			
			if(item != null) {
				
				item.GetComponent<BaseElement>().DisableItem();
				
			}
			
		}

		public void EnableItem(GameObject item) {
			
			if(item != null) {
				
				item.GetComponent<BaseElement>().EnableItem();
				
			}
			
		}
		
		public List<GameObject> GetSelectedItemObjectList() {
			
			return itemList;
			
		}

		public GameObject GetItemObjectById(string itemId) {

			GameObject item = itemList.Find(it => it.name == itemId);
			return item;
		}
		#endregion
		#region Sorting
		
		public void SortList(GameObject sortObject) {
			
			try {
				
				// The clicked object's name must spell a Sort member exactly; otherwise the
				// ArgumentException is caught and the menu stays as it was.
				this.sort = (BaseInventory.Sort)Enum.Parse(typeof(BaseInventory.Sort), sortObject.name);

				SortItemList(this.sort, SortType.None);
				OpenAndCloseSortingMenu();
				
			} catch (ArgumentException) {
				
				Console.WriteLine("'{0}' is not a member of the sort enumeration.", sortObject.name);
				
			}
			
		}
		
		public void SortItemList(Sort sort, SortType sortType = SortType.None) {

			// None is shown and sorted as ObtainTime. The sorter's order is kept for None and
			// Descending, and Ascending reverses it.
			if(sort == Sort.None) {
				
				sort = Sort.ObtainTime;

			}

			if(itemList != null && itemList.Count > 0) {

				List<Transform> gridChildList = grid.GetChildList();
				foreach(Transform item in gridChildList) {
					item.parent = scrollView.transform;
				}
				
				itemList = itemSorter.Sort(itemList, sort);
				
				if(sortType == SortType.Ascending) {
					itemList.Reverse();
				}

				foreach(GameObject item in itemList) {
					item.transform.parent = grid.transform;
				}

				if(isShowEmptyList) {
					foreach(GameObject item in emptyList) {
						item.transform.parent = grid.transform;
					}
				}
				
				// The sort puts different objects at each index, so the last band is applied again
				// to the new order.
				VisibleItemList(prevStartRow, prevEndRow);
				grid.transform.localPosition = gridBasePosition;
				grid.Reposition();
			}

			// 정렬 명 표시
			currentSortName.GetComponent<RecursiveLocalize>().key = Localization.Get(SortNames[(int)sort]);
			currentSortName.GetComponent<RecursiveLocalize>().OnLocalize();
			
		}
		
		/// <summary>
		/// Toggles the sort menu with two chained 0.1 s tweens: frame width then menu scale when
		/// opening, and the reverse when closing. The button's collider stays off until the last
		/// tween ends, so a click cannot start a toggle in the middle of an animation.
		/// </summary>
		public void OpenAndCloseSortingMenu() {

			sortingButton.GetComponent<BoxCollider>().enabled = false;

			if(!isOpened) {

				isOpened = true;
				sortingSprite.color = new Color(1f, 198f / 255f, 47f / 255f);
				sortingArrow.flip = UIBasicSprite.Flip.Vertically;
				sortingFrame.SetActive(true);
				
				EventDelegate.Set(TweenWidth.Begin(sortingFrameTop, 0.1f, 724).onFinished, delegate () {

					EventDelegate.Set(TweenScale.Begin(sortingMenu, 0.1f, new Vector3(1f, 1f, 1f)).onFinished, delegate () {
						sortingButton.GetComponent<BoxCollider>().enabled = true;
					});

				});

			} else {
				
				isOpened = false;
				sortingSprite.color = new Color(242f / 255f, 158f / 255f, 7f / 255f);
				sortingArrow.flip = UIBasicSprite.Flip.Nothing;

				EventDelegate.Set(TweenScale.Begin(sortingMenu, 0.1f, new Vector3(1f, 0f, 1f)).onFinished, delegate () {

					EventDelegate.Set(TweenWidth.Begin(sortingFrameTop, 0.1f, 56).onFinished, delegate () {
						sortingFrame.SetActive(false);
						sortingButton.GetComponent<BoxCollider>().enabled = true;
					});

				});
				
			}
			
		}
		
		#endregion

		#region Clear

		/// <summary>
		/// Destroys every item and filler and clears the selector; Destroy takes effect at frame
		/// end, so the objects remain until then while the lists are already empty.
		/// </summary>
		public void ClearList() {
			
			#region CMNT - itemList
			
			if(itemList != null) {
				
				foreach(GameObject item in itemList) {
					
					Destroy(item);
					
				}
				
				itemList.Clear();
				
			}
			
			#endregion
			
			ClearEmptyList();

			if(itemSelector != null) {

				itemSelector.AllClear();

			}

		}
		
		#endregion
		
		public virtual void Back() {
			
			SoundManager.Instance.CancleSoundPlay();
			
			gameObject.SetActive(false);
			
		}
		
		#region Item Used

		public void DeleteItemInInventory(List<GameObject> usedList) {

			// For each removed object a filler is added: an empty cell while a character or
			// accessory list stays below the account's capacity, or a space cell when fillers are
			// hidden and six or fewer items remain.
			foreach(GameObject obj in usedList) {

				
				itemList.Remove(obj);
				
				DestroyImmediate(obj);
				
				if(isShowEmptyList) {
					
					if(inventoryType == InventoryType.Character && itemList.Count < AccountManager.Instance.Account.inventory.characterInventoryMaxCount) {
						
						AddEmptyTemplate();
						
					} else if(inventoryType == InventoryType.Accessory && itemList.Count < AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount) {
						
						AddEmptyTemplate();
						
					}
					
				} else {
					if(itemList.Count <= 6) {
						AddSpaceTemplate();
					}
				}
			}
			
			grid.Reposition();

		}
		
		/// <summary>
		/// Single-object form of the method above, with the same refill rules.
		/// </summary>
		public void DeleteItemInInventory(GameObject usedItem) {
			
			
			itemList.Remove(usedItem);
			
			DestroyImmediate(usedItem);
			
			if(isShowEmptyList) {
				
				if(inventoryType == InventoryType.Character && itemList.Count < AccountManager.Instance.Account.inventory.characterInventoryMaxCount) {
					
					AddEmptyTemplate();
					
				} else if(inventoryType == InventoryType.Accessory && itemList.Count < AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount) {
					
					AddEmptyTemplate();
					
				}
				
			} else {
				if(itemList.Count <= 6) {
					AddSpaceTemplate();
				}
			}
			
			grid.Reposition();
			
		}
		#endregion

		#region ETC

		protected void AddEmptyTemplate() {
			GameObject templateObj = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load( "Prefabs/UI/Inventory/EmptyTemplate", false )as GameObject);
			templateObj.GetComponent<EmptyTemplate>().SetData(false);
			emptyList.Add(templateObj);
		}

		/// <summary>
		/// The template is switched on only while it is copied, so the copy starts active and the
		/// template itself stays hidden.
		/// </summary>
		protected void AddSpaceTemplate() {
			if(spaceTemplate == null) {
				return;
			}
			spaceTemplate.SetActive(true);
			GameObject templateObj = NGUITools.AddChild(grid.gameObject, spaceTemplate);
			emptyList.Add(templateObj);
			spaceTemplate.SetActive(false);
		}

		public void OpenDetailPopup(GameObject item) {

			itemDetailObject = item;

			// Characters open a detail scene; accessories open a popup under this object. For an
			// owned accessory, either answer in the popup calls RefreshAccessoryProtectInfo;
			// otherwise only accessoryData is shown.
			switch(inventoryType) {

				case InventoryType.Character:

					if(item.GetComponent<CharacterElement>() != null) {
						if(item.GetComponent<CharacterElement>().character != null) {
							SceneManager.Instance.SetCharacterDetailData(item.GetComponent<CharacterElement>().character);
							SceneManager.Instance.GoTo(SceneName.CHARACTERDETAILINFO);
						}
					}

					break;

				case InventoryType.Accessory:

					if(item.GetComponent<AccessoryElement>() != null) {

						GameObject itemDetailPop = NGUITools.AddChild(gameObject, ObjectLoader.Load( "Prefabs/ItemDetailPopup", false ) as GameObject);
						
						if(item.GetComponent<AccessoryElement>().accessory != null) {
							
							itemDetailPop.GetComponent<ItemDetailPopup>().SetData(item.GetComponent<AccessoryElement>().accessory, ItemDetailPopup.PopupType.Detail);
							itemDetailPop.GetComponent<ItemDetailPopup>().selectOK = RefreshAccessoryProtectInfo;
							itemDetailPop.GetComponent<ItemDetailPopup>().selectNO = RefreshAccessoryProtectInfo;
							
						} else {
							
							itemDetailPop.GetComponent<ItemDetailPopup>().SetData(item.GetComponent<AccessoryElement>().accessoryData, ItemDetailPopup.PopupType.Detail);
							
						}
						
					}
					break;
			}

		}

		/// <summary>
		/// Empty hook for subclasses.
		/// </summary>
		protected virtual void RefreshAccessoryProtectInfo() {

		}

		public GameObject FindElementObjectByObjectId(string objectId) {

			GameObject element = itemList.Find(it => it.name == objectId);

			return element;
		}

		/// <summary>
		/// Copies references and settings from another inventory, so both share the same UI
		/// objects; the lists, sort state, scrollBar, sortingButton and spaceTemplate are not
		/// copied.
		/// </summary>
		public void Clone(BaseInventory baseInventory) {

			headerDescription = baseInventory.headerDescription;
			descriptionKey = baseInventory.descriptionKey;
			tabButtonBackground = baseInventory.tabButtonBackground;
			scrollView = baseInventory.scrollView;
			grid = baseInventory.grid;
			sorting = baseInventory.sorting;
			sortingMenu = baseInventory.sortingMenu;
			sortingSprite = baseInventory.sortingSprite;
			sortingArrow = baseInventory.sortingArrow;
			sortingLabel = baseInventory.sortingLabel;
			currentSortName = baseInventory.currentSortName;
			sortingFrame = baseInventory.sortingFrame;
			sortingFrameTop = baseInventory.sortingFrameTop;
			maxItemCount = baseInventory.maxItemCount;
			maxSelectCount = baseInventory.maxSelectCount;
			itemCountLabel = baseInventory.itemCountLabel;
			isMultiSelect = baseInventory.isMultiSelect;
			closeAfterLoading = baseInventory.closeAfterLoading;
			inventoryType = baseInventory.inventoryType;
			isOpened = baseInventory.isOpened;
		}

		#endregion

		#endregion
		
	}
}
