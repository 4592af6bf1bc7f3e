/*
 * Base for gauge effects, with empty default hooks that subclasses override as needed. The shared
 * thresholds split HP rate into bands above 0.6, from 0.3 to 0.6, and below 0.3. A 0.5 divisor on
 * frame time makes subclasses drain a gauge in about half a second.
 */
using UnityEngine;
using System.Collections;

namespace Shield.InGame.Effect
{
	public abstract class GaugeEffect
	{
		public const float HP_MIDDLE_SECTION = 0.6f;
		public const float HP_LOW_SECTION = 0.3f;
		public const float GAUGE_DECREASING_SPEED = 0.5f;

		public virtual void Apply(Base_Character targetCharacter)
		{
			
		}
		
		public virtual IEnumerator GaugingCoroutine(Base_Character character, int fromHP, int damage)
		{
			yield return null;
		}
		
		public virtual IEnumerator GaugingCoroutine(Base_Character character)
		{
			yield return null;
		}
		
		public virtual void SetPreCondition(Base_Character character, float targetHP)
		{
			
		}
		
		public virtual void ChangeGaugeColor(float currentHPRate)
		{
			
		}
		
	}
}
