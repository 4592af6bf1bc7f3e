/*
 * Destroys its game object once the scaled time since Start exceeds limit_time seconds.
 */
using UnityEngine;

namespace Shield.InGame.Effect
{
	public class LabelTimeLimit : MonoBehaviour {
		private float timer;
		public float limit_time;
		
		void Start () {
			timer = 0.0f;	
		}
		void Update () {
			timer += Time.deltaTime;	
			if(timer > limit_time)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
