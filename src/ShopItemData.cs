/*
 * Plain data holder for one shop bundle entry: ids, price, limit, sale period and reward.
 */
using System;
using Shield;

public class ShopItemData
{
    #region Public
    public string bundleShopItemId;
    public string buyType;
    public int price;
    public int buyLimit;
    public DateTime startDate;
    public DateTime endDate;
    public RewardData itemList;
    #endregion
}
