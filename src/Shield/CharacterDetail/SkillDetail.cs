/*
 * Fills the skill page of a character detail view. From the character's template id it looks up
 * the character table entry and then its main, break and leader skill entries. It writes names in
 * the current language, levels, the main skill turn count and descriptions into the labels.
 * Descriptions are generated by ReplaceDetailSign from the character's skill level. When a
 * description label carries RecursiveLocalize, the generated text is also stored as its key.
 */
using UnityEngine;
using Shield.InGame.Character;

namespace Shield.CharacterDetail
{
    public class SkillDetail : MonoBehaviour
    {
        #region Const variables
        /// <summary>
        /// Skill levels at or above this value are shown as "MAX" instead of a number.
        /// </summary>
        private const int MAX_SKILL_LEVEL = 10;
        #endregion

        [SerializeField] private UILabel mainSkillName;
        [SerializeField] private UILabel mainSkillLevel;
        [SerializeField] private UILabel mainSkillTurn;
        [SerializeField] private UILabel mainSkillDescription;

        [SerializeField] private UILabel breakSkillName;
        [SerializeField] private UILabel breakSkillLevel;
        [SerializeField] private UILabel breakSkillDescription;

        [SerializeField] private UILabel leaderSkillName;
        [SerializeField] private UILabel leaderSkillDescription;
        [SerializeField] private UISymbolLabel leaderSkillSymbolLabel;

        public void SetSkillInformation(CharacterInventoryItem character)
        {
            CharacterData characterData = TableManager.Instance.GetDataByKey<CharacterData>(character.templateId);
            SkillData mainSkill = TableManager.Instance.GetDataByKey<SkillData>(characterData.mainSkillNo);
            SkillData breakSkill = TableManager.Instance.GetDataByKey<SkillData>(characterData.breakSkillNo);
            LeaderSkillData leaderSkill = TableManager.Instance.GetDataByKey<LeaderSkillData>(characterData.leaderSkillNo);

            // Main skill
            mainSkillName.text = mainSkill.skillName[Locale.GetCurrentLanguageCodeint()].ToString();
            // For example, level 9 shows "9" and level 10 shows "MAX".
            mainSkillLevel.text = character.skillLevel < MAX_SKILL_LEVEL ? character.skillLevel.ToString() : "MAX";
            // For skillLvType 1 the turn count drops with level: maxSkillTurn minus
            // skillIncreaseValue[level - 1]. With maxSkillTurn 8, level 3 and
            // skillIncreaseValue[2] = 2, the label shows 6. This needs skillLevel of at least 1.
            // Other types show maxSkillTurn unchanged.
            if (mainSkill.skillLvType == 1)
            {
                mainSkillTurn.text = (mainSkill.maxSkillTurn - mainSkill.skillIncreaseValue[character.skillLevel - 1]).ToString();
            }
            else
            {
                mainSkillTurn.text = mainSkill.maxSkillTurn.ToString();
            }
            mainSkillDescription.text = ReplaceDetailSign.ReplaceDetailSignValue(character.skillLevel, mainSkill, Character_Controller.UseAttackType.Skill);
            // The generated description also becomes the localizer's key.
            if (mainSkillDescription.gameObject.GetComponent<RecursiveLocalize>() != null)
            {
                mainSkillDescription.gameObject.GetComponent<RecursiveLocalize>().key = mainSkillDescription.text;
            }

            // Break skill
            breakSkillName.text = breakSkill.skillName[Locale.GetCurrentLanguageCodeint()].ToString();
            // The break skill shares the character's single skillLevel and follows the same "MAX"
            // rule.
            breakSkillLevel.text = character.skillLevel < MAX_SKILL_LEVEL ? character.skillLevel.ToString() : "MAX";
            breakSkillDescription.text = ReplaceDetailSign.ReplaceDetailSignValue(character.skillLevel, breakSkill, Character_Controller.UseAttackType.BreakSkill);
            if (breakSkillDescription.gameObject.GetComponent<RecursiveLocalize>() != null)
            {
                breakSkillDescription.gameObject.GetComponent<RecursiveLocalize>().key = breakSkillDescription.text;
            }

            // Leader skill
            leaderSkillName.text = leaderSkill.displayName[Locale.GetCurrentLanguageCodeint()].ToString();
            leaderSkillDescription.text = ReplaceDetailSign.ReplaceLeaderSkillDescription(leaderSkill);
            // The symbol label is pivoted top-left and refreshed only inside this check, so a
            // leader description without RecursiveLocalize leaves the symbol label unrefreshed.
            if (leaderSkillDescription.gameObject.GetComponent<RecursiveLocalize>() != null)
            {
                leaderSkillDescription.gameObject.GetComponent<RecursiveLocalize>().key = leaderSkillDescription.text;
                leaderSkillSymbolLabel.SetPivot(UISymbolLabel.SymbolLabelPivot.TopLeft);
                leaderSkillSymbolLabel.RefreshSymbolLabel();
            }
        }
    }
}
