/*
 * Sets an enemy's break gauge width as a percentage x scale. SetObjects starts it at zero width,
 * and Apply runs a one-frame coroutine on CoroutineHelper that sets x to current break over max
 * break times 100; e.g. 30 of 120 gives 25.
 */
using System.Collections;
using UnityEngine;

namespace Shield.InGame.Effect
{
	public class EnemyBreakGaugeEffector : GaugeEffect {
		
		private GameObject breakGauge;
		
		private Vector3 EMPTY = new Vector3(0, 1, 1);
		
		public void SetObjects(GameObject Break)
		{
			breakGauge = Break;
			breakGauge.transform.localScale = EMPTY;
		}
		
		public override void Apply(Base_Character targetCharacter)
		{
			CoroutineHelper.Instance.StartCoroutine (GaugingCoroutine(targetCharacter));  
		}
	
		public override IEnumerator GaugingCoroutine (Base_Character targetCharacter)
		{
			float targetBreak = targetCharacter.CurrentBreakValue;
			breakGauge.transform.localScale = new Vector3(targetBreak / (float)targetCharacter.maxBreakValue * 100.0f, 1, 1);
			yield return null;
		}
	}	
}
