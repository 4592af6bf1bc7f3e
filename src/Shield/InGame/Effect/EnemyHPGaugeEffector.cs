/*
 * Animates an enemy HP bar made of two sprites scaled on x from 0 to 100. On each Apply the pre-HP
 * bar jumps at once to the new HP and is recoloured by HP rate. Meanwhile a coroutine on
 * CoroutineHelper shrinks the main bar from its current width to the new HP in about half a
 * second. A running coroutine is stopped first, so back-to-back hits restart from the width
 * already reached.
 */
using System.Collections;
using UnityEngine;

namespace Shield.InGame.Effect
{
	public class EnemyHPGaugeEffector : GaugeEffect {
		
		private GameObject hpGauge;
		private GameObject preHPGauge;
		private SpriteRenderer preHPGaugeSprite;
		
		private Vector3 FULL = new Vector3(100, 1, 1);
		
		private IEnumerator currentCoroutine;
		bool isGauging = false;
		
		public void SetObjects(Enemy_Character enemyCharacter, GameObject HP, GameObject preHP, SpriteRenderer preHPSprite)
		{
			hpGauge = HP;
			preHPGauge = preHP;
			preHPGaugeSprite = preHPSprite;
			
			// E.g. 750 of 1000 HP gives 75, used as the x scale of both bars.
			float initialHPRate = (float) enemyCharacter.CurrentHP / (float) enemyCharacter.maxHp * 100.0f;
			Vector3 initialHP = new Vector3(initialHPRate, 1, 1);
			
			hpGauge.transform.localScale = initialHP;
			preHPGauge.transform.localScale = initialHP;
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
			preHPGauge.transform.localScale = new Vector3(targetHP / targetCharacter.maxHp * 100.0f, 1, 1);
			ChangeGaugeColor(targetHP / (float) targetCharacter.maxHp);
		}
		
		public override void ChangeGaugeColor (float currentHPRate)
		{
			// Above 0.6 the bar is green, from 0.3 to 0.6 inclusive it is yellow, and below 0.3 it
			// is red.
			if(currentHPRate > HP_MIDDLE_SECTION)
			{
				preHPGaugeSprite.color = new Color(51.0f / 255.0f, 255.0f / 255.0f, 0.0f);
			}
			else if(HP_MIDDLE_SECTION >= currentHPRate && currentHPRate >= HP_LOW_SECTION)
			{
				preHPGaugeSprite.color = new Color(250.0f / 255.0f, 255.0f / 255.0f, 0.0f);
			}
			else
			{
				preHPGaugeSprite.color = new Color(210.0f / 255.0f, 0.0f, 7.0f / 255.0f);
			}
		}
		
		public override IEnumerator GaugingCoroutine (Base_Character targetCharacter, int fromHP, int damage)
		{
			isGauging = true;

			float elapsedTime = 0;
			float targetHP = targetCharacter.CurrentHP;
			// The start HP is read back from the bar's current width, so an interrupted drain
			// continues from where the bar stopped.
			float initialHP = targetCharacter.maxHp * hpGauge.transform.localScale.x / 100.0f;
			float currentHP = initialHP;
			float decreaseValue = currentHP - targetHP;
			this.SetPreCondition(targetCharacter, targetCharacter.CurrentHP);
			yield return null;

			// elapsedTime rises by deltaTime / 0.5 until it reaches 1, so the drain takes about
			// half a second; e.g. 1000 to 600 shows 800 at elapsed 0.5.
			while(elapsedTime < 1 && currentHP > 0)
			{
				currentHP = (int) (initialHP - decreaseValue * elapsedTime);
				hpGauge.transform.localScale = new Vector3(currentHP / (float)targetCharacter.maxHp * 100.0f, 1, 1);
				elapsedTime += Time.deltaTime / GAUGE_DECREASING_SPEED;

				yield return new WaitForEndOfFrame();
			}
			
			// Ends on the exact target width, whatever value the last loop step left.
			hpGauge.transform.localScale = new Vector3(targetHP / (float)targetCharacter.maxHp * 100.0f, 1, 1);
			isGauging = false;
		}
		
	}	
}
