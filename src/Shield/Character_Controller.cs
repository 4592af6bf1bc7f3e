/*
 * Holds state shared by character controllers: the turn phase in characterState, the attack
 * target, the start and attacking flags, and the chosen attack type. In Awake it caches the
 * AnimationController and gets or adds a CharacterMove, so a subclass can use both from its own
 * Start and Update. The subclass advances characterState.
 */
using UnityEngine;
using Shield.InGame.Skill;
using Shield.InGame.Effect;

namespace Shield
{
	namespace InGame
	{
		namespace Character
		{
			public class Character_Controller : MonoBehaviour
			{
                public enum Character_state{Idle = 0, FristMove, MoveReady, Move, Attack, SkillAttack, BreakSkillAttack, Attacking, BackMove, ActionEnd, Die}
			    /// <summary>
			    /// Values start at 1, so a field left at its default of 0 matches none of the named
			    /// types.
			    /// </summary>
			    public enum UseAttackType{Normal = 1, Skill, BreakSkill}
                public delegate void AnimationEndMethod();

                public Character_state characterState;
                public GameObject targetObject;

                public bool moveStart;
                public bool attackingStatus;

                public AnimationController animator;
                /// <summary>
                /// A per-frame copy of the animator's currentState, refreshed by the subclass in
                /// Update.
                /// </summary>
                protected AnimationController.AnimationState stateInfo;
                protected CharacterMove characterMove;
                protected Base_Character enemyCharacter;
                protected Base_Character playerCharacter;
                public bool selectUsing;

				public UseAttackType useAttackTypes;
                public CharacterShadow characterShadow;

				void Awake()
				{
                    animator = GetComponent<AnimationController>();

					// Reuses an existing CharacterMove or adds one, so the object always ends up
					// with exactly one that this controller drives.
					if (gameObject.GetComponent<CharacterMove> () == null) {
						characterMove = gameObject.AddComponent<CharacterMove> ();
					} else {
						characterMove = gameObject.GetComponent<CharacterMove> ();
					}
                    moveStart = false;
                    attackingStatus = false;
				}
			}
		}
	}
}
