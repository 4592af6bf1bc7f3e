


/// <summary>
/// Raid form of the mission-start response. raidMissionId aliases the inherited missionId, and
/// clearReward maps to bossRewards[0]. The first get or set creates a one-element bossRewards
/// array, so a get before any set returns a default RewardData.
/// </summary>
public class CStartRaidMission : CStartMission
{
    new public string raidMissionId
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

    new public RewardData clearReward
    {
        get
        {
            if( bossRewards == null )
            {
                bossRewards = new RewardData[1];
                return bossRewards[0];
            }
            else
            {
                return bossRewards[0];
            }
        }
        set
        {
            if( bossRewards == null )
            {
                bossRewards = new RewardData[1];
            }

            bossRewards[0] = value;
        }
    }
    
    public Raidboss raidboss;
}
