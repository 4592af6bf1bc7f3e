/*
 * Runs one battle scene as a per-frame turn state machine over the shared GameData singleton. Init
 * is a coroutine that loads data, builds the player, united and enemy characters, applies the
 * leader skill and sets up the UI. It then raises isLoadComplete, and only after that does Update
 * do any work. Update reads GameData.turnState every frame and moves between GameStart, WaveMove,
 * PlayerTurn and EnemyTurn, calling PlayerTurnInit or EnemyTurnInit on each switch and EnemyCombat
 * to step through enemies one at a time. When no enemies are left it either spawns the next wave
 * or ends the game through QuestEnd or RaidbossEnd, which report to the server and show the result
 * screen.
 */
using Shield;
using Shield.InGame.Character;
using Shield.InGame.Core;
using Shield.InGame.Effect;
using Shield.InGame.Skill;
using Shield.InGame.UI;
using Shield.Story;
using Shield.StoryLink;
using Shield.StoryLink.Struct;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Shield.InGame.Core
{
    /// <summary>
    /// Needs SkillLabelViewer and HideandSeek components on the same GameObject: Init fetches the
    /// first with GetComponent and later sets isView on the second, so a missing component throws
    /// during loading.
    /// </summary>
    public class Battle : MonoBehaviour
    {
        private SkillLabelViewer skillLabelViewer;
        /// <summary>
        /// Built when the field is initialised, but Execute is only called once, in Init, after the
        /// game data has finished loading and before any character is created.
        /// </summary>
        private CreatePosition createPosition = new CreatePosition();
        /// <summary>
        /// Created lazily by WaveDisplay. While it is null, the WaveMove branch in Update can never
        /// advance, because that step requires a label that exists and is not moving.
        /// </summary>
        private InGameWaveViewer waveLabel;
        /// <summary>
        /// Cleared again on every new wave and on continue, so the break cut-in can start at most
        /// once between those resets.
        /// </summary>
        private bool breakSkillUse; //브레이크 스킬 발동 여부
        /// <summary>
        /// Copied from GameData at the start of each Update once loading is done; all of the turn
        /// logic below branches on this copy.
        /// </summary>
        public int liveEnemyCount = 0;
        private bool openningComicPlay = false;
        [SerializeField]
        private GameData.TurnState currentTurnState;
        private float runtime;
        /// <summary>
        /// Makes StartTurnInit run once per entry into GameStart. It is set back to false when a
        /// new wave spawns or the game is continued.
        /// </summary>
        private bool startCheck;
        /// <summary>
        /// Stays false until Init has finished every step, including the half-second wait. Until
        /// then Update only refreshes the mirrored state and returns.
        /// </summary>
        private bool isLoadComplete;
        /// <summary>
        /// Latches once the end routine has started, so QuestEnd or RaidbossEnd is started only one
        /// time even though Update keeps running.
        /// </summary>
        private bool isResult = false;
        /// <summary>
        /// Set by EnemyCombat and watched by EnemyAttack. If this object is destroyed during an
        /// attack, Unity's null comparison becomes true and EnemyAttack cancels the wait.
        /// </summary>
        private GameObject currentAttackingEnemy;

        /// <summary>
        /// Runs before Start, so the start scene name and the Scissor resolution are set before the
        /// loading coroutine begins.
        /// </summary>
        private void Awake()
        {
            SceneManager.Instance.StartSceneName = "GameView";
            Scissor.self.UpdateResolution();
        }

        private void Start()
        {
            // Loading runs as a coroutine so that each step can yield and the work is spread over
            // several frames.
            StartCoroutine(Init());
        }

        /// <summary>
        /// The order of steps matters: data, positions, player characters, leader skill, united
        /// character, enemies, skill labels, enemy first move, buttons and sound. Each later step
        /// uses objects made by an earlier one.
        /// </summary>
        private IEnumerator Init()
        {
            //data init
            GameLoader GL = new GameLoader();
            // GameLoader finishes asynchronously; the loop below polls its isLoadComplete flag
            // once per frame until it is set.
            GL.Initialize();
            yield return null;

            while (!GL.isLoadComplete)
            {
                yield return null;
            }

            createPosition.Execute();
            yield return null;

            // CreatePlayerCharacter is itself a coroutine, so it runs on its own, and the loop
            // below waits on isCreatingPlayerCharacter instead of waiting for the coroutine
            // directly.
            StartCoroutine(GameData.Instance.charactercreate.CreatePlayerCharacter());
            yield return null;

            while (GameData.Instance.charactercreate.isCreatingPlayerCharacter)
            {
                yield return null;
            }

            // The leader skill is built from player[0], so the first player slot must be filled
            // once player creation has finished. The static part is applied before the united and
            // enemy characters exist.
            GameData.Instance.leaderSkill = new LeaderSkill(GameData.Instance.player[0]);
            GameData.Instance.leaderSkill.StaticLeaderSkillActive();
            yield return null;

            GameData.Instance.charactercreate.CreateUnitedCharacter();
            yield return null;

            GameData.Instance.charactercreate.AllCreateEnemyCharacter();
            yield return null;

            // CreateEnemyCharacter is called again by Update every time the wave number advances.
            GameData.Instance.charactercreate.CreateEnemyCharacter();
            yield return null;

            skillLabelViewer = GetComponent<SkillLabelViewer>();
            skillLabelViewer.SKillLabelInit();
            yield return null;

            // Enemies must already sit under their position objects, because EnemyFirstMove only
            // acts on positions that have a child.
            EnemyFirstMove();
            yield return null;

            GameData.Instance.CheckEnableButton();
            yield return null;

            SoundManager.Instance.Init();
            yield return null;

            SceneManager.Instance.StartSceneName = "GameView";
            // WaitForSeconds uses scaled time, so the turn logic in Update starts at least half a
            // second of game time after the loading screen is told to finish.
            SceneManager.Instance.LoadManager.LoadComplete();
            yield return new WaitForSeconds(0.5f);
            isLoadComplete = true;
            GameData.Instance.isLoadComplete = true;
            yield return null;

            // The first call to WaveDisplay creates waveLabel. Before this point, WaveMove has no
            // label and cannot move on to the next phase.
            WaveDisplay();
            
            gameObject.GetComponent<HideandSeek>().isView = true;
            GameData.Instance.ingamebarmng.GetComponent<HideandSeek>().isView = true;
            GameData.Instance.systemButtonSwitch = true;

            // Registers the battle object with BackButtonManager only after the whole setup has
            // finished.
            BackButtonManager.Instance.PushScene(gameObject);
        }

        /// <summary>
        /// Waits until the wave label has stopped moving and then logs. Update starts it from the
        /// GameStart branch, but StartTurnInit switches the state to WaveMove in that same frame,
        /// so in practice it starts once per entry into GameStart.
        /// </summary>
        private IEnumerator GameStart()
        {
            while (waveLabel != null && waveLabel.isMoving) {
                yield return null;
            }

            Debug.LogWarning("Game_Start");
        }
        
        /// <summary>
        /// Each frame it first mirrors state, then handles GameStart and continue requests, then
        /// one turn step while enemies live, or the wave change or game end once none are left.
        /// </summary>
        private void Update()
        {
            currentTurnState = GameData.Instance.turnState;

            runtime += Time.unscaledDeltaTime;

            if (!isLoadComplete)
            {
                return;
            }

            liveEnemyCount = GameData.Instance.liveEnemyCount;

            if (GameData.Instance.turnState == GameData.TurnState.GameStart)
            {
                if (!startCheck)
                {
                    StartTurnInit();
                    startCheck = true;
                }

                StartCoroutine(GameStart());
            }

            // ContinueGame clears ContinuedGame as its first action, so a continue request is
            // handled exactly once.
            if (GameData.Instance.ContinuedGame)
            {
                ContinueGame();
            }

            if (liveEnemyCount > 0) //적이 살아 있으면 
            {
                if (GameData.Instance.turnState == GameData.TurnState.PlayerTurn) // 플레이어 턴에 적이 죽었는지 확인
                {
                    // Both conditions are needed: every live player must have reached ActionEnd,
                    // and the attack sequencer must no longer be playing an attack.
                    if (PlayerTurnEndCheck() && !GameData.Instance.attackSequencer.isAttacking)
                    {
                        GameData.Instance.attackSequencer.Initialize();
                        GameData.Instance.turnState = GameData.TurnState.WaveMove; //플레이어 공격 후 엑티브 모드로 변경 !
                        // Resetting firstCount and enemyFirstMove makes the WaveMove check below
                        // run again from a clean state.
                        GameData.Instance.firstCount = 0;
                        GameData.Instance.enemyFirstMove = false; //첫 유닛 재설정

                        CharacterButtonCheck(); // 버튼 재설정

                        // Player buttons stay blocked through WaveMove until PlayerTurnInit turns
                        // them back on through CheckEnableButton.
                        PlayerButtonBlock();
                    }
                }
                else if (GameData.Instance.turnState == GameData.TurnState.WaveMove)
                {
                    // WaveMove does nothing further until the event manager reports that no event
                    // is blocking. This check repeats every frame.
                    if (GameData.Instance.eventManager.EventStatusChecker())
                    {
                        // While a break skill is active, the HUD restore is skipped, so the bars
                        // and system buttons stay as the break sequence left them.
                        if (!GameData.Instance.BreakSkillActive)
                        {
                            gameObject.GetComponent<HideandSeek>().isView = true;
                            GameData.Instance.ingamebarmng.GetComponent<HideandSeek>().isView = true;
                            GameData.Instance.systemButtonSwitch = true;
                            GameData.Instance.chainViewer.TurnOffChain();
                            GameData.Instance.attackSequencer.Initialize();
                        }

                        // Example: previousTurn is EnemyTurn, there are 3 enemies and firstCount
                        // is 2, so the flag stays false and the turn waits. Once firstCount
                        // reaches 3, or the previous turn was not the enemy turn, the flag is set.
                        if (GameData.Instance.previousTurn != GameData.TurnState.EnemyTurn ||
                            GameData.Instance.firstCount == GameData.Instance.enemyData.Count)
                        {
                            GameData.Instance.enemyFirstMove = true; //첫 시작 웨이브 이후 턴에 적들이 일정수 만 움직이도록 변경
                        }

                        // All three conditions are needed to leave WaveMove: the label exists, it
                        // has stopped moving, and enemyFirstMove is set.
                        if (waveLabel != null && !waveLabel.isMoving && GameData.Instance.enemyFirstMove) //다음 페이즈로 변경 조건 str
                        {
                            // After the player's turn the enemy turn follows, possibly through a
                            // break cut-in first. After any other previous turn, the player's turn
                            // follows.
                            if (GameData.Instance.previousTurn == GameData.TurnState.PlayerTurn)
                            {
                                // The break cut-in is offered only when the event manager's HP
                                // check passes for the current live count, the cut-in has not been
                                // used this wave, and enemies remain.
                                if (GameData.Instance.eventManager.BreakEventChecker(liveEnemyCount) && !breakSkillUse &&
                                    liveEnemyCount > 0) //일정 HP 도달 체크
                                {
                                    // Special case: if the only enemy is already at 0 HP or less,
                                    // the cut-in is skipped and play goes straight to the enemy
                                    // turn.
                                    if (liveEnemyCount == 1 && GameData.Instance.enemyData.Count == 1 &&
                                        GameData.Instance.enemyData[0].GetComponent<Enemy_Character>().CurrentHP <= 0)
                                    {
                                        GameData.Instance.turnState = GameData.TurnState.EnemyTurn;
                                        EnemyTurnInit();
                                    }
                                    else
                                    {
                                        // The cut-in object is not kept. While BreakSkillActive
                                        // stays true, the else-if below does not fire and the HUD
                                        // restore above is skipped, so the turn stays in WaveMove.
                                        GameObject cutin =
                                            Instantiate(ObjectLoader.Load("Prefabs/Cutin/BreakSkill", false)) as
                                                GameObject;
                                        GameData.Instance.BreakSkillActive = true;
                                        breakSkillUse = true;
                                    }
                                }
                                else if (!GameData.Instance.BreakSkillActive)
                                {
                                    // This is the normal path from WaveMove to the enemy turn,
                                    // taken when no break condition is met and no break skill is
                                    // running.
                                    GameData.Instance.turnState = GameData.TurnState.EnemyTurn;
                                    EnemyTurnInit();
                                }
                            }
                            else
                            {
                                GameData.Instance.turnState = GameData.TurnState.PlayerTurn; // 엑티브 모드에서 플레이어 턴으로
                                PlayerTurnInit();
                            }
                        }
                    }
                }
                else if (GameData.Instance.turnState == GameData.TurnState.EnemyTurn) //적 공격 루틴
                {
                    // EnemyCombat runs at most one step per frame: it starts one attack, skips one
                    // enemy, or closes the enemy turn.
                    if (liveEnemyCount != 0)
                    {
                        EnemyCombat();
                    }
                }
            }
            else //적이 모두 죽었을 경우
            {
                // Example: with 3 waves and currentWave 2, the increment below gives 3, and 3 < 3
                // is false, so no new wave spawns. On the next frame this condition fails too, and
                // the else-if below starts the result.
                if (liveEnemyCount == 0 && GameData.Instance.currentWave < GameData.Instance.enemyWaveData.Count)
                {
                    // Wave changes wait until no event is running. Returning early here also skips
                    // the end-of-game branch for this frame.
                    if (!GameData.Instance.eventManager.EventStatusChecker())
                    {
                        return;
                    }

                    GameData.Instance.currentWave++;
                    if (GameData.Instance.currentWave < GameData.Instance.enemyWaveData.Count)
                    {
                        // buttonUse is rebuilt before the loop below, so only controllers on
                        // characters that are still alive are destroyed.
                        CharacterButtonCheck();

                        WaveDisplay();

                        startCheck = false;
                        breakSkillUse = false;

                        GameData.Instance.charactercreate.CreateEnemyCharacter();
                        GameData.Instance.CheckEnableButton();
                        // The new wave's enemies have just been created, so the AI's enemy lookup
                        // is refreshed over the position objects.
                        CharacterAI.FindEnemyObject(GameData.Instance.enemyPosition);

                        for (int i = 0; i < GameData.Instance.buttonUse.Length; i++)
                        {
                            if (GameData.Instance.buttonUse[i])
                            {
                                Destroy(GameData.Instance.player[i].GetComponent<Player_Controller>());
                            }
                        }

                        // Returning to GameStart with startCheck false makes StartTurnInit run
                        // again, which picks who moves first in the new wave.
                        GameData.Instance.turnState = GameData.TurnState.GameStart;
                        GameData.Instance.chainViewer.TurnOffChain();
                        GameData.Instance.attackSequencer.Initialize();
                        EnemyFirstMove();
                    }
                }
                else if(!isResult && GameData.Instance.eventManager.EventStatusChecker() )
                {
                    isResult = true;
                    GameData.Instance.turnState = GameData.TurnState.GameEnd;

                    SelectedGame selectedGame = GameData.Instance.selectedEpisode.selectedGame;
                    // Raid battles report total damage through RaidbossEnd; every other game type
                    // goes through QuestEnd.
                    if (selectedGame == SelectedGame.Raidboss)
                    {
                        StartCoroutine(RaidbossEnd());
                    }
                    else
                    {
                        StartCoroutine(QuestEnd());
                    }

                    //게임 종료 루틴
                }
            }
        }

        /// <summary>
        /// Order matters: turn counters tick down, skill labels update, per-turn damage totals are
        /// cleared before turn elements are applied, then animations, AI targets and buttons are
        /// refreshed.
        /// </summary>
        private void PlayerTurnInit()
        {
            //TURN 기간 데이터 감소
            GameData.Instance.turnDecreaser.Execute();
            

            skillLabelViewer.SkillLabelViewerChecker();
            skillLabelViewer.SkillLabelCountMinus();

            // The damage totals from the last turn are zeroed before ApplyTurnElementList, so
            // anything that list adds starts from 0.
            InitBuffStat();
            GameData.Instance.turnController.ApplyTurnElementList();

            GameData.Instance.InitLivePlayerCharacterAnimation();
            CharacterAI.FindEnemyObject(GameData.Instance.enemyPosition);

            // previousTurn is recorded here so that the next WaveMove sends play to the enemy
            // side.
            GameData.Instance.playerActive = false;

            GameData.Instance.previousTurn = GameData.TurnState.PlayerTurn; //이전 턴 기록

            CharacterButtonCheck();

            GameData.Instance.CheckEnableButton(); //버튼 활성화

            // In auto mode the attack loop runs through CoroutineHelper instead of this component.
            if (GameData.Instance.autoGame)
            {
                CoroutineHelper.StartCoroutine(GameData.Instance.AutoAttack());
            }
        }

        /// <summary>
        /// Resets the index that EnemyCombat uses to walk enemyData, ticks turn counters, removes
        /// the player controllers, and blocks the buttons for the enemy phase.
        /// </summary>
        private void EnemyTurnInit()
        {
            GameData.Instance.enemyAttackEndCount = 0; //적의 공격횟수 초기화

            GameData.Instance.turnDecreaser.Execute();

            GameData.Instance.InitLiveEnemyCharacterAnimation();
            GameData.Instance.DestroyAllPlayerController();

            GameData.Instance.previousTurn = GameData.TurnState.EnemyTurn; //이전 턴 기록

            PlayerButtonBlock();
        }

        /// <summary>
        /// Example: if playerFirstAttack is true, previousTurn becomes WaveMove and the next
        /// WaveMove goes to PlayerTurn. If it is false, previousTurn becomes PlayerTurn and
        /// WaveMove goes to the enemy turn, or to a break cut-in first.
        /// </summary>
        private void StartTurnInit()
        {
            GameData.Instance.previousTurn =
                GameData.Instance.playerFirstAttack ? GameData.TurnState.WaveMove : GameData.TurnState.PlayerTurn;
            GameData.Instance.turnState = GameData.TurnState.WaveMove;
        }

        private void WaveDisplay()
        {
            // The viewer prefab is instantiated only once and kept both here and in GameData;
            // later calls reuse it.
            if (waveLabel == null)
            {
                GameObject waveLabelobj = Instantiate(ObjectLoader.Load("Prefabs/UI/InGameWaveViewer", false)) as GameObject;
                waveLabel = waveLabelobj.GetComponent<InGameWaveViewer>();

                GameData.Instance.inGameWaveViewer = waveLabelobj.GetComponent<InGameWaveViewer>();
            }

            //웨이브 변경 알림
            GameData.Instance.inGameWaveViewer.SetWaveString(GameData.Instance.currentWave + 1 , GameData.Instance.enemyWaveData.Count);
            // The break skill badge is turned on again with every wave display, matching the
            // per-wave reset of breakSkillUse.
            GameData.Instance.breakSkillBadge.TurnOnBadge();
        }


        //플레이어 던젼 선택 부분 막기
        private void PlayerButtonBlock()
        {
            // The loop runs over player.Count, so playerButtons must have at least as many entries
            // as the player list.
            for (int i = 0; i < GameData.Instance.player.Count; i++)
            {
                GameData.Instance.playerButtons[i].isEnabled = false;
                
            }
        }

        /// <summary>
        /// A slot counts as live when it is not null, and as idle when its Player_Controller is in
        /// ActionEnd. A live character with no controller is live but never idle. Example: 4 live
        /// and 3 idle gives false. If every slot is null, 0 equals 0 and the result is true.
        /// </summary>
        private bool PlayerTurnEndCheck()
        {
            int liveCount = 0;
            int idleCount = 0;
            for (int i = 0; i < GameData.Instance.player.Count; i++)
            {
                if (null != GameData.Instance.player[i])
                {
                    liveCount++;

                    if (GameData.Instance.player[i].GetComponent<Player_Controller>() != null &&
                        GameData.Instance.player[i].GetComponent<Player_Controller>().characterState == Character_Controller.Character_state.ActionEnd)
                    {
                        idleCount++;
                    }
                }
            }

            return liveCount == idleCount;
        }

        private void EnemyCombat()
        {
            // Only one enemy attacks at a time. enemyAttackEndCount indexes enemyData, and
            // enemyAttackActive blocks the next step until EnemyAttack finishes.
            if (GameData.Instance.unitedCharacter.CurrentHP > 0 && GameData.Instance.enemyAttackEndCount != GameData.Instance.enemyData.Count && !GameData.Instance.enemyAttackActive)
            {
                GameObject enemy = GameData.Instance.enemyData[GameData.Instance.enemyAttackEndCount];
                currentAttackingEnemy = enemy;
                Enemy_Character enemycharacter = enemy.GetComponent<Enemy_Character>();
                // Only a live enemy whose attack turn count has reached 0 attacks; any other is
                // skipped by moving the index on.
                if (enemycharacter.CurrentHP > 0 && enemycharacter.currentAttackTurnCount == 0 && GameData.Instance.unitedCharacter != null)
                {
                    // The controller is added fresh for this attack, targets the united character,
                    // and starts in the Move state.
                    Enemy_Controller enemy_controller = enemy.AddComponent<Enemy_Controller>();
                    enemy_controller.targetObject = GameData.Instance.unitedCharacter.gameObject;
                    enemy_controller.characterState = Character_Controller.Character_state.Move;
                    GameData.Instance.enemyAttackActive = true;
                    // EnemyAttack waits on enemyAttackActive and moves the index forward only when
                    // the attack completes.
                    StartCoroutine(EnemyAttack());
                }
                else
                {
                    GameData.Instance.enemyAttackEndCount++;
                }
            }
            else if (GameData.Instance.unitedCharacter.CurrentHP <= 0)
            {
                // At 0 HP or less this branch only logs, and the state is not changed here.
                Debug.Log("Player HP Zero => GameOver");
            }
            else if (GameData.Instance.enemyAttackEndCount == GameData.Instance.enemyData.Count && !GameData.Instance.enemyAttackActive)
            {
                // Once every enemy has been handled and no attack is running, the index is reset
                // and play returns to WaveMove.
                GameData.Instance.enemyAttackEndCount = 0;
                GameData.Instance.turnState = GameData.TurnState.WaveMove;
            }
        }


        private void EnemyFirstMove()
        {
            // Only positions that have a child get a controller. The first child is made to move
            // to its own position object in the first-move state.
            for (int i = 0; i < GameData.Instance.enemyPosition.Length; i++)
            {
                GameObject enemyPosition = GameData.Instance.enemyPosition[i];
                if (enemyPosition.transform.childCount > 0)
                {
                    //Enemy 동작 스크립트 추가
                    Enemy_Controller enemy_controller =
                        enemyPosition.transform.GetChild(0).gameObject.AddComponent<Enemy_Controller>();
                    enemy_controller.targetObject = enemyPosition;
                    enemy_controller.characterState = Character_Controller.Character_state.FristMove;
                }
            }
        }

        /// <summary>
        /// The loop polls each frame. If the attacking enemy's object is destroyed, the flag is
        /// cleared and the turn-count update is skipped. Otherwise, once enemyAttackActive turns
        /// false, the enemy at the current index gets its attack turn count reset, its skill gauge
        /// refreshed, and the index advanced.
        /// </summary>
        private IEnumerator EnemyAttack()
        {
            bool cancelToken = false;
            while (GameData.Instance.enemyAttackActive)
            {
                if (currentAttackingEnemy == null)
                {
                    GameData.Instance.enemyAttackActive = false;
                    cancelToken = true;
                }
                yield return null;
            }
            if (!cancelToken)
            {
                var enemyCharacter = GameData.Instance.enemyData[GameData.Instance.enemyAttackEndCount].
                    GetComponent<Enemy_Character>();
                GameData.Instance.enemyStateTurnCounter.SetAttackTurnCount(enemyCharacter);
                enemyCharacter.enemyBar.GetComponent<EnemyBar>().SetSkillTurnGauge(enemyCharacter.currentSkillTurn);
                GameData.Instance.enemyAttackEndCount++;
            }
        }

        private void PlayerSkillTurnManager()
        {
            // Slots are fixed at five, so the player list and all three indicator arrays need at
            // least five entries.
            for (int i = 0; i < 5; i++)
            {
                if (null != GameData.Instance.player[i])
                {
                    // The sprite name is the skill turn number as text. Example: currentSkillTurn
                    // 3 gives sprite "3", with the label shown and the ready mark hidden.
                    GameData.Instance.playerSkillTurnLabel[i].GetComponent<UISprite>().spriteName = GameData.Instance.player[i].GetComponent<Player_Character>().currentSkillTurn.ToString();

                    if (GameData.Instance.player[i].GetComponent<Player_Character>().currentSkillTurn == 0)
                    {
                        GameData.Instance.playerSkillTurnLabel[i].SetActive(false);
                        GameData.Instance.playerSkillTurnBackground[i].SetActive(true);
                        GameData.Instance.playerSkillReady[i].SetActive(true);
                    }

                    else
                    {
                        GameData.Instance.playerSkillTurnLabel[i].SetActive(true);
                        GameData.Instance.playerSkillTurnBackground[i].SetActive(false);
                        GameData.Instance.playerSkillReady[i].SetActive(false);
                    }
                }

                else
                {
                    GameData.Instance.playerSkillTurnBackground[i].SetActive(false);
                    GameData.Instance.playerSkillTurnLabel[i].SetActive(false);
                    GameData.Instance.playerSkillReady[i].SetActive(false);
                }
            }
        }

        private void CharacterButtonCheck()
        {
            // A new five-entry array is built on each call, one liveness flag per slot from 0 to
            // 4. Wave change and continue use it to decide whose Player_Controller to destroy.
            GameData.Instance.buttonUse = new[]
                                              {
                                                  GameData.Instance.CheckLiveCharacter(0),
                                                  GameData.Instance.CheckLiveCharacter(1),
                                                  GameData.Instance.CheckLiveCharacter(2),
                                                  GameData.Instance.CheckLiveCharacter(3),
                                                  GameData.Instance.CheckLiveCharacter(4)
                                              };
        }

        /// <summary>
        /// Heals the united character to maxHp, shows oldHP minus CurrentHP through the damage
        /// viewer, and repeats the wave-reset steps without spawning new enemies. It then resets
        /// the enemies and goes straight to PlayerTurn before restoring time.
        /// </summary>
        private void ContinueGame()
        {
            GameData.Instance.ContinuedGame = false;
            Base_Character pc = GameData.Instance.unitedCharacter;
            int maxHP = pc.maxHp;
            GameData.Instance.HPEffector.SetCurrentHP(pc, maxHP);
            GameData.Instance.damageviewer.Create(pc.oldHP - pc.CurrentHP,
                                                  pc.transform.position,
                                                  Character_Controller.UseAttackType.Normal,
                                                  pc,
                                                  pc,
                                                  false);
            GameData.Instance.HPEffector.ApplyHPEffect(pc);
            CharacterButtonCheck();

            WaveDisplay();
            startCheck = false;
            breakSkillUse = false;
            GameData.Instance.CheckEnableButton();
            CharacterAI.FindEnemyObject(GameData.Instance.enemyPosition);
            for (int i = 0; i < GameData.Instance.buttonUse.Length; i++)
            {
                if (GameData.Instance.buttonUse[i])
                {
                    Destroy(GameData.Instance.player[i].GetComponent<Player_Controller>());
                }
            }

            GameData.Instance.chainViewer.TurnOffChain();
            GameData.Instance.attackSequencer.Initialize();
            // Enemies are reset before PlayerTurnInit so that the new player turn sees fresh turn
            // counters and no enemy controllers.
            ContinueEffectEnemyApply();

            GameData.Instance.turnState = GameData.TurnState.PlayerTurn;
            PlayerTurnInit();
            TimeManager.Instance.Restore();
        }

        /// <summary>
        /// Puts every enemy back to its starting battle state: break value cleared, turn counters
        /// reloaded, attackers cleared, and any leftover Enemy_Controller removed.
        /// </summary>
        private void ContinueEffectEnemyApply()
        {
            foreach (GameObject obj in GameData.Instance.enemyData)
            {
                Enemy_Character enemyCharacter = obj.GetComponent<Enemy_Character>();
                enemyCharacter.CurrentBreakValue = 0;
                // The start count comes from the enemy table, keyed by the template id as a
                // string.
                enemyCharacter.currentAttackTurnCount =
                    TableManager.Instance.GetDataByKey<EnemyData>(enemyCharacter.templateId.ToString()).startTurnCount;
                // Example: a startTurnCount of 0 with a maxAttackTurnCount of 3 gives 3, so no
                // enemy is set to attack immediately after a continue.
                if (enemyCharacter.currentAttackTurnCount == 0)
                {
                    enemyCharacter.currentAttackTurnCount = enemyCharacter.maxAttackTurnCount;
                }
                enemyCharacter.currentSkillTurn = enemyCharacter.maxSkillTurn;
                enemyCharacter.enemyState = Enemy_Character.EnemyState.Normal;
                enemyCharacter.Attacker.Clear();
                enemyCharacter.Destroyer = null;

                GameData.Instance.enemyStateTurnCounter.CurrentTurnInit(enemyCharacter);
                GameData.Instance.enemyStateTurnCounter.TurnStateEffectInit(enemyCharacter);

                if (obj.GetComponent<Enemy_Controller>() != null)
                {
                    Destroy(obj.GetComponent<Enemy_Controller>());
                }
            }
        }

        /// <summary>
        /// Zeroes the same seven damage totals on every player and enemy component. Null slots are
        /// skipped, so empty player positions are fine.
        /// </summary>
        private void InitBuffStat()
        {
            foreach (GameObject obj in GameData.Instance.player)
            {
                if (obj == null)
                {
                    continue;
                }
                obj.GetComponent<Player_Character>().continuesDamage = 0;
                obj.GetComponent<Player_Character>().skillAttackDamage = 0;
                obj.GetComponent<Player_Character>().skillDamage = 0;
                obj.GetComponent<Player_Character>().skillHitDamage = 0;
                obj.GetComponent<Player_Character>().breakSkillDamage = 0;
                obj.GetComponent<Player_Character>().breakSkillAttackDamage = 0;
                obj.GetComponent<Player_Character>().breakSkillHitDamage = 0;
            }

            foreach (GameObject obj in GameData.Instance.enemyData)
            {
                if (obj == null)
                {
                    continue;
                }
                obj.GetComponent<Enemy_Character>().continuesDamage = 0;
                obj.GetComponent<Enemy_Character>().skillAttackDamage = 0;
                obj.GetComponent<Enemy_Character>().skillDamage = 0;
                obj.GetComponent<Enemy_Character>().skillHitDamage = 0;
                obj.GetComponent<Enemy_Character>().breakSkillDamage = 0;
                obj.GetComponent<Enemy_Character>().breakSkillAttackDamage = 0;
                obj.GetComponent<Enemy_Character>().breakSkillHitDamage = 0;
            }
        }

        /// <summary>
        /// The EndMission request and the victory effect run at the same time. The coroutine waits
        /// for the effect and then for the server reply, pauses time, builds the result screen, and
        /// restores time once the frame is destroyed.
        /// </summary>
        private IEnumerator QuestEnd()
        {
            TimeManager.Instance.NormalSpeed();
            GameData.Instance.comboController.ResetCombo();
            bool requestComplete = false;
            GameData.Instance.selectedEpisode.storyModeState = StoryModeState.ED;
            // The callback updates the account's currencies, inventory, gifts, raid encounter and
            // story progress from the server reply, then sets requestComplete.
            CServer.Instance.Story.EndMission(GameData.Instance.Server_Data.missionId, true, GameData.Instance.selectedEpisode.questState, rr =>
            {
                var r = rr as CEndMission;
                AccountManager.Instance.Account.EXP.Value = r.user.EXP;
                AccountManager.Instance.Account.gachaPoint.Value = r.user.gachaPoint;
                AccountManager.Instance.Account.gold.Value = r.user.gold;
                AccountManager.Instance.Account.freeStone.Value = r.user.freeStone;
                AccountManager.Instance.Account.inventory.Add(r.user.characters);
                AccountManager.Instance.Account.inventory.Add(r.user.accessories);
                AccountManager.Instance.Account.inventory.Add(r.user.items);

                // The gifts list may be null in the reply; each gift is added to GiftBox under its
                // giftId.
                if (r.user.gifts != null)
                {
                    for (int i = 0; i < r.user.gifts.Length; i++)
                    {
                        AccountManager.Instance.Account.GiftBox.Add(r.user.gifts[i].giftId, r.user.gifts[i]);
                    }
                }

                if (r.raidboss != null)
                {
                    RaidData.Instance.met = true;
                    RaidData.Instance.metRaidboss = r.raidboss;
                }

                // prevclear must be read before SetEpisodeClearState overwrites the clear state.
                // It is true only when the episode had no clear level yet.
                bool prevclear = StoryLinkManager.Instance.GetEpisodeById(GameData.Instance.selectedEpisode.episodeId).clearState ==
                                 EpisodeClearedLevel.None;
                StoryLinkManager.Instance.SetEpisodeClearState(GameData.Instance.selectedEpisode.episodeId,
                                                               r.user.updatedClearState);
                if (r.user.unlockedQuests != null)
                {
                    // Each unlocked quest id is passed to UnlockEpisodeById.
                    IEnumerable<string> unlockedQuestIds = r.user.unlockedQuests.Select(item => item.questId);
                    foreach (string questId in unlockedQuestIds)
                    {
                        StoryLinkManager.Instance.UnlockEpisodeById(questId);
                    }
                }

                Shield.StoryLink.Struct.Part.MissionState nowMode = GameData.Instance.selectedEpisode.parent.parent.missionState;

                // latestEpisodeId is saved only in main-story mode and only when this was the
                // episode's first clear.
                if (nowMode == Shield.StoryLink.Struct.Part.MissionState.Story)
                {
                    if (prevclear)
                    {
                        PlayerPrefs.SetString("latestEpisodeId",
                                              StoryLinkManager.Instance.GetNextStory().episode.episodeId);
                    }
                }

                // This is set as the callback's final step, so the wait below ends only after all
                // of the account updates above have run.
                requestComplete = true;
            });

            SoundManager.Instance.SoundEffectPlay("sound/SE_9037");
            GameObject endEffect = Instantiate(ObjectLoader.Load("Prefabs/Victory", false)) as GameObject;
            EffectEndNotifier isEndEffect = endEffect.GetComponent<EffectEndNotifier>();

            // The effect is polled once per end of frame until its notifier reports that it has
            // ended, and then it is destroyed.
            while (!isEndEffect.isEnd)
            {
                yield return new WaitForEndOfFrame();
            }

            isEndEffect.DestroyThisEffect();

            while (!requestComplete)
            {
                yield return new WaitForEndOfFrame();
            }

            // Time is paused only after both the effect and the server reply are done, so the
            // result screen appears on a paused game.
            TimeManager.Instance.Pause(this);

            // The result frame is attached under the first UIRoot and starts at its opening
            // animation's from position.
            GameObject resultFrame = NGUITools.AddChild(UIRoot.list[0].gameObject, ObjectLoader.Load("Prefabs/UI/ResultFrame", false) as GameObject);
            GameData.Instance.resultScreen = resultFrame;
            resultFrame.transform.localPosition = resultFrame.GetComponent<Result_Frame_Animation>().Start_Ani.from;

            GameObject questResultObject =
                NGUITools.AddChild(resultFrame, ObjectLoader.Load("Prefabs/UI/QuestResult", false) as GameObject);

            QuestResult questResult = questResultObject.GetComponent<QuestResult>();

            // When getUserRankValue returns 200 for the account's current EXP, the result shows
            // zero experience and only gold.
            if (CapacityCheck.getUserRankValue(AccountManager.Instance.Account.EXP.Value) == 200)
            {
                questResult.SetData(0, GameData.Instance.rewards.gold);
            }
            else
            {
                questResult.SetData(GameData.Instance.rewards.exp, GameData.Instance.rewards.gold);
            }

            // The frame's start animation calls back into the quest result's own animations.
            resultFrame.GetComponent<Result_Frame_Animation>().startAnimationDelegate = questResult.StartAnimations;

            yield return null;

            while (questResult.isIncreasing)
            {
                yield return new WaitForEndOfFrame();
            }

            // Unity's null comparison becomes true once the result frame is destroyed; only then
            // is time restored and the coroutine ended.
            while (true)
            {
                if (resultFrame == null)
                {
                    TimeManager.Instance.Restore();
                    break;
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }

        void OnApplicationPause(bool pause)
        {
            // When the app goes to the background and time is not already paused, the onClick
            // handlers of the second system button are run.
            if (pause && TimeManager.Instance.currentState != TimeManager.TimeState.Paused)
            {
                EventDelegate.Execute(GameData.Instance.system_buttons[1].GetComponent<UIButton>().onClick);
            }
        }

        /// <summary>
        /// Follows the same flow as QuestEnd, but sends the raid's total damage, ignores the
        /// response in the callback, and does not wait for number animations before watching for
        /// the frame to close.
        /// </summary>
        private IEnumerator RaidbossEnd()
        {
            TimeManager.Instance.NormalSpeed();
            GameData.Instance.comboController.ResetCombo();
            bool requestComplete = false;
            

            //raidboss mission endpoint    
            CServer.Instance.Raidboss.EndRaidMission(GameData.Instance.Server_Data.missionId, RaidData.Instance.totalDamage, res =>
            {
                requestComplete = true;
            });

            SoundManager.Instance.SoundEffectPlay("sound/SE_9038");
            GameObject endEffect = Instantiate(ObjectLoader.Load("Prefabs/Victory", false)) as GameObject;
            EffectEndNotifier isEndEffect = endEffect.GetComponent<EffectEndNotifier>();

            while (!isEndEffect.isEnd)
            {
                yield return new WaitForEndOfFrame();
            }

            isEndEffect.DestroyThisEffect();

            while (!requestComplete)
            {
                yield return new WaitForEndOfFrame();
            }

            TimeManager.Instance.Pause(this);

            GameObject resultFrame = NGUITools.AddChild(UIRoot.list[0].gameObject, ObjectLoader.Load("Prefabs/UI/ResultFrame", false) as GameObject);
            GameData.Instance.resultScreen = resultFrame;
            resultFrame.transform.localPosition = resultFrame.GetComponent<Result_Frame_Animation>().Start_Ani.from;

            GameObject raidResultObject =
                NGUITools.AddChild(resultFrame, ObjectLoader.Load("Prefabs/UI/RaidResult", false) as GameObject);

            RaidResult raidResult = raidResultObject.GetComponent<RaidResult>();

            // The raid result reads endRaidMission from the Raidboss server object, after the
            // request has been confirmed complete above.
            raidResult.Init(CServer.Instance.Raidboss.endRaidMission);

            yield return null;

            // Time stays paused until the result frame is destroyed.
            while (true)
            {
                if (resultFrame == null)
                {
                    TimeManager.Instance.Restore();
                    break;
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
    }
}
