using UnityEngine;
using Shield.Inventory;

namespace Shield.CharacterDetail
{
    /// <summary>
    /// The accessory tab of the character detail: one slot per accessory slot of the character.
    /// Tapping a slot's equip button opens the accessory list in equip mode; the accessory picked
    /// there is equipped into that slot.
    /// </summary>
    public class AccessoryDetail : MonoBehaviour
    {
        [SerializeField] private AccessorySlotElement[] slots = new AccessorySlotElement[0];
        [SerializeField] private AccessoryInventory accessoryInventory;

        private CharacterInventoryItem character;
        private int selectedSlotIndex;

        public void SetData(CharacterInventoryItem character)
        {
            this.character = character;
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null)
                {
                    slots[i].SetData(character, i);
                }
            }
        }

        /// <summary>Opens the accessory list to fill or change the slot at slotIndex.</summary>
        public void OpenAccessoryInventory(int slotIndex)
        {
            if (accessoryInventory == null || character == null || slotIndex > character.accessorySlot - 1)
            {
                return;
            }
            selectedSlotIndex = slotIndex;
            accessoryInventory.accessoryDetail = this;
            accessoryInventory.isEquipMode = true;
            accessoryInventory.gameObject.SetActive(true);
            // The list is built (or its rows set again) in equip mode.
            accessoryInventory.Initialize();
        }

        /// <summary>The accessory list's tap in equip mode: equips the accessory and closes the list.</summary>
        public void SelectChangedAccessory(GameObject selectedObject)
        {
            AccessoryElement element = selectedObject != null ? selectedObject.GetComponent<AccessoryElement>() : null;
            if (element == null || element.accessory == null || character == null)
            {
                return;
            }
            CServer.Instance.Accessory.EquipAccessory(character.characterId, element.accessory.accessoryId, selectedSlotIndex, r =>
            {
                if (accessoryInventory != null)
                {
                    accessoryInventory.gameObject.SetActive(false);
                }
                SetData(AccountManager.Instance.Account.CharacterInventory[character.characterId]);
            });
        }
    }
}
