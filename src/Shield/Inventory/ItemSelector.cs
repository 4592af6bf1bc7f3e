using System.Collections.Generic;
using UnityEngine;

namespace Shield.Inventory
{
    /// <summary>
    /// The tiles picked in an inventory, in pick order. Select toggles a tile: a picked tile is
    /// released, a free one is picked while under maxSelectCount. Picked tiles show their cover.
    /// </summary>
    public class ItemSelector
    {
        private readonly List<GameObject> selectedList = new List<GameObject>();
        private int maxSelectCount;

        public ItemSelector() : this(int.MaxValue)
        {
        }

        public ItemSelector(int maxSelectCount)
        {
            this.maxSelectCount = maxSelectCount;
        }

        public int Count
        {
            get
            {
                selectedList.RemoveAll(it => it == null);
                return selectedList.Count;
            }
        }

        public void SetMaxSelectCount(int maxSelectCount)
        {
            this.maxSelectCount = maxSelectCount;
        }

        /// <summary>
        /// Toggles the tile. The cover shows coverText, or the pick order when it is null.
        /// Returns true when the tile is picked afterwards.
        /// </summary>
        public bool Select(GameObject item, string coverText = null)
        {
            if (item == null)
            {
                return false;
            }
            if (selectedList.Contains(item))
            {
                RemoveItem(item);
                return false;
            }
            if (Count >= maxSelectCount)
            {
                return false;
            }
            selectedList.Add(item);
            Cover(item).Check(coverText ?? selectedList.Count.ToString());
            return true;
        }

        /// <summary>
        /// Releases the tile; the covers of later picks move up one number.
        /// </summary>
        public void RemoveItem(GameObject item)
        {
            if (item == null || !selectedList.Remove(item))
            {
                return;
            }
            Cover(item).Uncheck();
            for (int i = 0; i < selectedList.Count; i++)
            {
                ItemCover cover = selectedList[i] != null ? selectedList[i].GetComponent<ItemCover>() : null;
                if (cover != null && cover.isNumbered)
                {
                    cover.Check((i + 1).ToString());
                }
            }
        }

        public void AllClear()
        {
            foreach (GameObject item in selectedList)
            {
                if (item != null)
                {
                    Cover(item).Uncheck();
                }
            }
            selectedList.Clear();
        }

        public bool IsSelected(GameObject item)
        {
            return selectedList.Contains(item);
        }

        public List<GameObject> GetSelectedObjectList()
        {
            selectedList.RemoveAll(it => it == null);
            return new List<GameObject>(selectedList);
        }

        /// <summary>
        /// True when a picked tile is of SR rank or higher, so selling it asks first.
        /// </summary>
        public bool IsExistOverSRGrade()
        {
            foreach (GameObject item in GetSelectedObjectList())
            {
                BaseElement element = item.GetComponent<BaseElement>();
                if (element != null && element.rank >= CharacterData.CardRank.SR)
                {
                    return true;
                }
            }
            return false;
        }

        private static ItemCover Cover(GameObject item)
        {
            ItemCover cover = item.GetComponent<ItemCover>();
            return cover != null ? cover : item.AddComponent<ItemCover>();
        }
    }
}
