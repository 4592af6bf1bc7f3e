/*
 * Runs one enemy's turn as a per-frame state machine. Update dispatches on characterState. The
 * Move and BackMove phases start coroutines once, guarded by moveStart. Attack starts the
 * animation, and for skills also the camera zoom, background and Skill, then runs the damage
 * calculation and switches to Attacking. Attacking waits on the animator's state and track 0
 * before handing over to BackMove. BackMoveCoroutine unregisters the enemy from its target, jumps
 * back to the original position and ends the action, and when the player's HP is 0 or less it
 * first starts the game-over overlay. A chain of dialogs then offers a stone-paid continue, a
 * stone purchase, or giving up, which adds BattleOver to the main camera object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;
using Shield.InGame.Effect;
using Shield.InGame.Core;
using Shield.InGame.Skill;

namespace Shield
{
	namespace InGame
	{
		namespace Character
		{
			public class Enemy_Controller : Character_Controller
			{
				public delegate void EndEnemyNormalSkill();

				/// <summary>
				/// Non-null only while a skill's camera zoom from this enemy exists. It also blocks
				/// a second skill setup in Attack.
				/// </summary>
				CameraZoom camera_effect;
				/// <summary>
				/// Starts as an empty delegate, so BackMoveCoroutine can call it even when nothing
				/// has been subscribed.
				/// </summary>
				public EndEnemyNormalSkill endEnemyNormalSkill = delegate {};
				public AddSkillDamages damageCalculator;
				GameObject SkillBG;
				GameObject gameOverBack;

				void Start()
				{
					damageCalculator = new AddSkillDamages ();
                    characterShadow = new CharacterShadow();
				}
				
				void Update()
				{
                    // Copied before the dispatch so that Attacking sees the animation state as of
                    // this frame.
                    stateInfo = animator.currentState;

					switch (characterState) {
					case Character_state.Idle:
						break;
					// 가장 처음 움직임
					case Character_state.FristMove:
						// InitFirstMove only starts the jump once, but characterMove.Move is
						// stepped on every frame spent in this state.
						InitFirstMove ();
						characterMove.Move ();
						break;
					case Character_state.Move:
						Move ();
						break;
					case Character_state.Attack:
						Attack (useAttackTypes);
						break;
					case Character_state.Attacking:
						Attacking ();
						break;
					case Character_state.SkillAttack:
						// Forces the skill path on every frame spent in this state, whatever type
						// was chosen before.
						useAttackTypes = UseAttackType.Skill;
						Attack (useAttackTypes);
						break;
					case Character_state.BackMove:
						BackMove ();
						break;
					case Character_state.ActionEnd:
                        // Removes only this controller component, not the enemy object, and only
                        // once the turn has passed to the player or the game is starting.
                        if (GameData.Instance.turnState == GameData.TurnState.Player || GameData.Instance.turnState == GameData.TurnState.GameStart) {
                            Destroy(this);
                        }
                        break;
					case Character_state.Die:
						break;
					default:
						break;
					}
				}

				/// <summary>
				/// Runs on each frame in Attack or SkillAttack, but sets characterState to
				/// Attacking at the end, so it normally runs once per attack. The damage
				/// calculation also runs for BreakSkill, which starts no animation here.
				/// </summary>
				void Attack(UseAttackType useAttackTypes)
				{
					
					if (useAttackTypes == UseAttackType.Normal) {
						animator.ChangeState (AnimationController.AnimationState.Attack);
					}
					//스킬 공격
					else if (useAttackTypes == UseAttackType.Skill) {
						
						// If a zoom from an earlier skill still exists, the method returns before
						// changing state or calculating damage.
						if(camera_effect != null)
						{
							return;
						}
						
						int count = 0;
						SkillData skillData = TableManager.Instance.GetDataByKey<SkillData> (GetComponent<Base_Character> ().mainSkillNo);
						// Taken from the main skill's targetType. Values 2 and 4 choose the
						// blackout zoom and clear CameraZoom_Use. Any other value uses the plain
						// zoom and sets it.
						count = skillData.targetType;
						camera_effect = GameData.Instance.MainCamera_Object.AddComponent<CameraZoom> ();
						camera_effect.SetUp (gameObject.transform, CameraZoom.CharacterType.enemy);
						//스킬 생성 이팩트

						GameObject entrance_pit = Instantiate(ObjectLoader.Load("Prefabs/UI/skill/box01_P", false)) as GameObject;
						SkillBG = Instantiate(ObjectLoader.Load("Prefabs/UI/skill/skillBG02_P", false)) as GameObject;
						// The radial-line background is parented to the main camera so that it
						// follows the zoom. Attacking destroys it when the skill ends.
						SkillBG.transform.parent = GameData.Instance.MainCamera_Object.transform;
						
						camera_effect.radialline = SkillBG.transform;
						
						if(count == 2 || count == 4)
						{
							camera_effect.current_state =  CameraZoom.Camera_state.Zoom_in_Blackout;
							GameData.Instance.CameraZoom_Use = false;
						}
						else
						{
							camera_effect.current_state =  CameraZoom.Camera_state.Zoom_in;
							GameData.Instance.CameraZoom_Use = true;
						}

						animator.ChangeState (AnimationController.AnimationState.Skill);
						// Records this enemy as the character for the cut-in.
						GameData.Instance.Character_cutin = gameObject;

						Skill.Skill skill = new Skill.Skill();
						skill.SkillActive (gameObject, targetObject);

                        GameObject[] shadowList = characterShadow.GetCharacterList(gameObject, targetObject);
                        // Hides the shadows of the objects returned for this enemy and its target.
                        // Attacking turns them back on when the skill finishes.
                        characterShadow.CharacterShadowTurnOff(shadowList);
					}
					characterState = Character_state.Attacking;
					damageCalculator.DamageCalculation (GetComponent<Enemy_Character> (), GameData.Instance.unitedCharacter);
				}

                void Attacking()
                {
                    if (stateInfo == AnimationController.AnimationState.Attack) {
                        attackingStatus = true;
                        // When the attack animation leaves track 0 empty, isPlaying switches
                        // characterState to BackMove.
                        animator.isPlaying(Character_state.BackMove);

                        return;
                    }
                    if (stateInfo == AnimationController.AnimationState.SkillReady) {
                        attackingStatus = true;
                        // Starts the skill animation only after whatever was playing has finished.
                        if (animator.isPlaying () == false) {
                            animator.ChangeState (AnimationController.AnimationState.Skill);
                        }
                        return;
                    }

                    if (stateInfo == AnimationController.AnimationState.Skill) {
                        attackingStatus = true;
                        // Once the skill animation is done this switches to BackMove, restores the
                        // shadows, removes the background, zooms out and moves the enemy 18 units
                        // along +Z. isPlaying is called first, so the state changes even when the
                        // attack type is not Skill.
                        if (animator.isPlaying (Character_state.BackMove) == false && useAttackTypes == UseAttackType.Skill) {

                            GameObject entrance_pit = Instantiate (ObjectLoader.Load ("Prefabs/UI/skill/box01_P", false)) as GameObject;
                            Destroy (SkillBG);
                            characterShadow.CharacterShodowTurnOn ();
                            camera_effect.current_state = CameraZoom.Camera_state.Zoom_out_Blackout;
                            GameData.Instance.CameraZoom_Use = false;
                            gameObject.transform.position += Vector3.forward * 18;
                        }
                        return;
                    }
                    // Fallback for any other animation state once an attack has started: go to
                    // BackMove, zooming out first if this was a skill.
                    if (attackingStatus) {
                        characterState = Character_state.BackMove;

                        if (useAttackTypes == UseAttackType.Skill) {
                            camera_effect.current_state = CameraZoom.Camera_state.Zoom_out_Blackout;
                            GameData.Instance.CameraZoom_Use = false;
                        }
                    }
                }

                void InitFirstMove()
                {
                    //enemy가 Attack하는 Method
                    if(!moveStart)
                    {
                        if(gameObject.GetComponent<Enemy_Character>().Boss)
                        {                      
                            // A boss entrance switches the BGM. The clip depends on whether the
                            // selected game is Raidboss.
                            if(GameData.Instance.selectedEpisode.selectedGame == StoryLink.Struct.SelectedGame.Raidboss)
                                SoundManager.Instance.Change(ObjectLoader.Load<AudioClip>("sound/BGM_2003"), EnumSet.SoundType.BGM, 0);
                            else
                                SoundManager.Instance.Change(ObjectLoader.Load<AudioClip>("sound/BGM_2002"), EnumSet.SoundType.BGM, 0);

                            SoundManager.Instance.Play(EnumSet.SoundType.BGM, 0);
                        }

                        animator.ChangeState(AnimationController.AnimationState.Move); 
                        // The jump aims at the target's own position. MoveCoroutine aims at the
                        // target's parent instead.
                        characterMove.SetMove (gameObject.GetComponent<Base_Character>(), CharacterMove.MovingShape.Jump, transform.position, targetObject.transform.position, CharacterMove.MovingDirection.First);
                        moveStart = true;
                    }
                }

				void Move()
				{
					//enemy가 Attack하는 Method
					if(!moveStart)
					{
						StartCoroutine(MoveCoroutine());
						moveStart = true;
					}
				}

				IEnumerator MoveCoroutine()
				{
					//적이 공격할 대상이 없다면 플레이어 캐릭터가 대상이 된다.
					if (targetObject == null) {
						// With no target assigned, the player's united character is attacked.
						targetObject = GameData.Instance.unitedCharacter.transform.gameObject;
					}

					// A skill turn counter of 0 means a skill attack, and the counter is reset to
					// maxSkillTurn. Any other value gives a normal attack, and the counter is not
					// changed here.
					if (gameObject.GetComponent<Enemy_Character>().currentSkillTurn == 0) {
						gameObject.GetComponent<Enemy_Character>().currentSkillTurn = gameObject.GetComponent<Enemy_Character>().maxSkillTurn;
						useAttackTypes = UseAttackType.Skill;
					} else {
						useAttackTypes = UseAttackType.Normal;
					}

                    playerCharacter = targetObject.GetComponent<Base_Character>();
                    // Registers this enemy on the target as Destroyer and in its Attacker list,
                    // creating the list on first use. BackMoveCoroutine removes it from the list
                    // again.
                    playerCharacter.Destroyer = gameObject;

                    if (playerCharacter.Attacker == null) {
                        playerCharacter.Attacker = new List<GameObject>();
                    }
                    playerCharacter.Attacker.Add(gameObject);

                    characterMove.SetMove (gameObject.GetComponent<Base_Character>(), CharacterMove.MovingShape.Jump, transform.position, targetObject.transform.parent.transform.position, CharacterMove.MovingDirection.Forward);
					animator.ChangeState(AnimationController.AnimationState.MoveReady);

					//애니메이션 시간이 끝나기를 기다린다.
					while (animator.isPlaying ()) {
						yield return new WaitForEndOfFrame ();
					}

					animator.ChangeState(AnimationController.AnimationState.Move);
					// Steps the jump once per frame until CharacterMove reports arrival.
					while (characterMove.Move () == false) {
						yield return new WaitForEndOfFrame ();
					}
				}

				void BackMove()
				{
					//enemy가 Attack하는 Method
					if(!moveStart)
					{
						StartCoroutine(BackMoveCoroutine());
						moveStart = true;
					}
				}

				IEnumerator BackMoveCoroutine()
				{
                    //주인공 사망시 구현
                    if (GameData.Instance.unitedCharacter.CurrentHP <= 0) {
                        //시스템 메세지 Game Over 메세지 팝업 진입
                        SoundManager.Instance.SoundEffectPlay("sound/SE_9038", false);
                        gameOverBack = Instantiate(ObjectLoader.Load("Prefabs/UI/GameOver",false)) as GameObject;
                        NGUITools.AddChild(gameOverBack, ObjectLoader.Load("Prefabs/UI/GameOverText",false) as GameObject);

                        switch(GameData.Instance.selectedEpisode.selectedGame)
                        {
                            case StoryLink.Struct.SelectedGame.Raidboss:
                                // Invoke finds the method by its name string, so renaming RaidEnd
                                // or GameEnd breaks this call. Raid battles end without a continue
                                // offer, and everything else goes to the continue dialog, each
                                // after 2.5 seconds.
                                Invoke("RaidEnd", 2.5f);
                                break;
                            default:
                                Invoke("GameEnd", 2.5f);
                                break;
                        }
                    }

					//다른 캐릭터가 attakcer 리스트에 있어서 캐릭터 자신을 제외해 줄필요가 있따.
					if (playerCharacter.Attacker.Contains (gameObject)) {
						playerCharacter.Attacker.Remove (gameObject);
						GameData.Instance.enemyAttackActive = false;
					}

					endEnemyNormalSkill ();
					// The return jump aims at characterMove.originalPosition.
					characterMove.SetMove (gameObject.GetComponent<Base_Character>(), CharacterMove.MovingShape.Jump, transform.position, characterMove.originalPosition, CharacterMove.MovingDirection.Backward);
					animator.ChangeState(AnimationController.AnimationState.BackMoveReady);

					//애니메이션 시간이 끝나기를 기다린다.
					while (animator.isPlaying ()) {
						yield return new WaitForEndOfFrame ();
					}

					animator.ChangeState(AnimationController.AnimationState.BackMove);

					while (characterMove.Move () == false) {
						yield return new WaitForEndOfFrame ();
					}

                    animator.ChangeState(AnimationController.AnimationState.BackMoveEnd);
                    // Polls until track 0 is empty. At that point isPlaying sets characterState to
                    // ActionEnd, which Update uses to remove this component.
                    while (animator.isPlaying (Character_state.ActionEnd))
                    {
                        yield return new WaitForEndOfFrame ();
                    }

                    animator.ChangeState(AnimationController.AnimationState.Idle);

					yield return null;
				}

                void GameEnd()
                {
                    // Pauses only if time is not already paused, because GameEnd can run again
                    // after the not-enough-stone dialog.
                    if (TimeManager.Instance.currentState != TimeManager.TimeState.Paused) {
                        TimeManager.Instance.Pause (null);
                    }

                    GameObject gameOverPopup = Instantiate (ObjectLoader.Load ("Prefabs/UI/quest/Dialog_GameOver", false)) as GameObject;

                    GameObject ingameBoxPanel = NGUITools.AddChild (gameOverPopup, ObjectLoader.Load ("Prefabs/UI/IngameBox", false) as GameObject);
                    // The box panel shows the current gold, silver and bronze counters from the
                    // in-game bar, and is placed 220 units up inside the popup.
                    ingameBoxPanel.GetComponent<IngameBox> ().SetData (GameData.Instance.ingamebarmng.ingamebar.goldBox.Current_Number, GameData.Instance.ingamebarmng.ingamebar.silverBox.Current_Number, GameData.Instance.ingamebarmng.ingamebar.bronzeBox.Current_Number);
					ingameBoxPanel.transform.localPosition = Vector3.up * 220;
                    gameOverPopup.GetComponent<DialogConfirm>().Init(string.Empty, "UseStoneCheck");

                    // The game-over popup stays open after NO, so it is still there behind the
                    // confirmation that GameContinueNo opens.
                    gameOverPopup.GetComponent<DialogConfirm> ().closeAfterNO = false;
                    gameOverPopup.GetComponent<DialogConfirm>().selectNO = GameContinueNo;
                    // With more than 0 stones, OK continues the mission. Otherwise OK leads to the
                    // purchase prompt.
                    if( AccountManager.Instance.Account.GetStone() > 0)
                        gameOverPopup.GetComponent<DialogConfirm>().selectOK = GameContinueOk;
                    else
                        gameOverPopup.GetComponent<DialogConfirm>().selectOK = GameEndNotEnoughStone;

                    gameOverPopup.transform .localPosition -= ( Vector3.up * 0.1f);
                }

                void RaidEnd() {
                    // Pauses unconditionally and skips the continue dialog, going straight to the
                    // end of the battle.
                    TimeManager.Instance.Pause(null);
                    GameContinueEnd();
                }

                void GameEndNotEnoughStone()
                {
                    GameObject purchaseStonePopUp = Instantiate(Resources.Load("Prefabs/UI/Dialog_confirm")) as GameObject;
                    purchaseStonePopUp.GetComponent<DialogConfirm> ().Init (string.Empty, "StoneNotEnoughToContinue");
                    purchaseStonePopUp.GetComponent<DialogConfirm> ().selectOK = onPurchaseStoneButton;
                    // Cancel goes back to GameEnd, which builds the game-over dialog again.
                    purchaseStonePopUp.GetComponent<DialogConfirm> ().selectNO = GameEnd;
                    purchaseStonePopUp.transform.localPosition -= ( Vector3.up * 0.1f);

                    purchaseStonePopUp.GetComponent<DialogConfirm> ().btn_OK.transform.FindChild ("Label").GetComponent<UILocalize> ().key = "Purchase";
                    // Changing the UILocalize key does not update the label by itself, so
                    // OnLocalize is called to apply the new text immediately.
                    purchaseStonePopUp.GetComponent<DialogConfirm> ().btn_OK.transform.FindChild ("Label").GetComponent<UILocalize> ().OnLocalize ();

                    purchaseStonePopUp.GetComponent<DialogConfirm> ().btn_Cancel.transform.FindChild ("Label").GetComponent<UILocalize> ().key = "CANCEL"; 
                    purchaseStonePopUp.GetComponent<DialogConfirm> ().btn_Cancel.transform.FindChild ("Label").GetComponent<UILocalize> ().OnLocalize ();
                }

                public void onPurchaseStoneButton() {
                    // Passes the game-over overlay and GameEnd to the shop's stone purchase popup.
                    ShopScene.OpenPurchaseStonePopup (gameOverBack, GameEnd);
                }

				void GameContinueOk()
                {
                    // The server result is ignored. The callback marks the game as continued,
                    // plays a voice line and removes the overlay.
                    CServer.Instance.Story.ContinueMission(GameData.Instance.Server_Data.missionId, (r) =>
                        {
                            GameData.Instance.ContinuedGame = true;
                            SoundManager.Instance.VoiceSoundEffectPlay("voicesound/rin_0063", false);

                            Destroy(gameOverBack);
                        });
                }
				
				void GameContinueNo()
				{
                    GameObject yesnoPopup = Instantiate(UnityEngine.Resources.Load("Prefabs/UI/Dialog_confirm")) as GameObject;
					// Raising the panel depth by 5 draws this confirmation above the game-over
					// popup, since NGUI draws higher depths on top.
					yesnoPopup.GetComponent<UIPanel>().depth += 5;
					yesnoPopup.GetComponent<DialogConfirm>().Init(string.Empty, "ItemLostAreYouSure");
					yesnoPopup.GetComponent<DialogConfirm>().selectOK = GameContinueEnd;
					yesnoPopup.transform.localPosition -= ( Vector3.up * 0.1f);
				}
				
				void GameContinueEnd()
				{
					Destroy(gameOverBack);
					// Removes the overlay and adds BattleOver to the main camera object, which is
					// how both giving up and raid defeat end the battle here.
					GameData.Instance.MainCamera_Object.gameObject.AddComponent<BattleOver> ();
				}
			}
		}
	}
}
