/// <summary>
/// One accessory the player owns: an AccessoryData row (templateId) with its level, EXP and the
/// extra stats rolled for this copy. Field names are the JSON keys of the server's accessory objects.
/// </summary>
public class AccessoryInventoryItem
{
    public string accessoryId = string.Empty;
    public string templateId = string.Empty;
    public int level;
    public int EXP;
    public int HP;
    public int attackDamage;
    public int breakAttackDamage;
    public int criticalRate;
    public bool equipped;
    public bool isProtect;
    /// <summary>The wearer's characterId while equipped.</summary>
    public string characterId = string.Empty;

    public AccessoryInventoryItem()
    {
    }

    public AccessoryInventoryItem(string templateId)
    {
        this.templateId = templateId;
        level = 1;
    }

    /// <summary>
    /// This copy's extra stat of the given type (0 for types it has none of).
    /// </summary>
    public int GetStat(AccessoryData.Ability.AbilityType type)
    {
        switch (type)
        {
            case AccessoryData.Ability.AbilityType.HP:
                return HP;
            case AccessoryData.Ability.AbilityType.attackDamage:
                return attackDamage;
            case AccessoryData.Ability.AbilityType.breakAttackDamage:
                return breakAttackDamage;
            case AccessoryData.Ability.AbilityType.criticalRate:
                return criticalRate;
        }
        return 0;
    }
}
