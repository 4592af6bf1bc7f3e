using UnityEngine;

/// <summary>
/// Checks a leader skill's Condition. Static parts hold for a character (type, property, named
/// characters); dynamic parts hold for the battle now (party HP percent, chain count). An unset
/// part always holds, and a null condition too.
/// </summary>
public static class ConditionChecker
{
    public static bool CheckStaticCondition(Base_Character character, Condition condition)
    {
        if (condition == null)
        {
            return true;
        }
        return character != null
            && (condition.characterType == null || condition.characterType.Value == (int)character.characterType)
            && CheckPropertyCondition(character.characterProperties, condition.propertiesType)
            && CheckIncludeCharacter(character.templateId.ToString(), condition.includeCharacter);
    }

    public static bool CheckStaticCondition(CharacterInventoryItem character, Condition condition)
    {
        if (condition == null)
        {
            return true;
        }
        CharacterData data = character != null ? TableManager.Instance.GetDataByKey<CharacterData>(character.templateId) : null;
        return data != null
            && (condition.characterType == null || condition.characterType.Value == (int)data.characterType)
            && CheckPropertyCondition(data.characterProperties, condition.propertiesType)
            && CheckIncludeCharacter(character.templateId, condition.includeCharacter);
    }

    public static bool CheckPropertyCondition(Base_Character.CharacterProperties properties, int? propertiesType)
    {
        return propertiesType == null || propertiesType.Value == (int)properties;
    }

    /// <summary>
    /// currentHpPercent: the party's HP percent must be at least it (currentHpSign true) or at
    /// most it (false). chainCount: the current chain must have reached it.
    /// </summary>
    public static bool CheckDynamicCondition(Condition condition)
    {
        if (condition == null)
        {
            return true;
        }
        if (condition.currentHpPercent != null)
        {
            int current = 0, max = 0;
            foreach (GameObject player in GameData.Instance.player)
            {
                Base_Character character = player != null ? player.GetComponent<Base_Character>() : null;
                if (character != null)
                {
                    current += character.CurrentHP;
                    max += character.maxHp;
                }
            }
            float percent = max > 0 ? current * 100f / max : 0f;
            bool atLeast = condition.currentHpSign == null || condition.currentHpSign.Value;
            if (atLeast ? percent < condition.currentHpPercent.Value : percent > condition.currentHpPercent.Value)
            {
                return false;
            }
        }
        if (condition.chainCount != null)
        {
            int chain = GameData.Instance.chainViewer != null ? GameData.Instance.chainViewer.chainCount : 0;
            if (chain < condition.chainCount.Value)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The combo factor of an ability: without combo steps 1; otherwise the number of steps the
    /// current combo has reached, e.g. steps {3, 6, 9} and combo 7 give 2.
    /// </summary>
    public static float ComboMultipleCalculator(int currentCombo, int?[] comboEffectCount)
    {
        if (comboEffectCount == null || comboEffectCount.Length == 0)
        {
            return 1f;
        }
        int reached = 0;
        foreach (int? step in comboEffectCount)
        {
            if (step != null && currentCombo >= step.Value)
            {
                reached++;
            }
        }
        return reached;
    }

    /// <summary>includeCharacter lists template ids separated by commas.</summary>
    private static bool CheckIncludeCharacter(string templateId, string includeCharacter)
    {
        if (string.IsNullOrEmpty(includeCharacter))
        {
            return true;
        }
        foreach (string id in includeCharacter.Split(','))
        {
            if (id.Trim() == templateId)
            {
                return true;
            }
        }
        return false;
    }
}
