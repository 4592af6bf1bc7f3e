/*
 * Builds a small grid of the material characters chosen for enhancement. Initialize empties
 * itemList and creates one element per selected object that carries a character id. It then waits
 * a frame, starts the base Init coroutine, waits another frame and raises isInitCompleted.
 * ResetMaterialCharacter clears the grid, swaps in a new selection and runs Initialize again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Shield.Inventory 
{
	public class TutorialMiniEnhancementInventory : BaseMiniInventory 
	{
        public TutorialEnhancementInventory enhanceInven;
        public List<GameObject> selectedMaterialCharacterList;
        public bool isInitCompleted = false;

        public IEnumerator Initialize()
        {
			itemList.Clear();

            foreach (GameObject selectedItemObj in selectedMaterialCharacterList)
            {
                // Objects with no character or an empty id are skipped, so itemList can be shorter
                // than the selection.
                CharacterInventoryItem selectedItem = selectedItemObj.GetComponent<CharacterElement>().frameMaker.character;

                if (selectedItem == null || string.IsNullOrEmpty(selectedItem.characterId))
                {
                    continue;
                }

                var temp = NGUITools.AddChild(grid.gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate") as GameObject);
                temp.SetActive(true);
                temp.name = selectedItem.characterId;

                var ele = temp.AddComponent<CharacterElement>();
                // The template's BaseElement is handed to Factory and only then removed at once,
                // so just the CharacterElement is left when SetData runs.
                ele.Factory(temp.GetComponent<BaseElement>());

                GameObject.DestroyImmediate(temp.GetComponent<BaseElement>());

                ele.SetData(selectedItem);

                itemList.Add(temp);
            }

            // Waits one frame so the new children exist before the base Init coroutine starts.
            yield return null;

            StartCoroutine(Init());

            yield return null;

            // Becomes true two frames after Initialize starts. Callers can poll this flag.
            isInitCompleted = true;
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
