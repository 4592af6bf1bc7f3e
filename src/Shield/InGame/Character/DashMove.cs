/*
 * Dash strategy that moves the object linearly along moveScala at speed units of the path per
 * second. It snaps to the target and fires the end callback once progress reaches 0.98.
 */
using UnityEngine;
using Shield.InGame.Effect;
namespace Shield.InGame.Character {
	public class DashMove : BaseMove {

		float speed;
		float currentMoveScala;

		public DashMove(float speed)
		{
			this.speed = speed;
		}

		public override bool Move()
		{
			// The timer is unclamped, so the position can slightly overshoot before the snap on
			// the next frame.
			movingTimer += Time.deltaTime * speed;
			// If totalDistance is 0, this is NaN, both comparisons fail, and the move ends at
			// once.
			currentMoveScala = ( totalDistance - Vector3.Distance(targetPosition, currentPosition) ) / totalDistance;
			if ( 0.0f <= currentMoveScala && currentMoveScala < 0.98f ) {
				currentPosition = startPosition + ( moveScala * movingTimer );
				movingObject.transform.position = currentPosition;

				return false;
			} else {
				movingObject.transform.position = targetPosition;
				movingTimer = 0f;

				MoveEndCallMethod ();
				return true;
			}

		}
	}
}
