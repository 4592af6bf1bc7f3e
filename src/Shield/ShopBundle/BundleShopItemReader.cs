/*
 * Converts a JSON array of bundle shop entries into ShopBundleList.ItemData rows. Read walks the
 * array with the private helpers Has, Text and Number, which turn absent or null fields into null
 * text or zero instead of failing.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Shield.ShopBundle
{
    /// <summary>
    /// Turns the getBundleShopItemList result into shop rows.
    /// </summary>
    public static class BundleShopItemReader
    {
        public static List<ShopBundleList.ItemData> Read(JsonData array)
        {
            List<ShopBundleList.ItemData> list = new List<ShopBundleList.ItemData>();
            // Anything but an array gives an empty list, never null.
            if (array == null || !array.IsArray)
            {
                return list;
            }
            for (int i = 0; i < array.Count; i++)
            {
                JsonData json = array[i];
                ShopBundleList.ItemData item = new ShopBundleList.ItemData();
                item.bundleShopItemId = Text(json, "bundleShopItemId");
                item.productName = Text(json, "productName");
                item.buyType = Text(json, "buyType");
                item.iconImagePath = Text(json, "iconImagePath");
                item.price = Number(json, "price");
                item.buyLimit = Number(json, "buyLimit");
                item.boughtCount = Number(json, "boughtCount");
                // Every row is put in the All category; no JSON field is consulted for it.
                item.category = ShopBundleList.Category.All;
                string endDate = Text(json, "endDate");
                // A missing or empty end date becomes DateTime.MaxValue, an item that never ends.
                // Convert.ToDateTime parses with the current culture and throws on text it cannot
                // parse.
                item.endDate = string.IsNullOrEmpty(endDate) ? DateTime.MaxValue : Convert.ToDateTime(endDate);
                // The reward array is re-serialised and mapped to RewardData with LitJson, and a
                // missing or non-array itemList gives an empty array.
                item.itemList = Has(json, "itemList") && json["itemList"].IsArray
                    ? JsonMapper.ToObject<RewardData[]>(json["itemList"].ToJson())
                    : new RewardData[0];
                list.Add(item);
            }
            return list;
        }

        private static bool Has(JsonData json, string key)
        {
            // IsObject and Contains are checked before json[key] is read, so a non-object or a
            // missing key gives false instead of an indexer read.
            return json.IsObject && ((System.Collections.IDictionary)json).Contains(key) && json[key] != null;
        }

        private static string Text(JsonData json, string key)
        {
            return Has(json, key) ? json[key].ToString() : null;
        }

        private static int Number(JsonData json, string key)
        {
            if (!Has(json, key))
            {
                return 0;
            }
            JsonData value = json[key];
            // Accepts an int, a long narrowed by an unchecked cast, or text. For example "120"
            // parses to 120, while text that is not an integer makes int.Parse throw.
            return value.IsInt ? (int)value : (value.IsLong ? (int)(long)value : int.Parse(value.ToString()));
        }
    }
}
