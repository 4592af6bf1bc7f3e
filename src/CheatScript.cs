/*
 * Grants test inventory items through the game server. CheatActive wraps five fixed material IDs
 * as MaterialInventoryItem objects and sends them with CreateItem. CreateAccessory first posts a
 * JSON list of accessory template IDs; once that succeeds and the accessory list has been
 * refetched, it sends the same materials. Every request runs asynchronously through CServer: on
 * success the matching inventory list is refetched and logged, and on failure the first error
 * message is logged.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System.Linq;

public class CheatScript : MonoBehaviour {

    List<string> materialList;
    List<string> templateIds;

	public void CheatActive()
    {
        CreateItem(materialcheatItem());
    }

    /// <summary>
    /// Rebuilds the materialList field on every call, so the returned list always holds exactly
    /// these five IDs.
    /// </summary>
    private List<string> ListMaterialList()
    {
        materialList = new List<string>();
        materialList.Add("600000");
        materialList.Add("600001");
        materialList.Add("600005");
        materialList.Add("600014");
        materialList.Add("600058");

        return materialList;
    }

    /// <summary>
    /// Fills templateIds with 23 IDs, and the loop repeats them twice, so the list has 46 entries
    /// with each ID appearing two times.
    /// </summary>
    private List<string> ListTemplateId()
    {
        templateIds = new List<string>();

        for(int i =0; i<2; i++)
        {
            templateIds.Add("800001");
            templateIds.Add("800002");
            templateIds.Add("800003");
            templateIds.Add("800004");
            templateIds.Add("800005");
            templateIds.Add("800006");
            templateIds.Add("800007");
            templateIds.Add("800008");
            templateIds.Add("800009");
            templateIds.Add("800010");
            templateIds.Add("800011");
            templateIds.Add("800012");
            templateIds.Add("800013");
            templateIds.Add("800014");
            templateIds.Add("800015");
            templateIds.Add("800016");
            templateIds.Add("800017");
            templateIds.Add("800018");
            templateIds.Add("800019");
            templateIds.Add("800020");
            templateIds.Add("800022");
            templateIds.Add("800023");

            templateIds.Add("800029");
        }

        return templateIds;

    }

    MaterialInventoryItem[] materialcheatItem()
    {
        Debug.Log("GetMaterialCheatList");
        // Maps each material ID to one MaterialInventoryItem, built with null first and 100 last,
        // which gives an array of five.
        return ListMaterialList().Select(mate => new MaterialInventoryItem(null, mate, 100)).ToArray();
    }

    public void CreateAccessory(List<string> templateId)
    {
        // The IDs go to the server as a single JSON array string made by LitJson.
        CServer.Instance.Accessory.CreateAccessory(JsonMapper.ToJson(templateId), delegate (CResponse r)
        {
            if (!r.isError)
            {
                CServer.Instance.Inventory.GetAccessoryList((getlist) =>
                {
                    Debug.Log(getlist.ToString());
                    
                    CreateItem(materialcheatItem());
                });
            }
            else
            {
                Debug.LogError(r.errors[0].message);
            }
        });
    }

    //Cheat에서는 MATERIAL만 생성한다
    public void CreateItem(MaterialInventoryItem[] materialInventoryItem)
    {
        Debug.Log("StartCreateItem Network");
        // Items are created under the signed-in account's user code, and the item list is
        // refetched only after the server reports success.
        CServer.Instance.Item.CreateItems(AccountManager.Instance.Account.userCode, materialInventoryItem, delegate (CResponse r)
        {
            if (!r.isError)
            {
                CServer.Instance.Inventory.GetItemList((getlist) =>
                {
                    Debug.Log(getlist.ToString());
                });
            }
            else
            {
                Debug.LogError(r.errors[0].message);
            }
        });
    }
}
