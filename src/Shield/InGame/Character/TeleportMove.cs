/*
 * Teleport strategy that waits stayTime1st seconds, snaps to the target, waits stayTime2nd
 * seconds, then fires the end callback and returns true.
 */
using UnityEngine;
using Shield.InGame.Effect;
namespace Shield.InGame.Character {
	public class TeleportMove : BaseMove {
		/// <summary>
		/// Ensures the snap to the target happens only once.
		/// </summary>
		private bool isArrived;
		private float stayTime1st = 1.5f;
		private float stayTime2nd = 1f;

		public TeleportMove(float stayTime1st, float stayTime2nd)
		{
			this.stayTime1st = stayTime1st;
			this.stayTime2nd = stayTime2nd;
		}
		
		public override bool Move()
		{
			movingTimer += Time.deltaTime;
			// Because the check is >= 0, each wait ends on the first frame its countdown goes
			// negative.
			if ( stayTime1st >= 0 ) {
				stayTime1st -= Time.deltaTime;
				return false;
			} else {
				if (!isArrived)
				{
					movingObject.transform.position = targetPosition;
					isArrived = true;
				}
				if ( stayTime2nd >= 0 ) {
					stayTime2nd -= Time.deltaTime;
					return false;
				} else {
					movingTimer = 0f;
					
					MoveEndCallMethod ();
					return true;
				}
			}
		}
	}
}
