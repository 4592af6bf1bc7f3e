/*
 * Plays a character's Spine animations on track 0 and turns the animation's named events into game
 * effects. ChangeState maps each AnimationState to Spine SetAnimation/AddAnimation calls, shows or
 * hides the shadow, drives the aura for player characters of rank SSR or UR, and records the state
 * in currentState. StateEvent receives the events Spine raises during playback and sends them to
 * the child TagEffect, the background, a tween on the target, or voice playback, choosing the
 * player or enemy variant from the character's category. Callers poll isPlaying to learn when
 * track 0 is empty, which is how they wait for a non-looping animation to finish. StopAnimation
 * freezes playback, and the next ChangeState starts it again.
 */
using UnityEngine;
using Shield;
using Shield.InGame.Effect;
using CardRank = CharacterData.CardRank;

namespace Shield
{
    namespace InGame
    {
        namespace Character
        {
            public class AnimationController : MonoBehaviour
            {
                /// <summary>
                /// ChangeState has a case for every value. SkillReady plays nothing and is only
                /// recorded.
                /// </summary>
                public enum AnimationState{Idle = 0, DelayedIdle, MoveReady, Move, Attack, BackMoveReady, BackMove, BackMoveEnd, Skill, SkillReady, BreakSkill, Damaged, DamagedAndStop, Stun, Die}

                public GameObject effect_pos;
                public SkeletonAnimation skeleton;
                /// <summary>
                /// Found among the children in Awake. Every effect-type Spine event in StateEvent
                /// goes through it.
                /// </summary>
                TagEffect effect;
                public Transform shadow;
                public GameObject aura;
                /// <summary>
                /// Set at the end of ChangeState, so inside ChangeState it still holds the previous
                /// state. Enemy_Controller copies it every frame to drive its attack phases.
                /// </summary>
                public AnimationState currentState { get; private set; }

                /// <summary>
                /// Stays None until the first ChangeState on a player character looks it up, and is
                /// then reused.
                /// </summary>
                CardRank cardRank;

                Base_Character baseCharacter;
                Base_Character.CharacterCategory characterCategory;

                /// <summary>
                /// Set by StopAnimation and cleared by ChangeState, which also restores the time
                /// scale.
                /// </summary>
                bool isStopAnimation;

                void Awake()
                {
                    effect = GetComponentInChildren<TagEffect>();
                    currentState = AnimationState.Idle;
                    isStopAnimation = false;
                    // Looked up by the child name "shadow", replacing any value assigned in the
                    // inspector.
                    shadow = gameObject.transform.FindChild ("shadow");
                    
                }

                void Start()
                {
                    
                    // Must be assigned before any Spine event arrives, because StateEvent and
                    // ChangeState read its category.
                    baseCharacter = gameObject.GetComponent<Base_Character> ();
                    skeleton.state.Event += StateEvent;
                    skeleton.state.SetAnimation(0, "idle", true);

                    // Color's three-argument constructor sets alpha to 1, so the character starts
                    // opaque at half brightness.
                    ChangeColor(new Color(0.5f, 0.5f, 0.5f));
                }

                /// <summary>
                /// Empties track 0, then runs Start again to restart the idle loop and the tint. It
                /// expects an Enemy_Character on the same object and puts it back to Normal.
                /// </summary>
                public void SettingReset()
                {
                    skeleton.state.ClearTracks();
                    Start();
                    GetComponent<Enemy_Character>().enemyState = Enemy_Character.EnemyState.Normal;
                }

                void StateEvent(Spine.AnimationState state, int trackIndex, Spine.Event e)
                {
                    // Read again on every event, so the player or enemy branch follows the
                    // character's current category.
                    characterCategory = baseCharacter.characterCategory;

                    GameObject attackBackEffect;
                    switch (e.Data.Name)
                    {
                        case "fx_ready":
                            // The event's integer picks the effect, and a value of 0 or less plays
                            // nothing.
                            if (e.Int > 0) {
                                if(characterCategory == Base_Character.CharacterCategory.Player)
                                    effect.EffectPlayer (e.Int, true); 
                                else
                                    effect.EffectEnemy (e.Int, true);
                            }

                            break;

                        case "fx_attack":
                            if(characterCategory == Base_Character.CharacterCategory.Player)
                                effect.EffectPlayer (e.Int, false);
                            else
                                effect.EffectEnemy (e.Int, false);
                            break;

                        case "cut_in":
                            // Break skills skip the blackout and cut-in.
                            if (GameData.Instance.BreakSkillActive)
                                break;

                            GameData.Instance.background.BlackOut(true);
                            effect.Cutin_play ();
                            break;

                        case "fx_damaged":
                            // If the die animation raises this event, the time scale drops to 0
                            // and freezes that pose. The next ChangeState restarts playback.
                            if (currentState == AnimationState.Die) {
                                skeleton.state.TimeScale = 0;
                            }

                            break;

                        case "fx_skill":
                            if(characterCategory == Base_Character.CharacterCategory.Player)
                                effect.EffectPlayer (e.Int, true); 
                            else
                                effect.EffectEnemy (e.Int, true);
                            break;

                        case "fx_die":
                            effect.EffectDie (e.Int);
                            break;

                        case "draw_damage":
                            if (characterCategory == Base_Character.CharacterCategory.Player)
                            {
                                // On the player side, drawing damage also clears the player's
                                // active flag before the effect plays.
                                GameData.Instance.playerActive = false;
                                effect.DrawDamagePlayer ();
                            }
                            else
                                effect.DrawDamageEnemy ();

                            break;

                        case "c_dust":
                        case "fx_dust":
                            effect.Dust_occur ();
                            break;

                        case "hui":
                            // Adds a TweenPosition to this controller's current target, moves it
                            // toward (0, 600, 0), then plays it in reverse.
                            attackBackEffect = GetComponent<Character_Controller>().targetObject;
                            TweenPosition eff;
                            eff = attackBackEffect.AddComponent<TweenPosition>();
                            eff.to = new Vector3(0, 600, 0);
                            eff.PlayForward ();
                            // EventDelegate.Set replaces the finish handler. The first finish
                            // starts the reverse and installs a second handler, which removes the
                            // tween component once the reverse ends.
                            EventDelegate.Set(eff.onFinished, delegate() {
                                eff.PlayReverse();
                                EventDelegate.Set(eff.onFinished, delegate() {
                                    Destroy(eff);
                                });
                            });
                            break;
                        case "fx_voice":
                            // Newlines are stripped from the event string before it is used as the
                            // voice key. Keys that are not found play nothing.
                            if (GameData.Instance.soundManager.characterVoiceData.ContainsKey (e.String.Replace ("\n", string.Empty))) {
                                SoundManager.Instance.VoiceSoundEffectPlay (GameData.Instance.soundManager.characterVoiceData [e.String.Replace ("\n", string.Empty)], false);
                            }
                            break;

                        default:
                            // Any event name without a case is only logged.
                            Debug.LogWarning("Unknown event: " + e.Data.Name);
                            break;
                    }
                }

                /// <summary>
                /// Writes all four channels, including alpha, to the whole skeleton's tint.
                /// </summary>
                public void ChangeColor(Color color)
                {
                    skeleton.skeleton.R = color.r;
                    skeleton.skeleton.G = color.g;
                    skeleton.skeleton.B = color.b;
                    skeleton.skeleton.A = color.a;
                }

                /// <summary>
                /// Sets one grey level for R, G and B and leaves alpha unchanged.
                /// </summary>
                public void ChangeColor(float value)
                {
                    skeleton.skeleton.R = value;
                    skeleton.skeleton.G = value;
                    skeleton.skeleton.B = value;
                }

                public void ChangeState(AnimationState state)
                {
                    //pc, enemy 공통
                    if (baseCharacter.characterCategory == Base_Character.CharacterCategory.Player && cardRank == CardRank.None) {
                        cardRank = TableManager.Instance.GetDataByKey<CharacterData> (baseCharacter.templateId.ToString ()).rank;
                    }

                    // Restarts playback after StopAnimation or after the fx_damaged freeze, so any
                    // new state plays at normal speed.
                    if (isStopAnimation || skeleton.state.TimeScale == 0 )
                    {
                        skeleton.state.TimeScale = 1;
                        isStopAnimation = false;
                    }

                    switch (state)
                    {
                    case AnimationState.Idle:
                        // A UR player whose skill turn counter has reached 0 starts the
                        // skill-ready aura when it returns to idle.
                        if(baseCharacter.characterCategory == Base_Character.CharacterCategory.Player && baseCharacter.currentSkillTurn == 0 && cardRank == CardRank.UR && aura.activeSelf)
                        {
                            aura.GetComponent<AuraController>().AuraScaleAniamtion(AuraController.Aurastate.startSkillReadyAura);
                        }
                        // Plays idle once as a non-looping entry, then queues looping idle behind
                        // it.
                        skeleton.state.SetAnimation(0, "idle", false);
                        skeleton.state.AddAnimation(0, "idle", true, 0);
                        break;
                    case AnimationState.MoveReady:
                        // The shadow stays hidden from the start of the move until BackMoveEnd
                        // turns it back on.
                        shadow.gameObject.SetActive (false);
                        if(baseCharacter.characterCategory == Base_Character.CharacterCategory.Player)
                        {
                            if(cardRank == CardRank.SSR || cardRank == CardRank.UR)
                            {
                                aura.GetComponent<AuraController>().AuraScaleAniamtion(AuraController.Aurastate.endAura);
                            }
                        }

                        skeleton.state.SetAnimation(0, "move_01", false);
                        break;

                    case AnimationState.Move:
                        skeleton.state.SetAnimation(0, "move_02", false);
                        break;

                    case AnimationState.Attack:
                        // Queued rather than set, so move_03 waits for the animation already on
                        // the track instead of cutting it off.
                        skeleton.state.AddAnimation(0, "move_03", false, 0);
                        break;

                    case AnimationState.BackMoveReady:
                        skeleton.state.SetAnimation(0, "back_01", false);
                        break;

                    case AnimationState.BackMove:
                        // Queued so that back_02 follows back_01 started by BackMoveReady.
                        skeleton.state.AddAnimation(0, "back_02", false, 0);
                        break;

                    case AnimationState.BackMoveEnd:
                        skeleton.state.SetAnimation(0, "back_03", false);
                        shadow.gameObject.SetActive (true); 
                        if(baseCharacter.characterCategory == Base_Character.CharacterCategory.Player)
                        {
                            if(cardRank == CardRank.SSR || cardRank == CardRank.UR)
                            {
                                // For a UR player at skill turn 0 this shows the skill-ready aura.
                                // Every other SSR or UR case restores the plain aura.
                                if(baseCharacter.currentSkillTurn == 0 && cardRank == CardRank.UR)
                                    aura.GetComponent<AuraController>().AuraScaleAniamtion(AuraController.Aurastate.startSkillReadyAura);
                                else
                                    aura.GetComponent<AuraController>().AuraScaleAniamtion(AuraController.Aurastate.startAura);
                            }
                        }

                        skeleton.state.AddAnimation(0, "idle", true, 0);
                        break;

                    case AnimationState.DelayedIdle:
                        // Only queues looping idle with a 0.5 delay argument and leaves the
                        // current animation playing.
                        skeleton.state.AddAnimation(0, "idle", true, 0.5f);
                        break;

                    case AnimationState.Damaged:
                        skeleton.state.SetAnimation(0, "damaged", false);
                        // Interrupts with damaged and queues looping idle behind it with a 0.5
                        // delay argument.
                        skeleton.state.AddAnimation(0, "idle", true, 0.5f);
                        break;

                    case AnimationState.Stun:
                        skeleton.state.AddAnimation(0, "stun", true, 0.0f);
                        break;

                    case AnimationState.SkillReady:
                        break;

                    case AnimationState.Skill:
                        // The Spine animation name is the ToString of the character's skill
                        // animation value, so it must match an animation in the skeleton data.
                        skeleton.state.AddAnimation(0, baseCharacter.mainSkillAnimation.ToString(), false, 0);
                        break;
                    case AnimationState.BreakSkill:
                        skeleton.state.AddAnimation(0, baseCharacter.breakSkillAnimation.ToString(), false, 0);
                        break;


                    case AnimationState.DamagedAndStop:

                        // Unlike Damaged, no idle is queued afterwards.
                        skeleton.state.SetAnimation(0, "damaged", false);


                        break;

                    case AnimationState.Die:

                        // Skeletons without a "die" animation play "stun" once instead.
                        Spine.Animation deathSpine = skeleton.state.Data.skeletonData.FindAnimation ("die");

                        if (deathSpine != null) {
                            skeleton.state.SetAnimation (0, "die", false);
                        } else {
                            skeleton.state.SetAnimation (0, "stun", false);
                        }

                        
                        break;

                    default:
                        break;
                    }
                    currentState = state;
                }

                public bool isPlaying()
                {
                    // False only when track 0 has no current entry. Callers poll it every frame
                    // until it turns false.
                    if (skeleton.state.GetCurrent (0) == null) {
                        return false;
                    }

                    return true;
                }

                public bool isPlaying(Character_Controller.Character_state nextState, Character_Controller.AnimationEndMethod EndMethod = null)
                {
                    if (skeleton.state.GetCurrent (0) == null) {
                        // When track 0 is empty this also moves the Character_Controller to
                        // nextState and runs EndMethod, so a polling caller changes phase exactly
                        // when the animation is done.
                        gameObject.GetComponent<Character_Controller>().characterState = nextState;
                        if (EndMethod != null) {
                            EndMethod();
                        }
                        return false;
                    }

                    return true;
                }

                public void StopAnimation()
                {
                    // Freezes the skeleton at its current pose. The flag tells ChangeState to
                    // restore the time scale to 1.
                    skeleton.state.TimeScale = 0;
                    isStopAnimation = true;
                }
            }
        }
    }
}
