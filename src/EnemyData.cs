/// <summary>
/// An enemy's table row (key: templateId); level-dependent stats come from EnemyCapacityData.
/// </summary>
public class EnemyData : IDataStruct
{
    /// <summary>
    /// The template id doubles as the table key.
    /// </summary>
    public int templateId;
    public string characterName;
    public string displayName;
    public string characterImage;
    public Base_Character.CharacterProperties characterProperties;
    public int HP;
    public int attackDamage;
    public int attackCombo;
    public int attackDistance;
    public int waitTurnCount;
    public int startTurnCount;
    public string mainSkillNo;
    public int maxSkillTurn;
    public int normalSkillLevel;
    public Base_Character.SkillAnimation mainSkillAnimation;
    public bool boss;
    public bool bigSize;
    public int maxBreakValue;
    public int breakCount;
    public int breakReverseTurn;
    public float breakReverseRatio;
    public int normalAttackSound;
    public int skillAttackSound;

    /// <summary>
    /// The key is the id's decimal text, so templateId 1001 is looked up as "1001".
    /// </summary>
    public override string GetKey()
    {
        return templateId.ToString();
    }
}
