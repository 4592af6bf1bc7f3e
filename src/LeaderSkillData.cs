/// <summary>
/// A leader skill's table row (key: leaderSkillNo).
/// </summary>
public class LeaderSkillData : IDataStruct
{
    public string leaderSkillNo;
    public string[] displayName;
    public string description;
    public Condition condition;
    public Ability[] ability;

    public override string GetKey()
    {
        return leaderSkillNo;
    }
}
