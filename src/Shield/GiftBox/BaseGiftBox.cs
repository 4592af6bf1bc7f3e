/*
 * Drives a scrolling gift list that keeps only the rows near the visible window active and keeps a
 * UIScrollView and a UISlider in step. Init resets the positions, hooks the scroll view movement
 * events, shows the first rows and captures cellCount from itemList, so itemList must be filled
 * before Init runs. Dragging or momentum moves the slider and re-culls the rows around the current
 * one. Moving the slider (OnScrollBar) sets the scroll view position and clip offset directly.
 * isScrollViewMoving stops the slider callback from moving the view while the view itself is
 * moving. Each entry in itemList counts as one row.
 */
using UnityEngine;
using System.Collections.Generic;
using Shield.GiftBox;

namespace Shield.GiftBox {
	public class BaseGiftBox : MonoBehaviour {
		public const int maxGiftCount = 200;
		/// <summary>
		/// For a current row r, rows r-4 to r+8 stay active, clamped at 0. CELL_ROWS_VIEW_COUNT is
		/// the number of rows on screen used in the slider arithmetic.
		/// </summary>
		protected const int CELL_ROWS_TOP = 8;
		protected const int CELL_ROWS_BOTTOM = -4;
		protected const int CELL_ROWS_VIEW_COUNT = 3;
		protected const float SCROLLVIEW_BASE_CLIP_OFFSET_X = -26.0f;
		protected const float SCROLLVIEW_BASE_CLIP_OFFSET_Y = -342.0f;
		/// <summary>
		/// Wherever the view is moved, the position changes by +y and the clip offset by -y from
		/// these bases, so the clipped area stays over the same screen region.
		/// </summary>
		private const float SCROLLVIEW_BASE_POSITION_X = -148.0f;
		private const float SCROLLVIEW_BASE_POSITION_Y = -106.0f;

		public BoxType boxType;
		public GameObject tabButtonBackground;
		public UIScrollView scrollView;
		public UIGrid grid;
		public UISlider scrollBar;

		protected List<GameObject> itemList = new List<GameObject>();
		protected Vector3 gridBasePosition = new Vector3(0f, 261.8f, 0f);
		protected int cellCount;

		protected int prevStartRow;
		protected int prevEndRow;
		private bool isScrollViewMoving;
		private int scrollBarRow;

		/// <summary>
		/// ギフト一覧初期化
		/// </summary>
		public void Init() {
			// ScrollViewとグリッドの初期位置設定
			ResetScrollViewPosition();
			scrollView.ResetPosition();

			// スクロールビューの移動開始と終了時に呼ばれるイベントを設定する
			scrollView.onMomentumMove = onScrollViewMoving;
			scrollView.onStoppedMoving = onScrollViewStopMoving;

			// 表示対象 0行目から8行目を表示し、表示対象外は非表示にする
			VisibleItemList(0, CELL_ROWS_TOP);
			scrollBar.value = 0;
			cellCount = itemList.Count;

			ResetGridPosition();
		}

		void Update() {
			if (scrollView.isDragging) {
				onScrollViewMoving();
			}
		}

		/// <summary>
		/// スクロールビューの移動時に呼ばれるイベント
		/// 現在表示すべき範囲のアイテムを表示し、他は非表示にする
		/// </summary>
		private void onScrollViewMoving() {
			// For example, with cellHeight 100, cellCount 20 and a view 500 above its base, the
			// slider becomes 5 / (20 - 3 - 0.5) ≈ 0.303. The extra half row matches the half-row
			// overshoot that OnScrollBar applies at value 1.
			isScrollViewMoving = true;

			// スクロールバーの位置を設定
			scrollBar.value = (float)((scrollView.transform.localPosition.y - SCROLLVIEW_BASE_POSITION_Y) / grid.cellHeight) / (cellCount - CELL_ROWS_VIEW_COUNT - 0.5f);

			// listの要素数が８未満の場合これ以上の処理はしない
			if (itemList.Count < CELL_ROWS_TOP) {
				// With fewer than eight items, the range 0 to 8 set by Init already activates
				// every item, so no culling is needed.
				return;
			}

			// 現在表示している行を計算してアイテム表示/非表示をする
			int row = (int)((scrollView.transform.localPosition.y - SCROLLVIEW_BASE_POSITION_Y) / grid.cellHeight);
			// For example, row 10 shows rows 6 to 18, while row 2 starts at 0, and VisibleItemList
			// then forces the end to 8.
			int startRow = (row + CELL_ROWS_BOTTOM >= 0) ? row + CELL_ROWS_BOTTOM : 0;
			VisibleItemList(startRow, row + CELL_ROWS_TOP);
		}

		/// <summary>
		/// スクロールビューの停止時に呼ばれるイベント
		/// </summary>
		private void onScrollViewStopMoving() {
			isScrollViewMoving = false;
		}

		/// <summary>
		/// 指定以外のアイテムを非表示にする
		/// </summary>
		/// <param name="startRow">表示開始行</param>
		/// <param name="endRow">表示終了行</param>
		protected void VisibleItemList(int startRow, int endRow) {
			// When the start is at or below 0, the requested end is ignored and indices 0 to 8
			// (nine items) are shown.
			if (startRow <= 0) {
				endRow = CELL_ROWS_TOP;
			}

			// 表示対象行を保存
			prevStartRow = startRow;
			prevEndRow = endRow;

			for (int i = 0; i < itemList.Count; i++) {
				// 指定した行の要素を表示する
				itemList[i].SetActive((i >= startRow) && (i <= endRow));
			}
		}

		/// <summary>
		/// スクロールバーの移動時に呼ばれるイベント
		/// 表示行とスクロールビューの移動位置を設定
		/// </summary>
		public void OnScrollBar() {
			// 操作したのがスクロールビューの移動時であれば処理しない
			if (isScrollViewMoving) {
				return;
			}

			// For example, value 0.5 with cellCount 20 gives row (int)8.5 = 8. Value 1 gives 17,
			// which is lowered to 16 and then offset by a further half row below.
			int row = (int)(scrollBar.value * (cellCount - CELL_ROWS_VIEW_COUNT));
			if (scrollBar.value == 1f) {
				row--;
			} else {
				row = (row >= 0) ? row : 0;
			}

			// An unchanged row is skipped to avoid needless moves, but value 1 always repositions.
			if (scrollBarRow == row && scrollBar.value != 1f) {
				return;
			}
			scrollBarRow = row;

			float y = row * grid.cellHeight;
			if (scrollBar.value == 1f) {
				// scrollBarRow is restored to the unlowered row, so any later slider value under 1
				// computes a different row and repositions the view off the end.
				scrollBarRow++;
				y = row * grid.cellHeight + grid.cellHeight * 0.5f;
			}

			scrollView.transform.localPosition = new Vector3(SCROLLVIEW_BASE_POSITION_X, SCROLLVIEW_BASE_POSITION_Y + y, 0);
			scrollView.panel.clipOffset = new Vector2(SCROLLVIEW_BASE_CLIP_OFFSET_X, SCROLLVIEW_BASE_CLIP_OFFSET_Y - y);

			// row - 4 can be negative here; VisibleItemList then shows indices 0 to 8.
			VisibleItemList(row + CELL_ROWS_BOTTOM, row + CELL_ROWS_TOP);
		}

		/// <summary>
		/// スクロールビューの基準位置設定
		/// </summary>
		protected void ResetScrollViewPosition() {
			scrollBar.value = 0f;
			scrollView.transform.localPosition = new Vector3(SCROLLVIEW_BASE_POSITION_X, SCROLLVIEW_BASE_POSITION_Y, 0);
			scrollView.panel.clipOffset = new Vector2(SCROLLVIEW_BASE_CLIP_OFFSET_X, SCROLLVIEW_BASE_CLIP_OFFSET_Y);
		}

		/// <summary>
		/// グリッド基準位置設定
		/// </summary>
		protected void ResetGridPosition() {
			grid.transform.localPosition = gridBasePosition;
			grid.Reposition();
		}

		/// <summary>
		/// タブ切り替え時のスクロールバー設定
		/// </summary>
		/// <param name="enable">Enable.</param>
		protected void VisibleScrollBar(bool enable) {
			scrollBar.gameObject.SetActive(enable);
		}

		/// <summary>
		/// スクロールビューの位置をY座標を指定したぶん移動する
		/// </summary>
		/// <param name="count"></param>
		protected void AddScrollViewPositionY(int count) {
			// 表示行の個数分スクロールビューの移動位置を設定
			float y = count * grid.cellHeight;
			// This moves the view relative to its current position, not from the base. For
			// example, count 2 with cellHeight 100 shifts y by +200 and the clip offset by -200.
			// Item visibility is not updated here.
			scrollView.transform.localPosition = new Vector3(SCROLLVIEW_BASE_POSITION_X,
				scrollView.transform.localPosition.y + y, 0);
			scrollView.panel.clipOffset = new Vector2(SCROLLVIEW_BASE_CLIP_OFFSET_X,
				scrollView.panel.clipOffset.y - y);

			// スクロールバーの位置を設定
			scrollBar.value = (float)((scrollView.transform.localPosition.y - SCROLLVIEW_BASE_POSITION_Y) / grid.cellHeight) / (cellCount - CELL_ROWS_VIEW_COUNT - 0.5f);
		}
	}
}
