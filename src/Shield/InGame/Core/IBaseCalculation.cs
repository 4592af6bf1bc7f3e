using UnityEngine;

namespace Shield.InGame.Core
{
    /// <summary>
    /// A damage calculation: works out the damage of one hit, then hands it out.
    /// </summary>
    public interface IBaseCalculation
    {
        void DamageCalculation(Base_Character attackers, Base_Character Defender);
        float GetDamageValue(GameObject paramObject = null);
    }
}
