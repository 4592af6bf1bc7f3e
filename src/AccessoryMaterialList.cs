/*
 * Fills a fixed set of card slots with the material accessories held by the linked
 * AccessoryEnhancement, putting an item card in each slot that has a material and an empty card in
 * each remaining slot. RefreshCardList pairs slot i with material i in order, and hands over to
 * ClearCardList when there are no materials. Every card, filled or empty, sends its click back to
 * AccessoryEnhancement.OnMaterialAccessoryButton.
 */
using UnityEngine;
using System.Collections.Generic;

public class AccessoryMaterialList : MonoBehaviour {

	public AccessoryEnhancement accessoryEnhancement;

	public List<GameObject> cardList = new List<GameObject>();

	public void RefreshCardList() {
		// With no slots there is nothing to draw, so the method returns before it reads the
		// enhancement's material list.
		if(cardList == null || cardList.Count == 0) {
			return;	
		}
		
		if(accessoryEnhancement.materialInventoryItems == null || accessoryEnhancement.materialInventoryItems.Count == 0) {
			ClearCardList();
			return;
		}
		
		Debug.Log("RefreshCardList");
		
		gameObject.SetActive(true);
		
		// Slot i shows material i while materials remain; e.g. with 5 slots and 2 materials, slots
		// 0 and 1 get item cards and slots 2 to 4 get empty cards.
		for(int i = 0; i < cardList.Count; i++) {
			if(i < accessoryEnhancement.materialInventoryItems.Count) {
				if(cardList[i].transform.childCount > 0) {
					Destroy(cardList[i].transform.GetChild(0).gameObject);
				}

				GameObject tempRanCardObj = NGUITools.AddChild(cardList[i].gameObject, ObjectLoader.Load( "Prefabs/UI/Inventory/ItemTemplate", false )as GameObject);

				// The loaded template carries a BaseElement; an AccessoryElement is added and
				// built from it through Factory, then the BaseElement is removed at once so only
				// the accessory element stays on the card.
				AccessoryElement tempRanUsedObj = tempRanCardObj.AddComponent<AccessoryElement>();
				tempRanUsedObj.Factory(tempRanCardObj.GetComponent<BaseElement>());
				DestroyImmediate(tempRanCardObj.GetComponent<BaseElement>());
				
				tempRanUsedObj.SetData(accessoryEnhancement.materialInventoryItems[i]);
				
				tempRanCardObj.GetComponent<LongTimePressButton>().onClick.Add(new EventDelegate(() => {
					accessoryEnhancement.OnMaterialAccessoryButton();
				} ));
			} else {
				if(cardList[i].transform.childCount > 0) {
					Destroy(cardList[i].transform.GetChild(0).gameObject);
				}

				GameObject templateObj = NGUITools.AddChild(cardList[i].gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/EmptyTemplate", false) as GameObject);
				templateObj.GetComponent<EmptyTemplate>().SetData(true);
				templateObj.GetComponent<ExtButton>().onClick.Add(new EventDelegate(() => {
					accessoryEnhancement.OnMaterialAccessoryButton();
				} ));
			}
		}
	}
	
	public void ClearCardList() {
		foreach(GameObject item in cardList) {	
			// Here every child is removed, and immediately, so each slot ends up holding only the
			// one new empty card.
			while(item.transform.childCount > 0) {
				DestroyImmediate(item.transform.GetChild(0).gameObject);
			}

			GameObject templateObj = NGUITools.AddChild(item.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/EmptyTemplate", false) as GameObject);
			templateObj.GetComponent<EmptyTemplate>().SetData(true);
			templateObj.GetComponent<ExtButton>().onClick.Add(new EventDelegate(() => {
				accessoryEnhancement.OnMaterialAccessoryButton();
			} ));
		}
	}
}
