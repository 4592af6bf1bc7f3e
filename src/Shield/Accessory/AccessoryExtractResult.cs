/*
 * Shows the outcome of an accessory extraction: a display-only card for the extracted material
 * with the gained count, the material's localized name, and a success or great-success texture.
 */
using System.Collections.Generic;
using Shield.Dialog;
using UnityEngine;

namespace Shield.Accessory
{
	public class AccessoryExtractResult : DialogBase
	{
		[SerializeField] private UILabel name = null;			// 악세사리이 뽑아낸 재료의 Name 표시할 레이블.
		[SerializeField] private GameObject itemFrame = null;	// 악세사리가 뽑아낸 재료 보여줄 이미지
		[SerializeField] private UITexture resultTexture = null;	// 뽑기 성공/대성공 여부에 따라 보여줄 텍스쳐
		[SerializeField] private Sprite successTexture = null;		// 뽑기 성공 시 보여줄 텍스쳐
		[SerializeField] private Sprite greatSuccessTexture = null;	// 뽑기 대성공 시 보여줄 텍스쳐
		[SerializeField] private List<GameObject> greatSuccessEffects;	// 뽑기 대성공 시 보여줄 효과들
		
		public void SetExtractResult(MaterialInventoryItem extractedMaterial, int count, bool isHighExtract)
		{
			MaterialItemData item = TableManager.Instance.GetDataByKey<MaterialItemData> (extractedMaterial.templateId);
			
			GameObject go = NGUITools.AddChild (itemFrame.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
			go.GetComponent<BoxCollider>().enabled = false;
			
			MaterialItemElement material = go.AddComponent<MaterialItemElement>();
			material.Factory(go.GetComponent<BaseElement>());
			
			DestroyImmediate(go.GetComponent<BaseElement>());
			
			material.SetData (item);
			// The card's own text label is hidden, and the count label shows the gain that was
			// passed in, not the total held.
			material.frameMaker.textLabel.gameObject.SetActive(false);
			material.countLabel.gameObject.SetActive (true);
			material.countLabel.text = count.ToString();
			
			name.text = item.displayName [Locale.GetCurrentLanguageCodeint ()];
			
			// A great success also activates every listed effect. On a plain success the effects
			// keep whatever state they had, which this code does not change.
			if(isHighExtract)
			{
				resultTexture.mainTexture = greatSuccessTexture.texture;

				foreach(GameObject g in greatSuccessEffects)
				{
					g.SetActive(true);
				}
			}
			else
			{
				resultTexture.mainTexture = successTexture.texture;
			}
		}
	}
}
