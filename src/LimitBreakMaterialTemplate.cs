/*
 * Shows one limit-break material requirement: its localized name, the owned and needed counts, and
 * a tile built from the inventory item template that takes no taps.
 */
using UnityEngine;
using Shield.Inventory;

public class LimitBreakMaterialTemplate : MonoBehaviour
{
	public MaterialItemElement itemElement;

	public GameObject cardPosition;
	public GameObject infoObject;
	public UILabel name;
	public UILabel havingCount;
	public UILabel neededCount;

	MaterialInventoryItem material;
	MaterialItemData materialItemData;

	public void SetData(CharacterData.LimitBreakCondition materialItem)
	{
		material = AccountManager.Instance.Account.inventory.FindMaterialByTemplateId(materialItem.templateId);
		materialItemData = TableManager.Instance.GetDataByKey<MaterialItemData>(materialItem.templateId);

		name.text = materialItemData.displayName[Locale.GetCurrentLanguageCodeint()];

		// The owned count turns red when nothing is owned or too few are owned, for example 3
		// owned against 5 needed.
		if (material == null || material.count < materialItem.count)
			havingCount.color = Color.red;

		havingCount.text = material != null ? material.count.ToString() : "0";
		neededCount.text = materialItem.count.ToString();

		// The tile is always built from the generic template. The owned item is shown if there is
		// one; otherwise the table data is shown.
		GameObject itemTemplateObject = NGUITools.AddChild(cardPosition, (ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate", false) as GameObject));
		itemTemplateObject.GetComponent<BoxCollider>().enabled = false;
		itemTemplateObject.SetActive(true);

		itemElement = itemTemplateObject.AddComponent<MaterialItemElement>();
		itemElement.Factory(itemTemplateObject.GetComponent<BaseElement>());
		DestroyImmediate(itemTemplateObject.GetComponent<BaseElement>());

		if (material == null)
		{
			itemElement.SetData(materialItemData);
			return;
		}
		// Passing 0 leaves the tile's count label hidden, because MaterialItemElement shows it
		// only for counts above 0.
		itemElement.SetData(material, 0);
	}
}
