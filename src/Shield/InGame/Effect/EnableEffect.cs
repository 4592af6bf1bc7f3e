/*
 * Activates its game object on demand and, when destroyed, marks the linked EffectEndNotifier as
 * ended.
 */
using UnityEngine;

namespace Shield.InGame.Effect
{
	public class EnableEffect : MonoBehaviour
	{
		public EffectEndNotifier noti;
		public void Enable()
		{
			if(!this.gameObject.activeSelf) this.gameObject.SetActive (true);
		}

		void OnDestroy()
		{
			if(noti != null) noti.isEnd = true;
		}
	}
}
