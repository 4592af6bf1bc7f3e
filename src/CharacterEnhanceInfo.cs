/*
 * Immutable snapshot of a character's level, skill level, HP and attack stats, used for the before
 * and after columns of an enhancement.
 */
using UnityEngine;

public class CharacterEnhanceInfo
{
    public readonly int level;    
    public readonly int skillLevel;    
    public readonly int hp;
    public readonly int attackDamage;
    public readonly int breakAttackDamage;
    
    /// <summary>
    /// The argument order is level, hp, attackDamage, skillLevel, breakAttackDamage, which is not
    /// the field order, so callers must match it.
    /// </summary>
    public CharacterEnhanceInfo(int level, int hp, int attackDamage, int skillLevel, int breakAttackDamage)
    {
        this.level = level;
        this.skillLevel = skillLevel;
        this.hp = hp;
        this.attackDamage = attackDamage;
        this.breakAttackDamage = breakAttackDamage;
    }
}
