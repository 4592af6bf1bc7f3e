/*
 * Keeps track of the enemy the player is targeting, and keeps a target arrow and the weakness
 * icons on the character buttons in step with it. On each key-down, Update raycasts at the input
 * point. A hit on the enemy or immovable layer selects that object, unless it is dying or auto
 * mode is on. Hits on the immovable layer also drive some tutorial steps. Every frame, the arrow
 * is shown during the player's turn and hidden otherwise, and two flags keep the weakness viewers
 * from being refreshed every frame. ButtonListener reads currentTargetEnemy and ExistTarget and
 * calls DestroyArrow.
 */
using UnityEngine;
using Shield.StoryLink.Struct;
using Shield.InGame;
using Shield.InGame.Character;
using Shield.InGame.Core;
using TurnState = GameData.TurnState;

public class EventListener : MonoBehaviour
{
    /// <summary>
    /// Unity layer indices compared with the layer of the hit collider.
    /// </summary>
    private const int enemyLayer = 10;
    private const int immovableLayer = 16;

    public GameObject currentTargetEnemy = null;
    public GameObject targetArrow;

    private GameObject targetArrowResource;

    /// <summary>
    /// Set by EnableWeaknessViewer and DisableWeaknessViewer, which keep these two flags opposite
    /// to each other.
    /// </summary>
    private bool isAlreadyEnableWeakness = false;
    private bool isAlreadyDisabledWeakness = false;

    #region Unity API

    // Use this for initialization
    void Awake()
    {
        targetArrowResource = ObjectLoader.Load("UI/Target") as GameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input_Handler.Instance.KeyDown())
        {
            RaycastHit2D hit;
            // A raycast with a zero direction returns the collider lying under the touched world
            // point.
            hit = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint(Input_Handler.Instance.current_postion), Vector2.zero);

            if (hit.collider != null && hit.collider.gameObject.layer == enemyLayer && !GameData.Instance.autoGame)
            {
                if (hit.collider.gameObject.GetComponent<CharacterDie>() != null && hit.collider.gameObject.GetComponent<CharacterDie>().isDying)
                {
                    return;
                }

                currentTargetEnemy = hit.collider.gameObject;

                if (targetArrow == null)
                {
                    // The arrow is created only once and then reused. It is parented to the target
                    // so it follows it, which also means destroying the target destroys the arrow.
                    targetArrow = Instantiate(targetArrowResource, currentTargetEnemy.transform.position + new Vector3(0, 13, 0), currentTargetEnemy.transform.localRotation) as GameObject;
                }

                targetArrow.transform.parent = currentTargetEnemy.transform;
                // Overrides the spawn offset, so the arrow always sits at (-1, 15, -2) from the
                // target.
                targetArrow.transform.position = currentTargetEnemy.transform.position + new Vector3(-1, 15, -2);
            }
            else if (hit.collider != null && hit.collider.gameObject.layer == immovableLayer && !GameData.Instance.autoGame)
            {
                if (hit.collider.gameObject.GetComponent<CharacterDie>() != null && hit.collider.gameObject.GetComponent<CharacterDie>().isDying)
                {
                    return;
                }

                currentTargetEnemy = hit.collider.gameObject;

                if (targetArrow == null)
                {
                    targetArrow = Instantiate(targetArrowResource, currentTargetEnemy.transform.position + new Vector3(0, 13, 0), currentTargetEnemy.transform.localRotation) as GameObject;
                }

                targetArrow.transform.parent = currentTargetEnemy.transform;
                targetArrow.transform.position = currentTargetEnemy.transform.position + new Vector3(-1, 15, -2);

                // 튜토리얼 관련
                ForceTutorialFSM force_tutorial = GameObject.Find("ForceTutorial").GetComponent<ForceTutorialFSM>();
                // In these two steps, the target is redirected to the first child of Enemy_5 while
                // the arrow stays on the tapped object. With no child present, the method returns
                // before the weakness icons are updated.
                if (force_tutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL20 ||
                    force_tutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL24)
                {
                    GameObject immovable = GameObject.Find("Enemy(Clone)/Enemy_5").gameObject;
                    if (immovable.transform.childCount == 0)
                    {
                        return;
                    }

                    currentTargetEnemy = immovable.transform.GetChild(0).gameObject;
                }
                else if (force_tutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL16 ||
                    force_tutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL38 ||
                    force_tutorial.tutorialForceState == ForceTutorialFSM.TutorialForceState.TUTORIAL41)
                {
                    TutorialCommon common_tutorial = GameObject.Find("TutorialCommon(Clone)").GetComponent<TutorialCommon>();
                    common_tutorial.FinishTutorial();
                }
            }
            else
            {
                bool isEnable = false;

                // A miss clears the target only when no stored button reports being pressed.
                foreach (Button_ObjectStore btm in GameData.Instance.Buttons_store)
                {
                    if (btm.Get_pressbutton())
                    {
                        isEnable = true;
                    }
                }

                if (!isEnable)
                {
                    // In the tutorial the previous target is kept, although the arrow is still
                    // destroyed.
                    if (GameData.Instance.selectedEpisode.selectedGame != SelectedGame.Tutorial)
                    {
                        currentTargetEnemy = CharacterAI.FindEnemyObject(GameData.Instance.enemyPosition);
                    }
                    DestroyImmediate(targetArrow);
                }
            }

            // After the arrow has been destroyed, Unity's overloaded null check treats it as null
            // here, so the weakness icons are turned off.
            if (targetArrow != null && currentTargetEnemy != null)
            {
                EnableWeaknessViewer();
            }
            else
            {
                DisableWeaknessViewer();
            }
        }

        if (GameData.Instance.turnState == TurnState.Player)
        {
            // This also catches a target that has been destroyed, through Unity's null check. A
            // fallback enemy is picked, but the arrow is not recreated until the next tap.
            if (currentTargetEnemy == null)
            {
                DestroyImmediate(targetArrow);
                currentTargetEnemy = CharacterAI.FindEnemyObject(GameData.Instance.enemyPosition);
            }

            if (targetArrow != null)
            {
                targetArrow.SetActive(true);

                // The flag limits the refresh to the first player-turn frame after the icons were
                // disabled.
                if (!isAlreadyEnableWeakness)
                {
                    EnableWeaknessViewer();
                }
            }
        }
        else
        {
            if (currentTargetEnemy != null && targetArrow != null)
            {
                targetArrow.SetActive(false);
            }

            if (!isAlreadyDisabledWeakness)
            {
                DisableWeaknessViewer();
            }
        }


    }

    #endregion

    #region Functions

    /// <summary>
    /// Pushes the target's characterProperties to every button's WeaknessViewer, so
    /// currentTargetEnemy must have an Enemy_Character component.
    /// </summary>
    void EnableWeaknessViewer()
    {
        isAlreadyEnableWeakness = true;
        isAlreadyDisabledWeakness = false;

        for (int i = 0; i < GameData.Instance.playerButtons.Length; i++)
        {
            GameData.Instance.playerButtons[i].GetComponentInChildren<WeaknessViewer>().SetData(currentTargetEnemy.GetComponent<Enemy_Character>().characterProperties);
        }
    }

    void DisableWeaknessViewer()
    {
        isAlreadyEnableWeakness = false;
        isAlreadyDisabledWeakness = true;

        // 전체 약점 속성 끄기.
        for (int i = 0; i < GameData.Instance.playerButtons.Length; i++)
        {
            GameData.Instance.playerButtons[i].GetComponentInChildren<WeaknessViewer>().Disable();
        }
    }

    /// <summary>
    /// Unlike DestroyArrow, this also forgets the target, which makes the next player-turn frame
    /// pick a new one.
    /// </summary>
    public void ReleaseTargetAndDestroyArrow()
    {
        currentTargetEnemy = null;

        if (targetArrow != null)
        {
            DestroyImmediate(targetArrow);
        }
    }

    public void DestroyArrow()
    {
        if(targetArrow != null)
        {
            DestroyImmediate(targetArrow);
        }
    }

    /// <summary>
    /// True if either a target or an arrow exists.
    /// </summary>
    public bool ExistTarget()
    {
        bool exist_bool = false;
        if (currentTargetEnemy != null || targetArrow != null)
        {
            exist_bool = true;
        }

        return exist_bool;
    }
    #endregion
}
