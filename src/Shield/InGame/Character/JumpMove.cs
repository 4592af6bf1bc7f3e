/*
 * Jump strategy that follows the same linear path as a dash and adds an arc of height 5·sin(π·t).
 * For example, at t = 0.5 the object is 5 units above the path.
 */
using UnityEngine;
using Shield.InGame.Effect;

namespace Shield.InGame.Character {
	public class JumpMove : BaseMove {

		float speed;
		float currentMoveScala;

		public JumpMove(float speed)
		{
			this.speed = speed;
		}


		public override bool Move()
		{
			movingTimer += Time.deltaTime * speed;
			// Clamping keeps the path from passing the target; at t = 1 the arc height is back to
			// 0.
			if ( movingTimer > 1 ) {
				movingTimer = 1;
			}
			currentMoveScala = ( totalDistance - Vector3.Distance(targetPosition, currentPosition) ) / totalDistance;
			if ( currentMoveScala < 0.98f ) {
				currentPosition = startPosition + ( moveScala * movingTimer );
				movingObject.transform.position = currentPosition+ new Vector3(0, 5 * Mathf.Sin ( Mathf.PI * movingTimer ), 0);

				return false;
			} else {
				movingObject.transform.position = targetPosition;
				movingTimer = 0f;


				// Clearing moveStart lets the controller's next phase run its one-time setup.
				movingObject.GetComponent<Character_Controller>().moveStart = false;

				MoveEndCallMethod ();
				return true;
			}
		}
	}
}
