/*
 * Shows the characters chosen as enhancement material in a small grid. Each valid selection is
 * copied into a new template named after its character id. Clicking any copy fires the shared
 * onClickDelegate. ResetMaterialCharacter clears the grid, swaps in a new selection and starts
 * Initialize again. Initialize waits a frame before starting the base Init coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Shield.Inventory
{
    public class MiniEnhancementInventory : BaseMiniInventory
    {
        public EnhancementInventory enhanceInven;
        public List<GameObject> selectedMaterialCharacterList;

        public IEnumerator Initialize()
        {
            itemList.Clear();
            foreach (var selectedItemObj in selectedMaterialCharacterList)
            {
                var selectedItem = selectedItemObj.GetComponent<CharacterElement>().frameMaker.character;
                // Slots with no character or with an empty character id are skipped, so they
                // produce no cell.
                if (selectedItem == null || string.IsNullOrEmpty(selectedItem.characterId)) continue;
                var temp = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
                temp.SetActive(true);
                // The character id becomes the object name, which is the identifier used by name
                // elsewhere.
                temp.name = selectedItem.characterId;
                temp.GetComponent<LongTimePressButton>().onClick.Add(new EventDelegate(delegate()
                {

                    if (onClickDelegate != null)
                        onClickDelegate();
                }));

                var element = temp.AddComponent<CharacterElement>();
                element.Factory(temp.GetComponent<BaseElement>());
                DestroyImmediate(temp.GetComponent<BaseElement>());
                element.SetData(selectedItem);
                itemList.Add(temp);
            }
            // Waits one frame after the cells are created, then runs the base Init.
            yield return null;
            StartCoroutine(Init());
            yield return null;
        }

        public void ResetMaterialCharacter(List<GameObject> selectedCharacterList)
        {
            Debug.Log("ResetMaterialCharacter()");
            ClearList();
            selectedMaterialCharacterList = selectedCharacterList;
            StartCoroutine(Initialize());
        }
    }
}
