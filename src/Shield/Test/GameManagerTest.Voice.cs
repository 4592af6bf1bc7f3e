/*
 * For each child of playerSkills and enemySkills whose name matches an animation in the
 * character's Spine skeleton, passes the string of every fx_voice event in that animation to
 * soundEffect.AddVoiceData.
 */
using UnityEngine;

namespace Shield.Test
{
    public partial class GameManagerTest
    {
        /// <summary>
        /// Caches in soundEffect the voices the character's skill animations call through their
        /// "fx_voice" events, so AnimationController finds them in characterVoiceData.
        /// </summary>
        private void AddVoiceData(GameObject character)
        {
            SkeletonAnimation skeleton = character.GetComponentInChildren<SkeletonAnimation>();
            // Without a skeleton or without soundEffect, nothing is registered.
            if (skeleton == null || soundEffect == null) return;

            foreach (GameObject skills in new GameObject[] { playerSkills, enemySkills })
            {
                if (skills == null) continue;
                for (int i = 0; i < skills.transform.childCount; ++i)
                {
                    // Skill children are matched to animations by object name, and names with no
                    // animation are skipped.
                    Spine.Animation animation = skeleton.state.Data.SkeletonData.FindAnimation(skills.transform.GetChild(i).name);
                    if (animation == null) continue;
                    foreach (Spine.Event e in animation.Events)
                    {
                        // Events with an empty string carry no voice name and are skipped. A name
                        // used in several animations is passed to AddVoiceData each time.
                        if (e.Data.Name == "fx_voice" && !string.IsNullOrEmpty(e.String))
                        {
                            soundEffect.AddVoiceData(e.String);
                        }
                    }
                }
            }
        }
    }
}
