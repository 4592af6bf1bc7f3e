/*
 * Sends accessory requests to the logic server and mirrors each successful reply into the account
 * held by AccountManager. Every method builds a fresh form and header, lets CompleteRequest finish
 * them, then posts to a Protocol path through GetResponse with both trailing flags false. The
 * response lambda runs later: on success it updates gold, inventory entries, equip flags and
 * character slots from the result, and on error it passes the errors to HandleError. The local
 * account reflects a request only after that lambda has run.
 */
using System;
using System.Collections.Generic;

using LitJson;
using UnityEngine;
using Shield.Network;
using ObscuredType;

namespace Shield.Network
{
public class AccessoryProtocol : BaseProtocol
{
    /**
        * 指定装備の作成
        *
        */
    public void CreateAccessory(string templateIds, Action<CResponse> callback)
    {
        // templateIds goes into the form unchanged. Success changes no local state, and the
        // callback receives the response whether or not it is an error.
        CResponse res = new CResponse();
        WWWPost post = new WWWPost();
        Dictionary<string, string> header = new Dictionary<string, string>();
        post.AddField("templateIds", templateIds);
        // CompleteRequest receives the same header dictionary and form that GetResponse then
        // sends, so anything it adds must be in place first. It is called with the defaults, which
        // pass useAccessToken and useSignature as true.
        CompleteRequest(header, post.Post);
        
        GetResponse(Protocol.createAccessory, header, post.Post, res, (r) => 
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
        * 装備の売却
        *
        */
    public void SellAccessory(List<string> accessoryIds, Action<CResponse> callback)
    {
        CResponse res = new CResponse();
        WWWPost post = new WWWPost();
        Dictionary<string, string> header = new Dictionary<string, string>();
        // The id list is sent as one JSON array string, so two ids become ["a","b"] in a single
        // field.
        post.AddField("accessoryIds", JsonMapper.ToJson(accessoryIds));
        CompleteRequest(header, post.Post);

        GetResponse(Protocol.sellAccessory, header, post.Post, res, (r) =>
        {
            if (!r.isError)
            {
                JsonData data = r.json.FirstArrayData("result");
                if (jsonContainsKey(data, "gold"))
                {
                    // The server's gold total replaces the local value rather than adding to it. A
                    // result without gold leaves local gold as it was.
                    AccountManager.Instance.Account.gold.Value = (long)data["gold"];
                }

                // アクセサリの削除
                foreach (string accessoryId in accessoryIds)
                {
                    // Each sold id is removed using the caller's list, which the lambda reads only
                    // when the reply arrives, so the list must not change in between.
                    AccountManager.Instance.Account.inventory.RemoveAccessory(accessoryId);
                }
            }
            else
            {
                HandleError(r.errors);
            }

            callback(r);
        }, false, false);
    }

    /**
        * 装備の作成
        *
        */
    public void CraftAccessory(string templateId, MaterialInventoryItem[] materialItems, Action<CResponse> callback)
    {
        CResponse res = new CResponse();
        WWWPost post = new WWWPost();
        Dictionary<string, string> header = new Dictionary<string, string>();
        JsonArrayObject materialItemJson = new JsonArrayObject();
        post.AddField("templateId", templateId);
        // Every space in the serialized materials JSON, including any inside string values, is
        // turned into '+' before sending.
        post.AddField("materialItems", JsonMapper.ToJson(materialItems).Replace(' ', '+'));
        CompleteRequest(header, post.Post);
        
        GetResponse(Protocol.craftAccessory, header, post.Post, res, (r) => 
        {
            if (!r.isError)
            {
                JsonData data = r.json.FirstArrayData("result");
                if (jsonContainsKey(data, "gold"))
                {
                    AccountManager.Instance.Account.gold.Value = (long)data["gold"];
                }
                //装備取得
                AccountManager.Instance.Account.inventory.Add(JsonMapper.ToObject<AccessoryInventoryItem>(data.ToJson()));

                // 素材アイテムの消費
                foreach (MaterialInventoryItem item in materialItems)
                {
                    // Materials are reduced by the counts the client sent, not by numbers from the
                    // response; for example, an entry with count 3 reduces its templateId by 3.
                    // The crafted accessory itself was already added above, built from the whole
                    // result object.
                    AccountManager.Instance.Account.inventory.ReduceMaterial(item.templateId, item.count);
                }
            }
            else
            {
                HandleError(r.errors);
            }

            callback(r);
        }, false, false);
    }

    /**
        * 装備を装着する
        *
        */
    public void EquipAccessory(string characterId, string accessoryId, int slotIndex, Action<CResponse> callback)
    {
        CResponse res = new CResponse();
        WWWPost post = new WWWPost();
        Dictionary<string, string> header = new Dictionary<string, string>();
        post.AddField("characterId", characterId);
        post.AddField("accessoryId", accessoryId);
        post.AddField("slotIndex", slotIndex);
        CompleteRequest(header, post.Post);
        
        GetResponse(Protocol.equipAccessory, header, post.Post, res, (r) => 
        {
            if (!r.isError)
            {
                JsonData data = r.json.FirstArrayData("result");
                // 古い装備のフラグを外す
                AccessoryInventoryItem sloted = AccountManager.Instance.Account.CharacterInventory[characterId].accessories[slotIndex];
                // An empty slot, or one whose item has no accessoryId, leaves nothing to unflag.
                // Otherwise the old accessory's flag is cleared before the new one is set, so
                // re-equipping the same accessory ends with it flagged. The slot then receives the
                // very object stored in AccessoryInventory, so the flag and the slot stay in step.
                if (sloted != null && sloted.accessoryId != null)
                {
                    AccountManager.Instance.Account.AccessoryInventory[sloted.accessoryId].equipped = false;
                }
                // 新しい装備のフラグを立てる
                AccountManager.Instance.Account.AccessoryInventory[accessoryId].equipped = true;

                // 装備を入れ替えて完了
                AccountManager.Instance.Account.CharacterInventory[characterId].accessories[slotIndex] = AccountManager.Instance.Account.AccessoryInventory[accessoryId];
                callback(r);
            }
            else
            {
                HandleError(r.errors);
            }
        }, false, false);
    }

    /**
        * 装備を外す
        *
        */
    public void UnEquipAccessory(string characterId, int slotIndex, Action<CResponse> callback)
    {
        CResponse res = new CResponse();
        WWWPost post = new WWWPost();
        Dictionary<string, string> header = new Dictionary<string, string>();
        post.AddField("characterId", characterId);
        post.AddField("slotIndex", slotIndex);
        CompleteRequest(header, post.Post);
        
        GetResponse(Protocol.unequipAccessory, header, post.Post, res, (r) => 
        {
            if (!r.isError)
            {
                JsonData data = r.json.FirstArrayData("result");
                // The accessory in the slot is read before the slot is cleared, so the slot must
                // hold an accessory with an id at this point. Its equipped flag goes false, and
                // the slot becomes null.
                AccessoryInventoryItem inventory = AccountManager.Instance.Account.CharacterInventory[characterId].accessories[slotIndex];
                AccountManager.Instance.Account.AccessoryInventory[inventory.accessoryId].equipped = false;
                AccountManager.Instance.Account.CharacterInventory[characterId].accessories[slotIndex] = null;
                callback(r);
            }
            else
            {
                HandleError(r.errors);
            }
        }, false, false);
    }

    /**
        * 装備からアイテムを抽出
        *
        */
    public void ExtractItemFromAccessory(string accessoryId, Action<CResponse> callback)
    {
        CResponse res = new CResponse();
        WWWPost post = new WWWPost();
        Dictionary<string, string> header = new Dictionary<string, string>();
        post.AddField("accessoryId", accessoryId);
        CompleteRequest(header, post.Post);
        
        GetResponse(Protocol.extractItemFromAccessory, header, post.Post, res, (r) => 
        {
            if (!r.isError)
            {
                // Only the result is read here and no local inventory is updated, so the caller
                // works from r itself.
                JsonData data = r.json["result"];
                callback(r);
            }
            else
            {
                HandleError(r.errors);
            }
        }, false, false);
    }

    /**
        * 装備の強化API
        * @param {string}          accessoryId                 強化する装備のID
        * @param {string[]}        materialAccessoryIds        素材装備のIDの配列
        */
    public void EnhanceAccessory(string accessoryId, List<string> materialAccessoryIds, Action<CResponse> callback)
    {
        CResponse res = new CResponse();
        WWWPost post = new WWWPost();
        Dictionary<string, string> header = new Dictionary<string, string>();
        post.AddField("accessoryId", accessoryId);
        post.AddField("materialAccessoryIds", JsonMapper.ToJson(materialAccessoryIds));
        CompleteRequest(header, post.Post);
        
        GetResponse(Protocol.enhanceAccessory, header, post.Post, res, (r) => 
        {
            if (!r.isError)
            {
                JsonData data = r.json.FirstArrayData("result");

                if (jsonContainsKey(data, "gold"))
                {
                    AccountManager.Instance.Account.gold.Value = (long)data["gold"];
                }
                // アクセサリの削除
                foreach (string item in materialAccessoryIds)
                {
                    AccountManager.Instance.Account.inventory.RemoveAccessory(item);
                }
                // After the material accessories are removed, the enhanced accessory built from
                // the result replaces the stored entry with its id.
                AccountManager.Instance.Account.inventory.ReplaceAccessory(JsonMapper.ToObject<AccessoryInventoryItem>(data.ToJson()));      // 変更結果
            }
            else
            {
                HandleError(r.errors);
            }
            callback(r);
        }, false, false);
    }

    /// <summary>
    /// Relative server paths passed as the action to GetResponse, one for each request method.
    /// </summary>
    private static class Protocol
    {
        public const string createAccessory = "/plugin/logicServer/accessory/createAccessory";
        public const string equipAccessory  = "/plugin/logicServer/accessory/equipAccessory";
        public const string unequipAccessory = "/plugin/logicServer/accessory/unequipAccessory";
        public const string sellAccessory = "/plugin/logicServer/accessory/sellAccessory";
        public const string extractItemFromAccessory = "/plugin/logicServer/accessory/extractItemFromAccessory";
        public const string craftAccessory = "/plugin/logicServer/accessory/craftAccessory";
        public const string enhanceAccessory = "/plugin/logicServer/accessory/enhanceAccessory";
    }
}
}
