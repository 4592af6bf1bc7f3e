using UnityEngine;

/// <summary>
/// The rank-up notice after a quest: the rank before and after, and the new maximum AP.
/// </summary>
public class RankUpDialog : MonoBehaviour
{
    public UILabel beforeRankLabel;
    public UILabel afterRankLabel;
    public UILabel maxAPLabel;

    public int baseRank { get; private set; }
    public int currentRank { get; private set; }

    public void Init(int baseRank, int currentRank)
    {
        this.baseRank = baseRank;
        this.currentRank = currentRank;
        SetText(beforeRankLabel, baseRank.ToString());
        SetText(afterRankLabel, currentRank.ToString());
        UserCapacityTableData capacity = TableManager.Instance.GetDataByKey<UserCapacityTableData>(currentRank.ToString());
        // Max AP is the rank's AP plus a base of 10, as QuestResult.ApplyUserRank sets it.
        SetText(maxAPLabel, capacity != null ? (10 + capacity.AP).ToString() : string.Empty);
    }

    private static void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    public void Close()
    {
        Destroy(gameObject);
    }
}
