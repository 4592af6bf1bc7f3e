/*
 * Rolls whether an attack crits. Null attackers and healers never do. Otherwise the character's
 * critical rate, scaled by the leader skill's CriticalRate ratio when that skill's condition
 * holds, is compared with a random roll.
 */
namespace Shield.InGame.Core
{
    using UnityEngine;
    using Shield.InGame.Skill;
    
    public static class Critical
    {
        public static bool isCritical(Base_Character attacker)
        {
            if (attacker == null || attacker.characterType == Base_Character.CharacterType.Heal) return false;
        
            int criticalRate = attacker.criticalRate;

            if (ConditionChecker.CheckDynamicCondition(GameData.Instance.leaderSkill.condition)
                && GameData.Instance.leaderSkill.ExistAbility(Ability.AbilityType.CriticalRate))
            {
                // The ratio multiplies the rate and the result is truncated: 30 with 1.5 gives 45.
                criticalRate = (int)(GameData.Instance.leaderSkill.GetAbility(Ability.AbilityType.CriticalRate).ApplyLeaderSkill(null)*criticalRate);
            }

            // The roll is an integer from 0 to 99, and a roll equal to the rate still counts, so a
            // rate of 30 crits on 31 of the 100 values and a rate of 99 or more always crits.
            int propertyApplyCritical = Random.Range(0, 100);
            if (propertyApplyCritical <= criticalRate)
                return true;

            return false;
        }
    }
}
