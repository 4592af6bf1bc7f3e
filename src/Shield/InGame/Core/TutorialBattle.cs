/*
 * Runs a tutorial battle scene. Init loads game data, creates the players, the united character
 * and the enemies, sets up the UI and three extra rewards, then sets isLoadComplete. From then on,
 * Update reads GameData.Instance.turnState each frame and moves it from GameStart through WaveMove
 * into PlayerTurn or EnemyTurn and back to WaveMove. When no enemies are left it either spawns the
 * next wave or starts a result coroutine. Nearly all battle state lives in the GameData.Instance
 * singleton. Each frame, after the battle logic, the step held in forceTutorial.tutorialForceState
 * is checked, and FinishTutorial is called once that step's condition holds.
 */
using UnityEngine;
using System.Collections;
using Shield.InGame.Skill;
using System.Collections.Generic;
using Shield.InGame.Character;
using Shield.StoryLink;
using Shield.StoryLink.Struct;
using Shield.InGame.Effect;
using Shield.Story;
using Shield.InGame.UI;

namespace Shield.InGame.Core
{
    /// <summary>
    /// Must sit on a GameObject that also carries SkillLabelViewer and HideandSeek, because Init
    /// fetches both with GetComponent.
    /// </summary>
    public class TutorialBattle : MonoBehaviour {
        /// <summary>
        /// Static, so one flag covers every instance. When true, Update still handles the Escape
        /// pause toggle but skips the load check, the turn machine and the tutorial step checks.
        /// </summary>
        public static bool StopUpdate = false;
        public SkillLabelViewer skillLabelViewer;
        public ForceTutorialData forceTutorialData;
        public InGameWaveViewer waveLabel;
        [SerializeField]
        ForceTutorialFSM forceTutorial;
        bool breakSkillUse = false;
        /// <summary>
        /// Copied from GameData.Instance.liveEnemyCount each frame once loading is complete. The
        /// copy is what the branches in Update test.
        /// </summary>
        public int liveEnemyCount;
        /// <summary>
        /// Each wave change puts the state back to GameStart, which starts the GameStart coroutine
        /// again; this flag limits the opening comic to the first of those runs.
        /// </summary>
        bool openningComicPlay = false;
        CreatePosition createPosition = new CreatePosition();
        [SerializeField]
        GameData.TurnState currentTurnState;
        [SerializeField]
        GameObject Inpause_button;
        /// <summary>
        /// Flipped by Pause and Resume, and tells the Escape handler which of the two to call next.
        /// </summary>
        bool isPlaying = true;
        float runtime;
        /// <summary>
        /// Makes StartTurnInit run once per GameStart phase. It is cleared on each new wave and on
        /// continue, so the next GameStart runs it again.
        /// </summary>
        public bool startCheck;
        /// <summary>
        /// Set only at the end of Init, after a half-second wait; until then Update returns before
        /// any turn logic.
        /// </summary>
        bool isLoadComplete;
        /// <summary>
        /// Stops the result branch from starting a second end coroutine on a later frame.
        /// </summary>
        bool isResult;

        /// <summary>
        /// Public. Each tutorial step branch in Update clears it when it finishes its step, which
        /// turns off every step check after that.
        /// </summary>
        public bool activeTutorial = true;

		/// <summary>
		/// Set by EnemyCombat to the enemy taking its turn. EnemyAttack watches it, and a destroyed
		/// object (Unity null) ends that wait early.
		/// </summary>
		GameObject currentAttackingEnemy;

        /// <summary>
        /// Runs before Start, so the scene name and screen resolution are set before Init begins
        /// loading.
        /// </summary>
        void Awake()
        {
            SceneManager.Instance.StartSceneName = "GameView";
            Scissor.self.UpdateResolution();
        }

	    // Use this for initialization
	    void Start () {

            // Init is a coroutine so the setup can be spread over frames and can wait on the
            // loader and on player creation.
            StartCoroutine(Init());
        }

        /// <summary>
        /// The order of steps matters. LeaderSkill is built from player[0], so it must wait for
        /// player creation to finish. EnemyFirstMove needs the enemies already placed under
        /// enemyPosition. The loading screen is closed only after every object exists.
        /// </summary>
        IEnumerator Init()
        {
            //ゲームデータをロード
            TutorialGameLoader GL = new TutorialGameLoader();
            GL.Initialize();
            yield return null;

            // Polls once per frame until the loader reports completion; there is no timeout.
            while (!GL.isLoadComplete)
            {
                yield return null;
            }

            // Runs after data loading and before any character creation.
            createPosition.Execute();
            yield return null;

            //プレイヤーの作成
            StartCoroutine(GameData.Instance.charactercreate.CreatePlayerCharacter());
            yield return null;

            //プレイヤー作成終了まで待機
            while (GameData.Instance.charactercreate.isCreatingPlayerCharacter)
            {
                yield return null;
            }

            // Needs player[0], which the wait above ensures exists.
            GameData.Instance.leaderSkill = new LeaderSkill(GameData.Instance.player[0]);
            GameData.Instance.leaderSkill.StaticLeaderSkillActive();
            yield return null;
            GameData.Instance.charactercreate.CreateUnitedCharacter();
            yield return null;
            //敵作成
            GameData.Instance.charactercreate.AllCreateEnemyCharacter();
            yield return null;
            // Update calls CreateEnemyCharacter again on each new wave.
            GameData.Instance.charactercreate.CreateEnemyCharacter();
            yield return null;

            //残りターン数表示
            skillLabelViewer = GetComponent<SkillLabelViewer>();
            skillLabelViewer.SKillLabelInit();
            yield return null;

            //敵初回行動
            EnemyFirstMove();
            yield return null;

            GameData.Instance.CheckEnableButton();
            yield return null;
            //音楽回り
            SoundManager.Instance.Init();

            yield return null;

            // The half-second wait after closing the loading screen keeps the turn machine and the
            // Escape pause idle until both load flags are set.
            SceneManager.Instance.LoadManager.LoadComplete();

            yield return new WaitForSeconds(0.5f);
            // The local flag gates Update's turn logic, and the GameData flag gates the Escape
            // pause toggle.
            isLoadComplete = true;
            GameData.Instance.isLoadComplete = true;

            yield return null;

            // Creates the wave label if needed. The GameStart coroutine waits for that label to
            // stop moving.
            WaveDisplay();

            gameObject.GetComponent<HideandSeek>().isView = true;
            GameData.Instance.ingamebarmng.GetComponent<HideandSeek>().isView = true;
            GameData.Instance.systemButtonSwitch = true;

            // reward
            GameData.Instance.Server_Data.extraRewards = new RewardData[3];
            GameData.Instance.Server_Data.extraRewards[0].type = "gachaPoint";
            GameData.Instance.Server_Data.extraRewards[0].templateId = string.Empty;
            GameData.Instance.Server_Data.extraRewards[0].amount = 2000;

            GameData.Instance.Server_Data.extraRewards[1].type = "item";
            GameData.Instance.Server_Data.extraRewards[1].templateId = "650002";
            GameData.Instance.Server_Data.extraRewards[1].amount = 3;

            GameData.Instance.Server_Data.extraRewards[2].type = "item";
            GameData.Instance.Server_Data.extraRewards[2].templateId = "650036";
            GameData.Instance.Server_Data.extraRewards[2].amount = 2;
        }

        /// <summary>
        /// Started from Update in the frame of each GameStart phase. Each run waits for the wave
        /// label animation to end, then plays the opening comic only in Story mode and only on the
        /// first run.
        /// </summary>
        IEnumerator GameStart()
        {
            // With no wave label there is nothing to wait for, so the loop is skipped.
            while (waveLabel != null && waveLabel.isMoving)
            {
                yield return null;
            }

            Debug.LogWarning("Game_Start");

            if (!openningComicPlay)
            {
                openningComicPlay = true;
                if (GameData.Instance.selectedEpisode.selectedGame == SelectedGame.Story)
                {
                    //コミック再生
                    Instantiate(ObjectLoader.Load("Prefabs/IngameCartoon/Cartoon"));
                }
            }
        }

	    // Update is called once per frame
	    void Update () {
            // This runs before the StopUpdate and load checks, but it only acts once
            // GameData.Instance.isLoadComplete is set.
            if (Input.GetKeyDown(KeyCode.Escape) && GameData.Instance.isLoadComplete)
            {
                if (isPlaying)
                {
                    //ゲーム中断
                    Pause();
                }
                else
                {
                    //ゲーム再開
                    Resume();
                }
            }

            if (StopUpdate) return;
            currentTurnState = GameData.Instance.turnState;
            runtime += Time.unscaledDeltaTime;

            // Time accumulation and the turn-state mirror above still run during loading;
            // everything below waits for Init.
            if (!isLoadComplete)
            {
                return;
            }

            // One snapshot per frame. Enemies dying later in this frame are only seen on the next
            // frame.
            liveEnemyCount = GameData.Instance.liveEnemyCount;
            switch (GameData.Instance.turnState)
            {
                // StartTurnInit sets the state straight to WaveMove, so this case normally lasts
                // one frame per wave. startCheck keeps its setup from repeating.
                case GameData.TurnState.GameStart:
                    //ゲーム開始
                    if (!startCheck)
                    {
                        StartTurnInit();
                        startCheck = true;
                    }
                    StartCoroutine(GameStart());
                    break;
            }

            // ContinueGame clears this flag itself, so a continue is handled once. It then forces
            // a fresh player turn before the branches below run.
            if (GameData.Instance.ContinuedGame)
            {
                ContinueGame();
            }

            // Three outcomes. Enemies alive runs the turn machine. No enemies and a wave index
            // below enemyWaveData.Count advances a wave. Anything else starts the result once
            // events have settled.
            if (liveEnemyCount > 0)
            {
                // The player turn ends only when PlayerTurnEndCheck passes and no attack sequence
                // is running. Going back to WaveMove with firstCount zero and enemyFirstMove false
                // makes WaveMove decide the next side.
                if (GameData.Instance.turnState == GameData.TurnState.PlayerTurn)
                {
                    //プレイヤーのターン
                    if (PlayerTurnEndCheck() && !GameData.Instance.attackSequencer.isAttacking)
                    {
                        GameData.Instance.attackSequencer.Initialize();
                        GameData.Instance.turnState = GameData.TurnState.WaveMove;
                        GameData.Instance.firstCount = 0;
                        GameData.Instance.enemyFirstMove = false;
                        CharacterButtonCheck();
                        // Turns off the player buttons as soon as the player's turn is over.
                        PlayerButtonBlock();
                    }
                }
                else if (GameData.Instance.turnState == GameData.TurnState.WaveMove)
                {
                    //波の移動
                    if (GameData.Instance.eventManager.EventStatusChecker())
                    {
                        // While the break cut-in is active, the HUD and system buttons are left as
                        // they are and the chain and sequencer are not reset.
                        if (!GameData.Instance.BreakSkillActive)
                        {
                            gameObject.GetComponent<HideandSeek>().isView = true;
                            GameData.Instance.ingamebarmng.GetComponent<HideandSeek>().isView = true;
                            GameData.Instance.systemButtonSwitch = true;
                            GameData.Instance.chainViewer.TurnOffChain();
                            GameData.Instance.attackSequencer.Initialize();
                        }

                        // enemyFirstMove turns true at once unless the previous turn was the
                        // enemy's and firstCount differs from enemyData.Count. For example, with 3
                        // enemies after an enemy turn, it waits until firstCount reaches 3. Inside
                        // this class firstCount is only ever reset.
                        if (!(GameData.Instance.previousTurn == GameData.TurnState.EnemyTurn && GameData.Instance.firstCount != GameData.Instance.enemyData.Count))
                        {
                            GameData.Instance.enemyFirstMove = true;
                        }

                        // Also waits for the wave label to stop moving. With no wave label at all,
                        // WaveMove never leaves this state.
                        if (waveLabel != null && !waveLabel.isMoving && GameData.Instance.enemyFirstMove)
                        {
                            // previousTurn chooses the side. After a player turn the enemies go
                            // next, possibly after a break cut-in; after an enemy turn the player
                            // goes next.
                            if (GameData.Instance.previousTurn == GameData.TurnState.PlayerTurn)
                            {
                                // The cut-in is offered only when BreakEventChecker allows it for
                                // the live count and it hasn't been used this wave.
                                if (GameData.Instance.eventManager.BreakEventChecker(liveEnemyCount)
                                    && !breakSkillUse && liveEnemyCount > 0)
                                {
                                    // A single enemy already at zero HP gets no cut-in.
                                    // EnemyCombat then skips that dead enemy, and the enemy turn
                                    // goes straight back to WaveMove.
                                    if (liveEnemyCount == 1 && GameData.Instance.enemyData.Count == 1 && GameData.Instance.enemyData[0].GetComponent<Enemy_Character>().CurrentHP <= 0)
                                    {
                                        //１体のソウルバネット実行時、味方が倒した場合の演出が反転しないように
                                        GameData.Instance.turnState = GameData.TurnState.EnemyTurn;
                                        EnemyTurnInit();
                                    }
                                    
                                    else
                                    {
                                        // While BreakSkillActive is true the branch below does not
                                        // start the enemy turn, so WaveMove waits here until the
                                        // flag is cleared elsewhere. breakSkillUse limits the
                                        // cut-in to once per wave; it is reset on wave change and
                                        // on continue.
                                        // Under the UI root, where the TUTORIAL45 and TUTORIAL46 steps look for it.
                                        GameObject breakskill = NGUITools.AddChild(UIRoot.list[0].gameObject, ObjectLoader.Load("Prefabs/Cutin/BreakSkill") as GameObject);
										GameData.Instance.BreakSkillActive = true;
										breakSkillUse = true;
									}
                                }
                                else 
                                {
                                    // Without a pending cut-in the enemy turn starts at once; with
                                    // one, WaveMove keeps waiting.
                                    if (!GameData.Instance.BreakSkillActive)
                                    {
                                        GameData.Instance.turnState = GameData.TurnState.EnemyTurn;
                                        EnemyTurnInit();
                                    }
                                }
                            }

                            else
                            {
                                // Also reached on the first WaveMove of a wave when StartTurnInit
                                // set previousTurn to EnemyTurn.
                                GameData.Instance.turnState = GameData.TurnState.PlayerTurn;
                                PlayerTurnInit();
                            }
                        }
                    }
                }
                else if (GameData.Instance.turnState == GameData.TurnState.EnemyTurn)
                {
                    if (liveEnemyCount != 0)
                    {
                        //敵のターン
                        EnemyCombat();
                    }
                }
            }

            else if (liveEnemyCount == 0 && GameData.Instance.currentWave < GameData.Instance.enemyWaveData.Count)
            {
                //敵全滅時、次の波がある場合
                if (!GameData.Instance.eventManager.EventStatusChecker())
                {
                    // Clearing a wave waits on the event manager, just as WaveMove does.
                    return;
                }

                // currentWave is zero-based. With 3 waves, clearing wave index 2 raises it to 3;
                // the check below fails, and the next frame goes to the result branch.
                GameData.Instance.currentWave++;
                if (GameData.Instance.currentWave < GameData.Instance.enemyWaveData.Count)
                {
                    // Per-wave flags are reset here, so each new wave runs StartTurnInit again and
                    // may offer the break cut-in again.
                    CharacterButtonCheck();
                    WaveDisplay();
                    startCheck = false;
                    breakSkillUse = false;
                    //次の敵作成
                    GameData.Instance.charactercreate.CreateEnemyCharacter();
                    GameData.Instance.CheckEnableButton();
                    // Updates the targets to the enemies just created.
                    CharacterAI.FindEnemyObject(GameData.Instance.enemyPosition);

                    // Any Player_Controller left on a live character is removed, so no input
                    // carries over into the new wave.
                    for (var m = 0; m < GameData.Instance.buttonUse.Length; m++)
                    {
                        if (GameData.Instance.buttonUse[m])
                        {
                            Destroy(GameData.Instance.player[m].GetComponent<Player_Controller>());
                        }
                    }

                    // Going back to GameStart makes the next frame run StartTurnInit, which
                    // startCheck now allows.
                    GameData.Instance.turnState = GameData.TurnState.GameStart;
                    GameData.Instance.chainViewer.TurnOffChain();
                    GameData.Instance.attackSequencer.Initialize();

                    // The new wave's enemies also get their first-move controllers.
                    EnemyFirstMove();
                }
            }

            else if (!isResult && GameData.Instance.eventManager.EventStatusChecker())
            {
                // Setting GameEnd means none of the turn branches above match on later frames.
                isResult = true;
                GameData.Instance.turnState = GameData.TurnState.GameEnd;
                // Raidboss battles go to RaidbossEnd; Story and every other mode go to QuestEnd.
                switch (GameData.Instance.selectedEpisode.selectedGame)
                {
                    case SelectedGame.Story:
                        StartCoroutine(QuestEnd());
                        break;
                    case Shield.StoryLink.Struct.SelectedGame.Raidboss:
                        StartCoroutine(RaidbossEnd());
                        break;
                    default:
                        StartCoroutine(QuestEnd());
                        break;
                }
            }

            // Each branch handles one forced tutorial step. When its condition holds, it calls
            // FinishTutorial, in some steps after an Invoke delay in scaled seconds, and clears
            // activeTutorial.
            if (activeTutorial)
            {
                if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL12)
                {
                    if (GameData.Instance.turnState == GameData.TurnState.EnemyTurn)
                    {
                        // FinishTutorial runs through Invoke with a delay of two seconds.
                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().Invoke("FinishTutorial", 2);
                        activeTutorial = false;
                    }
                }

                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL17)
                {
                    if (GameData.Instance.turnState == GameData.TurnState.EnemyTurn)
                    {
                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                        activeTutorial = false;
                    }
                }

                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL19) {

                    // currentWave is zero-based, so 1 means the first wave has just been cleared.
                    if (GameData.Instance.currentWave == 1)
                    {
                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                        activeTutorial = false;
                    }
                }

                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL20)
                {
                    if (GameData.Instance.turnState == GameData.TurnState.EnemyTurn)
                    {
                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                        activeTutorial = false;
                    }
                }
                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL21)
                {
                    if (GameData.Instance.turnState == GameData.TurnState.PlayerTurn)
                    {
                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                        activeTutorial = false;
                    }
                }
                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL24)
                {
                    // Does nothing until slot 4 has a Player_Controller. Once it picks a skill
                    // attack, the swipe guide, backboard, lead objects and talk box are removed
                    // every frame until its action ends.
                    if (GameData.Instance.player[4].GetComponent<Player_Controller>())
                    {
                        if (GameData.Instance.player[4].GetComponent<Player_Controller>().useAttackTypes == Character_Controller.UseAttackType.Skill)
                        {
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().DestroySwipeObject();
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().SetBackBoardAlpha(0);
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().DestroyAllLeadObjects();
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().HideTalkBox();
                        }

                        if (GameData.Instance.player[4].GetComponent<Player_Controller>().characterState == Character_Controller.Character_state.ActionEnd)
                        {
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                            activeTutorial = false;
                        }
                    }
                }
                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL27)
                {
                    // Same pattern as the slot 4 step, for slot 3.
                    if (GameData.Instance.player[3].GetComponent<Player_Controller>())
                    {
                        if (GameData.Instance.player[3].GetComponent<Player_Controller>().useAttackTypes == Character_Controller.UseAttackType.Skill)
                        {
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().DestroySwipeObject();
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().SetBackBoardAlpha(0);
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().DestroyAllLeadObjects();
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().HideTalkBox();
                        }

                        if (GameData.Instance.player[3].GetComponent<Player_Controller>().characterState == Character_Controller.Character_state.ActionEnd)
                        {
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                            activeTutorial = false;
                        }
                    }
                }
                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL29)
                {
                    // Fires when the second wave is cleared and the index reaches 2.
                    if (GameData.Instance.currentWave == 2)
                    {
                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                        activeTutorial = false;
                    }
                }
                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL33)
                {
                    if (GameData.Instance.turnState == GameData.TurnState.EnemyTurn)
                    {
                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                        activeTutorial = false;
                    }
                }
                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL34)
                {
                    if (GameData.Instance.turnState == GameData.TurnState.PlayerTurn)
                    {
                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                        activeTutorial = false;
                    }
                }

                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL39)
                {
                    if (GameData.Instance.turnState == GameData.TurnState.EnemyTurn)
                    {
                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                        activeTutorial = false;
                    }
                }
                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL40)
                {
                    if (GameData.Instance.turnState == GameData.TurnState.PlayerTurn)
                    {
                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                        activeTutorial = false;
                    }
                }
                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL42)
                {
                    // Same pattern as the slot 4 step, for slot 1; the finish here is delayed by
                    // one second.
                    if (GameData.Instance.player[1].GetComponent<Player_Controller>())
                    {
                        if (GameData.Instance.player[1].GetComponent<Player_Controller>().useAttackTypes == Character_Controller.UseAttackType.Skill)
                        {
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().DestroySwipeObject();
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().SetBackBoardAlpha(0);
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().DestroyAllLeadObjects();
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().HideTalkBox();
                        }

                        if (GameData.Instance.player[1].GetComponent<Player_Controller>().characterState == Character_Controller.Character_state.ActionEnd)
                        {
                            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().Invoke("FinishTutorial", 1);
                            activeTutorial = false;
                        }
                    }
                }

                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL45)
                {
                    // Waits until the break cut-in is active and its instance can be found. It
                    // then stops the TimeCount, sets that component's voice name and label text,
                    // and finishes the step.
                    if (GameData.Instance.BreakSkillActive)
                    {
                        // The path finds the object by hierarchy: the cut-in is added under the UI
                        // root, and the instantiated copy carries the "(Clone)" suffix.
                        if (GameObject.Find("UI Root/BreakSkill(Clone)") == null)
                        {
                            return;
                        }

                        GameObject breakSkillObject = GameObject.Find("UI Root/BreakSkill(Clone)");
                        if (breakSkillObject == null)
                        {
                            return;
                        }

                        GameObject timeCountObject1 = breakSkillObject.transform.FindChild("EndBreakEffect/TimeCount").gameObject;
                        if (timeCountObject1 == null)
                        {
                            return;
                        }

                        Debug.Log("TimeCount enabled.");
                        timeCountObject1.GetComponent<TimeCount>().enabled = false;
                        timeCountObject1.GetComponent<TimeCount>().skillVoiceName = "ami_0002";
                        timeCountObject1.GetComponent<UILabel>().text = "1:50";

                        // Sets the character button depth to zero before finishing the step.
                        forceTutorial.SetCharacterButtonDepth(0);
                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                        activeTutorial = false;
                    }
                } 

                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL46)
                {
                    // Runs every frame until the cut-in's BreakSkill reports the Friend state. It
                    // then clears the button's click handlers and turns the TimeCount back on
                    // after the previous step stopped it.
                    Debug.Log("tutorialForceState : " + forceTutorial.tutorialForceState);
                    GameObject breakSkillObject = GameObject.Find("UI Root/BreakSkill(Clone)");
                    if (breakSkillObject == null)
                    {
                        return;
                    }
                    Debug.Log("breakSkillState : " + breakSkillObject.GetComponent<BreakSkill>().breakSkillState);
                    if (breakSkillObject.GetComponent<BreakSkill>().breakSkillState == BreakSkill.BreakSkillState.Friend)
                    {
                        Debug.Log("TimeCount disabled.");
                        breakSkillObject.GetComponent<UIButton>().onClick.Clear();

                        GameObject timeCountObject1 = breakSkillObject.transform.FindChild("EndBreakEffect/TimeCount").gameObject;
                        timeCountObject1.GetComponent<TimeCount>().enabled = true;

                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                        activeTutorial = false;
                    }
                }
                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL47)
                {
                    // Fires when the third wave is cleared and the index reaches 3.
                    if (GameData.Instance.currentWave == 3)
                    {
                        forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().FinishTutorial();
                        activeTutorial = false;
                    }
                }
                else if (forceTutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL48)
                {
                    // This step never calls FinishTutorial. On each player-turn frame where the
                    // united character is below maxHp, it is restored to full, so activeTutorial
                    // stays set.
                    if (GameData.Instance.turnState == GameData.TurnState.PlayerTurn &&
                        GameData.Instance.unitedCharacter.CurrentHP != GameData.Instance.unitedCharacter.maxHp)
                    {
                        GameData.Instance.HPEffector.SetCurrentHP(GameData.Instance.unitedCharacter, GameData.Instance.unitedCharacter.maxHp);
                        GameData.Instance.HPEffector.ApplyHPEffect(GameData.Instance.unitedCharacter);
                    }
                }
            }
        }

        //ゲーム中断中
        public void Pause()
        {
            // Shows the pause overlay and pauses time through TimeManager, passing null.
            Inpause_button.SetActive(true);
            TimeManager.Instance.Pause(null);
            isPlaying = false;
        }
        
        //ゲーム再開
        public void Resume()
        {
            // Hides the overlay and restores time, undoing Pause.
            Inpause_button.SetActive(false);
            TimeManager.Instance.Restore();
            isPlaying = true;
        }

        //プレイヤーのターン時の初期化処理
        void PlayerTurnInit()
        {
            //各ターンカウントを減らす
            GameData.Instance.turnDecreaser.Execute();
            // Turn counters are lowered and the skill labels updated before the per-turn damage
            // stats are zeroed and the turn effects applied; EnemyTurnInit lowers counters before
            // applying effects in the same way.
            skillLabelViewer.SkillLabelViewerChecker();
            skillLabelViewer.SkillLabelCountMinus();
            //バフ計算値の初期化
            InitBuffStat();
            //効果終了の判定とステータスの更新
            GameData.Instance.turnController.ApplyTurnElementList();
            //アニメーションを立たせる
            GameData.Instance.InitLivePlayerCharacterAnimation();
            //プレイヤーの攻撃対象をロックオン状態に
            CharacterAI.FindEnemyObject(GameData.Instance.enemyPosition);
            GameData.Instance.playerActive = false;
            // Recording PlayerTurn makes the next WaveMove hand the turn to the enemies.
            GameData.Instance.previousTurn = GameData.TurnState.PlayerTurn;

            CharacterButtonCheck();
            GameData.Instance.CheckEnableButton();

            // Auto battle runs on CoroutineHelper rather than on this component.
            if (GameData.Instance.autoGame)
            {
                //オート戦闘
                CoroutineHelper.StartCoroutine(GameData.Instance.AutoAttack());
            }

            // Both turn inits finish by resetting the enemy layers.
            forceTutorial.SetAllEnemyLayer();
        }

        //敵のターン時の初期化処理
        void EnemyTurnInit()
        {
            //敵の攻撃カウンター初期化
            GameData.Instance.enemyAttackEndCount = 0;
            //各ターンカウントを減らす
            GameData.Instance.turnDecreaser.Execute();
            //効果終了の判定とステータスの更新
            GameData.Instance.turnController.ApplyTurnElementList();
            //敵のアニメーションを立たせる
            GameData.Instance.InitLiveEnemyCharacterAnimation();
            //プレイヤーのタップ操作を解除
            GameData.Instance.DestroyAllPlayerController();
            // enemyAttackEndCount, reset just above, is the index EnemyCombat uses to walk
            // enemyData from the start. Recording EnemyTurn here sends the next WaveMove to the
            // player.
            GameData.Instance.previousTurn = GameData.TurnState.EnemyTurn;

            PlayerButtonBlock();

            forceTutorial.SetAllEnemyLayer();
        }
        
        /// <summary>
        /// Inverts playerFirstAttack into previousTurn. For example, playerFirstAttack true stores
        /// EnemyTurn, so the first WaveMove starts a player turn; false stores PlayerTurn, so the
        /// enemies act first.
        /// </summary>
        void StartTurnInit()
        {
            GameData.Instance.previousTurn = GameData.Instance.playerFirstAttack ? GameData.TurnState.EnemyTurn : GameData.TurnState.PlayerTurn;
            GameData.Instance.turnState = GameData.TurnState.WaveMove;
        }

        /// <summary>
        /// Creates the wave viewer the first time and registers it in GameData. Later calls only
        /// refresh its text and the break badge.
        /// </summary>
        void WaveDisplay()
        {
            if (waveLabel == null)
            {
                GameObject G = Instantiate(ObjectLoader.Load("Prefabs/UI/InGameWaveViewer")) as GameObject;
                waveLabel = G.GetComponent<InGameWaveViewer>();
                GameData.Instance.inGameWaveViewer = G.GetComponent<InGameWaveViewer>();
            }
            // The index is shown as a one-based number, so wave index 0 of 3 waves is shown as 1
            // and 3.
            GameData.Instance.inGameWaveViewer.SetWaveString(GameData.Instance.currentWave + 1, GameData.Instance.enemyWaveData.Count);
            GameData.Instance.breakSkillBadge.TurnOnBadge();
        }

        //プレイヤーのスキル使用時のボタンロック
        void PlayerButtonBlock()
        {
            // Goes through one entry per player slot and disables the matching entry in
            // playerButtons.
            for (var i = 0; i < GameData.Instance.player.Count; i++)
            {
                GameData.Instance.playerButtons[i].isEnabled = false;
            }
        }

        //プレイヤーのターンを終了できるか判定
        bool PlayerTurnEndCheck()
        {
            //現在残っているキャラクター枚数
            int currentTurnPlayer = 0;
            //行動終了状態のキャラクター枚数
            int turnEnd = 0;
            // Empty slots don't count, and a live character without a Player_Controller counts as
            // not done. For example, 5 slots with 1 empty, 3 in ActionEnd and 1 without a
            // controller gives 4 against 3, which is false; all slots empty gives 0 against 0,
            // which is true.
            for (var i = 0; i < GameData.Instance.player.Count; i++)
            {
                if (null != GameData.Instance.player[i])
                {
                    currentTurnPlayer++;
                    if (GameData.Instance.player[i].GetComponent<Player_Controller>() != null &&
                        GameData.Instance.player[i].GetComponent<Player_Controller>().characterState == Character_Controller.Character_state.ActionEnd)
                    {
                        //行動終了状態
                        turnEnd++;
                    }
                }
            }
            //行動終了キャラクターが残存全体と同じ数ならターン終了できる条件を満たす
            return currentTurnPlayer == turnEnd;
        }
        
        //敵のアタック
        void EnemyCombat()
        {
            // Enemies act one at a time in enemyData order; enemyAttackEndCount is the index of
            // the next one. A dead enemy, or one whose currentAttackTurnCount is not 0, is skipped, one per
            // frame. While the united character has no HP, the turn never leaves EnemyTurn and
            // only the log below runs.
            if (GameData.Instance.unitedCharacter.CurrentHP > 0 && GameData.Instance.enemyAttackEndCount != GameData.Instance.enemyData.Count && !GameData.Instance.enemyAttackActive)
            {
                // Takes the enemy at the current index. The enemyAttackActive check above means a
                // new attacker is only picked once the previous attack has finished.
                GameObject currentEnemy = GameData.Instance.enemyData[GameData.Instance.enemyAttackEndCount];
				
				currentAttackingEnemy = currentEnemy;
				
                Enemy_Character enemyCharacter = currentEnemy.GetComponent<Enemy_Character>();
                // A live enemy whose attack countdown has reached zero gets an Enemy_Controller
                // aimed at the united character and set to Move. The active flag then blocks this
                // branch until the attack ends.
                if (enemyCharacter.CurrentHP > 0 && enemyCharacter.currentAttackTurnCount == 0 && GameData.Instance.unitedCharacter != null)
                {
					Enemy_Controller enemyController = currentEnemy.AddComponent<Enemy_Controller>();
					enemyController.targetObject = GameData.Instance.unitedCharacter.gameObject;
					enemyController.characterState = Character_Controller.Character_state.Move;
                    
                    GameData.Instance.enemyAttackActive = true;

                    StartCoroutine(EnemyAttack());
                }
                else
                {
                    // A skipped enemy moves the index on by one per frame.
                    GameData.Instance.enemyAttackEndCount++;
                }
            }

            else if(GameData.Instance.unitedCharacter.CurrentHP <= 0)
            {
                Debug.Log("Player HP Zero => GameOver");
            }

            else if (GameData.Instance.enemyAttackEndCount == GameData.Instance.enemyData.Count && !GameData.Instance.enemyAttackActive)
            {
                // Every enemy has been handled, so the index is reset and WaveMove picks the next
                // side.
                GameData.Instance.enemyAttackEndCount = 0;
                GameData.Instance.turnState = GameData.TurnState.WaveMove;
            }
        }

        //敵側初回行動
        void EnemyFirstMove()
        {
            // Only the first child of each position gets a controller. Its target is the position
            // itself, in the FristMove state.
            for (var i = 0; i < GameData.Instance.enemyPosition.Length; i++)
            {
                var position = GameData.Instance.enemyPosition[i];
                if (position.transform.childCount > 0)
                {
                    var enemy_Controller = position.transform.GetChild(0).gameObject.AddComponent<Enemy_Controller>();
                    enemy_Controller.targetObject = position;
                    enemy_Controller.characterState = Character_Controller.Character_state.FristMove;
                }
            }
        }

        /// <summary>
        /// Waits until enemyAttackActive clears; the comment in the loop names where that happens.
        /// If the attacker object is destroyed first, it clears the flag itself and sets
        /// cancelToken, and the index is then not advanced here.
        /// </summary>
        IEnumerator EnemyAttack()
        {
			bool cancelToken = false;

			while(GameData.Instance.enemyAttackActive) //SetState(ActionEnd)したときにfalseに
			{
				if(currentAttackingEnemy == null)
				{
					//何らかの事情でいきなり消えたりとかしたらアタッカーウォッチャーを解除
					GameData.Instance.enemyAttackActive = false;
					cancelToken = true;
				}

				yield return null;
			}


            if (!cancelToken)
            {

                // Read before the increment, so this is the same enemy EnemyCombat started.
                Enemy_Character enemyCharacter = GameData.Instance.enemyData[GameData.Instance.enemyAttackEndCount].GetComponent<Enemy_Character>();

                // Resets the enemy's attack countdown and refreshes its skill gauge. The increment
                // afterwards lets EnemyCombat move on to the next enemy.
                GameData.Instance.enemyStateTurnCounter.SetAttackTurnCount(enemyCharacter);

                enemyCharacter.enemyBar.GetComponent<EnemyBar>().SetSkillTurnGauge(enemyCharacter.currentSkillTurn);

                GameData.Instance.enemyAttackEndCount++;

            }
        }

        //スキルターンゲージ表示
        void PlayerSkillTurnManager()
        {
            // Fixed at five slots. The sprite name is the turn count as text, so 3 turns uses
            // sprite "3". At 0 the count is hidden and the ready marker and background are shown;
            // an empty slot hides all three.
            for (var i = 0; i < 5; i++)
            {
                if (GameData.Instance.player[i] != null)
                {
                    GameData.Instance.playerSkillTurnLabel[i].GetComponent<UISprite>().spriteName = (GameData.Instance.player[i].GetComponent<Player_Character>().currentSkillTurn).ToString();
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

        //キャラクターボタンの有効チェック
        void CharacterButtonCheck()
        {
            // Rebuilt as five flags from CheckLiveCharacter for slots 0 to 4. The wave-change and
            // continue loops go through this array.
            GameData.Instance.buttonUse = new[]{
                GameData.Instance.CheckLiveCharacter(0),
                GameData.Instance.CheckLiveCharacter(1),
                GameData.Instance.CheckLiveCharacter(2),
                GameData.Instance.CheckLiveCharacter(3),
                GameData.Instance.CheckLiveCharacter(4)
            };
        }

        //コンティニュー（一時的）
        void ContinueGame()
        {
            // The flag is cleared first so the continue runs once. The united character is
            // restored to maxHp, and the value passed to damageviewer.Create is oldHP minus
            // CurrentHP.
            GameData.Instance.ContinuedGame = false;
			
			Base_Character target = GameData.Instance.unitedCharacter;

            int MaxHP = target.maxHp;
			
            GameData.Instance.HPEffector.SetCurrentHP(target, MaxHP);
			GameData.Instance.damageviewer.Create( target.oldHP - target.CurrentHP, target.transform.position, Character_Controller.UseAttackType.Normal, target, target, false );
			GameData.Instance.HPEffector.ApplyHPEffect(target);
			
            // Does the same per-wave resets as a wave change, without moving to the next wave.
            CharacterButtonCheck();
            WaveDisplay();
            startCheck = false;
            breakSkillUse = false;
            GameData.Instance.CheckEnableButton();
            CharacterAI.FindEnemyObject(GameData.Instance.enemyPosition);

            for (var i = 0; i < GameData.Instance.buttonUse.Length; i++)
            {
                if (GameData.Instance.buttonUse[i])
                {
                    Destroy(GameData.Instance.player[i].GetComponent<Player_Controller>());
                }
            }

            GameData.Instance.chainViewer.TurnOffChain();
            GameData.Instance.attackSequencer.Initialize();
            // Enemy state is reset before the forced player turn, so no enemy keeps a controller
            // from before the continue.
            ContinueEffectEnemyApply();

            GameData.Instance.turnState = GameData.TurnState.PlayerTurn;
            PlayerTurnInit();
            // Restores time only after the new player turn has been set up.
            TimeManager.Instance.Restore();
        }

        //コンティニュー前に掛かっていたデバフ類をクリアする処理
        void ContinueEffectEnemyApply()
        {
            // For each enemy: the break value is zeroed, and the attack countdown is taken from
            // the table's startTurnCount, falling back to maxAttackTurnCount when that is 0. For
            // example, a start of 0 with a max of 3 gives 3. The skill turn is reset to max and
            // attackers are cleared.
            foreach (GameObject E in GameData.Instance.enemyData)
            {
                Enemy_Character enemy = E.GetComponent<Enemy_Character>();
                enemy.CurrentBreakValue = 0;
                enemy.currentAttackTurnCount = TableManager.Instance.GetDataByKey<EnemyData>(enemy.templateId.ToString()).startTurnCount;
                if ( enemy.currentAttackTurnCount == 0 )
                {
                    enemy.currentAttackTurnCount = enemy.maxAttackTurnCount;
                }
                enemy.currentSkillTurn = enemy.maxSkillTurn;
                enemy.enemyState = Enemy_Character.EnemyState.Normal;
                enemy.Attacker.Clear();
                enemy.Destroyer = null;

                GameData.Instance.enemyStateTurnCounter.CurrentTurnInit(enemy);
                GameData.Instance.enemyStateTurnCounter.TurnStateEffectInit(enemy);

                if (E.GetComponent<Enemy_Controller>() != null)
                {
                    // Removes a leftover Enemy_Controller so no enemy stays mid-action after a
                    // continue.
                    Destroy(E.GetComponent<Enemy_Controller>());
                }
            }
        }

        //バフ計算値の初期化
        void InitBuffStat()
        {
            // Zeros the seven per-turn damage totals on the united character and on every enemy at
            // the start of each player turn.
            GameData.Instance.unitedCharacter.continuesDamage = 0;
            GameData.Instance.unitedCharacter.skillAttackDamage = 0;
            GameData.Instance.unitedCharacter.skillDamage = 0;
            GameData.Instance.unitedCharacter.skillHitDamage = 0;
            GameData.Instance.unitedCharacter.breakSkillDamage = 0;
            GameData.Instance.unitedCharacter.breakSkillAttackDamage = 0;
            GameData.Instance.unitedCharacter.breakSkillHitDamage = 0;

            foreach (GameObject E in GameData.Instance.enemyData)
            {
                E.GetComponent<Enemy_Character>().continuesDamage = 0;
                E.GetComponent<Enemy_Character>().skillAttackDamage = 0;
                E.GetComponent<Enemy_Character>().skillDamage = 0;
                E.GetComponent<Enemy_Character>().skillHitDamage = 0;
                E.GetComponent<Enemy_Character>().breakSkillDamage = 0;
                E.GetComponent<Enemy_Character>().breakSkillAttackDamage = 0;
                E.GetComponent<Enemy_Character>().breakSkillHitDamage = 0;
            }
        }

        //ストーリーバトル終了
        IEnumerator QuestEnd()
        {
            //保存処理
            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().saveTutorialProgress = false;
            // The flag is cleared before the save call, so the wait below only ends on a
            // completion that arrives after the call.
            forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().SaveTutorialProgress(2);
            //保存が終了するまで待つ
            while (!forceTutorial.tutorialCommonObject.GetComponent<TutorialCommon>().saveTutorialProgress)
            {
                yield return null;
            }

            // From here the tutorial is over: button depth is reset, step checks stop, speed and
            // combo are reset, and the episode is marked ED.
            forceTutorial.SetCharacterButtonDepth(0);
            activeTutorial = false;
            TimeManager.Instance.NormalSpeed();
            GameData.Instance.comboController.ResetCombo();
            bool requestComplete = false;
            GameData.Instance.selectedEpisode.storyModeState = StoryModeState.ED;

            //勝利エフェクト生成
            SoundManager.Instance.SoundEffectPlay("sound/SE_9037", false, false, 0);
            // Waits for the victory effect to report that it has ended, then destroys it.
            GameObject endEffect = Instantiate(ObjectLoader.Load("Prefabs/Victory")) as GameObject;
            EffectEndNotifier isEndEffect = endEffect.GetComponent<EffectEndNotifier>();
            while (!isEndEffect.isEnd)
            {
                yield return new WaitForEndOfFrame();
            }
            isEndEffect.DestroyThisEffect();

            // Time stays paused while the result frame is shown. The frame starts at its start
            // animation's from position, and the quest result's StartAnimations is hooked in as
            // the frame's start delegate.
            TimeManager.Instance.Pause(this);
            GameObject resultFrame = NGUITools.AddChild(UIRoot.list[0].gameObject, ObjectLoader.Load("Prefabs/UI/ResultFrame") as GameObject) as GameObject;
            GameData.Instance.resultScreen = resultFrame;
            resultFrame.transform.localPosition = resultFrame.GetComponent<Result_Frame_Animation>().Start_Ani.from;
            GameObject questResultObject = NGUITools.AddChild(resultFrame, ObjectLoader.Load("Prefabs/UI/QuestResult") as GameObject) as GameObject;
            QuestResult questResult = questResultObject.GetComponent<QuestResult>();
            questResult.SetData(0, 5000);
            resultFrame.GetComponent<Result_Frame_Animation>().startAnimationDelegate = questResult.StartAnimations;
            yield return null;
            // First waits for the result's count-up to finish, then for the result frame to be
            // destroyed, which happens only outside this coroutine, before restoring time.
            while (questResult.isIncreasing)
            {
                yield return new WaitForEndOfFrame();
            }
            while (true)
            {
                if (resultFrame == null)
                {
                    TimeManager.Instance.Restore();
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }
        /// <summary>
        /// When the app goes to the background, the click handlers of system_buttons[1] are run
        /// through EventDelegate.Execute, as if that button had been pressed.
        /// </summary>
        void OnApplicationPause(bool pause){
            if (pause) {
                //一時停止等のイベント、repause直後だと機能しない
                EventDelegate.Execute(GameData.Instance.system_buttons[1].GetComponent<UIButton>().onClick);
            }
        }
        //レイドバトル終了
        IEnumerator RaidbossEnd()
        {
            // The end-mission request is sent first, so it runs while the victory effect plays.
            // The result screen waits for both the effect to end and the callback to set
            // requestComplete.
            TimeManager.Instance.NormalSpeed();
            GameData.Instance.comboController.ResetCombo();
            bool requestComplete = false;
            CServer.Instance.Raidboss.EndRaidMission(GameData.Instance.Server_Data.missionId, RaidData.Instance.totalDamage,
            (CResponse res) => {
                requestComplete = true;
            });

            //勝利エフェクト生成
            SoundManager.Instance.SoundEffectPlay("sound/SE_9037", false, false, 0);
            GameObject endEffect = Instantiate(ObjectLoader.Load("Prefabs/Victory")) as GameObject;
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
            // The time pause and the result frame setup match QuestEnd, but RaidResult is filled
            // from the server's endRaidMission data. Time is restored once the frame is destroyed.
            TimeManager.Instance.Pause(this);
            GameObject resultFrame = NGUITools.AddChild(UIRoot.list[0].gameObject, ObjectLoader.Load("Prefabs/UI/ResultFrame") as GameObject) as GameObject;
            GameData.Instance.resultScreen = resultFrame;
            resultFrame.transform.localPosition = resultFrame.GetComponent<Result_Frame_Animation>().Start_Ani.from;
            GameObject raidResultObject = NGUITools.AddChild(resultFrame, ObjectLoader.Load("Prefabs/UI/RaidResult") as GameObject) as GameObject;
            RaidResult raidResult = raidResultObject.GetComponent<RaidResult>();
            raidResult.Init(CServer.Instance.Raidboss.endRaidMission);
            yield return null;
            while (true)
            {
                if (resultFrame == null)
                {
                    TimeManager.Instance.Restore();
                    break;
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
