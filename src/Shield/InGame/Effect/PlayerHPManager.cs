/*
 * Routes HP changes to the right gauge and animates the player's shared HP bar. For players, Apply
 * stops any running drain coroutine and starts a new one on CoroutineHelper. For other characters,
 * the change goes to the HP and break effectors on the enemy's bar. The shared bar in
 * GameData.unitedHp has a front bar that jumps to the new value, and a follow bar plus label that
 * count down over about half a second.
 */
using System.Collections;
using UnityEngine;

namespace Shield.InGame.Effect
{
	public class PlayerHPManager : GaugeEffect{
	
		bool isGauging = false;
		private IEnumerator currentCoroutine;
		
		public void ApplyHPEffect(Base_Character targetCharacter)
		{
			if(targetCharacter.characterCategory == Base_Character.CharacterCategory.Player)
			{
				Apply(targetCharacter);
			}
			else
			{
				// Enemies keep their own effectors on the EnemyBar, so every HP change updates
				// both their HP and break gauges.
				targetCharacter.gameObject.GetComponent<Enemy_Character>().enemyBar.GetComponent<EnemyBar>().hpGaugeEffector.Apply(targetCharacter);
				targetCharacter.gameObject.GetComponent<Enemy_Character>().enemyBar.GetComponent<EnemyBar>().breakGaugeEffector.Apply(targetCharacter);
			}
		}

		public override void Apply(Base_Character targetCharacter)
		{
			if(isGauging)
			{	
				CoroutineHelper.Instance.StopCoroutine(currentCoroutine);
			}
			currentCoroutine = GaugingCoroutine(targetCharacter, targetCharacter.oldHP, targetCharacter.oldHP - targetCharacter.CurrentHP);
			CoroutineHelper.Instance.StartCoroutine_Auto(currentCoroutine);
		}
		
		public override void SetPreCondition (Base_Character targetCharacter, float targetHP)
		{
			// The front bar is made fully visible, set to the new rate and recoloured.
			GameData.Instance.unitedHp.totalHpBar.alpha = 1.0f;
			GameData.Instance.unitedHp.totalHpBar.value = targetHP / targetCharacter.maxHp;
			ChangeGaugeColor(GameData.Instance.unitedHp.totalHpBar.value);
		}
	
		public override void ChangeGaugeColor(float currentHPRate)
		{
			// The bands match the enemy gauge: green, yellow, then red below 0.3. The fill's
			// TweenColor is enabled only in the red band and disabled in the other two.
			if(currentHPRate > HP_MIDDLE_SECTION)
			{
				GameData.Instance.unitedHp.totalHpBarForeSprite.GetComponent<TweenColor>().enabled = false;
				GameData.Instance.unitedHp.totalHpBarForeSprite.color = new Color(51.0f / 255.0f, 255.0f / 255.0f, 0.0f);
			}	
			else if(HP_MIDDLE_SECTION >= currentHPRate && currentHPRate >= HP_LOW_SECTION)
			{
				GameData.Instance.unitedHp.totalHpBarForeSprite.GetComponent<TweenColor>().enabled = false;
				GameData.Instance.unitedHp.totalHpBarForeSprite.color = new Color(250.0f / 255.0f, 255.0f / 255.0f, 0.0f);
			}
			else
			{
				GameData.Instance.unitedHp.totalHpBarForeSprite.GetComponent<TweenColor>().enabled = true;
				GameData.Instance.unitedHp.totalHpBarForeSprite.color = new Color(210.0f / 255.0f, 0.0f, 7.0f / 255.0f);
			}
		}
		
		public override IEnumerator GaugingCoroutine (Base_Character targetCharacter, int fromHP, int damage)
		{		
			isGauging = true;

			ProgressControl progCon = GameData.Instance.unitedHp;
			
			float elapsedTime = 0;
			int targetHP = targetCharacter.CurrentHP;
			// The start value comes from the follow bar's current fill, so an interrupted drain
			// resumes where it stopped; e.g. max 1000 at fill 0.8 gives 800.
			int initialHP = (int) ((float) targetCharacter.maxHp * progCon.totalHpBarFollow.value);
			int currentHP = initialHP;
			int decreaseValue = initialHP - targetHP;
			this.SetPreCondition(targetCharacter, targetCharacter.CurrentHP);
			yield return null;
			
			while(elapsedTime < 1 && currentHP > 0)
			{
				// Integer math; e.g. draining 800 to 500 at elapsed 0.5 shows 800 - 150 = 650 on
				// both the bar and the label.
				currentHP = initialHP - (int) ((float)decreaseValue * elapsedTime);
				progCon.totalHpBarFollow.value = (float)currentHP / (float)targetCharacter.maxHp;
				progCon.currentHpLabel.text = currentHP.ToString();
				elapsedTime += Time.deltaTime / GAUGE_DECREASING_SPEED;
				yield return new WaitForEndOfFrame();
			}
			
			// Ends on the exact target, replacing the last truncated step.
			progCon.totalHpBarFollow.value = (float)targetHP / (float)targetCharacter.maxHp;
			progCon.currentHpLabel.text = targetHP.ToString();

			isGauging = false;
		}
		
		//Skill Logic
		public void SetCurrentHP(Base_Character characater, float currentHP)
		{
			// The float is truncated toward zero; e.g. 12.9 becomes 12.
			characater.CurrentHP = (int) currentHP;
		}

		public float SkillHitDamageCheck(Base_Character character, float applyValue)
		{
			// Adds the united character's skillHitDamage bonus; e.g. 100 with 0.2 gives 120.
			return applyValue + (float)applyValue * GameData.Instance.unitedCharacter.skillHitDamage;
		}

	}
}
