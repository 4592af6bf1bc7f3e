/*
 * Adds the heal chain bonus to the amount from the skill and chain-value steps: with healChain
 * 0.5, 100 becomes 150. Break value is not scaled here.
 */
namespace Shield.InGame.Core
{
    using UnityEngine;

    public class AddChainHeal : GetChainValue
    {
        public AddChainHeal()
        {
        }

        public override void DamageCalculation(Base_Character attackers, Base_Character Defender)
        {
            base.DamageCalculation(attackers, Defender);
            //heal
            damageValue += damageValue * healChain;
        }
    }
}
