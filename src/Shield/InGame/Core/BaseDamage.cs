/*
 * Root of the damage pipeline: it clears both output values and splits the attacker's attack and
 * break damage evenly over its combo hits. The chain fields are filled by GetChainValue and read
 * by the chain steps further down the hierarchy.
 */
namespace Shield.InGame.Core
{
    using UnityEngine;

    public class    BaseDamage : IBaseCalculation
    {
        // 기본 데미지 산출 해주는 부분
        public float damageValue;
        public float breakDamageValue;

        public float powerChain;
        public float criticalChain;
        public float healChain;
        public float breakChain;

        public virtual void DamageCalculation(Base_Character attackers, Base_Character Defender)
        {
            damageValue = 0;
            breakDamageValue = 0;

            // With attackCombo 3, an attackDamage of 300 gives 100 per hit; both values start from
            // zero on each call, so nothing carries over between calls.
            damageValue += attackers.attackDamage / attackers.attackCombo;
            breakDamageValue += attackers.breakAttackDamage / attackers.attackCombo;
        }

        /// <summary>
        /// The parameter is ignored; this returns the result of the last DamageCalculation on this
        /// instance.
        /// </summary>
        public float GetDamageValue(GameObject paramObject = null)
        {
            return damageValue;
        }
    }
}
