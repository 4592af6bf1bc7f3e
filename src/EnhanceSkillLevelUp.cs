/*
 * Shows or hides a skill-up indicator depending on whether the chosen materials could raise the
 * base character's skill level.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnhanceSkillLevelUp : MonoBehaviour
{
    private const int MAX_SKILL_LEVEL = 10;
    public void SetData(CharacterInventoryItem baseCharacterInfo, List<CharacterInventoryItem> materialCharacterInfo)
    {
        // A null or empty material list hides the indicator before CanSkillUP is ever called.
        if (materialCharacterInfo == null || materialCharacterInfo.Count == 0 || !this.CanSkillUP(baseCharacterInfo, materialCharacterInfo))
        {
            base.gameObject.SetActive(false);
        }
        else
        {
            base.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Returns true when the base skill level is below 10 and any material either shares the base's
    /// template, or has a positive same-property chance and matches the base's property or is
    /// White.
    /// </summary>
    private bool CanSkillUP(CharacterInventoryItem baseCharacter, List<CharacterInventoryItem> materialCharacter)
    {
        if (baseCharacter.skillLevel == MAX_SKILL_LEVEL)
        {
            return false;
        }
        CharacterData dataByKey = TableManager.Instance.GetDataByKey<CharacterData>(baseCharacter.templateId);
        foreach (CharacterInventoryItem current in materialCharacter)
        {
            CharacterData dataByKey2 = TableManager.Instance.GetDataByKey<CharacterData>(current.templateId);
            if (current.templateId == baseCharacter.templateId)
            {
                return true;
            }
            if (dataByKey2.samePropertySkillLevelUpProbability > 0 && (dataByKey.characterProperties == dataByKey2.characterProperties || dataByKey2.characterProperties == Base_Character.CharacterProperties.White))
            {
                return true;
            }
        }
        return false;
    }
}
