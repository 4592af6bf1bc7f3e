/*
 * Holds the stats shared by every battle character, such as attack values, skill numbers, reach
 * and sounds, and guards its HP and break gauge with clamping properties. Setting maxHp resets
 * current and old HP together. Each later CurrentHP write is clamped to the range 0 to maxHp and
 * pushes the change onto damageStack, which subclasses read. GetSkillDistanceData looks up a
 * skill's reach in the SkillDistanceData table by template id and animation slot. The nested enums
 * name the colour, type, side and animation slots that these stats use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Shield.InGame.Core;

public class Base_Character : MonoBehaviour {

	// キャラクターのカテゴリ
	public CharacterCategory characterCategory;

	// キャラクターのID
	public int templateId;

	// キャラクター名
	public string characterName;

	// キャラクターレベル
	public int characterLevel;

	// 基本攻撃力
	public int attackDamage;

	// キャラクターの攻撃回数
	public int attackCombo;

	// 壊し攻撃力
	public int breakAttackDamage;

	// キャラクターの属性
	// 1 = 赤
	// 2 = 青
	// 3 = 緑
	// 4 = 黄
	// 5 = 紫
	// 9 = 無属性
	public CharacterProperties characterProperties;

	// HP
	int maxhp;

	/// <summary>
	/// Changed only through the CurrentHP and maxHp setters.
	/// </summary>
	int currentHP;

	// 旧HP
	public int oldHP;

	public string mainSkillNo;

	// リーダースキルのスキルNo
	public string leaderSkillNo;

	// 壊し攻撃のスキルNo
	public string breakSkillNo;

	public SkillAnimation mainSkillAnimation;
	public SkillAnimation breakSkillAnimation;

	// ターンスキルの最大値
	public int maxSkillTurn;

	// スキルのカウント用
	public int currentSkillTurn;

	// スキルレベル
	public int normalSkillLevel;
	public int breakSkillLevel;

	// ヒットダメージの倍率
	public float skillHitDamage;

	// 攻撃ダメージの倍率
	public float skillAttackDamage;

	// スキル攻撃力
	public int skillDamage;

	// プレイヤーモーション連続攻撃力
	public int continuesDamage;

	// 壊し攻撃力
	public int breakSkillDamage;

	public float breakSkillHitDamage;
	public float breakSkillAttackDamage;

	// 平攻撃の攻撃リーチ
	public int normalAttackDistance;

	// スキル攻撃の攻撃リーチ
	public int skillAttackDistance;

	// 壊し攻撃の攻撃リーチ
	public int breakSkillAttackDistance;

	// 通常攻撃音
	public int normalAttackSound;

	// スキル攻撃音
	public int skillAttackSound;

	// 壊し攻撃音
	public int breakSkillSound;

	//　現在ギャラリーで使用されているプレイヤーかどうか
	//　使用される場合は、キャラクターの攻撃判定を行わない
	public bool _Use_Character;

	// 限界突破による最大回数
	public int maxLimitBreakCount;

	public int criticalRate;
	// The part of criticalRate that the last chain calculation added (AddChainDamage).
	public int chainCriticalBonus;

	public CharacterType characterType;
	public int characterTargetType;
	public int skillLevelRatio;

	public delegate ITypeChain typeChainCalculator ();

	public typeChainCalculator typeCal;

	public int maxBreakValue;

	int currentBreakValue;

	public List<GameObject> Attacker;

	public GameObject Destroyer;

	/// <summary>
	/// Assigning a maximum also sets current and old HP to it without pushing onto damageStack, so
	/// it starts a fight at full health; e.g. setting 800 leaves currentHP and oldHP at 800.
	/// </summary>
	public int maxHp { get{ return maxhp; } 
		set{ maxhp = value; //今はここでセット
			currentHP = value;
			oldHP = value; }
	}
	
	/// <summary>
	/// Each entry is old HP minus new HP from one CurrentHP write: positive for damage, negative
	/// for healing, and zero when the same value is written again.
	/// </summary>
	protected Stack<int> damageStack = new Stack<int>();


	public int CurrentHP{ get{ return currentHP; }

	// The value is clamped before the change is pushed, so the stack records the clamped change.
	// With maxHp 600 and currentHP 500, writing 700 stores 600 and pushes -100; writing -50 when
	// HP is 30 stores 0 and pushes 30.
	set{
			if(value < 0)
			{
				value = 0;
			}
            else if (value > maxHp)
            {
                value = maxHp;
            }

			oldHP = currentHP;
			currentHP = value;
            damageStack.Push((oldHP - currentHP));
					}
	}

	/// <summary>
	/// Clamped to 0..maxBreakValue at write time; a later change to maxBreakValue is only applied
	/// to the stored value on the next write.
	/// </summary>
	public int CurrentBreakValue{ get{ return currentBreakValue; }
		
		set{

            if (value < 0)
            {
				value = 0;
			}
            else if (value > maxBreakValue)
            {
                value = maxBreakValue;
			}
			currentBreakValue = value;
		}
	}

	/// <summary>
	/// Returns 0 with an error log when the template id has no row; otherwise it reads the column
	/// for the given animation slot. SkillAnimation.none matches no case and returns the default of
	/// 10.
	/// </summary>
	public int GetSkillDistanceData(string templateId, SkillAnimation skillAnimation)
	{
		if(!TableManager.Instance.GetTable<SkillDistanceData>().ContainsKey(templateId))
		{
			Debug.LogError("Not found templateId in SkillDistanceData. : " + templateId);
			return 0;
		}

		int distanceValue = 10;
		switch(skillAnimation)
		{
		case SkillAnimation.skill:
			distanceValue = TableManager.Instance.GetDataByKey<SkillDistanceData>(templateId).distance.skill;
			break;
		case SkillAnimation.skill_02:
			distanceValue = TableManager.Instance.GetDataByKey<SkillDistanceData>(templateId).distance.skill_02;
			break;
		case SkillAnimation.skill_03:
			distanceValue = TableManager.Instance.GetDataByKey<SkillDistanceData>(templateId).distance.skill_03;
			break;
		case SkillAnimation.skill_04:
			distanceValue = TableManager.Instance.GetDataByKey<SkillDistanceData>(templateId).distance.skill_04;
			break;
		case SkillAnimation.skill_05:
			distanceValue = TableManager.Instance.GetDataByKey<SkillDistanceData>(templateId).distance.skill_05;
			break;
		case SkillAnimation.skill_06:
			distanceValue = TableManager.Instance.GetDataByKey<SkillDistanceData>(templateId).distance.skill_06;
			break;
		case SkillAnimation.skill_07:
			distanceValue = TableManager.Instance.GetDataByKey<SkillDistanceData>(templateId).distance.skill_07;
			break;
		case SkillAnimation.skill_08:
			distanceValue = TableManager.Instance.GetDataByKey<SkillDistanceData>(templateId).distance.skill_08;
			break;
		case SkillAnimation.skill_09:
			distanceValue = TableManager.Instance.GetDataByKey<SkillDistanceData>(templateId).distance.skill_09;
			break;
		case SkillAnimation.skill_10:
			distanceValue = TableManager.Instance.GetDataByKey<SkillDistanceData>(templateId).distance.skill_10;
			break;
		}

		return distanceValue;
	}

	// 属性
	public enum CharacterProperties
	{
		Red = 1,
		Blue = 2,
		Green = 3,
		Yellow = 4,
		Violet = 5,
		White = 6,
		All = 9,
	}
	
	public enum CharacterType
	{
		Power = 0,
		Break = 1,
		Critical = 2,
		Heal = 3,
		Nothing = 4,
		All = 9,
	}

	// キャラクターのカテゴリ
	public enum CharacterCategory
	{
		Player = 0,
		Enemy = 1
	}

	// スキルアニメーションの種類
	public enum SkillAnimation
	{
		/// <summary>
		/// -1 means no animation; the values 0 to 9 match the skill to skill_10 columns that
		/// GetSkillDistanceData reads.
		/// </summary>
		none = -1,
		skill = 0,
		skill_02 = 1,
		skill_03 = 2,
		skill_04 = 3,
		skill_05 = 4,
		skill_06 = 5,
		skill_07 = 6,
		skill_08 = 7,
		skill_09 = 8,
		skill_10 = 9,
	}
}
