/*
 * A single shared instance that battle scripts read and write. Scene objects assign themselves
 * into the scene-part fields. Initialize resets turn counters and flags and builds fresh battle
 * logic before each battle. After characters exist under playerPosition, GetPlayerCharacterObject
 * fills player by slot. CheckEnableButton and AutoAttack then index player and buttonUse by that
 * same slot number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Shield.InGame;
using Shield.InGame.Character;
using Shield.InGame.Core;
using Shield.InGame.Effect;
using Shield.InGame.Item;
using Shield.InGame.Skill;

/// <summary>
/// The state of the battle being played and the battle's shared parts. The chosen episode, the
/// companion, the leader skill and the battle's parts are in GameDataBattle.cs.
/// </summary>
public partial class GameData
{
    public enum TurnState
    {
        GameStart,
        WaveMove,
        PlayerTurn,
        /// <summary>
        /// An alias with the same value as PlayerTurn, so comparisons under either name match.
        /// </summary>
        Player = PlayerTurn,
        EnemyTurn,
        GameEnd,
    }

    /// <summary>
    /// Experience and gold the finished mission gave.
    /// </summary>
    public class Rewards
    {
        public int exp;
        public int gold;
    }

    private static GameData instance;

    public static GameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameData();
            }
            return instance;
        }
    }

    // Mission and party chosen before the battle.
    public CStartMission Server_Data;
    public int Select_Party;
    public MissionData mission_data;
    public List<EnemyWaveData> enemyWaveData = new List<EnemyWaveData>();
    public ArrayList formation_data = new ArrayList();
    public ArrayList characterData = new ArrayList();
    public RewardData[] collectRewardData;
    public Rewards rewards = new Rewards();
    public bool enddingComicPlay;

    // Turn flow.
    public TurnState turnState = TurnState.GameStart;
    public TurnState previousTurn = TurnState.GameStart;
    public int currentWave;
    public int firstCount;
    public int liveEnemyCount;
    public int enemyAttackEndCount;
    public int Player_active_count;
    public bool enemyAttackActive;
    public bool enemyFirstMove;
    public bool playerActive;
    public bool playerFirstAttack = true;
    public bool BreakSkillActive;
    public bool CameraZoom_Use = true;
    public bool ContinuedGame;
    public bool autoGame;
    public bool systemButtonSwitch = true;
    public bool isLoadComplete;
    /// <summary>
    /// One entry per character button. Index i drives the button named "CharacterButton" + (i + 1).
    /// </summary>
    public bool[] buttonUse = new bool[] { true, true, true, true, true };

    // Characters and their places.
    public List<GameObject> player = new List<GameObject>();
    public List<GameObject> enemyData = new List<GameObject>();
    public Base_Character unitedCharacter;
    public GameObject[] playerPosition;
    public GameObject[] enemyPosition;
    public GameObject unitedPosition;
    public GameObject useAreaSkillPosition;
    public GameObject old_target;
    public GameObject Character_cutin;
    public EnemyCharacterObjectPool enemyCharacterObjectPool;

    // Scene parts.
    public GameObject MainCamera_Object;
    public GameObject resultScreen;
    public UIButton[] playerButtons;
    public GameObject[] system_buttons;
    public GameObject[] playerSkillTurnLabel;
    public GameObject[] playerSkillTurnBackground;
    public GameObject[] playerSkillReady;
    public Texture2D[] Numbers;
    public SpriteChanger background;
    public DamageViewer damageviewer;
    public InGameBarManager ingamebarmng;
    public PointBarManager Pointbarmng;
    public BreakSkillBadge breakSkillBadge;
    public ChainViewer chainViewer;
    public Combo comboController;
    public InGameSound soundManager;
    public PlayerBuffController playerBuffController;
    public PlayerHPManager HPEffector;

    // Battle logic.
    public CharacterCreate charactercreate;
    public AttackSequencer attackSequencer;
    public TurnController turnController;
    public TurnDecreaser turnDecreaser;
    public EventManager eventManager;
    public ItemDropRandomizer ItemDrop;

    partial void InitializeBattleParts();

    /// <summary>
    /// Clears the last battle and makes fresh battle logic; scene parts register themselves.
    /// </summary>
    public void Initialize()
    {
        // Mission data, wave data, positions and scene parts are not reset here. They carry over
        // from the last battle until something overwrites them.
        turnState = TurnState.GameStart;
        previousTurn = TurnState.GameStart;
        currentWave = 0;
        firstCount = 0;
        liveEnemyCount = 0;
        enemyAttackEndCount = 0;
        Player_active_count = 0;
        enemyAttackActive = false;
        enemyFirstMove = false;
        playerActive = false;
        playerFirstAttack = true;
        BreakSkillActive = false;
        CameraZoom_Use = true;
        ContinuedGame = false;
        autoGame = false;
        systemButtonSwitch = true;
        isLoadComplete = false;
        enddingComicPlay = false;
        buttonUse = new bool[] { true, true, true, true, true };
        player = new List<GameObject>();
        enemyData = new List<GameObject>();
        rewards = new Rewards();
        unitedCharacter = null;
        old_target = null;
        Character_cutin = null;
        // New logic objects each battle, so none keeps state from the last one. Anything still
        // holding an old reference keeps the old object.
        charactercreate = new CharacterCreate();
        attackSequencer = new AttackSequencer();
        turnController = new TurnController();
        turnDecreaser = new TurnDecreaser();
        eventManager = new EventManager();
        ItemDrop = new ItemDropRandomizer();
        HPEffector = new PlayerHPManager();
        InitializeBattleParts();
    }

    /// <summary>
    /// Collects the player character made under each player position; an empty slot stays null so
    /// indices match the party slots.
    /// </summary>
    public void GetPlayerCharacterObject()
    {
        // The list is rebuilt, so its length always equals playerPosition's length. A null
        // position also yields a null entry.
        player = new List<GameObject>();
        for (int i = 0; playerPosition != null && i < playerPosition.Length; i++)
        {
            Player_Character character = playerPosition[i] != null ? playerPosition[i].GetComponentInChildren<Player_Character>() : null;
            player.Add(character != null ? character.gameObject : null);
        }
    }

    public bool CheckLiveCharacter(int index)
    {
        // Out-of-range indices and empty slots count as not alive. A destroyed GameObject also
        // compares equal to null in Unity.
        if (index < 0 || index >= player.Count || player[index] == null)
        {
            return false;
        }
        Base_Character character = player[index].GetComponent<Base_Character>();
        // A character with HP of 0 or less counts as dead.
        return character != null && character.CurrentHP > 0;
    }

    /// <summary>
    /// A character button works only while its slot may still act this turn.
    /// </summary>
    public void CheckEnableButton()
    {
        for (int i = 0; playerButtons != null && i < playerButtons.Length; i++)
        {
            if (playerButtons[i] != null)
            {
                // All three conditions must hold. For example, a slot whose buttonUse is true but
                // whose character has 0 HP stays disabled, and so does any button beyond
                // buttonUse's length.
                playerButtons[i].isEnabled = i < buttonUse.Length && buttonUse[i] && CheckLiveCharacter(i);
            }
        }
    }

    public void DestroyAllPlayerController()
    {
        foreach (GameObject item in player)
        {
            if (item != null && item.GetComponent<Player_Controller>() != null)
            {
                // Removes only the controller component and leaves the character objects in place.
                Object.Destroy(item.GetComponent<Player_Controller>());
            }
        }
    }

    public void InitLivePlayerCharacterAnimation()
    {
        SetIdle(player);
    }

    public void InitLiveEnemyCharacterAnimation()
    {
        SetIdle(enemyData);
    }

    private static void SetIdle(List<GameObject> characters)
    {
        foreach (GameObject item in characters)
        {
            // Missing or dead characters keep their current animation.
            if (item == null || item.GetComponent<Base_Character>() == null || item.GetComponent<Base_Character>().CurrentHP <= 0)
            {
                continue;
            }
            AnimationController animation = item.GetComponent<AnimationController>();
            if (animation != null)
            {
                animation.ChangeState(AnimationController.AnimationState.Idle);
            }
        }
    }

    /// <summary>
    /// While auto play is on, taps every usable character button once each player turn.
    /// </summary>
    public IEnumerator AutoAttack()
    {
        // Waits one frame before the first check.
        yield return null;
        while (autoGame)
        {
            // The listener is looked up on every pass, so a replaced listener is found. Without
            // one, the loop only waits.
            ButtonListener listener = Object.FindObjectOfType<ButtonListener>();
            if (turnState == TurnState.PlayerTurn && listener != null)
            {
                // The loop stops mid-turn as soon as autoGame turns false. With three usable
                // characters, one pass takes about 3 × 0.3 + 0.5 = 1.4 seconds.
                for (int i = 0; i < buttonUse.Length && autoGame; i++)
                {
                    if (buttonUse[i] && CheckLiveCharacter(i))
                    {
                        // Button names are 1-based, so slot 0 taps "CharacterButton1".
                        listener.button_click("CharacterButton" + (i + 1));
                        yield return new WaitForSeconds(0.3f);
                    }
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
}
