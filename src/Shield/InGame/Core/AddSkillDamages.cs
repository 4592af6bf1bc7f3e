/*
 * Second step of the damage pipeline: it takes the per-hit base values from BaseDamage and scales
 * them by the attacker's and defender's skill modifiers. Then, when the leader skill's condition
 * holds, that skill may cut the damage or replace it outright. Subclasses call this first and keep
 * scaling damageValue afterwards.
 */
namespace Shield.InGame.Core
{
    using UnityEngine;
    using Shield.InGame.Skill;
    
    //스킬 데미지를 추가 하기 위해서 Base를 상속해서 만들어줌
    public class    AddSkillDamages : BaseDamage
    {
        // 스킬 데미지 산출해주는거
        public AddSkillDamages()
        {
        }
        public override void DamageCalculation(Base_Character attackers, Base_Character Defender)
        {
            base.DamageCalculation(attackers, Defender);

            // The modifiers are fractions added on top: base 100 with skillAttackDamage 0.2 and
            // skillHitDamage 0.1 gives 100 + 20 + 10 = 130. Break damage follows the same shape
            // with its own modifiers.
            damageValue += (damageValue * attackers.skillAttackDamage) + (damageValue * Defender.skillHitDamage);
            breakDamageValue += (breakDamageValue * attackers.breakSkillAttackDamage) + (breakDamageValue * Defender.breakSkillHitDamage);

            if (ConditionChecker.CheckDynamicCondition(GameData.Instance.leaderSkill.condition))
            {
                if (GameData.Instance.leaderSkill.ExistAbility(Ability.AbilityType.DamageReduction) &&
                    ConditionChecker.CheckPropertyCondition(attackers.characterProperties, GameData.Instance.leaderSkill.condition.propertiesType))
                {
                    // The reduction applies only when the attacker's property matches the property
                    // type in the leader skill condition; a ratio of 0.3 turns 130 into 91.
                    damageValue -= damageValue * GameData.Instance.leaderSkill.GetAbility(Ability.AbilityType.DamageReduction).ApplyLeaderSkill(null);
                }

                if (GameData.Instance.leaderSkill.ExistAbility(Ability.AbilityType.Endurance)
                    && GameData.Instance.leaderSkill.GetAbility(Ability.AbilityType.Endurance).ApplyLeaderSkill(attackers.gameObject) > 0)
                {
                    // This replaces everything computed so far with one less than the united
                    // character's current HP; later steps in subclasses still multiply this value.
                    damageValue = GameData.Instance.unitedCharacter.CurrentHP - 1;
                }
            }
        }
    }
}
