using System.Reflection;

/// <summary>
/// A character card's table row (key: templateId).
/// </summary>
public class CharacterData : IDataStruct
{
    /// <summary>
    /// Card grade, lowest first; frames and covers rely on this order.
    /// </summary>
    public enum CardRank
    {
        UNKNOWN = 0,
        // An empty frame; reads the same as UNKNOWN.
        None = UNKNOWN,
        N = 1,
        R = 2,
        SR = 3,
        SSR = 4,
        UR = 5,
    }

    /// <summary>
    /// One material a limit break consumes.
    /// </summary>
    public class LimitBreakCondition
    {
        public string templateId;
        public int count;
    }

    public int templateId;
    public string characterName;
    public string characterImage;
    public string[] displayName;
    public CardRank rank;
    public Base_Character.CharacterProperties characterProperties;
    public Base_Character.CharacterType characterType;
    public int characterTargetType;
    public int currentLevel;
    public int maxLevel;
    public int HP;
    public int attackDamage;
    public int breakAttackDamage;
    public int attackCombo;
    public int criticalRate;
    public int normalSkillLevel;
    public string mainSkillNo;
    public string breakSkillNo;
    public string leaderSkillNo;
    public Base_Character.SkillAnimation mainSkillAnimation;
    public Base_Character.SkillAnimation breakSkillAnimation;
    public int normalAttackDistance;
    public int normalAttackSound;
    public int skillAttackSound;
    public int breakSkillSound;
    public int characterCost;
    public bool canEquip;
    public int maxLimitBreakCount;
    public int maxAwakenCount;
    public float samePropertySkillLevelUpProbability;
    public LimitBreakCondition[] limitBreakCondition;

    public CharacterData()
    {
    }

    /// <summary>
    /// A copy of a table row carrying one owned card's level, stats and skill level.
    /// </summary>
    public CharacterData(CharacterData data, int level, int attackDamage, int HP, int skillLevel)
    {
        foreach (FieldInfo field in typeof(CharacterData).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            field.SetValue(this, field.GetValue(data));
        }
        currentLevel = level;
        this.attackDamage = attackDamage;
        this.HP = HP;
        normalSkillLevel = skillLevel;
    }

    public override string GetKey()
    {
        return templateId.ToString();
    }
}
