/*
 * Sends character requests to the logic server and keeps the local account in step with each
 * successful reply. Every method completes a fresh header and form, posts to a Protocol path, and
 * in the response lambda either updates the account held by AccountManager or passes errors to
 * HandleError. Sell, enhance and awaken first run the result through UnEquippedAccessory, so
 * accessories taken off consumed characters lose their equipped flag. Limit break, enhance and
 * awaken then replace the target character and call RefreshAllPartyInfo; enhance and awaken also
 * request the full accessory list again with an empty callback.
 */
using System;
using System.Collections.Generic;

using LitJson;
using UnityEngine;
using Shield.Network;
using ObscuredType;

namespace Shield.Network
{
    public class CharacterProtocol : BaseProtocol
    {
        /**
            * 装備リストの取得
            *
            */
        public void GetAccessoryListOfCharacter(CharacterInventoryItem characterInventoryItem, Action<CResponse> callback)
        {
            // Result elements become an AccessoryInventoryItem array in the same order. When the
            // character id is in CharacterInventory, the stored entry receives the array;
            // otherwise the passed item does, even if the two are different objects.
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> header = new Dictionary<string, string>();
            post.AddField("characterId", characterInventoryItem.characterId);
            CompleteRequest(header, post.Post);

            GetResponse(Protocol.getAccessoryListOfCharacter, header, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    JsonData array = r.json["result"];
                    // A result of JSON type None sets accessories to null on the same target, and
                    // the callback then receives null instead of r.
                    if (array.GetJsonType() != JsonType.None)
                    {
                        AccessoryInventoryItem[] accessories = new AccessoryInventoryItem[array.Count];

                        for (var i = 0; i < array.Count; ++i)
                        {
                            JsonData p = array[i];
                            accessories[i] = JsonMapper.ToObject<AccessoryInventoryItem>(p.ToJson());
                        }
                        if( AccountManager.Instance.Account.inventory.CharacterInventory.ContainsKey(characterInventoryItem.characterId) )
                        {
                            AccountManager.Instance.Account.inventory.CharacterInventory[characterInventoryItem.characterId].accessories = accessories;
                        }
                        else
                        {
                            characterInventoryItem.accessories = accessories;
                        }

                        callback(r);
                    }
                    else
                    {
                        if (AccountManager.Instance.Account.inventory.CharacterInventory.ContainsKey(characterInventoryItem.characterId))
                        {
                            AccountManager.Instance.Account.inventory.CharacterInventory[characterInventoryItem.characterId].accessories = null;
                        }
                        else
                        {
                            characterInventoryItem.accessories = null;
                        }

                        callback(null);
                    }

                }
                else
                {
                    HandleError(r.errors);
                }
            }, false, false);
        }

        /*
            * キャラクター売却
            */
        public void SellCharacter(List<string> characterIds, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> header = new Dictionary<string, string>();
            post.AddField("characterIds", JsonMapper.ToJson(characterIds));
            CompleteRequest(header, post.Post);

            GetResponse(Protocol.sellCharacter, header, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                    JsonData data = r.json.FirstArrayData("result");
                    if (jsonContainsKey(data, "gold"))
                    {
                        // The server's gold total overwrites the local value, and without a gold
                        // key local gold is kept.
                        AccountManager.Instance.Account.gold.Value = (long)data["gold"];
                    }
                    // Accessories that the server took off the sold characters lose their equipped
                    // flag before those characters are removed.
                    UnEquippedAccessory(data);

                    // キャラクターの削除
                    foreach (string characterId in characterIds)
                    {
                        // RemoveCharacter runs once for each id in the caller's list, which is
                        // read when the reply arrives, not when the request is made.
                        AccountManager.Instance.Account.inventory.RemoveCharacter(characterId);
                    }
                }
                else
                {
                    HandleError(r.errors);
                }

                callback(r);
            }, false, false);
        }

        /*
            * キャラクター作成
            */
        public void CreateCharacter(string templateIds, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> header = new Dictionary<string, string>();
            // templateIds is sent as given. Success touches no local state, and the callback
            // always receives the response, error or not.
            post.AddField("templateIds", templateIds);
            CompleteRequest(header, post.Post);

            GetResponse(Protocol.createCharacter, header, post.Post, res, (r) =>
            {
                if (!r.isError)
                {
                }
                else
                {
                    HandleError(r.errors);
                }

                callback(r);
            }, false, false);
        }

        /**
            * 指定したキャラクターの限界突破
            *
            */
        public void CharacterLimitBreak(string characterId, MaterialInventoryItem[] materialItems, Action<CResponse> callback)
        {
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> header = new Dictionary<string, string>();
            post.AddField("characterId", characterId);
            // Spaces in the serialized materials JSON, including any inside values, become '+'
            // before sending.
            post.AddField("materialItems", JsonMapper.ToJson(materialItems).Replace(' ', '+'));
            CompleteRequest(header, post.Post);
            
            GetResponse(Protocol.characterLimitBreak, header, post.Post, res, (r) => 
            {
                if (!r.isError)
                {
                    JsonData data = r.json.FirstArrayData("result");

                    if (jsonContainsKey(data, "gold"))
                    {
                        AccountManager.Instance.Account.gold.Value = (long)data["gold"];
                    }
                    //新キャラクターでインベントリを更新
                    AccountManager.Instance.Account.inventory.ReplaceCharacter(JsonMapper.ToObject<CharacterInventoryItem>(data.ToJson()));
                    // The target character has already been replaced from the whole result. Each
                    // material is then reduced by the count the client sent; for example, entries
                    // with counts 1 and 5 reduce their templateIds by 1 and 5.
                    for (int i = 0; i < materialItems.Length; ++i)
                    {
                        AccountManager.Instance.Account.inventory.ReduceMaterial(materialItems[i].templateId, materialItems[i].count);
                    }
                    //新キャラクターでインベントリを更新(inventory.ReplaceCharacterで書き換えるだけではパーティ情報がInventoryCharacterのアドレスを持つので書き換わらない為)
                    AccountManager.Instance.Account.party.RefreshAllPartyInfo();
                }
                else
                {
                    HandleError(r.errors);
                }

                callback(r);
            }, false, false);
        }

        /**
            * 指定したキャラクターをレベル上限解放
            *
            */
        public void EnhanceCharacter(string characterId, List<string> materialCharacterIds, Action<CResponse> callback)
        {
            // Success overwrites gold, clears the equipped flags listed in the result, replaces
            // the target character and refreshes parties. This branch removes no material
            // characters from the inventory.
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> header = new Dictionary<string, string>();
            post.AddField("characterId", characterId);                      // 変更対象のキャラクター
            post.AddField("materialCharacterIds", JsonMapper.ToJson(materialCharacterIds));       // 変更アイテム
            CompleteRequest(header, post.Post);
            
            GetResponse(Protocol.enhanceCharacter, header, post.Post, res, (r) => 
            {
                if (!r.isError)
                {
                    JsonData data = r.json.FirstArrayData("result");
                    if (jsonContainsKey(data, "gold"))
                    {
                        AccountManager.Instance.Account.gold.Value = (long)data["gold"];
                    }

                    //犠牲キャラクターはアクセサリを外されているのでおく
                    UnEquippedAccessory(data);

                    //新キャラクターでインベントリを更新
                    AccountManager.Instance.Account.inventory.ReplaceCharacter(JsonMapper.ToObject<CharacterInventoryItem>(data.ToJson()));
                    //新キャラクターでインベントリを更新(inventory.ReplaceCharacterで書き換えるだけではパーティ情報がInventoryCharacterのアドレスを持つので書き換わらない為)
                    AccountManager.Instance.Account.party.RefreshAllPartyInfo();

                    //アクセサリの装着が不正になっているので再読み込み
                    CServer.Instance.Inventory.GetAccessoryList((rr) =>
                     {
                     });
                }
                else
                {
                    HandleError(r.errors);
                }
                // callback(r) sits outside the GetAccessoryList lambda above, whose body is empty,
                // so nothing here waits on or reads that refresh.
                callback(r);
            }, false, false);
        }

        /**
            * 指定したキャラクターを覚醒
            *
            */
        public void AwakenCharacter(string characterId, List<string> materialCharacterIds, Action<CResponse> callback)
        {
            // Runs the same success steps as EnhanceCharacter. It then removes each material
            // character id locally, after the party refresh and before the accessory list is
            // requested again.
            CResponse res = new CResponse();
            WWWPost post = new WWWPost();
            Dictionary<string, string> header = new Dictionary<string, string>();
            post.AddField("characterId", characterId);                      // 変更対象のキャラクター
            post.AddField("materialCharacterIds", JsonMapper.ToJson(materialCharacterIds));       // 変更アイテム
            CompleteRequest(header, post.Post);
            
            GetResponse(Protocol.awakenCharacter, header, post.Post, res, (r) => 
            {
                if (!r.isError)
                {
                    JsonData data = r.json.FirstArrayData("result");
                    if (jsonContainsKey(data, "gold"))
                    {
                        AccountManager.Instance.Account.gold.Value = (long)data["gold"];
                    }

                    //犠牲キャラクターはアクセサリを外されているのでおく
                    UnEquippedAccessory(data);

                    //新キャラクターでインベントリを更新
                    AccountManager.Instance.Account.inventory.ReplaceCharacter(JsonMapper.ToObject<CharacterInventoryItem>(data.ToJson()));
                    //新キャラクターでインベントリを更新(inventory.ReplaceCharacterで書き換えるだけではパーティ情報がInventoryCharacterのアドレスを持つので書き換わらない為)
                    AccountManager.Instance.Account.party.RefreshAllPartyInfo();

                    // サーバ処理の都合上いくつかのリストを削除する必要があるためここで削除
                    foreach( var characterIdn in materialCharacterIds )
                    {
                        AccountManager.Instance.Account.inventory.RemoveCharacter( characterIdn );
                    }

                    //アクセサリの装着が不正になっているので再読み込み
                    CServer.Instance.Inventory.GetAccessoryList((rr) =>
                     {
                     });
                }
                else
                {
                    HandleError(r.errors);
                }
                callback(r);
            }, false, false);
        }

        /**
            * 外された装備の装着フラグを解除
            *
            */
        private void UnEquippedAccessory(JsonData p)
        {
            // Acts only when the result has an unequippedAccessoryIds array; a missing key or any
            // other JSON type does nothing. For example, ["x","y"] becomes a two-element string
            // array passed to AccessoryItemEquipRelease.
            if (jsonContainsKey(p, "unequippedAccessoryIds") && p["unequippedAccessoryIds"].GetJsonType() == JsonType.Array)
            {
                string[] unequipped = JsonMapper.ToObject<string[]>(p["unequippedAccessoryIds"].ToJson());
                if (unequipped != null)
                {
                    AccountManager.Instance.Account.inventory.AccessoryItemEquipRelease(unequipped);
                }
            }
        }

        /// <summary>
        /// Relative server paths passed as the action to GetResponse.
        /// </summary>
        private static class Protocol
        {
            public const string enhanceCharacter    = "/plugin/logicServer/character/enhanceCharacter";
            public const string characterLimitBreak   = "/plugin/logicServer/character/characterLimitBreak";
            public const string sellCharacter       = "/plugin/logicServer/character/sellCharacter";
            public const string createCharacter       = "/plugin/logicServer/character/createCharacter";
            public const string getAccessoryListOfCharacter = "/plugin/logicServer/character/getAccessoryListOfCharacter";
            public const string awakenCharacter = "/plugin/logicServer/character/awakenCharacter";
        }
    }

}
