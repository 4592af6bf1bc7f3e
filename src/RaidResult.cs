using UnityEngine;

/// <summary>
/// The raid battle's result: the damage dealt, the attack reward and the boss as it stands now.
/// </summary>
public class RaidResult : MonoBehaviour
{
    [SerializeField]
    UILabel damageLabel;
    [SerializeField]
    UILabel attackRewardLabel;
    [SerializeField]
    RaidbossElement raidbossElement;

    public void Init(CEndRaidMission result)
    {
        damageLabel.text = RaidData.Instance.totalDamage.ToString();
        attackRewardLabel.text = result != null ? result.attackReward.ToString() : "0";
        if (result != null && result.raidboss != null)
        {
            raidbossElement.Init(result.raidboss);
        }
    }

    /// <summary>
    /// The confirm button: back to the lobby, which drops the battle and this screen.
    /// </summary>
    public void Close()
    {
        RaidData.Instance.totalDamage = 0;
        SceneManager.Instance.GoTo(SceneName.LOBBY);
    }
}
