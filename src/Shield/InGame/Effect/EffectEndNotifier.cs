/*
 * Carries an end flag that other effects set, and destroys its own game object when asked.
 */
using UnityEngine;

namespace Shield.InGame.Effect
{
	public class EffectEndNotifier : MonoBehaviour {

		public bool isEnd = false;
		public void DestroyThisEffect()
		{
			Destroy (this.gameObject);
		}
	}
}
