/*
 * Shows one accessory slot of a character as locked or empty, and hides the equip and change
 * buttons when the character is not in the account's character inventory.
 */
using UnityEngine;

public class AccessorySlotElement : MonoBehaviour {

	public GameObject lockObject;
	public GameObject EmptyObject;
	public GameObject ExistObject;
	public GameObject itemFrame;
	public UILabel lockLevel;

	public GameObject equipButton;
	public GameObject changeButton;

	public void SetData(CharacterInventoryItem characterInventoryItem, int slotIndex) {
		// Slot indexes are zero-based against the unlocked count: with accessorySlot 2, indexes 0
		// and 1 are open, and index 2 is locked with "2" as its label.
		if(slotIndex > characterInventoryItem.accessorySlot - 1) {
			lockObject.SetActive(true);
			EmptyObject.SetActive(false);
			ExistObject.SetActive(false);
			lockLevel.text = slotIndex.ToString();
		} else {
			lockObject.SetActive(false);
			EmptyObject.SetActive(true);
			ExistObject.SetActive(false);
		}

		if(!AccountManager.Instance.Account.CharacterInventory.ContainsKey(characterInventoryItem.characterId)) {
			equipButton.SetActive(false);
			changeButton.SetActive(false);
		}
	}
}
