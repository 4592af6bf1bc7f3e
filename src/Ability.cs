/// <summary>
/// One effect of a leader skill.
/// </summary>
public class Ability
{
    public enum AbilityType
    {
        AttackDamage,
        BreakAttackDamage,
        CriticalRate,
        DamageReduction,
        Endurance,
        HP,
        IncreaseDropRate,
        IncreaseEXP,
        IncreaseGold,
    }

    public AbilityType abilityType;
    public bool percent;
    public int value;
}
