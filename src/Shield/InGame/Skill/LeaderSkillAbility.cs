/*
 * Leader skill abilities change player stats in two ways. ApplyLeaderSkillAtInit overrides add a
 * flat or percent bonus to each player whose static condition holds, while the overloads taking a
 * CharacterInventoryItem only return that bonus and change nothing. ApplyLeaderSkill overrides
 * return a fraction scaled by the current combo through ConditionChecker. PercentEffect applies HP
 * and break changes that are fractions of a character's own values, and DamageObject carries those
 * fractions.
 */
using System.Collections.Generic;
using UnityEngine;
using Shield.InGame.Character;
namespace Shield.InGame.Skill
{
/// <summary>
/// Raises attack damage. The constructor copies percent and value from the Ability, the same
/// pattern every subclass below follows.
/// </summary>
public class AttackDamage : LeaderSkillAbility
{
	public AttackDamage(Condition condition, Ability ability)
	{
		this.condition = condition;
		percent = ability.percent;
		value = ability.value;
	}

	public override void ApplyLeaderSkillAtInit()
	{
		foreach (GameObject item in GameData.Instance.player)
		{
			if (!(item == null))
			{
				Base_Character component = item.GetComponent<Base_Character>();
				if (ConditionChecker.CheckStaticCondition(component, condition))
				{
					if (percent)
					{
						// The percent bonus is truncated to int: attackDamage 200 with value 15
						// adds 30, giving 230.
						component.attackDamage += (int)((float)component.attackDamage * ((float)value / 100f));
					}
					else
					{
						component.attackDamage += value;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns only the bonus for a deck entry, based on skillvalue.attackDamage, or 0 when the
	/// condition fails. Nothing is written back.
	/// </summary>
	public int ApplyLeaderSkillAtInit(CharacterInventoryItem characterInventory, LeaderSkill.SkillValueInDeckInfo skillvalue)
	{
		if (ConditionChecker.CheckStaticCondition(characterInventory, condition))
		{
			if (percent)
			{
				return (int)((float)skillvalue.attackDamage * ((float)value / 100f));
			}
			return value;
		}
		return 0;
	}

	public override float ApplyLeaderSkill(GameObject paramObject = null)
	{
		// A flat (non-percent) ability yields 0 here. A percent value of 20 yields 0.2 times the
		// combo multiplier.
		float num = 0f;
		if (percent)
		{
			num = (float)value / 100f;
		}
		return num * ConditionChecker.ComboMultipleCalculator(GameData.Instance.comboController.GetCurrentCombo(), condition.comboEffectCount);
	}
}
public class BreakAttackDamage : LeaderSkillAbility
{
	public BreakAttackDamage(Condition condition, Ability ability)
	{
		this.condition = condition;
		percent = ability.percent;
		value = ability.value;
	}

	public override void ApplyLeaderSkillAtInit()
	{
		foreach (GameObject item in GameData.Instance.player)
		{
			if (!(item == null))
			{
				Base_Character component = item.GetComponent<Base_Character>();
				if (ConditionChecker.CheckStaticCondition(component, condition))
				{
					if (percent)
					{
						component.breakAttackDamage += (int)((float)component.breakAttackDamage * ((float)value / 100f));
					}
					else
					{
						component.breakAttackDamage += value;
					}
				}
			}
		}
	}

	public override float ApplyLeaderSkill(GameObject paramObject = null)
	{
		float num = 0f;
		if (percent)
		{
			num = (float)value / 100f;
		}
		return num * ConditionChecker.ComboMultipleCalculator(GameData.Instance.comboController.GetCurrentCombo(), condition.comboEffectCount);
	}
}
public class CriticalRate : LeaderSkillAbility
{
	public CriticalRate(Condition condition, Ability ability)
	{
		this.condition = condition;
		percent = ability.percent;
		value = ability.value;
	}

	public override void ApplyLeaderSkillAtInit()
	{
		foreach (GameObject item in GameData.Instance.player)
		{
			if (!(item == null))
			{
				Base_Character component = item.GetComponent<Base_Character>();
				if (ConditionChecker.CheckStaticCondition(component, condition))
				{
					if (percent)
					{
						// Truncation can cancel small bonuses: criticalRate 7 with value 10 gives
						// 0.7, which casts to 0.
						component.criticalRate += (int)((float)component.criticalRate * ((float)value / 100f));
					}
					else
					{
						component.criticalRate += value;
					}
				}
			}
		}
	}

	public override float ApplyLeaderSkill(GameObject paramObject = null)
	{
		float num = 0f;
		if (percent)
		{
			num = (float)value / 100f;
		}
		return num * ConditionChecker.ComboMultipleCalculator(GameData.Instance.comboController.GetCurrentCombo(), condition.comboEffectCount);
	}
}
/// <summary>
/// Has no init effect, so only the combo-scaled fraction from ApplyLeaderSkill applies.
/// </summary>
public class DamageReduction : LeaderSkillAbility
{
	public DamageReduction(Condition condition, Ability ability)
	{
		this.condition = condition;
		percent = ability.percent;
		value = ability.value;
	}

	public override float ApplyLeaderSkill(GameObject paramObject = null)
	{
		float num = 0f;
		if (percent)
		{
			num = (float)value / 100f;
		}
		return num * ConditionChecker.ComboMultipleCalculator(GameData.Instance.comboController.GetCurrentCombo(), condition.comboEffectCount);
	}
}
public class Endurance : LeaderSkillAbility
{
	public Endurance(Condition condition, Ability ability)
	{
		this.condition = condition;
		percent = ability.percent;
		value = ability.value;
	}

	public override float ApplyLeaderSkill(GameObject paramObject = null)
	{
		// paramObject is dereferenced at once, so it must be non-null. Only an enemy whose pending
		// damage would reach the united character's current HP gives 1; every other case gives 0.
		if (paramObject.GetComponent<Base_Character>().characterCategory == Base_Character.CharacterCategory.Enemy)
		{
			if (paramObject.GetComponent<Enemy_Controller>().damageCalculator.GetDamageValue(null) >= GameData.Instance.unitedCharacter.CurrentHP)
			{
				return 1f;
			}
			return 0f;
		}
		return 0f;
	}
}
public class HP : LeaderSkillAbility
{
	public HP(Condition condition, Ability ability)
	{
		this.condition = condition;
		percent = ability.percent;
		value = ability.value;
	}

	public override void ApplyLeaderSkillAtInit()
	{
		foreach (GameObject item in GameData.Instance.player)
		{
			if (!(item == null))
			{
				Base_Character component = item.GetComponent<Base_Character>();
				if (ConditionChecker.CheckStaticCondition(component, condition))
				{
					int num = 0;
					num = (percent ? ((int)((float)component.maxHp * ((float)value / 100f))) : value);
					// After the bonus is added, the character is healed to the new maximum: maxHp
					// 1000 with 10 percent becomes 1100, and CurrentHP is set to 1100.
					component.maxHp += num;
					component.CurrentHP = component.maxHp;
				}
			}
		}
	}

	public int ApplyLeaderSkillAtInit(CharacterInventoryItem characterInventory, LeaderSkill.SkillValueInDeckInfo skillvalue)
	{
		if (ConditionChecker.CheckStaticCondition(characterInventory, condition))
		{
			if (percent)
			{
				return (int)((float)skillvalue.HP * ((float)value / 100f));
			}
			return value;
		}
		return 0;
	}
}
/// <summary>
/// Overrides nothing, so the inherited no-op and the 0 return apply.
/// </summary>
public class IncreaseDropRate : LeaderSkillAbility
{
	public IncreaseDropRate(Condition condition, Ability ability)
	{
		this.condition = condition;
		percent = ability.percent;
		value = ability.value;
	}
}
public class IncreaseEXP : LeaderSkillAbility
{
	public IncreaseEXP(Condition condition, Ability ability)
	{
		this.condition = condition;
		percent = ability.percent;
		value = ability.value;
	}

	/// <summary>
	/// Empty override: no stats change at init, and ApplyLeaderSkill keeps the base 0.
	/// </summary>
	public override void ApplyLeaderSkillAtInit()
	{
	}
}
public class IncreaseGold : LeaderSkillAbility
{
	public IncreaseGold(Condition condition, Ability ability)
	{
		this.condition = condition;
		percent = ability.percent;
		value = ability.value;
	}

	public override void ApplyLeaderSkillAtInit()
	{
	}
}
/// <summary>
/// By default ApplyLeaderSkillAtInit does nothing and ApplyLeaderSkill returns 0. A subclass that
/// overrides neither has no effect through these methods.
/// </summary>
public abstract class LeaderSkillAbility
{
	public bool percent;

	public int value;

	public Condition condition;

	public Ability.AbilityType abilityType;

	public virtual void ApplyLeaderSkillAtInit()
	{
	}

	public virtual float ApplyLeaderSkill(GameObject paramObject = null)
	{
		return 0f;
	}
}
public class PercentEffect : BaseEffect
{
	public void HPIncrease(List<Base_Character> targetCharacter, SkillData skillData, DamageObject applyValue)
	{
		// Reads the first element, so the list must not be empty. When that element is a player,
		// the list goes through TartgetChangeToUnitedCharacter before the loop.
		if (targetCharacter[0].characterCategory == Base_Character.CharacterCategory.Player)
		{
			TartgetChangeToUnitedCharacter(targetCharacter);
		}
		foreach (Base_Character item in targetCharacter)
		{
			if (!(item == null))
			{
				// Growth is relative to current HP, not maximum: attackDamage 0.25 on 400 HP adds
				// 100, giving 500.
				item.CurrentHP += (int)((float)applyValue.attackDamage * item.CurrentHP);
			}
		}
	}

	public void HPDecrease(List<Base_Character> targetCharacter, SkillData skillData, DamageObject applyValue)
	{
		if (targetCharacter[0].characterCategory == Base_Character.CharacterCategory.Player)
		{
			TartgetChangeToUnitedCharacter(targetCharacter);
		}
		foreach (Base_Character item in targetCharacter)
		{
			if (!(item == null))
			{
				// DamageObject is a struct, so this is a copy and changes to it stay local.
				DamageObject damageObject = applyValue;
				damageObject.attackDamage = applyValue.attackDamage;
				// Removes a fraction of current HP: 0.3 on 500 takes 150, leaving 350.
				item.CurrentHP -= (int)((float)item.CurrentHP * damageObject.attackDamage);
				if (item.characterCategory == Base_Character.CharacterCategory.Enemy)
				{
					damageObject.breakDamage = applyValue.breakDamage;
					// Enemies also gain break value as a fraction of their maximum: breakDamage
					// 0.1 with maxBreakValue 200 adds 20.
					item.CurrentBreakValue += (int)(damageObject.breakDamage * (float)item.maxBreakValue);
				}
			}
		}
	}
}
/// <summary>
/// Copies three values from the character at construction, so later changes to the character do not
/// reach it.
/// </summary>
public class SkillParameter
{
	public int attackDamage;

	public Base_Character.CharacterCategory characterCategory;

	public int normalSkillLevel;

	public SkillParameter(Base_Character baseCharacter)
	{
		attackDamage = baseCharacter.attackDamage;
		characterCategory = baseCharacter.characterCategory;
		normalSkillLevel = baseCharacter.normalSkillLevel;
	}
}
public struct DamageObject
{
	public float attackDamage;

	public float breakDamage;

	/// <summary>
	/// Write-only: assigning a value scales both fields. For example, 0.5 and 0.2 with Multiple = 2
	/// become 1.0 and 0.4. On a copied struct, this leaves the original unchanged.
	/// </summary>
	public float Multiple
	{
		set
		{
			attackDamage *= value;
			breakDamage *= value;
		}
	}
}
}
