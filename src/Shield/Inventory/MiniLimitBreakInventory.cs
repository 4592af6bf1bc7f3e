/*
 * Shows exactly six limit-break material slots, filled from the conditions given to
 * SetMaterialItem, which must be called first because it sets the array and starts Initialize.
 * Slots past the array's end, and conditions that are null or have an empty template id, show with
 * their info hidden. Only filled slots add their item element to materialElementList.
 * GetMaterialObjectList reads that list. GetMaterialItemDataArray instead builds sale-style
 * entries from the conditions themselves, using the owned item id for each template.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UniLinq;

namespace Shield.Inventory
{
    public class MiniLimitBreakInventory : BaseMiniInventory
    {
        private CharacterData.LimitBreakCondition[] materialItemArray;
        /// <summary>
        /// Holds the item-element objects of filled slots only, in slot order. It is cleared at
        /// each Initialize.
        /// </summary>
        List<GameObject> materialElementList = new List<GameObject>();


        public IEnumerator Initialize()
        {
            ClearList();
            materialElementList.Clear();
            for (int i = 0; i < 6; ++i)
            {
                // With an array of length 2, slots 0 and 1 come from conditions and slots 2 to 5
                // are empty templates.
                if (i > materialItemArray.Length - 1)
                {
                    var empty = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/LimitBreakMaterialTemplate") as GameObject);
                    empty.GetComponent<LimitBreakMaterialTemplate>().infoObject.SetActive(false);
                    itemList.Add(empty);
                }
                else
                {
                    var temp = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/LimitBreakMaterialTemplate") as GameObject);
                    if (materialItemArray[i] != null && !string.IsNullOrEmpty(materialItemArray[i].templateId))
                    {
                        var material = AccountManager.Instance.Account.inventory.FindMaterialByTemplateId(materialItemArray[i].templateId);
                        var mat = TableManager.Instance.GetDataByKey<MaterialItemData>(materialItemArray[i].templateId);
                        temp.GetComponent<LimitBreakMaterialTemplate>().SetData(materialItemArray[i]);
                        materialElementList.Add(temp.GetComponent<LimitBreakMaterialTemplate>().itemElement.gameObject);
                    }
                    else
                    {
                        temp.GetComponent<LimitBreakMaterialTemplate>().infoObject.SetActive(false);
                    }
                    itemList.Add(temp);
                }
            }
            // Waits one frame after adding the slots, then repositions the grid.
            yield return null;
            grid.Reposition();
        }

        public void SetMaterialItem(CharacterData.LimitBreakCondition[] materialItemArray)
        {
            this.materialItemArray = materialItemArray;
            StartCoroutine(Initialize());
        }

        public List<GameObject> GetMaterialObjectList()
        {
            // Maps each stored item element to the GameObject of its MaterialItemElement
            // frameMaker.
            return materialElementList.Select
                (it => { return it.GetComponent<MaterialItemElement>().frameMaker.gameObject; }).ToList();

        }

        public MaterialInventoryItem[] GetMaterialItemDataArray()
        {
            List<MaterialInventoryItem> itemList = new List<MaterialInventoryItem>();
            // Only null conditions are skipped. The count is the condition's required count, and
            // the item id comes from the account's material found by template id.
            itemList = materialItemArray.Where(material => material != null).Select
                (material => new MaterialInventoryItem(AccountManager.Instance.Account.inventory.FindMaterialByTemplateId(material.templateId).itemId,
                material.templateId,
                material.count)).ToList();
            return itemList.ToArray();
        }
    }
}
