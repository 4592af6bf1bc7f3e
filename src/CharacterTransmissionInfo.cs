/*
 * Holds a read-only snapshot of a character's awaken count, skill level, HP, attack damage and
 * break-attack damage, so stats before and after an awakening can be compared.
 */
using UnityEngine;

public class CharacterTransmissionInfo
{
    public readonly int awakenCount;
    public readonly int skillLevel;
    public readonly int HP;
    public readonly int attackDamage;
    public readonly int breakAttackDamage;

    public CharacterTransmissionInfo(int awakenCount, int skillLevel, int hp, int attackDamage, int breakAttackDamage)
    {
        this.awakenCount = awakenCount;
        this.skillLevel = skillLevel;
        this.HP = hp;
        this.attackDamage = attackDamage;
        this.breakAttackDamage = breakAttackDamage;
    }
}
