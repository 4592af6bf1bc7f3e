/*
 * Fills an inventory tile for an accessory, using either an owned inventory item or bare table
 * data, and can take over the serialized references of a template's BaseElement. Both SetData
 * overloads set the tile's template id, rank and frame. For null input they only set the element
 * type.
 */
using UnityEngine;
using Shield.Inventory;

public class AccessoryElement : BaseElement
{
	public AccessoryData accessoryData { get; private set; }
	public AccessoryInventoryItem accessory { get; private set; }

	public void SetData(AccessoryInventoryItem accessory)
	{
		this.elementType = BaseElement.ElementType.Accessory;
		if (accessory != null)
		{
			this.accessory = accessory;
			accessoryData = TableManager.Instance.GetDataByKey<AccessoryData>(accessory.templateId);

			// Setting ObjectId also renames the GameObject to the accessory id, and name-based
			// tile lookups depend on that name.
			ObjectId = accessory.accessoryId;
			templateId = accessory.templateId;
			rank = accessoryData.rank;

			protectImage.SetActive(accessory.isProtect);

			frameMaker.SetFrame(accessory, Shield.Inventory.BaseInventory.Sort.None);
		}
	}

	public void SetData(AccessoryData accessoryData)
	{
		this.elementType = BaseElement.ElementType.Accessory;
		if (accessoryData != null)
		{
			templateId = accessoryData.templateId;
			this.accessoryData = accessoryData;
			rank = accessoryData.rank;

			protectImage.SetActive(false);

			frameMaker.SetFrame(accessoryData, Shield.Inventory.BaseInventory.Sort.None);
		}
	}
	public void Factory(BaseElement baseElement)
	{
		this.elementType = BaseElement.ElementType.Accessory;

		frameMaker = baseElement.frameMaker;
		selectCover = baseElement.selectCover;
		disableBoard = baseElement.disableBoard;
		stateLabel = baseElement.stateLabel;
		countLabel = baseElement.countLabel;
		costOver = baseElement.costOver;
		exist = baseElement.exist;
		rank = baseElement.rank;
		protectImage = baseElement.protectImage;

		onClickDelegate = baseElement.onClickDelegate;
		onLongTimePressDelegate = baseElement.onLongTimePressDelegate;
		// The long-press list is cleared before one handler is added that calls this component's
		// LongTimePass. A repeated Factory call therefore does not stack handlers, and presses
		// reach the delegates copied above.
		this.GetComponent<LongTimePressButton>().LongTimePress.Clear();
		this.GetComponent<LongTimePressButton>().LongTimePress.Add(new EventDelegate(delegate
		{
			LongTimePass();
		}));
		this.disableBoard.GetComponent<UISprite>().spriteName = "disablebox3";
	}
}
