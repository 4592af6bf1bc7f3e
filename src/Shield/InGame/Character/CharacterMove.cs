/*
 * Moves a character between two points by jumping, dashing or teleporting, and advances the
 * character's Character_Controller state when the move ends. The caller calls SetMove once, then
 * calls Move every frame until it returns true. SetMove picks or reuses a BaseMove object, fills
 * in its start and target positions, and attaches the end callback for the direction. On a Forward
 * move, the current position is saved in originalPosition so that a later Backward move can return
 * there. The Forward target is shifted by the attacker's attack distance, or replaced by the
 * shared area-skill position.
 */
using UnityEngine;
using Shield.InGame.Effect;
using Shield.InGame.Skill;
namespace Shield.InGame.Character {
	public class CharacterMove : MonoBehaviour {
		public enum MovingShape {
			Jump,
			Dash,
			Teleport,
		};
		/// <summary>
		/// Direction picks which end callback runs and whether the target gets the attack-distance
		/// adjustment; only Forward gets that adjustment.
		/// </summary>
		public enum MovingDirection {
			First = 0,
			Forward = 1,
			Backward = 2
		};
		/// <summary>
		/// Shape of the current moveCommand; SetMove compares against it to decide whether to build
		/// a new move object.
		/// </summary>
		public MovingShape previousMovingShape;

		public Base_Character character;
		/// <summary>
		/// Set only on Forward moves; Player_Controller passes it as the target of the Backward
		/// move.
		/// </summary>
		public Vector3 originalPosition;

		/// <summary>
		/// Null until the first SetMove, so calling Move before SetMove dereferences null.
		/// </summary>
		public BaseMove moveCommand;

		public float jumpSpeed = 3f;
		public float dashSpeed = 4.5f;
		//텔레포트 이동속도는 없다.
		public float teleportStayTime1st = 1f;
		public float teleportStayTime2nd = 1f;

		/// <summary>
		/// character is assigned first because SetPosition reads its category and attack distances.
		/// </summary>
		public void SetMove ( Base_Character character, MovingShape newMovingShape, Vector3 startPosition, Vector3 targetPosition, MovingDirection movingDirection ){
			this.character = character;

			if ( movingDirection == MovingDirection.Forward ) {
				originalPosition = this.transform.position;
			}

			// The move object is reused while the shape is unchanged; Dash and Jump zero their
			// timer on arrival, so a reused one starts from the beginning.
			if (moveCommand == null || previousMovingShape != newMovingShape)
				SetMovingShape(newMovingShape);

			SetPosition(moveCommand, startPosition, targetPosition, movingDirection);

			SetMoveEndMethod(movingDirection);

		}

		public bool Move() { return moveCommand.Move(); }

		private void SetPosition(BaseMove moveCommand, Vector3 startPosition, Vector3 targetPosition, MovingDirection movingDirection ) {

			// currentPosition starts at startPosition, so the first progress fraction the move
			// classes compute is 0.
			moveCommand.currentPosition = startPosition;

			moveCommand.startPosition = startPosition;
			moveCommand.targetPosition = targetPosition;
			// Enemies flip the horizontal offset. For example, a normalAttackDistance of 2 moves a
			// player's target 2 units along +x and an enemy's along -x.
			float changeValue = 1f;

			if ( character.characterCategory == Base_Character.CharacterCategory.Enemy ) {
				changeValue *= -1;
			}
			if ( movingDirection == MovingDirection.Forward ) {
				// Reads the attack type from the Character_Controller on this GameObject, so that
				// component must be present.
				switch ( gameObject.GetComponent<Character_Controller> ().useAttackTypes ) {
				case Character_Controller.UseAttackType.Normal:
					// A normal distance of exactly 0 sends the unit to the area-skill position;
					// any other value offsets the passed-in target.
					if(character.normalAttackDistance ==0){
						moveCommand.targetPosition = GameData.Instance.useAreaSkillPosition.transform.position;
					}else{
						moveCommand.targetPosition = moveCommand.targetPosition + new Vector3(character.normalAttackDistance * changeValue, 0, 0);
					}
					break;
				case Character_Controller.UseAttackType.Skill:
					// A distance of 0 or less anchors on the area-skill position plus that
					// distance along world right, without the enemy sign flip. For example, -3
					// lands 3 units to the left of that point.
					if(character.skillAttackDistance <= 0){
						moveCommand.targetPosition = GameData.Instance.useAreaSkillPosition.transform.position + (Vector3.right * character.skillAttackDistance);
					}else{
						moveCommand.targetPosition = moveCommand.targetPosition + new Vector3(character.skillAttackDistance * changeValue, 0, 0);
					}
					break;
				case Character_Controller.UseAttackType.BreakSkill:
					if(character.breakSkillAttackDistance <= 0){
						moveCommand.targetPosition = GameData.Instance.useAreaSkillPosition.transform.position + (Vector3.right * character.breakSkillAttackDistance);
					}else{
						moveCommand.targetPosition = moveCommand.targetPosition + new Vector3(character.breakSkillAttackDistance * changeValue, 0, 0);
					}
					break;
				}
			}
			// These are recomputed after any target adjustment; the move classes use them for
			// interpolation and for the progress fraction.
			moveCommand.moveScala = moveCommand.targetPosition - moveCommand.startPosition;
			moveCommand.totalDistance = moveCommand.moveScala.magnitude;
		}

		/// <summary>
		/// Builds the move object from the current speed and stay-time fields, so changes to those
		/// fields only affect newly built moves.
		/// </summary>
		private void SetMovingShape ( MovingShape movingShape ) {
			moveCommand = null;
			if ( movingShape == MovingShape.Jump ) {
				moveCommand = new JumpMove ( jumpSpeed );
			}
			
			if ( movingShape == MovingShape.Dash ) {
				moveCommand = new DashMove ( dashSpeed );
			}

			if ( movingShape == MovingShape.Teleport ) {
				moveCommand = new TeleportMove(teleportStayTime1st, teleportStayTime2nd);
			}

			// The move classes write to this object's transform directly.
			moveCommand.movingObject = gameObject;
			previousMovingShape = movingShape;
		}
		
		/// <summary>
		/// The callback is reassigned on every SetMove, so a reused move object reports to the
		/// latest direction's handler.
		/// </summary>
		private void SetMoveEndMethod ( MovingDirection movingDirection )
		{
			if (movingDirection == MovingDirection.First)
			{
				moveCommand.MoveEndCallMethod = MoveFirstEnd;
			}
			else if ( movingDirection == MovingDirection.Forward ) {
				moveCommand.MoveEndCallMethod = MoveForwardEnd;
			} else if ( movingDirection == MovingDirection.Backward ) {
				moveCommand.MoveEndCallMethod = MoveBackwardEnd;
			}
		}
		
		/// <summary>
		/// Ends the opening entry by setting Idle state and animation and counting the unit in
		/// firstCount. It then destroys the Character_Controller on this object; for a player unit
		/// that is the Player_Controller itself.
		/// </summary>
		public void MoveFirstEnd() {
			GetComponent<Character_Controller>().characterState = Character_Controller.Character_state.Idle;
			GetComponent<Character_Controller>().animator.ChangeState(AnimationController.AnimationState.Idle);
			
			GameData.Instance.firstCount++;

			Destroy(GetComponent<Character_Controller>());
				
		}
		/// <summary>
		/// Converts arrival into the attack state that matches the attack type;
		/// Player_Controller.Update runs Attack for all three.
		/// </summary>
		public void MoveForwardEnd() {
			if ( GetComponent<Character_Controller>().useAttackTypes == Character_Controller.UseAttackType.Skill ) {
				GetComponent<Character_Controller>().characterState = Character_Controller.Character_state.SkillAttack;
			} else if ( GetComponent<Character_Controller>().useAttackTypes == Character_Controller.UseAttackType.BreakSkill ) {
				GetComponent<Character_Controller>().characterState = Character_Controller.Character_state.BreakSkillAttack;
			} else {
				GetComponent<Character_Controller>().characterState = Character_Controller.Character_state.Attack;
			}
		}
		/// <summary>
		/// After the return, the unit enters ActionEnd. For enemies, every non-null enemy in
		/// enemyData is passed to EnemyStateChanger.
		/// </summary>
		public void MoveBackwardEnd() {
			GetComponent<Character_Controller>().characterState = Character_Controller.Character_state.ActionEnd;
			GetComponent<Character_Controller>().animator.ChangeState(AnimationController.AnimationState.Idle);

			if(character.characterCategory == Base_Character.CharacterCategory.Enemy)
			{
				foreach(GameObject enemy in GameData.Instance.enemyData)
				{
					if(enemy != null)
					GameData.Instance.enemyStateTurnCounter.EnemyStateChanger(enemy.GetComponent<Enemy_Character>());
				}
			}
		}
	}
}
