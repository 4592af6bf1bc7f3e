/*
 * Sends item creation and sale requests to the logic server and applies the results to the
 * account's material inventory and gold. Each method posts form fields through CompleteRequest and
 * GetResponse and, unlike the inventory calls, invokes the caller's callback after both the
 * success handling and HandleError.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Shield.Network
{
    public class ItemProtocol : BaseProtocol
    {
        private static class Protocol
        {
            public const string createItem = "/plugin/logicServer/item/createItem";
            public const string sellItem = "/plugin/logicServer/item/sellItem";
        }

        public ItemProtocol()
        {
        }

        /// <summary>
        /// Creates the given material items for userCode, sending the whole array as one JSON
        /// string in the items field; on success the inventory grows from the server's result, not
        /// from the items argument.
        /// </summary>
        public void CreateItems(string userCode, MaterialItem[] items, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            post.AddField("userCode", userCode);
            post.AddField("items", JsonMapper.ToJson(items));

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.createItem, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    JsonData _json = r.json["result"];
                    // Every result object is added, one per created item.
                    for (int i = 0; i < _json.Count; i++)
                    {
                        AccountManager.Instance.Account.inventory.Add(JsonMapper.ToObject<MaterialInventoryItem>(_json[i].ToJson()));
                    }
                }
                else
                {
                    HandleError(r.errors);
                }
                callback(r);
            });
        }

        public void SellItem(List<MaterialInventoryItem> items, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            // Every space in the serialized JSON, including those inside string values, becomes
            // '+'; e.g. a value "a b" is sent as "a+b".
            post.AddField("items", JsonMapper.ToJson(items).Replace(' ', '+'));

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.sellItem, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    JsonData json = r.json.FirstArrayData("result");
                    // Gold is replaced only when the reply carries it; otherwise local gold is
                    // left as it was.
                    if(jsonContainsKey(json, "gold"))
                    {
                        AccountManager.Instance.Account.gold.Value = (long)json["gold"];
                    }
                    // Material counts are reduced from the items argument rather than from the
                    // reply, with one ReduceMaterial call per entry; e.g. selling 3 of one
                    // template lowers that template's local count by 3.
                    foreach (var item in items)
                    {
                        AccountManager.Instance.Account.inventory.ReduceMaterial(item.templateId, item.count);
                    }
                }
                else
                {
                    HandleError(r.errors);
                }
                callback(r);
            });
        }
    }
}
