/*
 * Drives the fast tutorial battle through a single next button that steps through a fixed chain of
 * sequence values. Instance creates a persistent object on first access. Init finds the
 * ForceTutorialFSM, creates the button once under its UIRoot, clears old handlers and registers
 * one handler for the current step. A click runs RefreshTutorial, which stores the new step,
 * resets the wave, informs the FSM and clears the handlers. It also sets activeSequence, so the
 * next Update registers the handler for the following step.
 */
using UnityEngine;

public class TutorialFastBattle : MonoBehaviour
{
    private static TutorialFastBattle instance;
    /// <summary>
    /// The object survives scene loads through DontDestroyOnLoad. A new one is made only while no
    /// instance exists.
    /// </summary>
    public static TutorialFastBattle Instance {
        get {
            if( instance == null ) {
                GameObject g = new GameObject( "TutorialSequence" );
                DontDestroyOnLoad( g );
                instance = g.AddComponent<TutorialFastBattle>();
            }
            return instance;
        }
    }

    /// <summary>
    /// The explicit values matter, because RefreshTutorial casts a step to
    /// ForceTutorialFSM.TutorialForceState by its integer value. WAVE1 is 0, WAVE2 is 20, WAVE3 is
    /// 30, WAVE4 is 48, and the unnumbered GAME_RESULT is 49.
    /// </summary>
    public enum Sequence
    {
        WAVE1,
        WAVE2 = 20,
        WAVE3 = 30,
        WAVE4 = 48,
        GAME_RESULT,
    }
    private Sequence currentSequence;
    private ForceTutorialFSM tutorialFSM;
    public GameObject nextTutorialButton;
    /// <summary>
    /// Starts true, so the first Update also tries to register a handler. RefreshNextButtonEvent
    /// returns at once while tutorialFSM is still unset.
    /// </summary>
    public bool activeSequence = true;

    private void Start()
    {
    }

    private void Update()
    {
        // RefreshNextButtonEvent runs once per activation and the flag is then lowered. More
        // handlers are added only after RefreshTutorial raises the flag again.
        if( !this.activeSequence ) { return; }
        RefreshNextButtonEvent();
        this.activeSequence = false;
    }

    public void Init()
    {
        tutorialFSM = GameObject.Find( "ForceTutorial" ).GetComponent<ForceTutorialFSM>();
        //チュートリアル用の次の画面へ飛ばすボタンを作成
        if( this.nextTutorialButton == null ) {
            this.nextTutorialButton = NGUITools.AddChild( tutorialFSM.UIRoot, ObjectLoader.Load( "Prefabs/Tutorial/NextTutorial", false ) as GameObject );
            this.nextTutorialButton.transform.localPosition = new Vector3( 886f, 330f, 0f );
        }
        if( this.nextTutorialButton.GetComponent<UIButton>().onClick.Count > 0 ) {
            this.nextTutorialButton.GetComponent<UIButton>().onClick.Clear();
        }
        RefreshNextButtonEvent();
    }

    public void RefreshNextButtonEvent()
    {
        // Nothing is registered until Init has found the FSM.
        if( !tutorialFSM ) { return; }
        // Each step registers a handler that moves to the step after it, from WAVE1 through to
        // GAME_RESULT. GAME_RESULT registers itself, so later clicks keep repeating that final
        // step and its wave reset.
        switch( this.currentSequence )
        {
            case Sequence.WAVE1:
                this.nextTutorialButton.GetComponent<UIButton>().onClick.Add( new EventDelegate( () => { RefreshTutorial( Sequence.WAVE2 ); } ) );
                break;
            case Sequence.WAVE2:
                this.nextTutorialButton.GetComponent<UIButton>().onClick.Add( new EventDelegate( () => { RefreshTutorial( Sequence.WAVE3 ); } ) );
                break;
            case Sequence.WAVE3:
                this.nextTutorialButton.GetComponent<UIButton>().onClick.Add( new EventDelegate( () => { RefreshTutorial( Sequence.WAVE4 ); } ) );
                break;
            case Sequence.WAVE4:
                nextTutorialButton.GetComponent<UIButton>().onClick.Add( new EventDelegate( () => { RefreshTutorial( TutorialFastBattle.Sequence.GAME_RESULT ); } ) );
                break;
            case Sequence.GAME_RESULT:
                nextTutorialButton.GetComponent<UIButton>().onClick.Add( new EventDelegate( () => { RefreshTutorial( TutorialFastBattle.Sequence.GAME_RESULT ); } ) );
                break;
            default: break;
        }
    }

    //シーケンスごとに処理
    public void RefreshTutorial( Sequence sequence)
    {
        this.currentSequence = sequence;
        Next_Wave();
        // Clearing the handlers after use means one click advances exactly one step. The next
        // handler comes from Update.
        this.tutorialFSM.RefreshTutorialState( (ForceTutorialFSM.TutorialForceState)this.currentSequence );
        this.nextTutorialButton.GetComponent<UIButton>().onClick.Clear();
        this.activeSequence = true;
    }

    //ターン開始時.
    public void Next_Turn()
    {
        // Holds five flags for party slots 0 to 4. Index 4 is the companion that the loader
        // appends.
        GameData.Instance.buttonUse = new bool[] {  GameData.Instance.CheckLiveCharacter(0),
                                                    GameData.Instance.CheckLiveCharacter(1),
                                                    GameData.Instance.CheckLiveCharacter(2),
                                                    GameData.Instance.CheckLiveCharacter(3),
                                                    GameData.Instance.CheckLiveCharacter(4) };
        GameData.Instance.turnState = GameData.TurnState.WaveMove;
    }

    //ウェーブ開始時.
    public void Next_Wave()
    {
        //敵情報を削除.
        foreach( GameObject obj in GameData.Instance.enemyData ) {
            // Every object in enemyData must carry an Enemy_Character. Its characterName is passed
            // to the pool's CharacterEnd together with the object.
            GameData.Instance.enemyCharacterObjectPool.CharacterEnd( obj.GetComponent<Enemy_Character>().characterName, obj );
        }
        // Clears the enemy count and the attack and first-move flags, then reinitializes the
        // attack sequencer, so the next wave starts from a reset turn state.
        GameData.Instance.liveEnemyCount = 0;
        Shield.InGame.CharacterAI.FindEnemyObject( GameData.Instance.enemyPosition );
        GameData.Instance.turnState = GameData.TurnState.WaveMove;
        GameData.Instance.enemyAttackActive = false;
        GameData.Instance.firstCount = 0;
        GameData.Instance.enemyFirstMove = false;
        GameData.Instance.attackSequencer.Initialize();
    }
}
