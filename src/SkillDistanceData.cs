/// <summary>
/// How far a character or enemy stands off for each skill animation (key: templateId).
/// </summary>
public class SkillDistanceData : IDataStruct
{
    public class Distance
    {
        public int skill;
        public int skill_02;
        public int skill_03;
        public int skill_04;
        public int skill_05;
        public int skill_06;
        public int skill_07;
        public int skill_08;
        public int skill_09;
        public int skill_10;
    }

    public string templateId;
    public Distance distance;

    public override string GetKey()
    {
        return templateId;
    }
}
