/// <summary>
/// A main or break skill's table row (key: skillNo).
/// </summary>
public class SkillData : IDataStruct
{
    public string skillNo;
    public string[] skillName;
    public string skillTextImage;
    public string voiceSound;
    public int skillCategory;
    public int skillType;
    public int targetType;
    public int maxSkillTurn;
    /// <summary>
    /// 1: the per-level values shorten the skill turn.
    /// </summary>
    public int skillLvType;
    public float[] skillIncreaseValue;

    public override string GetKey()
    {
        return skillNo;
    }
}
