/*
 * Runs the enhancement confirmation popup. SetAccessories fills it with the base card, the
 * material thumbnails and the price; Enhance asks for extra confirmation when a high-rank material
 * is used; EnhanceAccessory sends the request. On success the returned accessory is stored, the
 * caller's calledAfterEnhancement runs, and the buttons switch to a single finish button. A
 * coroutine then pulls the material cards onto the base card before showing the new stats.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniLinq;

namespace Shield.Accessory
{
	public class AccessoryEnhancementResult : DialogConfirm
	{
		[SerializeField] private UILabel name;
		[SerializeField] private GameObject resultAccessory;
		[SerializeField] private GameObject buttonFinish;
		[SerializeField] private GameObject message;

		public delegate void AfterEnhancementDelegate(AccessoryInventoryItem resultInventoryItem);
		public AfterEnhancementDelegate calledAfterEnhancement;

		private List<GameObject> materialAccessory;
		private AccessoryEnhancementResultThumbnail materialThumbnail;

		private List<AccessoryData> materialTableData = new List<AccessoryData>();
		private AccessoryInventoryItem baseInventoryItem;
		private List<AccessoryInventoryItem> materialInventoryItems;
		private AccessoryInventoryItem resultInventoryItem;
		/// <summary>
		/// The flag is set when the request is sent and cleared when any response arrives, error or
		/// not, so only one request is in flight at a time.
		/// </summary>
		private bool isEnhancementWaiting = false;		// 강화 중복요청을 막기 위함.

		public void SetAccessories (AccessoryInventoryItem baseItem, List<AccessoryInventoryItem> materialItemList)
		{
			// selectOK is pointed at EnhanceAccessory here. SetAccessories must run before
			// Enhance, since it also fills materialTableData and the fields the request reads.
			selectOK = EnhanceAccessory;

			baseInventoryItem = baseItem;
			materialInventoryItems = materialItemList;

			name.text = TableManager.Instance.GetDataByKey<AccessoryData> (baseItem.templateId).displayName [Locale.GetCurrentLanguageCodeint ()];

			foreach (AccessoryInventoryItem a in materialItemList) {
				materialTableData.Add (TableManager.Instance.GetDataByKey<AccessoryData> (a.templateId));
			}

			GameObject result = NGUITools.AddChild (resultAccessory.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
			result.GetComponent<BoxCollider> ().enabled = false;
			
			AccessoryElement accessoryEl = result.AddComponent<AccessoryElement> ();
			accessoryEl.Factory (result.GetComponent<BaseElement> ());
			
			DestroyImmediate (result.GetComponent<BaseElement> ());

			accessoryEl.SetData(baseInventoryItem);

			materialThumbnail = NGUITools.AddChild (gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/EnhancementResultThumbnail") as GameObject).GetComponent<AccessoryEnhancementResultThumbnail>();
			materialThumbnail.SetData (materialInventoryItems);

			// The price is base level × 200 × the summed material ranks. For example, level 3 with
			// materials whose ranks cast to 1 and 2 gives 3 × 200 × 3 = 1800, and no materials
			// gives 0.
			int price = baseItem.level * 200 * GetMaterialRankCount (materialItemList);
			materialThumbnail.SetPrice(price);
		}

		private int GetMaterialRankCount(List<AccessoryInventoryItem> materialItemList)
		{
			int rank = 0;
			foreach(AccessoryInventoryItem item in materialItemList)
			{
				AccessoryData accessoryData = TableManager.Instance.GetDataByKey<AccessoryData>(item.templateId);
				rank += (int)accessoryData.rank;
			}
			return rank;
		}

		private void EnhanceAccessory()
		{
			if (isEnhancementWaiting) {
				// 요청 중일 시 중복요청 막음.
				return;
			}
			isEnhancementWaiting = true;

			CServer.Instance.Accessory.EnhanceAccessory(
				baseInventoryItem.accessoryId, 
				materialInventoryItems.Select(a => a.accessoryId).ToList(), 
				r => {
					isEnhancementWaiting = false;

					if (!r.isError)
					{
						// 강화 결과 악세사리
						LitJson.JsonData resultItem = r.json.FirstArrayData("result");
						// The first entry of the result array becomes the enhanced accessory that
						// both the effect and the callback use.
						resultInventoryItem = LitJson.JsonMapper.ToObject<AccessoryInventoryItem>(resultItem.ToJson());
						StartCoroutine(AccessoryEffectStart());

						// 강화 결과 처리.
						if (calledAfterEnhancement != null) {
							// StartCoroutine runs the effect up to its first yield before this
							// line, so the card positions are captured first; the callback then
							// runs while the effect continues over later frames.
							calledAfterEnhancement(resultInventoryItem);
						}
						message.SetActive(false);
						btn_OK.SetActive(false);
						btn_Cancel.SetActive(false);
						buttonFinish.SetActive(true);
					}
					else
					{
						// On failure the popup stays in confirm mode and the OK button takes
						// touches again.
						btn_OK.GetComponent<BoxCollider>().enabled = true;
					}
				}
			);
		}

		private bool IsExistOverSRGradeInMaterial()
		{
			return materialTableData.Exists(it => it.rank == CharacterData.CardRank.SR || it.rank == CharacterData.CardRank.SSR || it.rank == CharacterData.CardRank.UR);
		}
		
		public void Enhance()
		{
			if(IsExistOverSRGradeInMaterial() == true)
			{
				// With a high-rank material, Yes is handed to a confirm dialog instead of being
				// called at once.
				new Shield.Dialog.DialogTools(string.Empty, "HighQualityItemUsing", Shield.Dialog.DialogType.Confirm, Yes, null);
			}
			else
			{
				Yes();
			}
		}
		
		public void Finish()
		{
			No();
		}

		IEnumerator AccessoryEffectStart()
		{
			var enhanceAccessory = resultAccessory.GetComponentInChildren<AccessoryElement> ();
			var materialAccessory = materialThumbnail.itemList;
			var enhanceAccessoryPosition = enhanceAccessory.transform.position;
			// Start positions are captured once, and each frame places every card at a fraction of
			// its original offset from the base card.
			var positions = materialAccessory.Select (gameobj => gameobj.transform.position).ToList();

			SoundManager.Instance.SoundEffectPlay ("sound/SE_3001");

			// 강화 성공 시 사용되는 이펙트.
			NGUITools.AddChild (enhanceAccessory.gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/Icon_TopEffect") as GameObject);
			NGUITools.AddChild (enhanceAccessory.gameObject, ObjectLoader.Load("Prefabs/UI/Accessory/Icon_BackEffect") as GameObject);

			int time = 0;
			int endTime = 20;
			while (true) {
				int index = 0;
				foreach (var item in materialThumbnail.itemList)
				{
					var dir = positions[index] - enhanceAccessoryPosition;
					if(time == endTime)
					{
						item.transform.position = enhanceAccessoryPosition;
					}
					else
					{
						// The offset shrinks linearly over 20 fixed-update steps. At time 5 a card
						// sits at 15/20 of its start offset, and at time 20 it is placed exactly
						// on the base card.
						item.transform.position = enhanceAccessoryPosition + dir * ((float)(endTime - time) / endTime);
					}
					index++;
				}
				
				if (time == endTime) {
					// materialAccessory is the thumbnail's itemList itself, so this empties the
					// list the thumbnail holds.
					materialAccessory.Clear ();
					break;
				} else {
					time++;
					yield return new WaitForFixedUpdate ();
				}
			}

			// Only after the motion ends does the result card show the new data and the thumbnail
			// swap its charge and gold rows for the stat changes.
			resultAccessory.GetComponentInChildren<AccessoryElement> ().SetData (resultInventoryItem);
			materialThumbnail.ShowEnhancedAccessoryAbility(baseInventoryItem, resultInventoryItem);
			materialThumbnail.chargeObject.SetActive (false);
			materialThumbnail.havingGoldObject.SetActive (false);
		}
	}
}
