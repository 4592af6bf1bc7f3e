/*
 * Extends the base character with enemy-only state: level, boss and size flags, turn counters for
 * attack, break and break recovery, its slot index and its HP bar. Factory fills the stats from an
 * EnemyData row. In the two-argument form, ApplyCapacity then overwrites level, attack, HP, turn
 * counts and break parameters with a per-level EnemyCapacityData row. RaidbossFactory takes HP,
 * attack, level and the break maximum from the Raidboss record, and fills the rest from EnemyData
 * and the capacity row. totalDamage sums the HP changes recorded by CurrentHP.
 */
using UnityEngine;
using Shield.InGame.Core;
using System.Collections.Generic;
using System.Linq;

public class Enemy_Character : Base_Character {


	// 敵のレベル
	public int Lv;

	public bool BigSize;

	public bool Boss;

	// ブレイクターン
	public int maxBreakTurnCount;
	public int currentBreakTurnCount;

	public int maxAttackTurnCount;
	public int currentAttackTurnCount;

	public int maxBreakReverseTurnCount;
	public int currentBreakReverseTurnCount;
	public float breakReverseRatio;

	
	// キャラクターの立ち位置の初期位置からの番号
	public int CharacterPositionValue;

	// Enemyバー
	public GameObject enemyBar;

	public EnemyState enemyState;
	
	public enum EnemyState
	{
		Normal,		// 通常状態
		Break,		// ブレイク状態
		BreakReverse,		//ブレイクリカバリー中
	}
	
	void Awake(){
		Attacker = new List<GameObject>();
		enemyState = EnemyState.Normal;
		enemyState = EnemyState.Normal;
	}

	/// <summary>
	/// Enemy Charactersデータから値を代入
	/// </summary>
	/// <param name="enemyData">Enemy data.</param>
	public void Factory(EnemyData enemyData)
	{
		// 初期パラメータの代入だから、カテゴリはエネミーで固定
		characterCategory = CharacterCategory.Enemy;

		// キャラクターのIDを代入する
		this.templateId = enemyData.templateId;

		// キャラクター名
		this.characterName = enemyData.characterName;

		// 現在のHP
		this.maxHp = enemyData.HP;
		// HP was just refilled through maxHp, so this write pushes a 0 onto damageStack and leaves
		// totalDamage unchanged.
		CurrentHP = enemyData.HP;
		oldHP = enemyData.HP;

		// 攻撃力
		this.attackDamage = enemyData.attackDamage;

		// 攻撃回数
		this.attackCombo = enemyData.attackCombo;

		// 攻撃ターン設定
		maxAttackTurnCount = enemyData.waitTurnCount;
		currentAttackTurnCount = enemyData.startTurnCount;
		
		// スキルNo.
		this.mainSkillNo = enemyData.mainSkillNo;
		// MAXターン数(クールタイムみたいな)
		maxSkillTurn = TableManager.Instance.GetDataByKey<SkillData>(mainSkillNo).maxSkillTurn;
		currentSkillTurn = maxSkillTurn;
		// スキルレベル(なぞレベル)
		this.normalSkillLevel = enemyData.normalSkillLevel;

		// Falls back to the first slot when the data says none; e.g. none becomes skill, while
		// skill_03 stays skill_03.
		mainSkillAnimation = (SkillAnimation)((enemyData.mainSkillAnimation != SkillAnimation.none) ? enemyData.mainSkillAnimation : SkillAnimation.skill);

		Boss = enemyData.boss;

		BigSize = enemyData.bigSize;

		// 属性
		this.characterProperties = enemyData.characterProperties;

		// 攻撃距離情報
		this.normalAttackDistance = enemyData.attackDistance;
		this.skillAttackDistance = GetSkillDistanceData(enemyData.templateId.ToString(), enemyData.mainSkillAnimation);

		// 壊し攻撃
		this.maxBreakValue = enemyData.maxBreakValue;
		// The break gauge starts empty; 0 is always inside the clamp range.
		CurrentBreakValue = 0;

		maxBreakTurnCount = enemyData.breakCount;

		// ブレイクリカバリーのパラメータ
		maxBreakReverseTurnCount = enemyData.breakReverseTurn;
		breakReverseRatio = enemyData.breakReverseRatio;
		
		// 使用サウンド
		normalAttackSound = enemyData.normalAttackSound;
		skillAttackSound = enemyData.skillAttackSound;
	}

	/// <summary>
	/// Enemy Charactersデータから値を代入
	/// </summary>
	/// <param name="enemyData">Enemy data.</param>
	public void Factory(EnemyData enemyData, EnemyCapacityData capacityData)
	{
		// Order matters here: ApplyCapacity runs last, so its level-specific values replace the
		// same fields that were set from EnemyData.
		Factory(enemyData);

		ApplyCapacity(capacityData);
	}

	/// <summary>
	/// Resets HP to full through maxHp and leaves CurrentBreakValue as it was; the other fields are
	/// copied straight from the row.
	/// </summary>
	public void ApplyCapacity(EnemyCapacityData data)
	{
		// キャラクターレベル
		this.Lv = data.LV;
		
		// 攻撃力
		this.attackDamage = data.attackDamage;
		
		// 現在のHP
		this.maxHp = data.HP;
		CurrentHP = data.HP;
		oldHP = data.HP;
		
		// 攻撃ターン設定
		maxAttackTurnCount = data.waitTurnCount;
		currentAttackTurnCount = data.startTurnCount;
		
		// 壊し攻撃
		this.maxBreakValue = data.maxBreakValue;
		
		// ブレイクリカバリーのパラメータ
		maxBreakReverseTurnCount = data.breakReverseTurn;
		breakReverseRatio = data.breakReverseRatio;
	}

	public void RaidbossFactory(Raidboss raidboss, EnemyData enemyData, EnemyCapacityData capacityData)
	{
		// 初期パラメータの代入だから、カテゴリはエネミーで固定
		characterCategory = CharacterCategory.Enemy;
		
		// キャラクターのIDを代入する
		this.templateId = enemyData.templateId;
		
		// キャラクター名
		this.characterName = enemyData.characterName;

		// キャラクター情報
		this.Lv = raidboss.level;
		maxHp = raidboss.maxHP;
		CurrentHP = raidboss.HP;
		oldHP = raidboss.HP;
		// Setting maxHp and then CurrentHP pushes maxHP minus HP; e.g. 1000 and 600 push 400.
		// Clearing the stack drops that entry, so totalDamage counts only damage dealt in this
		// battle.
		damageStack.Clear();
		
		// 攻撃力
		this.attackDamage = raidboss.attackDamage;
		
		// 攻撃回数
		this.attackCombo = enemyData.attackCombo;
		
		// スキルNo.
		this.mainSkillNo = enemyData.mainSkillNo;
		// MAXターン数(クールタイムみたいな)
		maxSkillTurn = TableManager.Instance.GetDataByKey<SkillData>(mainSkillNo).maxSkillTurn;
		currentSkillTurn = maxSkillTurn;
		// スキルレベル(なぞレベル)
		this.normalSkillLevel = raidboss.skillLevel;
		
		Boss = enemyData.boss;

		BigSize = enemyData.bigSize;
		
		// 属性
		this.characterProperties = enemyData.characterProperties;
		
		// 攻撃距離情報
		this.normalAttackDistance = enemyData.attackDistance;
		this.skillAttackDistance = GetSkillDistanceData(enemyData.templateId.ToString(), enemyData.mainSkillAnimation);
		
		// 壊し攻撃
		this.maxBreakValue = raidboss.maxBreakValue;

		maxBreakTurnCount = enemyData.breakCount;

		// 攻撃ターン設定
		maxAttackTurnCount = capacityData.waitTurnCount;
		currentAttackTurnCount = capacityData.startTurnCount;

		// ブレイクリカバリーのパラメータ
		maxBreakReverseTurnCount = capacityData.breakReverseTurn;
		breakReverseRatio = capacityData.breakReverseRatio;
		
		// 使用サウンド
		normalAttackSound = enemyData.normalAttackSound;
		skillAttackSound = enemyData.skillAttackSound;
	}

	/// <summary>
	/// Sums every entry pushed since the stack was last cleared, so healing entries subtract; e.g.
	/// pushes of 300, -100 and 0 give 200.
	/// </summary>
	public int totalDamage
	{
		get
		{
            return damageStack.Sum();
        }
	}
}
