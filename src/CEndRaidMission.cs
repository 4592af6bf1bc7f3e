

/// <summary>
/// Raid form of the mission-end response, where raidMissionId is another name for the inherited
/// missionId field.
/// </summary>
public class CEndRaidMission : CEndMission
{
    public string raidMissionId
    {
        get
        {
            return missionId;
        }
        set
        {
            missionId = value;
        }
    }

    // 攻撃報酬
    public int attackReward;
}
