/*
 * Handles shop calls on the logic server: crediting a store receipt, listing and buying bundle
 * items, and reading the total cash purchased. Each method posts its fields through
 * CompleteRequest and GetResponse and, on success, writes the returned balances into the shared
 * account from AccountManager.Instance before calling back; on error it only calls HandleError.
 * BuyBundleShopItem relies on ShopBundleList already holding the bundle being bought.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace Shield.Network
{
    public class ShopProtocol : BaseProtocol
    {
        private static class Protocol
        {
            public const string buyStone = "/plugin/logicServer/shop/buyStone";
            public const string getBundleShopItemList = "/plugin/logicServer/shop/getBundleShopItemList";
            public const string buyBundleShopItem = "/plugin/logicServer/shop/buyBundleShopItem";
            public const string getCumulativePurchasedCash = "/plugin/logicServer/shop/getCumulativePurchasedCash";
        }

        public ShopProtocol()
        {
        }

        /// <summary>
        /// Sends a store receipt and sets cashStone from the reply; the purchaseData object is
        /// mapped into PurchaseDataObject only to log its transaction and product ids.
        /// </summary>
        public void BuyStone(string receipt, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            post.AddField("receipt", receipt);

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.buyStone, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    JsonData json = r.json.FirstArrayData("result");
                    AccountManager.Instance.Account.cashStone.Value = (int)json["cashStone"];
                    PurchaseDataObject data = JsonMapper.ToObject<PurchaseDataObject>(json["purchaseData"].ToJson());
                    Debug.Log("purchaseData : " + data.transactionId + " / " + data.productId);
                    callback(r);
                }
                else
                {
                    HandleError(r.errors);
                }
            });
        }

        /// <summary>
        /// Passes the bundle list response to the caller as is; ShopBundleList is not filled here.
        /// </summary>
        public void GetBundleShopItemList(Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.getBundleShopItemList, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    callback(r);
                }
                else
                {
                    HandleError(r.errors);
                }
            });
        }

        public void BuyBundleShopItem(string bundleShopItemId, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            post.AddField("bundleShopItemId", bundleShopItemId);

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.buyBundleShopItem, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    JsonData json = r.json.FirstArrayData("result");
                    // If no bundle in ShopBundleList matches, Find gives null and this assignment
                    // throws, so the list must already contain bundleShopItemId before buying.
                    AccountManager.Instance.Account.ShopBundleList.Find(a => a.bundleShopItemId == bundleShopItemId).boughtCount = (int)json["boughtCount"];

                    // Each balance is replaced only if its key is in the reply; e.g. a reply with
                    // just gold and gifts leaves both stone balances untouched.
                    if (jsonContainsKey(json, "freeStone"))
                    {
                        AccountManager.Instance.Account.freeStone.Value = (int)json["freeStone"];
                    }
                    if (jsonContainsKey(json, "cashStone"))
                    {
                        AccountManager.Instance.Account.cashStone.Value = (int)json["cashStone"];
                    }
                    if (jsonContainsKey(json, "gold"))
                    {
                        // Gold is read as long, while the other balances are read as int.
                        AccountManager.Instance.Account.gold.Value = (long)json["gold"];
                    }
                    if (jsonContainsKey(json, "gachaPoint"))
                    {
                        AccountManager.Instance.Account.gachaPoint.Value = (int)json["gachaPoint"];
                    }
                    if (jsonContainsKey(json, "raidPoint"))
                    {
                        AccountManager.Instance.Account.raidPoint.Value = (int)json["raidPoint"];
                    }

                    // Each gift in the reply's gifts array is added to GiftBox under its giftId,
                    // and entries with an empty giftId are skipped. Only InvalidOperationException
                    // is caught, and the callback still runs after it.
                    try
                    {
                        for (var i = 0; i < json["gifts"].Count; i++)
                        {
                            JsonData jsonData = json["gifts"][i];
                            var item = JsonMapper.ToObject<Gift>(jsonData.ToJson());
                            if (item.giftId == string.Empty) continue;

                            AccountManager.Instance.Account.GiftBox.Add(item.giftId, item);
                        }
                    }
                    catch (InvalidOperationException e)
                    {
                        Debug.LogError(e.ToString());
                    }

                    callback(r);
                }
                else
                {
                    HandleError(r.errors);
                }
            });
        }

        /// <summary>
        /// Reads the account's cumulative purchased cash and stores it in cash as an int.
        /// </summary>
        public void GetCumulativePurchasedCash(Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.getCumulativePurchasedCash, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    JsonData json = r.json.FirstArrayData("result");
                    AccountManager.Instance.Account.cash.Value = (int)json["cash"];
                    callback(r);
                }
                else
                {
                    HandleError(r.errors);
                }
            });
        }

        /// <summary>
        /// Shape of the purchaseData object in the buyStone reply, which JsonMapper fills by field
        /// name; BuyStone reads only transactionId and productId.
        /// </summary>
        public struct PurchaseDataObject
        {
            public string transactionId;
            public string productId;
            public long purchaseDate;
            public int quantity;
        }
    }
}
