using System;

/// <summary>
/// One character the player owns: a CharacterData row (templateId) with this copy's level,
/// stats, skill level, limit breaks, awakenings and worn accessories. Field names are the JSON
/// keys of the server's character objects.
/// </summary>
public class CharacterInventoryItem
{
    public string characterId = string.Empty;
    public string templateId = string.Empty;
    public int level;
    public long exp;
    public int HP;
    public int attackDamage;
    public int breakAttackDamage;
    public int criticalRate;
    public int skillLevel;
    public int limitBreakCount;
    public int awakenCount;
    public int accessorySlot;
    public bool isProtect;
    /// <summary>One entry per slot; null is an empty slot.</summary>
    public AccessoryInventoryItem[] accessories;

    public CharacterInventoryItem()
    {
    }

    /// <summary>
    /// A fresh level 1 copy of a template, with the table's base stats.
    /// </summary>
    public CharacterInventoryItem(string templateId)
    {
        this.templateId = templateId;
        level = 1;
        skillLevel = 1;
        accessorySlot = 1;
        CharacterData data = TableManager.Instance.GetDataByKey<CharacterData>(templateId);
        if (data != null)
        {
            HP = data.HP;
            attackDamage = data.attackDamage;
            breakAttackDamage = data.breakAttackDamage;
            criticalRate = data.criticalRate;
        }
        FitAccessorySlots();
    }

    /// <summary>
    /// What the worn accessories add to a stat: each accessory's table abilities of that type
    /// (a percent one counts against baseValue) plus its own extra stat of that type.
    /// </summary>
    public int GetAccessoryIncreasingValueByType(AccessoryData.Ability.AbilityType type, int baseValue)
    {
        if (accessories == null)
        {
            return 0;
        }
        int total = 0;
        foreach (AccessoryInventoryItem accessory in accessories)
        {
            if (accessory == null || string.IsNullOrEmpty(accessory.templateId))
            {
                continue;
            }
            AccessoryData data = TableManager.Instance.GetDataByKey<AccessoryData>(accessory.templateId);
            if (data != null && data.ability != null)
            {
                foreach (AccessoryData.Ability ability in data.ability)
                {
                    if (ReferenceEquals(ability, null) || ability.Type != type)
                    {
                        continue;
                    }
                    if (ability.Figure == AccessoryData.Ability.AbilityFigure.percent)
                    {
                        total += (int)(baseValue * (long)ability.value / 100);
                    }
                    else
                    {
                        total += (int)ability.value;
                    }
                }
            }
            total += accessory.GetStat(type);
        }
        return total;
    }

    /// <summary>
    /// Makes accessories hold one entry per slot; entries without an accessoryId become null.
    /// </summary>
    internal void FitAccessorySlots()
    {
        int slots = Math.Max(accessorySlot, accessories == null ? 0 : accessories.Length);
        if (accessories == null)
        {
            accessories = new AccessoryInventoryItem[slots];
        }
        else if (accessories.Length < slots)
        {
            Array.Resize(ref accessories, slots);
        }
        for (int i = 0; i < accessories.Length; i++)
        {
            if (accessories[i] != null && string.IsNullOrEmpty(accessories[i].accessoryId))
            {
                accessories[i] = null;
            }
        }
    }
}
