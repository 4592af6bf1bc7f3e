/*
 * Builds the shop catalogue and shows it across several tabbed scroll views. Init starts the list
 * with four fixed items, each costing 1 stone and each calling a ShopScene method. It then appends
 * the account's bundle items, finds each view's grid and item template, and rebuilds every view.
 * View 0 lists all items, and each other view lists the items whose category value equals its
 * index. Each row is a clone of the view's template, filled in by ShopItemElement.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

public class ShopItemList : MonoBehaviour
{
    private List<ShopBundleList.ItemData> itemList;

    [SerializeField]
    private ShopScene shopScene;

    [SerializeField]
    private List<GameObject> viewList;

    private List<GameObject> grids = new List<GameObject>();

    private List<GameObject> itemTemplates = new List<GameObject>();

    public List<ShopBundleList.ItemData> getShopItemList()
    {
        return this.itemList;
    }

    public void Init()
    {
        // The list is made anew on each Init, so calling it again does not stack duplicate items.
        this.itemList = new List<ShopBundleList.ItemData>();
        this.AddItem("アクセサリー枠拡張", ShopBundleList.Category.Extend, "stone", 1, "extendAccessory", new EventDelegate(delegate
        {
            this.shopScene.ExtendAccessoryInventory();
        }));
        this.AddItem("キャラクター枠拡張", ShopBundleList.Category.Extend, "stone", 1, "extendCharacter", new EventDelegate(delegate
        {
            this.shopScene.ExtendCharacterInventory();
        }));
        this.AddItem("AP回復", ShopBundleList.Category.Recovery, "stone", 1, "AP", new EventDelegate(delegate
        {
            this.shopScene.CreateAPShortagePopup();
        }));
        this.AddItem("BP回復", ShopBundleList.Category.Recovery, "stone", 1, "BP", new EventDelegate(delegate
        {
            this.shopScene.CreateBPShortagePopup();
        }));
        // The grid and template lookups run again only when their counts differ from viewList, so
        // views swapped at equal count keep the old cached objects.
        if (this.grids.Count != this.viewList.Count)
        {
            this.grids.Clear();
            for (int i = 0; i < this.viewList.Count; i++)
            {
                this.grids.Add(this.viewList[i].transform.FindChild("ScrollView/Grid").gameObject);
            }
        }
        if (this.itemTemplates.Count != this.viewList.Count)
        {
            this.itemTemplates.Clear();
            for (int j = 0; j < this.viewList.Count; j++)
            {
                this.itemTemplates.Add(this.viewList[j].transform.FindChild("ScrollView/itemTemplate").gameObject);
            }
        }
        // Bundle items must be added before the views are built, or they appear in no view.
        this.GetBundleShopItemList();
        for (int k = 0; k < this.viewList.Count; k++)
        {
            this.InitScrollView(k);
        }
    }

    private void AddItem(string name, ShopBundleList.Category category, string buyType, int price, string iconImagePath, EventDelegate buttonEvent)
    {
        ShopBundleList.ItemData item = new ShopBundleList.ItemData
        {
            bundleShopItemId = name,
            productName = name,
            category = category,
            buyType = buyType,
            price = price,
            iconImagePath = iconImagePath,
            buttonEvent = buttonEvent,
            buyLimit = 0
        };
        this.itemList.Add(item);
    }

    private void GetBundleShopItemList()
    {
        // Each loop pass declares its own item, so every button's closure keeps the id of the
        // bundle it was made for.
        for (int i = 0; i < Enumerable.Count<ShopBundleList.ItemData>(AccountManager.Instance.Account.shopBundleList.getShopBundleList()); i++)
        {
            ShopBundleList.ItemData item = AccountManager.Instance.Account.shopBundleList.getShopBundleList()[i];
            // Bundle items all get the All category, so besides view 0 they show only in the view
            // whose index equals All's numeric value.
            item.category = ShopBundleList.Category.All;
            item.buttonEvent = new EventDelegate(delegate
            {
                this.shopScene.onBundleItemButton(item.bundleShopItemId);
            });
            this.itemList.Add(item);
        }
    }

    private void InitScrollView(int index)
    {
        UnityEngine.Debug.Log("InitScrollView() : " + index);
        this.RemoveItemList(index);
        IEnumerable<ShopBundleList.ItemData> enumerable;
        if (index == 0)
        {
            IEnumerable<ShopBundleList.ItemData> allItems = this.itemList;
            enumerable = allItems;
        }
        else
        {
            // The view index is cast straight to Category, so viewList order must follow the enum
            // values; view 2 shows items whose category is 2.
            enumerable = Enumerable.Where<ShopBundleList.ItemData>(this.itemList, (ShopBundleList.ItemData a) => a.category == (ShopBundleList.Category)index);
        }
        IEnumerable<ShopBundleList.ItemData> source = enumerable;
        // Keys are bundleShopItemId, and the fixed items use their name as id; two items with the
        // same id in one view make ToDictionary throw.
        Dictionary<string, ShopBundleList.ItemData> source2 = Enumerable.ToDictionary<ShopBundleList.ItemData, string>(source, (ShopBundleList.ItemData a) => a.bundleShopItemId);
        // Rows are grouped by category value, ascending; within one category they follow the
        // dictionary's enumeration order.
        IOrderedEnumerable<KeyValuePair<string, ShopBundleList.ItemData>> orderedEnumerable = Enumerable.OrderBy<KeyValuePair<string, ShopBundleList.ItemData>, ShopBundleList.Category>(source2, (KeyValuePair<string, ShopBundleList.ItemData> a) => a.Value.category);
        foreach (KeyValuePair<string, ShopBundleList.ItemData> current in orderedEnumerable)
        {
            GameObject gameObject = NGUITools.AddChild(this.grids[index].gameObject, this.itemTemplates[index]);
            gameObject.SetActive(true);
            gameObject.name = ((current.Value.productName != null) ? current.Value.productName : "noname");
            gameObject.GetComponent<ShopItemElement>().Init(current.Value);
        }
        // Reposition lays out the newly added rows, then the grid's parent UIScrollView is
        // scrolled back to its start.
        this.grids[index].GetComponent<UIGrid>().repositionNow = true;
        this.grids[index].GetComponent<UIGrid>().Reposition();
        this.grids[index].transform.parent.GetComponent<UIScrollView>().ResetPosition();
    }

    private void RemoveItemList(int index)
    {
        // DestroyImmediate removes the child at once, so childCount falls and the loop ends; a
        // deferred Destroy would leave the count unchanged and loop forever.
        while (this.grids[index].transform.childCount > 0)
        {
            UnityEngine.Object.DestroyImmediate(this.grids[index].transform.GetChild(0).gameObject);
        }
    }
}
