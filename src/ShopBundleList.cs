using System;
using System.Collections.Generic;
using UnityEngine;
using Shield.ShopBundle;

/// <summary>
/// The bundles on sale in the shop, loaded from the server after login.
/// </summary>
public class ShopBundleList
{
    /// <summary>
    /// Shop tab of an item; tab 0 lists everything, tab n lists the category with value n.
    /// </summary>
    public enum Category
    {
        None,
        All,
        Extend,
        Recovery
    }

    /// <summary>
    /// One shop row. Server bundles fill the JSON fields; the shop scene adds the sprite and the
    /// button event.
    /// </summary>
    public class ItemData
    {
        public string bundleShopItemId;
        public string productName;
        public Category category;
        public string buyType;
        public int price;
        public string iconImagePath;
        public int buyLimit;
        public int boughtCount;
        public DateTime endDate;
        public RewardData[] itemList;
        public Sprite spriteImage;
        public EventDelegate buttonEvent;
    }

    private List<ItemData> itemList = new List<ItemData>();

    public List<ItemData> getShopBundleList()
    {
        return itemList;
    }

    /// <summary>
    /// Reloads the bundle list; on an error the old list stays.
    /// </summary>
    public void Refreash()
    {
        CServer.Instance.Shop.GetBundleShopItemList((r) =>
        {
            itemList = BundleShopItemReader.Read(r.json["result"]);
        });
    }
}
