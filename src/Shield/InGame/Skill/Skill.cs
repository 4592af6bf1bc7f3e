/*
 * Runs a character's skill in battle. SkillActive chooses the main or break skill number, reads
 * its SkillData row and resolves live targets through Target. Buff skills are then queued on the
 * turn controller for BUFF_TURN turns. Other skills are applied at once by publicSkillActive,
 * followed by DrawDamage. publicSkillActive maps the skill type to one AmountEffect call with a
 * DamageObject carrying power or the fixed rate.
 */
using System.Collections.Generic;
using UnityEngine;
using Shield.InGame.Character;

namespace Shield.InGame.Skill
{
    /// <summary>
    /// Fires a character's main or break skill from its SkillData row: attack skills act at once,
    /// buffs are queued on the turn controller for the turns they last.
    /// </summary>
    public class Skill
    {
        /// <summary>
        /// Compared with the int skillCategory of SkillData, so the numbers must match the table.
        /// </summary>
        public enum SkillCategroy
        {
            Attack = 0,
            Buff = 1,
        }

        /// <summary>
        /// Cast from the int skillType of SkillData; the numbers must match the table's values.
        /// </summary>
        public enum SkillType
        {
            Damage = 0,
            BreakDamage = 1,
            Heal = 2,
            AGoonAttackPowerIncrease = 3,
            OppositeAttackPowerDecrease = 4,
            OppositeBreakDamagedIncrease = 5,
            AGoonBreakDamagedDecrease = 6,
            AGoonDamagedDecrease = 7,
            OppositeDamagedIncrease = 8,
        }

        // Turns a buff stays queued.
        public const int BUFF_TURN = 3;

        public void SkillActive(GameObject ownerObject, GameObject targetObject)
        {
            // ownerObject must carry a Base_Character; a missing one throws when its category is
            // read.
            Base_Character owner = ownerObject.GetComponent<Base_Character>();
            Character_Controller controller = ownerObject.GetComponent<Character_Controller>();
            // Enemies only have a main skill; players use the break skill unless the skill button was used.
            bool mainSkill = owner.characterCategory == Base_Character.CharacterCategory.Enemy || controller == null || controller.useAttackTypes == Character_Controller.UseAttackType.Skill;
            // Without a Character_Controller, the main skill is used too, whatever the category.
            string skillNo = mainSkill ? owner.mainSkillNo : owner.breakSkillNo;
            // A missing or unknown skill number does nothing: no effect, no queued turn and no
            // damage drawn.
            if (string.IsNullOrEmpty(skillNo) || !TableManager.Instance.GetTable<SkillData>().ContainsKey(skillNo))
            {
                return;
            }
            SkillData skillData = TableManager.Instance.GetDataByKey<SkillData>(skillNo);
            Target.TargetType targetType = (Target.TargetType)skillData.targetType;
            List<Base_Character> targets = Target.DetermineTarget(Target.DetermineOwnerType(ownerObject), targetType, ownerObject, targetObject);
            // With no live targets, nothing is queued or drawn.
            if (targets.Count == 0)
            {
                return;
            }
            SkillParameter parameter = new SkillParameter(owner);
            // Any category other than Buff (1) takes the immediate path.
            if (skillData.skillCategory == (int)SkillCategroy.Buff)
            {
                GameData.Instance.turnController.AddElement(BUFF_TURN, new TurnElement(targetType, targets, parameter, skillData));
            }
            else
            {
                publicSkillActive(targetType, targets, parameter, skillData);
                // Only the immediate path draws damage here.
                GameData.Instance.turnController.DrawDamage(targets);
            }
        }

        /// <summary>
        /// Applies the skill's effect to the targets through AmountEffect, with the skill's power
        /// (or, for a buff or debuff, its rate) in a DamageObject.
        /// </summary>
        public void publicSkillActive(Target.TargetType targetType, List<Base_Character> targets, SkillParameter caster, SkillData skillData)
        {
            // Each skill level adds 10% to the skill's power.
            float power = caster.attackDamage * (1f + 0.1f * System.Math.Max(caster.normalSkillLevel - 1, 0));
            // From the line above: attackDamage 100 at level 3 gives 100 × 1.2 = 120, and level 0
            // or 1 gives 100. Buffs and debuffs ignore power and use this fixed 0.2, with the sign
            // choosing increase or decrease.
            const float rate = 0.2f;
            AmountEffect effect = new AmountEffect();
            // A skillType value outside the enum matches no case, so nothing is applied.
            switch ((SkillType)skillData.skillType)
            {
            case SkillType.Damage:
                effect.HPDecrease(targets, skillData, new DamageObject { attackDamage = power });
                break;
            case SkillType.BreakDamage:
                // Break damage uses the same power as the HP damage.
                effect.HPDecrease(targets, skillData, new DamageObject { attackDamage = power, breakDamage = power });
                break;
            case SkillType.Heal:
                effect.HPIncrease(targets, skillData, new DamageObject { attackDamage = power });
                break;
            case SkillType.AGoonAttackPowerIncrease:
                effect.AttackDamage(targets, skillData, new DamageObject { attackDamage = rate });
                break;
            case SkillType.OppositeAttackPowerDecrease:
                effect.AttackDamage(targets, skillData, new DamageObject { attackDamage = -rate });
                break;
            case SkillType.OppositeBreakDamagedIncrease:
                effect.BreakAttackDamage(targets, skillData, new DamageObject { breakDamage = rate });
                break;
            case SkillType.AGoonBreakDamagedDecrease:
                effect.BreakAttackDamage(targets, skillData, new DamageObject { breakDamage = -rate });
                break;
            case SkillType.AGoonDamagedDecrease:
                // Caster's side takes less damage (-0.2); the case below makes the other side take
                // more (+0.2).
                effect.HitDamage(targets, skillData, new DamageObject { attackDamage = -rate });
                break;
            case SkillType.OppositeDamagedIncrease:
                effect.HitDamage(targets, skillData, new DamageObject { attackDamage = rate });
                break;
            }
        }
    }
}
