/*
 * Lists the account's characters for enhancement. Awake sets a 10-item ItemSelector, Start sorts
 * by rank and starts InitializeBase, and Initialize builds one element per character. Initialize
 * also records deck members in equippedCharacterList and characters that cannot be equipped in
 * materialCharacterList. TurnOnInventory shows the list and, according to the mode, enables or
 * blocks those two groups. Hiding the list, as Back does, fires OnDisable and clears all picks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shield.Inventory
{
    /// <summary>
    /// The character list of the enhancement scene. In base mode a tap picks the card to enhance
    /// and closes the list; in material mode taps pick up to maxSelectCount materials. Characters
    /// in a deck cannot be materials, characters that cannot be equipped cannot be the base.
    /// The pick of a base goes to the listener set by SetSelectionEndDelegate.
    /// </summary>
    public class EnhancementInventory : BaseInventory
    {
        [SerializeField] private GameObject buttonSelect;

        private Enhancement.SelectionMode mode;
        private readonly List<GameObject> equippedCharacterList = new List<GameObject>();
        private readonly List<GameObject> materialCharacterList = new List<GameObject>();
        private GameObject selectedBaseCharacterObject;

        void Awake()
        {
            // Set before the ItemSelector is built, because its constructor takes the limit.
            maxSelectCount = 10;
            itemSelector = new ItemSelector(maxSelectCount);
        }

        void OnEnable()
        {
            // Runs each time the list is shown, so layout and counts follow any changes made while
            // it was hidden.
            grid.Reposition();
            CountItems();
        }

        void OnDisable()
        {
            // Every time the list hides, including after a base pick, all selections are cleared.
            itemSelector.AllClear();
        }

        void Start()
        {
            sort = Sort.Rank;
            StartCoroutine(InitializeBase(true));
        }

        public void TurnOnInventory(Enhancement.SelectionMode mode)
        {
            this.mode = mode;
            gameObject.SetActive(true);
            bool material = mode == Enhancement.SelectionMode.SelectMaterialCharacters;
            ChangeHeaderDescription(material ? "SelectMaterialCharacterToEnhance" : "SelectBaseCharacterToEnhance");
            if (buttonSelect != null)
            {
                buttonSelect.SetActive(material);
            }
            // In material mode, deck members are disabled; in base mode, they are enabled again.
            foreach (GameObject go in equippedCharacterList)
            {
                if (material) DisableItem(go); else EnableItem(go);
            }
            // Drops entries whose objects were destroyed, since Unity compares destroyed objects
            // equal to null, before GetComponent is called on them.
            materialCharacterList.RemoveAll(it => it == null);
            foreach (GameObject go in materialCharacterList)
            {
                CharacterElement element = go.GetComponent<CharacterElement>();
                // Characters that cannot be equipped are valid materials but are blocked as a
                // base.
                if (material)
                {
                    element.HideStateLabel(true);
                    element.RegisterOnClickDelegate(SelectItem);
                }
                else
                {
                    element.ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
                    element.RegisterOnClickDelegate(null);
                }
            }
            grid.Reposition();
        }

        public override void Initialize()
        {
            itemList.Clear();
            equippedCharacterList.Clear();
            materialCharacterList.Clear();
            maxItemCount = AccountManager.Instance.Account.inventory.characterInventoryMaxCount;
            foreach (CharacterInventoryItem item in AccountManager.Instance.Account.CharacterInventory.Values)
            {
                // Entries without a characterId get no element.
                if (string.IsNullOrEmpty(item.characterId))
                {
                    continue;
                }
                GameObject go = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate", false) as GameObject);
                CharacterElement element = go.AddComponent<CharacterElement>();
                // Order matters: Factory gets the template's BaseElement while it still exists,
                // and DestroyImmediate then removes it at once, not at frame end.
                element.Factory(go.GetComponent<BaseElement>());
                DestroyImmediate(go.GetComponent<BaseElement>());
                element.SetData(item);
                element.RegisterOnClickDelegate(SelectItem);
                element.RegisterLongTimePressDelegate(OpenDetailPopup);
                // Deck membership is checked first, so a deck member that also cannot be equipped
                // lands only in equippedCharacterList.
                if (AccountManager.Instance.Account.party.isEquiped(item.characterId))
                {
                    element.ShowStateLabel(Localization.Get("Using"), BaseElement.skyBlue, false);
                    equippedCharacterList.Add(go);
                }
                else if (!TableManager.Instance.GetDataByKey<CharacterData>(item.templateId).canEquip)
                {
                    // Blocked from the start; TurnOnInventory turns clicks back on in material
                    // mode.
                    element.ShowStateLabel(Localization.Get("CannotSelect"), BaseElement.red, true);
                    element.RegisterOnClickDelegate(null);
                    materialCharacterList.Add(go);
                }
                // Every element goes into itemList, including the two special groups.
                itemList.Add(go);
            }
        }

        public void SelectItem(GameObject item)
        {
            if (mode == Enhancement.SelectionMode.SelectMaterialCharacters)
            {
                itemSelector.Select(item);
                return;
            }
            // The previous base becomes selectable again; the new one is greyed out.
            EnableItem(selectedBaseCharacterObject);
            selectedBaseCharacterObject = item;
            // Removed so the base cannot also stay picked as a material.
            itemSelector.RemoveItem(item);
            // The listener is optional; without one, the pick is only shown as greyed out.
            if (onSelectionEnd != null)
            {
                onSelectionEnd(item);
            }
            DisableItem(item);
            // Hiding the list triggers OnDisable, which clears all selections.
            Back();
        }

        public override void Back()
        {
            gameObject.SetActive(false);
        }

        public void RefreshElement(CharacterInventoryItem newItem)
        {
            // Found by characterId; if there is no element, nothing changes.
            GameObject target = FindElementObjectByObjectId(newItem.characterId);
            if (target != null)
            {
                target.GetComponent<CharacterElement>().SetData(newItem);
            }
        }
    }
}
