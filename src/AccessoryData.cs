/// <summary>
/// An accessory's table row (key: templateId).
/// </summary>
public class AccessoryData : IDataStruct
{
    /// <summary>
    /// One stat an accessory raises, by a flat value or a percent.
    /// </summary>
    public class Ability
    {
        public enum AbilityType
        {
            HP,
            attackDamage,
            breakAttackDamage,
            criticalRate,
        }

        public enum AbilityFigure
        {
            value,
            percent,
        }

        public AbilityType Type;
        public AbilityFigure Figure;
        public int value;
    }

    public string templateId;
    public string[] displayName;
    public string description;
    public CharacterData.CardRank rank;
    public Base_Character.CharacterProperties accessoryProperties;
    public string selectCapacity;
    public int maxLevel;
    public bool canEquip;
    public bool canEnhance;
    public bool canExtract;
    public bool canCraft;
    public MaterialItem[] craftCondition;
    public Ability[] ability;

    public override string GetKey()
    {
        return templateId;
    }
}
