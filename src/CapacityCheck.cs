using UnityEngine;

/// <summary>
/// Experience curves, as the server applies them: a user of rank L holds 50*L*(L-1) up to
/// 50*L*(L+1) EXP (the next rank needs L*100 more, rank 200 at most); a character of level L
/// holds 50*(L-1)^2 up to 50*L^2; an accessory gains a level per 100 EXP.
/// </summary>
public static class CapacityCheck
{
    public const int MAX_USER_RANK = 200;
    public const int ACCESSORY_LEVEL_EXP = 100;

    public static int getUserRankValue(long exp)
    {
        int rank = 1;
        while (rank < MAX_USER_RANK && exp >= 50L * rank * (rank + 1))
        {
            rank++;
        }
        return rank;
    }

    /// <summary>Progress from the current rank to the next, 0 to 1 (1 at the top rank).</summary>
    public static float getCurrentUserExpPercentage(long exp)
    {
        int rank = getUserRankValue(exp);
        if (rank >= MAX_USER_RANK)
        {
            return 1f;
        }
        long start = 50L * rank * (rank - 1);
        return System.Math.Clamp((float)(exp - start) / (100f * rank), 0f, 1f);
    }

    /// <summary>Progress from the character's level to the next, 0 to 1 (1 at its level cap).</summary>
    public static float getCurrentCharacterExpPercentage(CharacterInventoryItem character)
    {
        if (character == null)
        {
            return 0f;
        }
        if (character.level >= CharacterLimitBreak.getMaxLevel(character.templateId, character.limitBreakCount))
        {
            return 1f;
        }
        long start = 50L * (character.level - 1) * (character.level - 1);
        long end = 50L * character.level * character.level;
        return System.Math.Clamp((float)(character.exp - start) / (end - start), 0f, 1f);
    }

    /// <summary>Progress within the accessory's level; rank and type share one curve.</summary>
    public static float getAccessoryExpPercentage(int exp, CharacterData.CardRank rank, accessoryType type)
    {
        return (float)(System.Math.Max(0, exp) % ACCESSORY_LEVEL_EXP) / ACCESSORY_LEVEL_EXP;
    }
}
