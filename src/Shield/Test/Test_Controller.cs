/*
 * Drives a test character through move, attack, return and end steps as a state machine. Each
 * frame Update copies the current Spine animation state from SpineEventTester and dispatches on
 * characterState. Move and back-move run as coroutines: each plays a ready animation, waits until
 * it stops, then steps CharacterMove every frame until it reports arrival. The shared moveStart
 * flag lets move, back_move, ActionEndInit and Die each start their work once rather than every
 * frame, and MoveBackwardEnd clears it and attackingStatus when the return trip ends. ActionEnd
 * removes this component; Die destroys the whole object after its animation.
 */
using UnityEngine;
using System.Collections;
using Shield.InGame.Character;
using System.Collections.Generic;
using AnimationState = Shield.InGame.Character.AnimationController.AnimationState;
namespace Shield.Test
{
    public class Test_Controller : Shield.InGame.Character.Character_Controller
    {
        /// <summary>
        /// Set in Awake from GetComponent on the same object, and all state changes go through it
        /// rather than through this directly.
        /// </summary>
        private Test_Controller testController;
        public float speed;

        public SpineEventTester testAnimator;
        /// <summary>
        /// Copied from testAnimator.currentState at the start of every Update, so attacking() sees
        /// this frame's animation.
        /// </summary>
        public Shield.InGame.Character.AnimationController.AnimationState testStateInfo;
        public bool useBreakSkillAttack = false;
        public bool isOnlyMove = false;
        public bool isAgoon = false;
        public string skillAnimation;

        /// <summary>
        /// Starts in Idle with both progress flags cleared and sets speed to 3 regardless of the
        /// Inspector value. It reuses an existing CharacterMove on the object and adds one only
        /// when none is present.
        /// </summary>
        void Awake()
        {
            testController = this.gameObject.GetComponent<Test_Controller>();
            testController.characterState = Shield.InGame.Character.Character_Controller.Character_state.Idle;
            moveStart = false;
            attackingStatus = false;
            speed = 3.0f;
            testAnimator = GetComponent<SpineEventTester>();

            if (gameObject.GetComponent<CharacterMove>() == null)
                characterMove = gameObject.AddComponent<CharacterMove>();
            else
                characterMove = gameObject.GetComponent<CharacterMove>();
        }

        void Update()
        {

            testStateInfo = testAnimator.currentState;

            // Idle does nothing. SkillAttack and BreakSkillAttack share attack(), which picks the
            // animation from useAttackTypes rather than from the state itself.
            switch (testController.characterState)
            {
                case Shield.InGame.Character.Character_Controller.Character_state.Idle:
                    break;
                case Shield.InGame.Character.Character_Controller.Character_state.Move:
                    move();
                    break;
                case Shield.InGame.Character.Character_Controller.Character_state.Attack:
                    attack();
                    break;
                case Shield.InGame.Character.Character_Controller.Character_state.Attacking:
                    attacking();
                    break;
                case Shield.InGame.Character.Character_Controller.Character_state.SkillAttack:
                case Shield.InGame.Character.Character_Controller.Character_state.BreakSkillAttack:
                    attack();
                    break;
                case Shield.InGame.Character.Character_Controller.Character_state.BackMove:
                    back_move();
                    break;
                case Shield.InGame.Character.Character_Controller.Character_state.ActionEnd:
                    ActionEndInit();
                    break;
                case Shield.InGame.Character.Character_Controller.Character_state.Die:
                    Die();
                    break;
                    
            }

        }


        /// <summary>
        /// 공격
        /// </summary>
        private void attack()
        {
            // Starts the animation that matches useAttackTypes. If it is none of the three values,
            // no animation changes, but the state still advances to Attacking below.
            if (testController.useAttackTypes == UseAttackType.Normal)
            {
                GetComponent<SpineEventTester>().ChangeState(Shield.InGame.Character.AnimationController.AnimationState.Attack);
            }
            else if (testController.useAttackTypes == UseAttackType.Skill)
            {
                GetComponent<SpineEventTester>().ChangeState(Shield.InGame.Character.AnimationController.AnimationState.Skill);
            }
            else if (testController.useAttackTypes == UseAttackType.BreakSkill)
            {
                GetComponent<SpineEventTester>().ChangeState(Shield.InGame.Character.AnimationController.AnimationState.BreakSkill);
            }

            // Moving to Attacking at once means this method runs for a single frame per attack.
            testController.characterState = Shield.InGame.Character.Character_Controller.Character_state.Attacking;
        }
        /// <summary>
        /// 공격중
        /// </summary>
        private void attacking()
        {
            // While an attack, skill or break-skill animation is current, attackingStatus records
            // that the attack has begun. Once the animation leaves those states with
            // attackingStatus set, the character switches to BackMove. Before the attack animation
            // has started the flag is still false, so the state simply waits.
            if (testStateInfo == AnimationState.Attack)
            {
                attackingStatus = true;
                testAnimator.isPlaying(Shield.InGame.Character.Character_Controller.Character_state.BackMove);
            }
            else if(testStateInfo == AnimationState.Skill || testStateInfo == AnimationState.BreakSkill)
            {
                attackingStatus = true;
                testAnimator.isPlaying(Shield.InGame.Character.Character_Controller.Character_state.BackMove);
            }
            else
            {
                if (attackingStatus)
                {
                    testController.characterState = Shield.InGame.Character.Character_Controller.Character_state.BackMove;
                }
            }
        }
        /// <summary>
        /// 이동
        /// </summary>
        private void move()
        {
            // moveStart keeps the coroutine from being started again on later frames while the
            // state stays Move.
            if (moveStart == false)
            {
                StartCoroutine(MoveCoroutine());
                moveStart = true;
            }
        }

        IEnumerator MoveCoroutine()
        {
            // Plans a jump from the current position to the target's parent position. It plays
            // MoveReady and waits for it to stop before playing Move, then calls Move() once per
            // frame until it returns true.
            characterMove.SetMove(gameObject.GetComponent<Base_Character>(), CharacterMove.MovingShape.Jump, this.transform.position, targetObject.transform.parent.transform.position, CharacterMove.MovingDirection.Forward);
            testAnimator.ChangeState(AnimationState.MoveReady);
            while (testAnimator.isPlaying() == true)
            {
                yield return new WaitForEndOfFrame();
            }

            testAnimator.ChangeState(AnimationState.Move);
            while (!characterMove.Move())
            {
                yield return new WaitForEndOfFrame();
            }

        }


        /// <summary>
        /// 복귀중
        /// </summary>
        private void back_move()
        {
            if (moveStart == false)
            {
                StartCoroutine(BackMoveCoroutine());
                moveStart = true;
            }
        }
        IEnumerator BackMoveCoroutine()
        {
           
            // Plans a backward jump toward characterMove.originalPosition. The end callback is
            // attached one frame later, after the yield, and is replaced outright so only
            // MoveBackwardEnd runs when the move command finishes.
            characterMove.SetMove(gameObject.GetComponent<Base_Character>(), CharacterMove.MovingShape.Jump, this.transform.position, characterMove.originalPosition, CharacterMove.MovingDirection.Backward);
            yield return null;
            characterMove.moveCommand.MoveEndCallMethod = null;
            characterMove.moveCommand.MoveEndCallMethod = new BaseMove.MoveEndCall(MoveBackwardEnd);
            testAnimator.ChangeState(AnimationState.BackMoveReady);
            while (testAnimator.isPlaying() == true)
            {
                yield return new WaitForEndOfFrame();
            }
            testAnimator.ChangeState(AnimationState.BackMove);


            while (!characterMove.Move())
            {
                yield return new WaitForEndOfFrame();
            }
          
            // After arrival, BackMoveEnd plays to its end before the animation returns to Idle.
            testAnimator.ChangeState(AnimationState.BackMoveEnd);
            while (testAnimator.isPlaying() == true)
            {
                yield return new WaitForEndOfFrame();
            }
          
            testAnimator.ChangeState(AnimationState.Idle);
            yield return null;
          
        }

        /// <summary>
        /// End-of-move callback for the return trip. It sets ActionEnd and clears moveStart and
        /// attackingStatus, so the next Update enters ActionEndInit's guarded branch.
        /// </summary>
        public void MoveBackwardEnd()
        {
            testController.characterState = Character_Controller.Character_state.ActionEnd;
            testAnimator.ChangeState(AnimationState.Idle);
            moveStart = false;
            attackingStatus = false;
        }

        /// <summary>
        /// 끝낸후 처리
        /// </summary>
        void ActionEndInit()
        {
            // Sets moveStart again so this branch runs once. Destroy(this) then removes only this
            // component and leaves the game object in place.
            if (moveStart == false)
            {
                testAnimator.ChangeState(AnimationState.Idle);
                moveStart = true;
                Destroy(this);
            }
        }

        private void Die()
        {
            // Guarded by moveStart like the movement states, so DieCoroutine starts only once.
            if (moveStart == false)
            {
                StartCoroutine(DieCoroutine());
                moveStart = true;
            }
        }


        IEnumerator DieCoroutine()
        {
            // Waits for the Die animation to stop playing, then destroys the whole game object.
            testAnimator.ChangeState(AnimationState.Die);
            while (testAnimator.isPlaying() == true)
            {
                yield return new WaitForEndOfFrame();
            }
            Destroy(gameObject);
            yield return null;

        }

    }
}
