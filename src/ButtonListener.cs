/*
 * Handles the in-game UI buttons: character attack and skill buttons, the auto and double-speed
 * toggles, pause and resume, and the quit confirmation. Each public handler except Resume,
 * Continue, CreateEndCheckDialog and GameOver first asks CheckButtonIgnoreCase whether input is
 * blocked, and returns early if it is. button_click maps the pressed button's name to a character
 * slot and gives that character a fresh Player_Controller aimed at EventListener's current target.
 * It then either queues a chained normal attack or fires a skill. The toggle buttons flip a
 * private ButtonState, swap sprite names, and disable their parent's collider for about a second
 * through BlockButtonOneSecond.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using Shield.InGame.UI;
using Shield.InGame.Core;
using Shield.InGame.Character;

public class ButtonListener : MonoBehaviour
{
    /// <summary>
    /// Per-toggle state: Normal is off and Pressed is on, and each click of the matching button
    /// flips it.
    /// </summary>
    private enum ButtonState
    {
        Normal,
        Pressed
    }

    private ButtonState speedButtonState = ButtonState.Normal;
    private ButtonState autoButtonState = ButtonState.Normal;
    private ButtonState pauseButtonState = ButtonState.Normal;

    /// <summary>
    /// The index of each entry is the character slot i used for buttonUse, player and
    /// playerButtons, so the order must match those arrays.
    /// </summary>
    private string[] buttons = new string[] {
        "CharacterButton1",
        "CharacterButton2",
        "CharacterButton3",
        "CharacterButton4",
        "CharacterButton5",
    };

    /// <summary>
    /// Shown while the game is paused and hidden again by Continue.
    /// </summary>
    [SerializeField] private GameObject Inpause_button;
    [SerializeField] private GameObject uiRoot;

    AudioSource audiosource = null;
    AudioClip audiodata;

    GameObject touchEffect;

    void Start()
    {
        audiosource = this.gameObject.GetComponent<AudioSource>();
        touchEffect = ObjectLoader.Load("effect/chain/chain_touch_P") as GameObject;
    }

    /// <summary>
    /// Walks every slot whose entry is contained in button_name and whose buttonUse flag is still
    /// set. For each such slot it replaces the character's controller, points it at the current
    /// target, configures a normal chain attack or a skill, and finally sets the character to Move.
    /// </summary>
    public void button_click(string button_name, bool useSkill = false)
    {
        if (CheckButtonIgnoreCase())
        {
            return;
        }

        // While the chain display is visible, clicks are accepted only as long as its timer is
        // still running.
        if (GameData.Instance.chainViewer.ChainBody.activeSelf)
        {
            if (!GameData.Instance.chainViewer.chainTimer.IsRunning())
            {
                return;
            }
        }

        // The EventListener is looked up on every click, and the loop below dereferences it, so
        // one must exist in the scene.
        EventListener event_listener = FindObjectOfType<EventListener>() as EventListener;

        for (int i = 0; i < buttons.Length; i++)
        {
            // 캐릭터 죽음 상태 고려해서 공격버튼 Block.
            if (GameData.Instance.buttonUse[i] && button_name.Contains(buttons[i]))
            {
                // The slot is skipped, leaving its button usable, when there is no target or the
                // target is already playing its Die animation.
                if (event_listener.currentTargetEnemy == null || event_listener.currentTargetEnemy.GetComponent<AnimationController>().currentState == AnimationController.AnimationState.Die)
                    continue;

                audiosource.PlayOneShot(audiodata);
                // DestroyImmediate removes the old controller at once, so the character never
                // carries two Player_Controller components when the new one is added.
                if (GameData.Instance.player[i].GetComponent<Player_Controller>() != null) DestroyImmediate(GameData.Instance.player[i].GetComponent<Player_Controller>());
                Player_Controller player_con = GameData.Instance.player[i].AddComponent<Player_Controller>() as Player_Controller;

                // ExistTarget is true if either a target or an arrow exists, so selectUsing can be
                // true with no arrow shown.
                if (event_listener.ExistTarget()) {
                    player_con.selectUsing = true;
                } else {
                    player_con.selectUsing = false;
                }

                player_con.targetObject = event_listener.currentTargetEnemy;
                GameData.Instance.old_target = player_con.targetObject;

                if (!useSkill)
                {
                    GameData.Instance.soundManager.EventPlay(GameData.Instance.soundManager.attackButtonClip);
                    player_con.useAttackTypes = Character_Controller.UseAttackType.Normal;
                    player_con.isChain = true;
                    // ChainEnqueue returns the chain count; any count above zero is cast straight
                    // to a ChainSwitch.ChainState and displayed.
                    player_con.chainCnt = GameData.Instance.attackSequencer.ChainEnqueue(i, useSkill);
                    if (player_con.chainCnt > 0)
                    {
                        GameData.Instance.chainViewer.ShowChain((ChainSwitch.ChainState)player_con.chainCnt, player_con.GetComponent<Base_Character>().characterType);
                    }
                    NGUITools.AddChild(GameData.Instance.playerButtons[i].gameObject, touchEffect);
                    // Locks this slot until buttonUse[i] is set true again, so the same character
                    // cannot attack twice.
                    GameData.Instance.buttonUse[i] = false;
                    GameData.Instance.playerButtons[i].isEnabled = false;
                }
                else
                {
                    player_con.useAttackTypes = Character_Controller.UseAttackType.Skill;
                    // Resets the skill counter to its maximum.
                    GameData.Instance.player[i].GetComponent<Player_Character>().currentSkillTurn = GameData.Instance.player[i].GetComponent<Player_Character>().maxSkillTurn;
                    GameData.Instance.MainCamera_Object.GetComponent<SkillLabelViewer>().SkillLabelCountInit(i);
                    GameData.Instance.MainCamera_Object.GetComponent<HideandSeek>().isView = false;
                    GameData.Instance.ingamebarmng.GetComponent<HideandSeek>().isView = false;
                    // Clearing systemButtonSwitch makes CheckButtonIgnoreCase reject every button
                    // until it is set again.
                    GameData.Instance.systemButtonSwitch = false;
                    event_listener.DestroyArrow();
                }

                player_con.characterState = Character_Controller.Character_state.Move;
            }
        }
    }

    /// <summary>
    /// On switching on, AutoAttack is started through CoroutineHelper rather than this component,
    /// then autoGame is set. On switching off, only autoGame is cleared.
    /// </summary>
    public void AutoMode(GameObject button)
    {
        if (CheckButtonIgnoreCase())
        {
            return;
        }

        // The collider lives on the parent, which is also where the UIButton's sprite is changed.
        StartCoroutine(BlockButtonOneSecond(button.transform.parent.gameObject));

        switch (autoButtonState)
        {
            case ButtonState.Normal:
                autoButtonState = ButtonState.Pressed;
                button.GetComponent<UISprite>().spriteName = "headmenu_auto2";
                button.transform.parent.GetComponent<UIButton>().normalSprite = "headmenu_auto2";

                CoroutineHelper.StartCoroutine(GameData.Instance.AutoAttack());

                GameData.Instance.autoGame = true;
                break;
            case ButtonState.Pressed:
                autoButtonState = ButtonState.Normal;
                button.GetComponent<UISprite>().spriteName = "headmenu_auto";
                button.transform.parent.GetComponent<UIButton>().normalSprite = "headmenu_auto";
                GameData.Instance.autoGame = false;
                break;
        }
    }

    /// <summary>
    /// Toggles double speed, swapping the speed icon on both the sprite and its parent UIButton.
    /// </summary>
    public void X2Mode(GameObject button)
    {
        if (CheckButtonIgnoreCase())
        {
            return;
        }

        StartCoroutine(BlockButtonOneSecond(button.transform.parent.gameObject));

        switch (speedButtonState)
        {
            case ButtonState.Normal:
                speedButtonState = ButtonState.Pressed;
                button.GetComponent<UISprite>().spriteName = "headmenu_speed2";
                button.transform.parent.GetComponent<UIButton>().normalSprite = "headmenu_speed2";
                // NormalSpeed is called before TwiceSpeed so doubling always starts from the
                // normal rate.
                TimeManager.Instance.NormalSpeed();
                TimeManager.Instance.TwiceSpeed();
                break;
            case ButtonState.Pressed:
                speedButtonState = ButtonState.Normal;
                button.GetComponent<UISprite>().spriteName = "headmenu_speed";
                button.transform.parent.GetComponent<UIButton>().normalSprite = "headmenu_speed";
                TimeManager.Instance.NormalSpeed();
                break;
        }
    }

    public void Pause()
    {
        if (CheckButtonIgnoreCase())
        {
            return;
        }

        TimeManager.Instance.Pause(null);
        Inpause_button.SetActive(true);

        // Registers Resume as this popup's close callback, so closing it through BackButtonManager
        // resumes the game.
        BackButtonManager.Instance.PushPopup(gameObject, new BackButtonManager.Depth.CloseEventDelegate(Resume));
    }

    public void Resume()
    {
        // Finds the menu button by its full hierarchy path, so renaming any object on that path
        // makes the lookup fail.
        Continue(GameObject.Find("UI Root/UpUI/System_button/Menu").gameObject);
    }

    /// <summary>
    /// Restores time, hides the pause overlay, briefly blocks the menu button, and pops the popup
    /// that Pause pushed.
    /// </summary>
    public void Continue(GameObject menuButton)
    {
        TimeManager.Instance.Restore();
        Inpause_button.SetActive(false);

        StartCoroutine(BlockButtonOneSecond(menuButton));

        BackButtonManager.Instance.PopPopup();
    }

    /// <summary>
    /// Spawns the quit dialog under uiRoot, fills it with the gold, silver and bronze box counts,
    /// and wires its OK button to GameOver.
    /// </summary>
    public void CreateEndCheckDialog()
    {
        GameObject go = NGUITools.AddChild(uiRoot, ObjectLoader.Load("Prefabs/UI/quest/Dialog_EndCheck") as GameObject);

        InGameBar data = GameData.Instance.ingamebarmng.ingamebar;
        go.GetComponent<EndCheckDialog>().SetData(data.goldBox.Current_Number, data.silverBox.Current_Number, data.bronzeBox.Current_Number);
        go.GetComponent<EndCheckDialog>().selectOK = new DialogBase.SelectOK(GameOver);
    }

    public void GameOver()
    {
        // Speed is reset to normal before the scene change.
        TimeManager.Instance.NormalSpeed();

        SceneManager.Instance.GoTo(SceneName.LOBBY);

        if (Configuration.Instance.EnableAssetBundle)
        {
            // Unload(true) also unloads the assets already loaded from the character bundle.
            ObjectLoader.characterDataBundle.Unload(true);
        }
    }

    /// <summary>
    /// Returns true when input must be ignored. That covers any paused object, a missing or moving
    /// wave viewer, a moving camera or bar, or systemButtonSwitch being off. The checks run in this
    /// order, so the null test comes before isMoving is read.
    /// </summary>
    private bool CheckButtonIgnoreCase()
    {
        if (TimeManager.Instance.ExistPausedObject())
        {
            return true;
        }

        if (GameData.Instance.inGameWaveViewer == null)
        {
            return true;
        }

        if (GameData.Instance.inGameWaveViewer.isMoving)
        {
            return true;
        }

        if (GameData.Instance.MainCamera_Object.GetComponent<HideandSeek>().isMoving)
        {
            return true;
        }

        if (GameData.Instance.ingamebarmng.GetComponent<HideandSeek>().isMoving)
        {
            return true;
        }

        if (!GameData.Instance.systemButtonSwitch)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Disables the button's BoxCollider and counts one second down by Time.deltaTime once per
    /// frame before enabling it again. At 60 frames per second that is about 60 frames. The object
    /// must have a BoxCollider.
    /// </summary>
    IEnumerator BlockButtonOneSecond(GameObject buttonObject)
    {
        float blockedTime = 1f;

        buttonObject.GetComponent<BoxCollider>().enabled = false;

        while (blockedTime > 0f)
        {
            blockedTime -= Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        buttonObject.GetComponent<BoxCollider>().enabled = true;
    }
}
