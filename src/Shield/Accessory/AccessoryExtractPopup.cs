/*
 * Confirms extracting a material from one accessory. SetData shows the accessory card and name.
 * OnExtractButton sends the request, updates the account inventory from the response, closes this
 * popup and opens an extraction result popup under the same parent. SetData must run first, since
 * the request uses the accessory it stores.
 */
using UnityEngine;

namespace Shield.Accessory
{
	public class AccessoryExtractPopup : DialogConfirm
	{
		[SerializeField] private GameObject itemFrame = null;		// 아이템 담는 오브젝트
		[SerializeField] private GameObject message = null;		// 강화되는 악세사리에게 쓰이는 재료들이란 표시하는 오브젝트

		[SerializeField] private UILabel name = null;
		[SerializeField] private UILabel description = null;
		
		private AccessoryInventoryItem accessoryInventoryItem = null;
		
		public void SetData(AccessoryInventoryItem accessory)
		{
			// With no accessory, nothing is built and the stored item is left unchanged.
			if (accessory == null) {
				return;
			}
			
			accessoryInventoryItem = accessory;
			
			AccessoryData materialData = TableManager.Instance.GetDataByKey<AccessoryData> (accessory.templateId);
			
			// 강화 재료 표시
			GameObject item = NGUITools.AddChild (itemFrame.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
			item.GetComponent<BoxCollider> ().enabled = false;
			
			AccessoryElement material = item.AddComponent<AccessoryElement>();
			material.Factory(item.GetComponent<BaseElement> ());
			
			DestroyImmediate(item.GetComponent<BaseElement>());

			material.SetData(accessory);
			material.name = accessory.accessoryId;
			material.SetData(accessoryInventoryItem);
			
			name.text = materialData.displayName [Locale.GetCurrentLanguageCodeint ()];
		}
		
		public void OnExtractButton()
		{
			// Turning off the OK collider stops further touches while the request is pending; this
			// code does not turn it back on.
			btn_OK.GetComponent<BoxCollider> ().enabled = false;

			CServer.Instance.Accessory.ExtractItemFromAccessory(
				accessoryInventoryItem.accessoryId,
				r => {
					SoundManager.Instance.SoundEffectPlay ("sound/SE_3002");

					LitJson.JsonData extractedItems = r.json ["result"];
					
					MaterialInventoryItem extractedMaterial = LitJson.JsonMapper.ToObject<MaterialInventoryItem> (extractedItems [0].ToJson ());
					
					int extractedItemCount = 0;
					if (AccountManager.Instance.Account.MaterialInventory.ContainsKey(extractedMaterial.templateId)) {
						// The response count is treated as the new total, so the gain is that
						// count minus the count held before the Add below. For example, 7 reported
						// with 5 held shows 2, and a material not yet held shows its full count.
						extractedItemCount = extractedMaterial.count - AccountManager.Instance.Account.MaterialInventory [extractedMaterial.templateId].count;
					} else {
						extractedItemCount = extractedMaterial.count;
					}

					AccountManager.Instance.Account.inventory.Add(extractedMaterial);
					AccountManager.Instance.Account.inventory.RemoveAccessory (accessoryInventoryItem.accessoryId);
					
					this.Close();
					bool isHighExtract = bool.Parse(extractedItems[0]["isHighExtract"].ToString());
					
					// The result popup is attached to this popup's parent rather than to this
					// popup, and this happens after Close.
					GameObject visiblePopup = NGUITools.AddChild(this.transform.parent.gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/ExtractResult") as GameObject); 
					visiblePopup.GetComponent<AccessoryExtractResult>().SetExtractResult(extractedMaterial, extractedItemCount, isHighExtract);
					return;
				}
			);
		}
	}
}
