/*
 * Final step of the attack pipeline: after its parents' base, skill, leader-skill and chain steps,
 * it scales damage by the property matchup, the combo multiplier and any leader attack bonus, then
 * applies the break damage to the defender. The damage itself is left in damageValue for callers
 * to read.
 */
namespace Shield.InGame.Core
{
    using UnityEngine;
    using Shield.InGame.Skill;
    
    // 실제 데미지 계산 해주는 부분
    public class DamageCalculator : AddChainDamage
    {
        //데미지 계산을 해서 최종으로 적용해 줌
        public DamageCalculator()
        {
        }

        public override void DamageCalculation(Base_Character attackers, Base_Character defender)
        {
            base.DamageCalculation(attackers, defender);

            // 속성에 따른 데미지 산출
            damageValue *= GetMultiplePropertiesValue(attackers.characterProperties, defender.characterProperties);

            // 콤보에 따른 데미지 산출
            damageValue *= GameData.Instance.comboController.GetMultipleComboValue();

            // With 100 from the parent steps, Red hitting Green at combo 25 gives 100 × 2 × 1.2 =
            // 240 before these leader bonuses, which add a fraction on top: 0.1 makes it 264.
            if (ConditionChecker.CheckDynamicCondition(GameData.Instance.leaderSkill.condition))
            {
                if (GameData.Instance.leaderSkill.ExistAbility(Ability.AbilityType.AttackDamage))
                    damageValue += damageValue * GameData.Instance.leaderSkill.GetAbility(Ability.AbilityType.AttackDamage).ApplyLeaderSkill(attackers.gameObject);

                if (GameData.Instance.leaderSkill.ExistAbility(Ability.AbilityType.BreakAttackDamage))
                    breakDamageValue += breakDamageValue * GameData.Instance.leaderSkill.GetAbility(Ability.AbilityType.BreakAttackDamage).ApplyLeaderSkill(attackers.gameObject);
            }

            // Break damage is truncated to int and added to the defender's break value, so any
            // fraction below one is lost on each hit.
            defender.CurrentBreakValue += (int)breakDamageValue;
        }

        /// <summary>
        /// Red beats Green, Green beats Blue and Blue beats Red for double damage, and the reverse
        /// gives half; Yellow and Violet double against each other; every other pair, same colours
        /// included, gives 1.
        /// </summary>
        public float    GetMultiplePropertiesValue(Base_Character.CharacterProperties attackers, Base_Character.CharacterProperties Defender)
        {
            if (attackers == Base_Character.CharacterProperties.Red)
            {
                if (Defender == Base_Character.CharacterProperties.Blue) return 0.5f;
                else if (Defender == Base_Character.CharacterProperties.Green) return 2f;
            }
            else if (attackers == Base_Character.CharacterProperties.Blue)
            {
                if (Defender == Base_Character.CharacterProperties.Green) return 0.5f;
                else if (Defender == Base_Character.CharacterProperties.Red) return 2f;
            }
            else if (attackers == Base_Character.CharacterProperties.Green)
            {
                if (Defender == Base_Character.CharacterProperties.Blue) return 2f;
                else if (Defender == Base_Character.CharacterProperties.Red) return 0.5f;
            }
            else
            {
                if (attackers == Base_Character.CharacterProperties.Yellow
                    && Defender == Base_Character.CharacterProperties.Violet) return 2f;
                else if (attackers == Base_Character.CharacterProperties.Violet
                    && Defender == Base_Character.CharacterProperties.Yellow) return 2f;
            }

            return 1f;
        }
    }
}
