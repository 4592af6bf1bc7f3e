/*
 * Builds a leader skill from either a battle GameObject or an inventory item. Both constructors
 * resolve a leader skill number and hand it to Setup, which reads the LeaderSkillData row, takes
 * its condition and creates one LeaderSkillAbility per ability type. StaticLeaderSkillActive
 * applies the stored abilities in battle. SetCharacterInventoryItemData asks only the HP and
 * AttackDamage abilities for deck-screen values. An unknown or empty skill number leaves a default
 * condition and no abilities.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shield.InGame.Skill
{
    /// <summary>
    /// The party leader's leader skill: its condition and one ability object per ability of its
    /// LeaderSkillData row.
    /// </summary>
    public class LeaderSkill
    {
        /// <summary>
        /// HP and attack of a card in the deck screen; SetCharacterInventoryItemData returns the
        /// leader bonus in the same form.
        /// </summary>
        public class SkillValueInDeckInfo
        {
            public int HP;
            public int attackDamage;

            public SkillValueInDeckInfo(int HP, int attackDamage)
            {
                this.HP = HP;
                this.attackDamage = attackDamage;
            }
        }

        /// <summary>
        /// Stays a fresh default Condition when no leader skill row is found.
        /// </summary>
        public Condition condition = new Condition();
        /// <summary>
        /// At most one ability per type.
        /// </summary>
        private readonly Dictionary<Ability.AbilityType, LeaderSkillAbility> abilities = new Dictionary<Ability.AbilityType, LeaderSkillAbility>();

        public LeaderSkill(GameObject leader)
        {
            // A null leader or one without Base_Character leads to Setup(null) and an empty skill.
            Base_Character character = leader != null ? leader.GetComponent<Base_Character>() : null;
            Setup(character != null ? character.leaderSkillNo : null);
        }

        public LeaderSkill(CharacterInventoryItem leader)
        {
            string leaderSkillNo = null;
            // The key is checked before GetDataByKey, so an unknown template id leaves the number
            // null.
            if (leader != null && !string.IsNullOrEmpty(leader.templateId) && TableManager.Instance.GetTable<CharacterData>().ContainsKey(leader.templateId))
            {
                leaderSkillNo = TableManager.Instance.GetDataByKey<CharacterData>(leader.templateId).leaderSkillNo;
            }
            Setup(leaderSkillNo);
        }

        private void Setup(string leaderSkillNo)
        {
            if (string.IsNullOrEmpty(leaderSkillNo) || !TableManager.Instance.GetTable<LeaderSkillData>().ContainsKey(leaderSkillNo))
            {
                return;
            }
            LeaderSkillData data = TableManager.Instance.GetDataByKey<LeaderSkillData>(leaderSkillNo);
            // Must be set before the loop, because Create passes this condition to every ability
            // it builds.
            condition = data.condition ?? new Condition();
            foreach (Ability ability in data.ability ?? new Ability[0])
            {
                LeaderSkillAbility created = Create(ability);
                created.abilityType = ability.abilityType;
                // If a row lists the same type twice, the later ability replaces the earlier one.
                abilities[ability.abilityType] = created;
            }
        }

        private LeaderSkillAbility Create(Ability ability)
        {
            switch (ability.abilityType)
            {
            case Ability.AbilityType.AttackDamage: return new AttackDamage(condition, ability);
            case Ability.AbilityType.BreakAttackDamage: return new BreakAttackDamage(condition, ability);
            case Ability.AbilityType.CriticalRate: return new CriticalRate(condition, ability);
            case Ability.AbilityType.DamageReduction: return new DamageReduction(condition, ability);
            case Ability.AbilityType.Endurance: return new Endurance(condition, ability);
            case Ability.AbilityType.HP: return new HP(condition, ability);
            case Ability.AbilityType.IncreaseDropRate: return new IncreaseDropRate(condition, ability);
            case Ability.AbilityType.IncreaseEXP: return new IncreaseEXP(condition, ability);
            // Any type not listed above, including an unknown one, becomes IncreaseGold.
            default: return new IncreaseGold(condition, ability);
            }
        }

        public bool ExistAbility(Ability.AbilityType type)
        {
            return abilities.ContainsKey(type);
        }

        public LeaderSkillAbility GetAbility(Ability.AbilityType type)
        {
            LeaderSkillAbility ability;
            return abilities.TryGetValue(type, out ability) ? ability : null;
        }

        /// <summary>
        /// Applies the abilities that change stats once, at the start of the battle.
        /// </summary>
        public void StaticLeaderSkillActive()
        {
            // Runs every stored ability; Dictionary enumeration order is not defined, so abilities
            // must not depend on each other's order.
            foreach (LeaderSkillAbility ability in abilities.Values)
            {
                ability.ApplyLeaderSkillAtInit();
            }
        }

        public SkillValueInDeckInfo SetCharacterInventoryItemData(CharacterInventoryItem character, SkillValueInDeckInfo skillValue)
        {
            HP hp = GetAbility(Ability.AbilityType.HP) as HP;
            AttackDamage attack = GetAbility(Ability.AbilityType.AttackDamage) as AttackDamage;
            // A missing ability gives 0 in its field. For example, a skill with only HP returns
            // HP's value and 0 attack.
            return new SkillValueInDeckInfo(hp != null ? hp.ApplyLeaderSkillAtInit(character, skillValue) : 0, attack != null ? attack.ApplyLeaderSkillAtInit(character, skillValue) : 0);
        }
    }
}
