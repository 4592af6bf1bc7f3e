/*
 * Holds one raid boss's data together with enums for rarity, battle state and power. The
 * write-only string properties raidbossType and state convert non-empty text into the RaidbossType
 * and State fields and leave them unchanged on null or empty text. The copy constructor copies
 * each field and routes the two enums through their string form.
 */
using System;
using System.Text;

public class Raidboss {

    public enum Type {
        Normal,
        Rare
    }

    ///<summary>
    ///0 : 挑戦可能
    ///1 : 挑戦失敗(レイドボス脱走)
    ///2 : 挑戦成功(レイドボス討伐)
    ///</summary>
    public enum RaidState {
        InBattle,
        Escaped,
        Cleared
    }

    /// <summary>
    /// Type under its older name: an ENEMY is a normal (not rare) boss.
    /// </summary>
    public static class RaidbossTypes {
        public const Type ENEMY = Type.Normal;
    }

    public enum RaidPower {
        Normal,
        Power,
        FullPower
    }

    public string raidbossId;
    public string templateId;
    public int level;
    public int skillLevel;
    public int enemyLevel;
    public int attackDamage;
    public int HP;
    public int maxHP;

    public string ownerUserCode;
    public string ownerNickname;

    /// <summary>
    /// ブレイク値の最大値
    /// </summary>
    public int maxBreakValue;

    public bool requestedForHelp;

    /// <summary>
    /// Null or empty input keeps the previous RaidbossType, which starts as Normal, the first
    /// member of Type.
    /// </summary>
    public string raidbossType {
        set {
            if (!string.IsNullOrEmpty(value)) {
                RaidbossType = StringToEnumConverter.Convert<Type>(value, true);
            }
        }
    }

    public Type RaidbossType;

    public string state {
        set {
            if (!string.IsNullOrEmpty(value)) {
                State = StringToEnumConverter.Convert<RaidState>(value, true);
            }
        }
    }

    public RaidState State;

    public DateTime escapeDate;

    public Raidboss() {

    }

    public Raidboss(Raidboss raidboss) {
        raidbossId = raidboss.raidbossId;
        templateId = raidboss.templateId;
        level = raidboss.level;
        skillLevel = raidboss.skillLevel;
        enemyLevel = raidboss.enemyLevel;
        attackDamage = raidboss.attackDamage;
        HP = raidboss.HP;
        maxHP = raidboss.maxHP;
        maxBreakValue = raidboss.maxBreakValue;
        ownerNickname = raidboss.ownerNickname;
        ownerUserCode = raidboss.ownerUserCode;
        // Goes through the string setter instead of assigning State directly; an enum name is
        // never empty, so the setter always performs the conversion.
        state = raidboss.State.ToString();
        raidbossType = raidboss.RaidbossType.ToString();
        escapeDate = raidboss.escapeDate;
        requestedForHelp = raidboss.requestedForHelp;
    }
}
