namespace Shield.InGame.Core
{
    using UnityEngine;

    public class    AddChainDamage : GetChainValue
    {
        //연쇄 업을 더해주기 위해서 연쇄 상승을 가지고 있는 혹은 처리할 수 있는 퍽 클래스를 (Base부터)상속 받아서 처리해줌
        //단순히 데미지적인 부분만 처리해준다; (일단)
        public AddChainDamage() {}
        public override void DamageCalculation(Base_Character attackers, Base_Character defender)
        {
            base.DamageCalculation(attackers, defender);

            // Heal types use healChain and all others use powerChain.
            damageValue += damageValue * ((attackers.characterType != Base_Character.CharacterType.Heal) ? powerChain : healChain);
            breakDamageValue += breakDamageValue * breakChain;
            // This changes the attacker's stored criticalRate; the attacker's last chain bonus is
            // taken off first, so it does not add up across calculations. Each attack makes a new
            // calculator, so the bonus is kept on the character.
            attackers.criticalRate -= attackers.chainCriticalBonus;
            attackers.chainCriticalBonus = (int)(criticalChain * attackers.criticalRate);
            attackers.criticalRate += attackers.chainCriticalBonus;
        }
    }
}
