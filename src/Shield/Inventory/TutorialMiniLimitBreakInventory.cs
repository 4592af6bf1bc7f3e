/*
 * Fills a six-slot grid of limit-break materials from the condition array given to
 * SetMaterialItem, which must come before Initialize reads it. Slots past the array's end, or
 * holding a null entry or empty template id, stay blank with their info hidden. Only filled slots
 * go into materialElementList, so GetMaterialObjectList and GetMaterialItemDataArray both follow
 * array order with blank slots skipped.
 */
using Shield;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniLinq;

namespace Shield.Inventory
{
	public class TutorialMiniLimitBreakInventory : BaseMiniInventory 
	{
		private CharacterData.LimitBreakCondition[] materialItemArray;
		private List<GameObject> materialElementList = new List<GameObject>();

		public bool enoughAmount {
			get;
			private set;
		}

		public IEnumerator Initialize()
		{
			ClearList();
			// Set to true on every build and not changed anywhere in this class.
			enoughAmount = true;

			materialElementList.Clear();

			// Example: with 4 conditions, slots 0 to 3 take data and slots 4 and 5 are created
			// blank.
			for (int i = 0; i < 6; i++)
			{
				if (i > materialItemArray.Length - 1)
				{
					var empty = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/LimitBreakMaterialTemplate") as GameObject);

					// 这里是阻止物体显示，不能直接修改对象为 NULL
					empty.GetComponent<LimitBreakMaterialTemplate>().infoObject.SetActive(false);
					itemList.Add(empty);

					continue;
				}
				
				var temp = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/LimitBreakMaterialTemplate") as GameObject);

				if (materialItemArray[i] != null && !string.IsNullOrEmpty(materialItemArray[i].templateId))
				{
					var material = AccountManager.Instance.Account.inventory.FindMaterialByTemplateId(materialItemArray[i].templateId);
					var mat = TableManager.Instance.GetDataByKey<MaterialItemData>(materialItemArray[i].templateId);
					
					temp.GetComponent<LimitBreakMaterialTemplate>().SetData(materialItemArray[i]);

					// Holds the filled slot's item element, which GetMaterialObjectList maps to
					// its card frame.
					materialElementList.Add(temp.GetComponent<LimitBreakMaterialTemplate>().itemElement.gameObject);
				}
				else
				{
					// 这里是阻止物体显示，不能直接修改对象为 NULL
					temp.GetComponent<LimitBreakMaterialTemplate>().infoObject.SetActive(false);
				}

				itemList.Add(temp);
			}
	
			// The grid is repositioned one frame after the children are added.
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
			return materialElementList.Select(it => it.GetComponent<MaterialItemElement>().frameMaker.gameObject).ToList();
		}

		public MaterialInventoryItem[] GetMaterialItemDataArray()
        {
            List<MaterialInventoryItem> tempArray = new List<MaterialInventoryItem>();

			// Uses the same null and empty-id filter as Initialize. Each item takes its item id
			// from the inventory entry that matches the template and its count from the condition.
			tempArray = materialItemArray.Where(material => material != null && !string.IsNullOrEmpty(material.templateId)).Select(material =>
				new MaterialInventoryItem(
					AccountManager.Instance.Account.inventory.FindMaterialByTemplateId(material.templateId).itemId,
					material.templateId,
					material.count
				)
			).ToList();

			return tempArray.ToArray();
        }
    }

}
