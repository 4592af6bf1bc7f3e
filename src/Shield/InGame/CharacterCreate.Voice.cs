/*
 * Preloads voice clips for a spawned character. It reads the character's main and break skill
 * numbers, looks each up in the SkillData table and passes any voice name to the battle's sound
 * manager.
 */
using UnityEngine;

namespace Shield.InGame
{
    public partial class CharacterCreate
    {
        /// <summary>
        /// Caches the voices of the character's main and break skills in the battle's sound player.
        /// </summary>
        private void AddVoiceData(GameObject characterObject)
        {
            Base_Character character = characterObject.GetComponent<Base_Character>();
            // Without a Base_Character or a sound manager there is nothing to register, so it
            // returns quietly.
            if (character == null || GameData.Instance.soundManager == null)
            {
                return;
            }
            // Main skill first, then break skill. If both skills share a voice, the same name is
            // passed twice.
            foreach (string skillNo in new string[] { character.mainSkillNo, character.breakSkillNo })
            {
                // An empty skill number skips the table lookup entirely.
                SkillData skillData = string.IsNullOrEmpty(skillNo) ? null : TableManager.Instance.GetDataByKey<SkillData>(skillNo);
                if (skillData != null && !string.IsNullOrEmpty(skillData.voiceSound))
                {
                    GameData.Instance.soundManager.AddVoiceData(skillData.voiceSound);
                }
            }
        }
    }
}
