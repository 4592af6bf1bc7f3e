using System.Collections.Generic;

/// <summary>
/// The account's characters, accessories and materials, and the capacities of the first two.
/// Characters and accessories are keyed by their own IDs, materials by templateId.
/// </summary>
public class Inventory
{
    /// <summary>
    /// Lets global-namespace files write Inventory.InventoryType.X for Shield.Inventory.InventoryType.X.
    /// </summary>
    public static class InventoryType
    {
        public const Shield.Inventory.InventoryType Character = Shield.Inventory.InventoryType.Character;
        public const Shield.Inventory.InventoryType Accessory = Shield.Inventory.InventoryType.Accessory;
        public const Shield.Inventory.InventoryType Material = Shield.Inventory.InventoryType.Material;
    }

    public int characterInventoryMaxCount;
    public int accessoryInventoryMaxCount;

    public Dictionary<string, CharacterInventoryItem> CharacterInventory = new Dictionary<string, CharacterInventoryItem>();
    public Dictionary<string, AccessoryInventoryItem> AccessoryInventory = new Dictionary<string, AccessoryInventoryItem>();
    public Dictionary<string, MaterialInventoryItem> MaterialInventory = new Dictionary<string, MaterialInventoryItem>();

    public void Add(CharacterInventoryItem item)
    {
        if (item == null || string.IsNullOrEmpty(item.characterId))
        {
            return;
        }
        item.FitAccessorySlots();
        CharacterInventory[item.characterId] = item;
    }

    public void Add(CharacterInventoryItem[] items)
    {
        if (items == null)
        {
            return;
        }
        foreach (CharacterInventoryItem item in items)
        {
            Add(item);
        }
    }

    public void Add(AccessoryInventoryItem item)
    {
        if (item == null || string.IsNullOrEmpty(item.accessoryId))
        {
            return;
        }
        AccessoryInventory[item.accessoryId] = item;
    }

    public void Add(AccessoryInventoryItem[] items)
    {
        if (items == null)
        {
            return;
        }
        foreach (AccessoryInventoryItem item in items)
        {
            Add(item);
        }
    }

    /// <summary>
    /// The server sends a material's new total, so the held entry is replaced, not summed.
    /// </summary>
    public void Add(MaterialInventoryItem item)
    {
        if (item == null || string.IsNullOrEmpty(item.templateId))
        {
            return;
        }
        if (item.count <= 0)
        {
            MaterialInventory.Remove(item.templateId);
            return;
        }
        MaterialInventory[item.templateId] = item;
    }

    public void Add(MaterialInventoryItem[] items)
    {
        if (items == null)
        {
            return;
        }
        foreach (MaterialInventoryItem item in items)
        {
            Add(item);
        }
    }

    public CharacterInventoryItem FindCharacter(string characterId)
    {
        CharacterInventoryItem item;
        if (characterId != null && CharacterInventory.TryGetValue(characterId, out item))
        {
            return item;
        }
        return null;
    }

    public AccessoryInventoryItem FindAccessory(string accessoryId)
    {
        AccessoryInventoryItem item;
        if (accessoryId != null && AccessoryInventory.TryGetValue(accessoryId, out item))
        {
            return item;
        }
        return null;
    }

    public MaterialInventoryItem FindMaterialByTemplateId(string templateId)
    {
        MaterialInventoryItem item;
        if (templateId != null && MaterialInventory.TryGetValue(templateId, out item))
        {
            return item;
        }
        return null;
    }

    /// <summary>
    /// Puts the server's copy of a character in place of the held one (or adds it). A reply
    /// without accessories keeps the ones the held copy wears.
    /// </summary>
    public void ReplaceCharacter(CharacterInventoryItem item)
    {
        if (item == null || string.IsNullOrEmpty(item.characterId))
        {
            return;
        }
        CharacterInventoryItem old = FindCharacter(item.characterId);
        if (old != null && item.accessories == null)
        {
            item.accessories = old.accessories;
        }
        else if (item.accessories != null)
        {
            for (int i = 0; i < item.accessories.Length; i++)
            {
                AccessoryInventoryItem held = item.accessories[i] == null ? null : FindAccessory(item.accessories[i].accessoryId);
                if (held != null)
                {
                    item.accessories[i] = held;
                }
            }
        }
        Add(item);
    }

    public void RemoveCharacter(string characterId)
    {
        CharacterInventoryItem item = FindCharacter(characterId);
        if (item == null)
        {
            return;
        }
        if (item.accessories != null)
        {
            foreach (AccessoryInventoryItem accessory in item.accessories)
            {
                if (accessory != null)
                {
                    accessory.equipped = false;
                    accessory.characterId = string.Empty;
                }
            }
        }
        CharacterInventory.Remove(characterId);
    }

    public void RemoveCharacter(CharacterInventoryItem item)
    {
        if (item != null)
        {
            RemoveCharacter(item.characterId);
        }
    }

    /// <summary>
    /// Removes an accessory and empties the slot of any character wearing it.
    /// </summary>
    public void RemoveAccessory(string accessoryId)
    {
        if (string.IsNullOrEmpty(accessoryId))
        {
            return;
        }
        TakeOffEverywhere(accessoryId);
        AccessoryInventory.Remove(accessoryId);
    }

    public void RemoveAccessory(AccessoryInventoryItem item)
    {
        if (item != null)
        {
            RemoveAccessory(item.accessoryId);
        }
    }

    /// <summary>
    /// Puts the server's copy of an accessory in place of the held one; characters wearing it
    /// are pointed at the new copy.
    /// </summary>
    public void ReplaceAccessory(AccessoryInventoryItem item)
    {
        if (item == null || string.IsNullOrEmpty(item.accessoryId))
        {
            return;
        }
        AccessoryInventoryItem old = FindAccessory(item.accessoryId);
        Add(item);
        if (old == null)
        {
            return;
        }
        foreach (CharacterInventoryItem character in CharacterInventory.Values)
        {
            if (character.accessories == null)
            {
                continue;
            }
            for (int i = 0; i < character.accessories.Length; i++)
            {
                if (character.accessories[i] != null && character.accessories[i].accessoryId == item.accessoryId)
                {
                    character.accessories[i] = item;
                    item.equipped = true;
                    item.characterId = character.characterId;
                }
            }
        }
    }

    /// <summary>
    /// Clears the equipped flag of accessories the server took off (for example from characters
    /// used up as materials) and empties the slots holding them.
    /// </summary>
    public void AccessoryItemEquipRelease(string[] accessoryIds)
    {
        if (accessoryIds == null)
        {
            return;
        }
        foreach (string accessoryId in accessoryIds)
        {
            TakeOffEverywhere(accessoryId);
            AccessoryInventoryItem accessory = FindAccessory(accessoryId);
            if (accessory != null)
            {
                accessory.equipped = false;
                accessory.characterId = string.Empty;
            }
        }
    }

    /// <summary>
    /// Lowers a material's count; a count reaching zero removes the entry.
    /// </summary>
    public void ReduceMaterial(string templateId, int count)
    {
        MaterialInventoryItem item = FindMaterialByTemplateId(templateId);
        if (item == null)
        {
            return;
        }
        item.count -= count;
        if (item.count <= 0)
        {
            MaterialInventory.Remove(templateId);
        }
    }

    private void TakeOffEverywhere(string accessoryId)
    {
        foreach (CharacterInventoryItem character in CharacterInventory.Values)
        {
            if (character.accessories == null)
            {
                continue;
            }
            for (int i = 0; i < character.accessories.Length; i++)
            {
                if (character.accessories[i] != null && character.accessories[i].accessoryId == accessoryId)
                {
                    character.accessories[i] = null;
                }
            }
        }
    }
}
