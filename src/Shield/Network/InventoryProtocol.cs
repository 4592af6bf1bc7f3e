/*
 * Fetches the account's character, accessory and material inventories from the logic server, and
 * changes inventory size and protection flags, writing each result into the shared account from
 * AccountManager.Instance. Each public method fills a post body and header dictionary, passes them
 * through CompleteRequest, then calls GetResponse with an endpoint path and a lambda that handles
 * the reply. The list calls clear the local inventory before refilling it, so the local copy
 * follows the server's latest list. GetAccessoryList relinks accessories worn by characters to
 * entries of the accessory inventory, so it is meant to run after GetCharacterList. On a server
 * error every method here calls HandleError and never invokes the caller's callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Shield.Inventory;

namespace Shield.Network
{
    public class InventoryProtocol : BaseProtocol
    {
        /// <summary>
        /// Endpoint paths on the logic server, one per public method of this class, each passed to
        /// GetResponse as the request target.
        /// </summary>
        private static class Protocol
        {
            public const string getCharacterList = "/plugin/logicServer/inventory/getCharacterList";
            public const string getAccessoryList = "/plugin/logicServer/inventory/getAccessoryList";
            public const string getItemList = "/plugin/logicServer/inventory/getItemList";
            public const string extendInventory = "/plugin/logicServer/inventory/extendInventory";
            public const string setProtect = "/plugin/logicServer/inventory/setProtect";
        }

        public InventoryProtocol()
        {
        }

        /// <summary>
        /// Downloads the full character inventory and rebuilds the local copy from it. Entries are
        /// mapped one at a time, so anything added before an InvalidOperationException stays in the
        /// inventory, and the callback still runs after the catch logs it.
        /// </summary>
        public void GetCharacterList(Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string,string> headers = new Dictionary<string,string>();
            
            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.getCharacterList, headers, post.Post, res, (r) =>
            {   
                if (!r.isError)
                {
                    JsonData json = r.json["result"];
                    // The clear runs before the type check, so a result of JSON type None still
                    // empties the character inventory instead of keeping old entries.
                    AccountManager.Instance.Account.inventory.CharacterInventory.Clear();
                    if (json.GetJsonType() != JsonType.None)
                    {
                        try
                        {
                            for (var i = 0; i < json.Count; i++)
                            {
                                JsonData jsonData = json[i];
                                CharacterInventoryItem item = JsonMapper.ToObject<CharacterInventoryItem>(jsonData.ToJson());
                                // Only an exactly empty characterId is skipped; a null id is still
                                // added, since null does not equal string.Empty.
                                if (item.characterId == string.Empty) continue;
                                AccountManager.Instance.Account.inventory.Add(item);
                            }
                        }
                        catch (InvalidOperationException e)
                        {
                            Debug.LogError(e.ToString());
                        }
                    }
                    callback(r);
                }
                else
                {
                    // This branch only reports the errors; the caller's callback is reached only
                    // on the success path above.
                    HandleError(r.errors);
                }
            });
        }

        /// <summary>
        /// Downloads the accessory inventory, rebuilds the local copy, then points characters'
        /// equipped accessory slots at the matching accessory inventory entries. The relinking
        /// walks the character inventory, so if GetCharacterList has not loaded it yet, there is
        /// nothing to relink.
        /// </summary>
        public void GetAccessoryList(Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.getAccessoryList, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    JsonData json = r.json["result"];
                    AccountManager.Instance.Account.inventory.AccessoryInventory.Clear();
                    if (json.GetJsonType() != JsonType.None)
                    {
                        try
                        {
                            for (var i = 0; i < json.Count; i++)
                            {
                                JsonData jsonData = json[i];
                                AccessoryInventoryItem item = JsonMapper.ToObject<AccessoryInventoryItem>(jsonData.ToJson());
                                // Unlike GetCharacterList, no entry is skipped here for an empty
                                // id.
                                AccountManager.Instance.Account.inventory.Add(item);
                            }

                            // Relinking runs only after every entry is added, and inside the try,
                            // so an InvalidOperationException during mapping skips it and leaves
                            // character slots holding their own accessory values.
                            UpdateAccessoryInCharacterInventory();
                        }
                        catch (InvalidOperationException e)
                        {
                            Debug.LogError(e.ToString());
                        }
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
        /// Downloads material items and rebuilds the local material inventory. The whole result
        /// array is mapped to MaterialInventoryItem[] in one call and handed to the array overload
        /// of Add.
        /// </summary>
        public void GetItemList(Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.getItemList, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    JsonData json = r.json["result"];
					AccountManager.Instance.Account.inventory.MaterialInventory.Clear();
					if (json.GetJsonType() != JsonType.None)
					{
						try
						{
							// An empty array skips mapping and leaves the material inventory
							// cleared; e.g. a result of [] gives zero materials.
							if (json.Count>0)
							{
								Debug.Log("nulldata check - " + json);
								MaterialInventoryItem[] items = JsonMapper.ToObject<MaterialInventoryItem[]>(json.ToJson());
								AccountManager.Instance.Account.inventory.Add(items);
							}
						}
						catch (InvalidOperationException e)
						{
							Debug.LogError(e.ToString());
						}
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
        /// Asks the server to enlarge the character or accessory inventory, then stores the new
        /// maximum slot count and both stone balances from the reply, so the client never computes
        /// the cost itself.
        /// </summary>
        public void ExtendInventory(InventoryType inventoryType, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            // Any other InventoryType leaves this empty: the request still goes out with an empty
            // inventoryType, and the reply then updates only the stones, no maximum count.
            string extendType = string.Empty;
            switch(inventoryType)
            {
                case InventoryType.Character:
                    extendType = "character";
                    break;
                case InventoryType.Accessory:
                    extendType = "accessory";
                    break;
            }

            post.AddField("inventoryType", extendType);

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.extendInventory, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
					JsonData json = r.json.FirstArrayData("result");
                    // The returned count replaces the maximum outright; e.g. a reply of 60 sets
                    // characterInventoryMaxCount to 60 whatever it was before.
                    int count = (int)json["inventoryCount"];
                    switch(inventoryType)
                    {
                        case InventoryType.Character:
                            AccountManager.Instance.Account.inventory.characterInventoryMaxCount = count;
                            break;
                        case InventoryType.Accessory:
                            AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount = count;
                            break;
                    }
					AccountManager.Instance.Account.cashStone.Value = (int)json["cashStone"];
					AccountManager.Instance.Account.freeStone.Value = (int)json["freeStone"];
                    callback(r);
                }
                else
                {
                    HandleError(r.errors);
                }
            });
        }

        /// <summary>
        /// Sets or clears the protection flag on one character or accessory by id. The local flag
        /// changes only after the server accepts, so on error the inventory keeps its old state.
        /// </summary>
        public void SetProtect(InventoryType inventoryType, string id, bool isProtect , Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> headers = new Dictionary<string, string>();

            string protectType = string.Empty;
            switch (inventoryType)
            {
                case InventoryType.Character:
                    protectType = "character";
                    break;
                case InventoryType.Accessory:
                    protectType = "accessory";
                    break;
            }

            post.AddField("protectType", protectType);
            post.AddField("id", id);
            post.AddField("isProtect", isProtect == false ? "false" : "true");

            CompleteRequest(headers, post.Post, true, false, true);
            GetResponse(Protocol.setProtect, headers, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    // Indexing by id requires that id to be present in the matching local
                    // inventory when the reply arrives.
                    switch (inventoryType)
                    {
                        case InventoryType.Character:
                            AccountManager.Instance.Account.CharacterInventory[id].isProtect = isProtect;
                            break;
                        case InventoryType.Accessory:
                            AccountManager.Instance.Account.AccessoryInventory[id].isProtect = isProtect;
                            break;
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
        /// Called from GetAccessoryList once the accessory inventory is rebuilt. Empty or null slot
        /// arrays, null slots and slots with a null or empty accessoryId are skipped; e.g. a slot
        /// whose accessoryId "x" is a key of AccessoryInventory is replaced by
        /// AccessoryInventory["x"].
        /// </summary>
        private void UpdateAccessoryInCharacterInventory()
        {
            // CharacterInventory를 먼저 API로 부터 받아와서
            // AccessoryInventory에 이미 인벤토리를 확장 시키고 장착 중이던 장신구에 대한 값이 있을 시에
            // CharacterInventory에 장착중인 Accessory가 곧 AccessoryInventory에 있는 Accessory에 대한 레퍼런스가 되도록 바꿔줌.
            foreach (var item in AccountManager.Instance.Account.CharacterInventory.Values)
            {
                if (item.accessories == null || item.accessories.Length == 0) continue;
                for (var i = 0; i < item.accessories.Length; i++)
                {
                    if (item.accessories[i] == null || string.IsNullOrEmpty(item.accessories[i].accessoryId)) continue;
                    // Slots whose accessoryId is not in the accessory inventory are left as they are.
                    if (!AccountManager.Instance.Account.AccessoryInventory.ContainsKey(item.accessories[i].accessoryId)) continue;
                    item.accessories[i] = AccountManager.Instance.Account.AccessoryInventory[item.accessories[i].accessoryId];
                }
            }
        }
    }
}
