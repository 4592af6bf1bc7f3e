/*
 * Manages the four party slots in deck editing. Each itemFrames entry holds either an ItemTemplate
 * carrying a CharacterElement or an EmptyTemplate, and a slot counts as filled exactly when a
 * CharacterElement is found under it. Select toggles a character in or out and refuses an addition
 * when every slot is full or the cost limit would be exceeded. Adds and removals update the
 * ItemSelector's marks and recompute currentCost from the slots. In single-select mode slot
 * colliders are disabled and a tween object highlights the chosen slot; multi-select mode shows a
 * clear button and uses a wider layout.
 */
using Shield.Inventory;
using UnityEngine;

public class DeckThumbnail : MonoBehaviour
{
    #region IO variables
    public DeckEditInventory deckEditInventory;
    public ItemSelector itemSelector;

    public UILabel cost;
    /// <summary>
    /// Upper bound checked in Select against currentCost plus the new character's cost; it is also
    /// shown as the right half of the cost label.
    /// </summary>
    public int userMaxCost;
    /// <summary>
    /// Recomputed from the filled slots by RefreshCostLabel after every change, and read by Select.
    /// </summary>
    public int currentCost;
    #endregion

    public GameObject buttonClear;
    public GameObject boltsLeft;
    public GameObject boltsRight;
    public GameObject characterPanel;
    public UIWidget backSteelPanel;

    public GameObject[] thumbnails = new GameObject[4];
    public GameObject[] itemFrames = new GameObject[4];

    // tween effect	
    public GameObject tweener;
    public bool isMultiSelect = true;
    /// <summary>
    /// Cover text handed to the item selector for each slot index, with slot 0 marked as the
    /// leader.
    /// </summary>
    public readonly string[] coverStrings = new string[4] { "Leader", "1", "2", "3" };

    #region Public Methods
    /// <summary>
    /// Rebuilds every slot from scratch, putting characters[i] into slot i. Null entries, or
    /// entries without ids, leave that slot empty because AddThumbnailAt returns early.
    /// </summary>
    public void SetData(CharacterInventoryItem[] characters, int selectedIndex, bool isMultiSelect)
    {
        this.isMultiSelect = isMultiSelect;
        // ClearThumbnail also clears the item selector's marks, so selection starts fresh.
        ClearThumbnail();
        ViewClearButton();
        if (characters != null)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                AddThumbnailAt(characters[i], i);
            }
        }
        if (isMultiSelect)
        {
            // No slot is highlighted in multi-select mode. Because a destroyed Unity object
            // compares equal to null, a later single-select call creates a new tweener.
            DestroyImmediate(tweener);
        }
        else
        {
            TurnOnTweenColorEffect(selectedIndex);
        }
    }

    /// <summary>
    /// Multi-select shows the clear button and uses the wide layout: width 1132, bolts at ±548,
    /// character panel shifted 95 left. Single-select hides the button and uses width 941, bolts at
    /// ±448 and a centred panel.
    /// </summary>
    private void ViewClearButton()
    {
        if (isMultiSelect)
        {
            buttonClear.SetActive(true);

            backSteelPanel.width = 1132;
            characterPanel.transform.localPosition = new Vector3(-95, -14.9f, 0);
            boltsLeft.transform.localPosition = new Vector3(-548, 0, 0);
            boltsRight.transform.localPosition = new Vector3(548, 0, 0);
        }
        else
        {
            buttonClear.SetActive(false);

            backSteelPanel.width = 941;
            characterPanel.transform.localPosition = new Vector3(0, -14.9f, 0);
            boltsLeft.transform.localPosition = new Vector3(-448, 0, 0);
            boltsRight.transform.localPosition = new Vector3(448, 0, 0);
        }
    }

    /// <summary>
    /// Reuses an existing tweener by reparenting it under the chosen thumbnail and zeroing its
    /// local position; otherwise the prefab is instantiated there. index must be within thumbnails.
    /// </summary>
    private void TurnOnTweenColorEffect(int index)
    {
        if (tweener == null)
        {
            tweener = NGUITools.AddChild(thumbnails[index], ObjectLoader.Load("Prefabs/UI/DeckEditThumbnailTweener", false) as GameObject);
        }
        else
        {
            tweener.transform.parent = thumbnails[index].transform;
            tweener.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// The already-selected check runs first, so a full deck or the cost limit never blocks a
    /// removal. With userMaxCost 20 and currentCost 15, a cost 6 character is refused (21 &gt; 20)
    /// and a cost 5 character is added (20).
    /// </summary>
    public void Select(GameObject item)
    {
        if (IsAlreadySelected(item))
        {
            Remove(item);
            return;
        }

        if (GetCharacterCount() >= thumbnails.Length) return;

        if (currentCost + item.GetComponentInChildren<CharacterElement>().characterData.characterCost > userMaxCost) return;

        AddThumbnailToEmpty(item);
    }

    /// <summary>
    /// Counts slots that currently hold a CharacterElement.
    /// </summary>
    private int GetCharacterCount()
    {
        int countNumber = 0;
        for (int i = 0; i < itemFrames.Length; i++)
        {
            if (itemFrames[i].GetComponentInChildren<CharacterElement>() == null) continue;

            countNumber++;
        }
        return countNumber;
    }

    /// <summary>
    /// Writes the label as "current/max", for example "15/20".
    /// </summary>
    private void RefreshCostLabel()
    {
        currentCost = 0;
        for (int i = 0; i < itemFrames.Length; i++)
        {
            if (itemFrames[i].GetComponentInChildren<CharacterElement>() == null) continue;

            currentCost += itemFrames[i].GetComponentInChildren<CharacterElement>().characterData.characterCost;
        }
        cost.text = currentCost.ToString() + "/" + userMaxCost;
    }

    /// <summary>
    /// A match requires the item's GameObject name to equal a slotted character's characterId.
    /// </summary>
    public bool IsAlreadySelected(GameObject item)
    {
        foreach (GameObject tempItemFrame in itemFrames)
        {
            if (tempItemFrame.GetComponentInChildren<CharacterElement>() != null && tempItemFrame.GetComponentInChildren<CharacterElement>().character.characterId == item.name)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the matching slot index, or itemFrames.Length when nothing matches, so callers must
    /// range-check the result.
    /// </summary>
    public int GetThumbnailIndex(GameObject thumbnail)
    {
        int index = 0;
        foreach (GameObject item in itemFrames)
        {
            if (item.GetComponentInChildren<CharacterElement>() != null && item.GetComponentInChildren<CharacterElement>().character.characterId == thumbnail.name)
            {
                return index;
            }
            index++;
        }
        return index;
    }

    /// <summary>
    /// Fills only the first slot with no CharacterElement. If every slot is filled, nothing is
    /// added but the cost label is still refreshed. The character data is read from a
    /// CharacterElement on the item object itself, not from its children.
    /// </summary>
    public void AddThumbnailToEmpty(GameObject item)
    {
        for (int i = 0; i < itemFrames.Length; i++)
        {
            if (itemFrames[i].GetComponentInChildren<CharacterElement>() != null) continue;

            // DestroyImmediate is needed here: Destroy is deferred, so childCount would not drop
            // and the loop would never end.
            while (itemFrames[i].transform.childCount > 0)
            {
                DestroyImmediate((itemFrames[i].transform.GetChild(0)).gameObject);
            }

            GameObject itemTemplate = NGUITools.AddChild(itemFrames[i].gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate", false) as GameObject);
            if (!isMultiSelect)
            {
                itemTemplate.GetComponent<BoxCollider>().enabled = false;
            }

            // The CharacterElement is set up from the prefab's BaseElement before that BaseElement
            // is removed, so the order of these two lines matters.
            CharacterElement characterElement = itemTemplate.AddComponent<CharacterElement>();
            characterElement.Factory(itemTemplate.GetComponent<BaseElement>());
            DestroyImmediate(itemTemplate.GetComponent<BaseElement>());
            // Clicking a slotted character calls the inventory's removal handler, and the
            // long-press delegate is registered as null.
            characterElement.RegisterOnClickDelegate(deckEditInventory.ThumbnailsRemoveItem);
            characterElement.RegisterLongTimePressDelegate(null);
            characterElement.SetData(item.GetComponent<CharacterElement>().character);

            // The selector mark carries the slot's cover string, and the break stops after one
            // slot is filled.
            itemSelector.Select(item, coverStrings[i]);
            break;
        }

        RefreshCostLabel();
    }

    /// <summary>
    /// Overwrites the data of the CharacterElement already in slot index without rebuilding the
    /// slot, so that slot must already hold one.
    /// </summary>
    public void AddThumbnailAt(GameObject item, int index)
    {
        if (item == null) return;
        CharacterElement itemCharacterElement = item.GetComponentInChildren<CharacterElement>();
        CharacterElement characterElement = itemFrames[index].GetComponentInChildren<CharacterElement>();
        characterElement.SetData(itemCharacterElement.character);

        RefreshCostLabel();
    }

    /// <summary>
    /// Rebuilds slot index from the inventory item. Items missing either id are skipped and the
    /// slot stays as it was. This overload does not touch the item selector.
    /// </summary>
    public void AddThumbnailAt(CharacterInventoryItem item, int index)
    {
        if (item == null || string.IsNullOrEmpty(item.characterId) || string.IsNullOrEmpty(item.templateId)) return;
        while (itemFrames[index].transform.childCount > 0)
        {
            DestroyImmediate((itemFrames[index].transform.GetChild(0)).gameObject);
        }

        GameObject itemTemplate = NGUITools.AddChild(itemFrames[index].gameObject, ObjectLoader.Load("Prefabs/UI/Inventory/ItemTemplate", false) as GameObject);
        if (!isMultiSelect)
        {
            itemTemplate.GetComponent<BoxCollider>().enabled = false;
        }

        CharacterElement characterElement = itemTemplate.AddComponent<CharacterElement>();
        characterElement.Factory(itemTemplate.GetComponent<BaseElement>());
        DestroyImmediate(itemTemplate.GetComponent<BaseElement>());
        characterElement.RegisterOnClickDelegate(deckEditInventory.ThumbnailsRemoveItem);
        characterElement.RegisterLongTimePressDelegate(null);
        characterElement.SetData(item);

        RefreshCostLabel();
    }

    /// <summary>
    /// Empties only the first slot whose element's ObjectId equals the object's name, replacing it
    /// with an EmptyTemplate. The object is passed back to the selector without a cover string. The
    /// cost is refreshed even when no slot matched.
    /// </summary>
    public void Remove(GameObject removedCharacter)
    {
        for (int i = 0; i < itemFrames.Length; i++)
        {
            
            if (itemFrames[i].GetComponentInChildren<CharacterElement>() == null) continue;

            if (itemFrames[i].GetComponentInChildren<CharacterElement>().ObjectId == removedCharacter.name)
            {
                while (itemFrames[i].transform.childCount > 0)
                {
                    DestroyImmediate((itemFrames[i].transform.GetChild(0)).gameObject);
                }

                GameObject emptyTemplate = NGUITools.AddChild(itemFrames[i], ObjectLoader.Load("Prefabs/UI/Inventory/EmptyTemplate", false) as GameObject);
                emptyTemplate.GetComponent<EmptyTemplate>().SetData(false);
                itemSelector.Select(removedCharacter);
                break;
            }
        }

        RefreshCostLabel();
    }

    /// <summary>
    /// Destroys every frame's children, puts an EmptyTemplate into each of the first
    /// thumbnails.Length frames, and resets the cost to zero; the selector is cleared only if one
    /// is assigned.
    /// </summary>
    public void ClearThumbnail()
    {
        foreach (GameObject itemFrame in itemFrames)
        {
            while (itemFrame.transform.childCount > 0)
            {
                DestroyImmediate((itemFrame.transform.GetChild(0)).gameObject);
            }
        }
        for (int i = 0; i < thumbnails.Length; i++)
        {

            GameObject emptyTemplate = NGUITools.AddChild(itemFrames[i], ObjectLoader.Load("Prefabs/UI/Inventory/EmptyTemplate", false) as GameObject);
            emptyTemplate.GetComponent<EmptyTemplate>().SetData(false);
        }

        RefreshCostLabel();

        if (itemSelector != null)
        {
            itemSelector.AllClear();
        }
    }

    /// <summary>
    /// Returns a fixed four-entry array in slot order, with slot 0 being the leader slot and null
    /// for each empty slot.
    /// </summary>
    public CharacterInventoryItem[] GetSelectedCharacterList()
    {

        CharacterInventoryItem[] list = new CharacterInventoryItem[4];
        for (int i = 0; i < list.Length; i++)
        {
            if (itemFrames[i].GetComponentInChildren<CharacterElement>() != null)
            {
                list[i] = itemFrames[i].GetComponentInChildren<CharacterElement>().character;
            }
            else
            {
                list[i] = null;
            }
        }
        return list;
    }
    #endregion
}
