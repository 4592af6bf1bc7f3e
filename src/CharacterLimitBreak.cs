/// <summary>
/// Level cap and accessory slots a character reaches by limit breaks.
/// </summary>
public static class CharacterLimitBreak
{
    /// <summary>Each limit break raises the level cap by this much.</summary>
    public const int LEVEL_PER_LIMIT_BREAK = 5;
    public const int MAX_SLOT = 3;

    public static int getMaxLevel(string templateId, int limitBreakCount)
    {
        CharacterData data = TableManager.Instance.GetDataByKey<CharacterData>(templateId);
        return (data != null ? data.maxLevel : 0) + LEVEL_PER_LIMIT_BREAK * limitBreakCount;
    }

    /// <summary>One slot to start, one more per possible limit break, at most MAX_SLOT.</summary>
    public static int getMaxSlot(string templateId)
    {
        CharacterData data = TableManager.Instance.GetDataByKey<CharacterData>(templateId);
        int slots = 1 + (data != null ? data.maxLimitBreakCount : 0);
        return slots < MAX_SLOT ? slots : MAX_SLOT;
    }
}
