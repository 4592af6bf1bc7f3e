/*
 * Final step of the heal pipeline: the amount from the base, skill and heal-chain steps is
 * truncated to int and added to the target's CurrentHP, so 149.7 heals 149.
 */
namespace Shield.InGame.Core
{
    using UnityEngine;
    
    public class    HealCalculater : AddChainHeal
    {
        public HealCalculater()
        {
        }
        
        public override void    DamageCalculation(Base_Character attackers, Base_Character Defender)
        {
            base.DamageCalculation(attackers, Defender);
            
            Defender.CurrentHP += (int)damageValue;
        }
    }
}
