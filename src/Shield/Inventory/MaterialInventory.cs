/*
 * Fills the material inventory grid from the account's materials, splitting each material's count
 * into cells of at most 999. Start sets the item limit and sort order, then begins the base
 * initialization coroutine. Initialize rebuilds the cells through RefreshInventory. Clicks reach
 * the item selector only when multi-select is on, and OnEnable turns it off.
 */
using System.Linq;

using UnityEngine;

namespace Shield.Inventory
{
    public class MaterialInventory : BaseInventory
    {
        /// <summary>
        /// This is the largest count one cell holds. A count of 2500 yields cells of 999, 999 and
        /// 502, because the loop stops once the remainder drops to zero or below. A count of zero
        /// creates no cell.
        /// </summary>
        private const int BUNDLE = 999;

        private void OnEnable()
        {
            isMultiSelect = false;
            itemSelector.SetMaxSelectCount(maxSelectCount);
        }

        private void Start()
        {
            maxItemCount = 999999;
            sort = Sort.ObtainTime;
            grid.hideInactive = false;
            StartCoroutine(InitializeBase(true));
        }

        public override void Initialize()
        {
            RefreshInventory();
        }

        public void RefreshInventory()
        {
            foreach (var origin in AccountManager.Instance.Account.MaterialInventory.Values)
            {
                for (var stack = origin.count; stack > 0; stack -= BUNDLE)
                {
                    var cell = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
                    var element = cell.AddComponent<MaterialItemElement>();
                    element.Factory(cell.GetComponent<BaseElement>());
                    DestroyImmediate(cell.GetComponent<BaseElement>());
                    element.SetData(origin, (stack > BUNDLE) ? BUNDLE : stack);
                    itemList.Add(cell);
                    // The count is checked after the Add, so only the first 41 cells start active.
                    cell.SetActive(itemList.Count < 42);

                    element.RegisterOnClickDelegate(SelectItem);
                }
            }

            // When there are six cells or fewer, six placeholder cells are appended.
            if (itemList.Count + emptyList.Count <= 6)
            {
                for (var i = 0; i < 6; ++i)
                    AddSpaceTemplate();
            }

            RefreshCountLabel();
            VisibleItemList(0, 7);
            // The scroll bar is shown only once there are at least 24 item cells.
            VisibleScrollBar(itemList.Count >= 24);
            ResetGridPosition();
        }

        public void RefreshScrollview()
        {
            // maxCellCount follows the current number of item cells before any placeholders are
            // added.
            maxCellCount = itemList.Count;

            if (maxCellCount <= 6)
            {
                for (var i = 0; i < 6; ++i)
                    AddSpaceTemplate();
            }

            VisibleItemList(0, 7);
            ResetScrollView();
            ResetGridPosition();
        }

        public void RefreshCountLabel()
        {
            itemCountLabel.text = itemList.Count.ToString();
        }

        public void SelectItem(GameObject item)
        {
            // In single-select mode a click does nothing here.
            if (isMultiSelect)
                itemSelector.Select(item);
        }
    }
}
