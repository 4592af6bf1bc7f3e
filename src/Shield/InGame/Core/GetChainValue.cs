/*
 * Third step of the pipeline: after the skill step, it reads the attacker's current chain count
 * from its Player_Controller and stores that type's chain bonus in one of the four chain fields.
 * AddChainDamage and AddChainHeal then apply that bonus.
 */
namespace Shield.InGame.Core
{
    using UnityEngine;
    
    public class GetChainValue : AddSkillDamages
    {
        public GetChainValue() {
        }

        public override void    DamageCalculation(Base_Character attackers, Base_Character Defender)
        {
            base.DamageCalculation(attackers, Defender);
            // The attacker must carry a Player_Controller; otherwise GetComponent returns null and
            // reading chainCnt throws.
            SetChainValues(attackers, attackers.gameObject.GetComponent<Shield.InGame.Character.Player_Controller>().chainCnt);
        }

        /// <summary>
        /// Only the field for the character's own type is written; the other three keep their
        /// values, which are 0 on a fresh calculator, so their bonus adds nothing.
        /// </summary>
        public void         SetChainValues(Base_Character baseCharacter, int chaincount)
        {
            switch (baseCharacter.characterType)
            {
                case Base_Character.CharacterType.Power:
                    powerChain = baseCharacter.typeCal().GetTypeChainValue(chaincount);
                    break;
                case Base_Character.CharacterType.Critical:
                    criticalChain = baseCharacter.typeCal().GetTypeChainValue(chaincount);
                    break;
                case Base_Character.CharacterType.Heal:
                    healChain = baseCharacter.typeCal().GetTypeChainValue(chaincount);
                    break;
                case Base_Character.CharacterType.Break:
                    breakChain = baseCharacter.typeCal().GetTypeChainValue(chaincount);
                    break;
            }
        }
    }
}
