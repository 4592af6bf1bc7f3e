/// <summary>
/// The experience gained in a quest, counted up on the result screen, and the user rank it
/// leads to. The account's EXP already holds the server's new total when Init runs.
/// </summary>
public class ExpResult : ResultCounter
{
    public int BaseRank { get; private set; }
    public int currentRank { get; private set; }

    public override void Init(int value)
    {
        base.Init(value);
        BaseRank = AccountManager.Instance.Account.level.Value;
        currentRank = System.Math.Max(BaseRank, CapacityCheck.getUserRankValue(AccountManager.Instance.Account.EXP.Value));
    }

    public bool RankUpCheck()
    {
        return currentRank > BaseRank;
    }
}
