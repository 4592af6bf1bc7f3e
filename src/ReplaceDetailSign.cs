using Shield.InGame.Character;

/// <summary>
/// Builds skill descriptions from the string bag: the text under "&lt;skillNo&gt;Description" (or the
/// leader skill's description key) has its signs replaced with the values of the given level:
/// {value} (the level's increase value, or the first ability's value), {valueN} (ability N,
/// from 1), {turn} (turns until the skill).
/// </summary>
public static class ReplaceDetailSign
{
    public static string ReplaceDetailSignValue(int skillLevel, SkillData skill, Character_Controller.UseAttackType attackType)
    {
        if (skill == null)
        {
            return string.Empty;
        }
        string text = Localization.Get(skill.skillNo + "Description");
        float value = 0f;
        if (skill.skillIncreaseValue != null && skill.skillIncreaseValue.Length > 0)
        {
            int index = skillLevel - 1;
            value = skill.skillIncreaseValue[index < 0 ? 0 : index >= skill.skillIncreaseValue.Length ? skill.skillIncreaseValue.Length - 1 : index];
        }
        // Turns only shrink with the level for a main skill of level type 1.
        int turn = attackType == Character_Controller.UseAttackType.Skill && skill.skillLvType == 1 ? skill.maxSkillTurn - (int)value : skill.maxSkillTurn;
        return text.Replace("{value}", value.ToString()).Replace("{turn}", turn.ToString());
    }

    public static string ReplaceLeaderSkillDescription(LeaderSkillData leaderSkill)
    {
        if (leaderSkill == null)
        {
            return string.Empty;
        }
        string text = Localization.Get(leaderSkill.description);
        if (leaderSkill.ability == null)
        {
            return text;
        }
        for (int i = leaderSkill.ability.Length - 1; i >= 0; i--)
        {
            Ability ability = leaderSkill.ability[i];
            string value = ability.value + (ability.percent ? "%" : string.Empty);
            text = text.Replace("{value" + (i + 1) + "}", value);
            if (i == 0)
            {
                text = text.Replace("{value}", value);
            }
        }
        return text;
    }
}
