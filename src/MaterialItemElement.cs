/*
 * Fills an inventory tile for a material item, using either an owned inventory item or table data,
 * and hides the frame's text label in both cases. Factory takes over a template BaseElement's
 * serialized wiring and callbacks. For null input the tile is unchanged apart from its element
 * type.
 */
using UnityEngine;
using Shield.Inventory;

public class MaterialItemElement : BaseElement
{
	public MaterialItemData materialData { get; private set; }
	public MaterialInventoryItem material { get; private set; }

	public void SetData(MaterialInventoryItem material, int count)
	{
		this.elementType = BaseElement.ElementType.MaterialItem;
		if (material != null)
		{
			// Setting ObjectId renames the GameObject to the item id, and the tile's inventory
			// item is kept only on this path.
			ObjectId = material.itemId;
			templateId = material.templateId;
			materialData = TableManager.Instance.GetDataByKey<MaterialItemData>(material.templateId);
			this.material = material;
			rank = materialData.rank;
			// The count label is only switched on here, never off, so a count of 0 or less leaves
			// it in whatever state it had.
			if (count > 0)
			{
				countLabel.gameObject.SetActive(true);
				countLabel.text = count.ToString();
			}
			frameMaker.textLabel.gameObject.SetActive(false);
			frameMaker.SetFrame(material, Shield.Inventory.BaseInventory.Sort.None);
		}
	}

	public void SetData(MaterialItemData materialData)
	{
		this.elementType = BaseElement.ElementType.MaterialItem;
		if (materialData != null)
		{
			templateId = materialData.templateId;
			this.materialData = materialData;
			rank = materialData.rank;
			frameMaker.textLabel.gameObject.SetActive(false);
			frameMaker.SetFrame(materialData, Shield.Inventory.BaseInventory.Sort.None);
		}
	}

	public void Factory(BaseElement baseElement)
	{
		this.elementType = BaseElement.ElementType.MaterialItem;

		frameMaker = baseElement.frameMaker;
		selectCover = baseElement.selectCover;
		disableBoard = baseElement.disableBoard;
		stateLabel = baseElement.stateLabel;
		countLabel = baseElement.countLabel;
		costOver = baseElement.costOver;
		exist = baseElement.exist;
		rank = baseElement.rank;

		onClickDelegate = baseElement.onClickDelegate;
		onLongTimePressDelegate = baseElement.onLongTimePressDelegate;
		// Clearing first leaves exactly one long-press handler, which calls this component's
		// LongTimePass and so reaches the delegate copied above.
		this.GetComponent<LongTimePressButton>().LongTimePress.Clear();
		this.GetComponent<LongTimePressButton>().LongTimePress.Add(new EventDelegate(delegate
		{
			LongTimePass();
		}));
	}

}
