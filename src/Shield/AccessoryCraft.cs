/*
 * Runs the confirmation dialog for crafting one accessory. SetAccessories must be called first: it
 * points the OK handler at GoCraft, shows the result icon, spawns the material panel and enables
 * OK only when every material is owned in the required count and the gold suffices. GoCraft checks
 * accessory inventory space, sends the craft request and switches the buttons to Finish. On a
 * successful response a coroutine slides the material icons onto the result icon, and the panel
 * then shows the crafted stats. Finish runs calledAfterCraft and closes the dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Shield.Dialog;
using System;
using System.Linq;

namespace Shield {
	namespace Accessory{
		public class AccessoryCraft : DialogConfirm {
			[SerializeField]
			private UILabel name;
			[SerializeField]
			private GameObject resultAccessory;
			[SerializeField]
			private GameObject buttonFinish;
			[SerializeField]
			private GameObject message;
			[SerializeField]
			private Color[] normalColor;

			/// <summary>
			/// Optional callback that Finish runs before closing the dialog.
			/// </summary>
			public AfterCraftDelegate calledAfterCraft;
			
			public delegate void AfterCraftDelegate();

			private List<GameObject> materialAccessory;
			private AccessoryCraftMaterialThumbnail craftMaterialThumbnail;
			private MaterialItem[] craftMaterials;
			private AccessoryData resultAccessoryData;

			public void SetAccessories(AccessoryData accessoryData){
				selectOK = GoCraft;
				resultAccessoryData = accessoryData;
				craftMaterials = resultAccessoryData.craftCondition;
				
				name.text = accessoryData.displayName[Locale.GetCurrentLanguageCodeint()];
				
				// The result icon is built the same way as the material thumbnails: the collider
				// is off, the element is created from the prefab's BaseElement, and that
				// BaseElement is then removed.
				GameObject accessoryElementObj = NGUITools.AddChild(resultAccessory.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
				accessoryElementObj.GetComponent<BoxCollider>().enabled = false;
				
				AccessoryElement accessoryElement = accessoryElementObj.AddComponent<AccessoryElement>();
				accessoryElement.Factory(accessoryElementObj.GetComponent<BaseElement>());
				DestroyImmediate(accessoryElementObj.GetComponent<BaseElement>());
				
				accessoryElement.SetData(accessoryData);
				
				GameObject go = NGUITools.AddChild(gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/CraftMaterialThumbnail") as GameObject);
				craftMaterialThumbnail = go.GetComponent<AccessoryCraftMaterialThumbnail>();
				craftMaterialThumbnail.SetData(resultAccessoryData);
				// Starts true and turns false for any non-empty condition whose material is
				// missing or short, or, when the material is sufficient, when the panel reports
				// too little gold. Needing 5 of a material while owning 3 disables OK.
				bool defaultCraftEnable = true;
				foreach(var item in resultAccessoryData.craftCondition ){
					if(string.IsNullOrEmpty(item.templateId)){
						continue;
					}
					if(AccountManager.Instance.Account.inventory.FindMaterialByTemplateId(item.templateId) == null){
						defaultCraftEnable = false;
					}else if(item.count > AccountManager.Instance.Account.inventory.FindMaterialByTemplateId(item.templateId).count ){
						defaultCraftEnable = false;
					}else if(!craftMaterialThumbnail.enableCraft){
						defaultCraftEnable = false;
					}
				}
				ButtonisEnabled(defaultCraftEnable);
			}

			private void GoCraft(){
				// Crafting goes ahead only while the accessory count is below the maximum; at 100
				// of 100 the inventory-full dialog opens and this dialog closes.
				if(AccountManager.Instance.Account.inventory.accessoryInventoryMaxCount > AccountManager.Instance.Account.AccessoryInventory.Count){
					CServer.Instance.Accessory.CraftAccessory( 
					    resultAccessoryData.templateId ,
					    resultAccessoryData.craftCondition.Where(item=> !string.IsNullOrEmpty(item.templateId))
					    .Select(obj=>new MaterialInventoryItem(AccountManager.Instance.Account.inventory.FindMaterialByTemplateId(obj.templateId).itemId, obj.templateId, obj.count)).ToArray() ,
					    craftResultResponse => {
						// The animation runs only on a successful response; nothing else here
						// reacts to an error.
						if(craftResultResponse.isError == false){
							StartCoroutine(AccessoryEffectStart());
						}
					}
					);
				
					// The buttons switch to Finish as soon as the request is sent, without waiting
					// for the response.
					message.SetActive(false);
					btn_OK.SetActive(false);
					btn_Cancel.SetActive(false);
					buttonFinish.SetActive(true);
				}else{
					new Shield.Dialog.DialogTools("InventoryFull","AccessoryInventoryFull", Shield.Dialog.DialogType.ExtendInventory, Shield.Inventory.InventoryType.Accessory);
					No();
				}
			}

			public void Finish(){
				if(calledAfterCraft != null){
					calledAfterCraft();
				}
				No();
			}

			/// <summary>
			/// Start positions are captured once. Counter runs from 0 to 20, and each step places a
			/// material at result + offset * (20 - counter) / 20, so step 10 is halfway. The final
			/// step snaps every material onto the result, and the steps are spaced by fixed
			/// updates.
			/// </summary>
			IEnumerator AccessoryEffectStart(){
				AccessoryElement tmpResultAccessory = resultAccessory.GetComponentInChildren<AccessoryElement>();
				List<GameObject> materialAccessories = craftMaterialThumbnail.itemList;
				Vector3 tmpResultAccessoryPosition = tmpResultAccessory.transform.position;
				List<Vector3> materialAccessoriesPositions = materialAccessories.Select(gameobj => gameobj.transform.position).ToList();

				SoundManager.Instance.SoundEffectPlay("sound/SE_3001");
				NGUITools.AddChild(tmpResultAccessory.gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/Icon_TopEffect") as GameObject);
				NGUITools.AddChild(tmpResultAccessory.gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/Icon_BackEffect") as GameObject);

				int counter = 0;
				int totalCount = 20;
				while(counter <= totalCount){
					int j=0;
					foreach( var tmpAcceObj in materialAccessories = craftMaterialThumbnail.itemList){
						// j matches each object to its captured start position, which relies on
						// itemList keeping the same order.
						Vector3 localMove = materialAccessoriesPositions[j] - tmpResultAccessoryPosition;
						if(counter == totalCount ){
							tmpAcceObj.transform.position = tmpResultAccessoryPosition;
						}else{
							tmpAcceObj.transform.position = tmpResultAccessoryPosition + localMove * ( (totalCount - counter+0.0f) / (totalCount) );
						}
						j += 1;
					}
					if(counter == totalCount ){
						// This clears the thumbnail's own itemList, because it is the same list
						// object; the GameObjects themselves stay.
						materialAccessories.Clear();
						break;
					}else{
						counter += 1;
						yield return new WaitForFixedUpdate();
					}
				}
				resultAccessory.GetComponentInChildren<AccessoryElement>().SetData(resultAccessoryData);
				craftMaterialThumbnail.ShowCraftedAccessoryAbility(resultAccessoryData);
				craftMaterialThumbnail.chargeObject.SetActive(false);
				craftMaterialThumbnail.havingGoldObject.SetActive(false);
			}

			/// <summary>
			/// normalColor needs at least two entries: the first colors the button background and
			/// the second its label. A disabled button uses a fixed dark grey background and a gray
			/// label.
			/// </summary>
			public void ButtonisEnabled(bool isEnabled){
				btn_OK.GetComponent<ExtButton>().isEnabled = isEnabled;
				if(isEnabled){
					btn_OK.GetComponent<ExtButton>().tweenTarget.GetComponent<UIWidget>().color = normalColor[0];
					btn_OK.GetComponent<ExtButton>().transform.FindChild("Label").GetComponent<UILabel>().color = normalColor[1];

				}else{
					btn_OK.GetComponent<ExtButton>().tweenTarget.GetComponent<UIWidget>().color = new Color(0.2f,0.2f,0.2f,1.0f);
					btn_OK.GetComponent<ExtButton>().transform.FindChild("Label").GetComponent<UILabel>().color = Color.gray;
				}
			}
		}
	}
}
