/*
 * Tracks open dialogs, popups and screens in three separate stacks. Opening code pushes an entry
 * and closing code pops it, and each Push must be paired with its Pop. Each frame Update watches
 * for Escape. Back then discards entries whose objects were destroyed and acts only on the
 * highest-priority non-empty stack. The singleton creates its own persistent GameObject on first
 * access.
 */
using UnityEngine;
using System.Collections.Generic;
using Shield.Dialog;

/// <summary>
/// The back key (Escape): closes the top dialog, else the top popup through the close event it
/// was pushed with, else the top screen. At the title or the lobby it asks to quit.
/// </summary>
public class BackButtonManager : MonoBehaviour
{
    /// <summary>One entry of a stack: the object and what closes it.</summary>
    public class Depth
    {
        public delegate void CloseEventDelegate();

        public GameObject target;
        public CloseEventDelegate closeEvent;

        public Depth(GameObject target, CloseEventDelegate closeEvent)
        {
            this.target = target;
            this.closeEvent = closeEvent;
        }
    }

    private static BackButtonManager instance;

    public static BackButtonManager Instance
    {
        get
        {
            // Created lazily on first use. DontDestroyOnLoad keeps the stacks alive across scene
            // loads.
            if (instance == null)
            {
                GameObject go = new GameObject("BackButtonManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<BackButtonManager>();
            }
            return instance;
        }
    }

    public Stack<GameObject> DialogStack = new Stack<GameObject>();
    private Stack<Depth> popupStack = new Stack<Depth>();
    private Stack<GameObject> sceneStack = new Stack<GameObject>();
    private bool quitAsked;

    public void Init()
    {
        DialogStack.Clear();
        popupStack.Clear();
        sceneStack.Clear();
        quitAsked = false;
    }

    public void PushScene(GameObject scene)
    {
        sceneStack.Push(scene);
    }

    /// <summary>
    /// A pop on an empty stack is ignored rather than throwing InvalidOperationException.
    /// </summary>
    public void PopScene()
    {
        if (sceneStack.Count > 0)
        {
            sceneStack.Pop();
        }
    }

    public void PushPopup(GameObject popup, Depth.CloseEventDelegate closeEvent)
    {
        popupStack.Push(new Depth(popup, closeEvent));
    }

    public void PopPopup()
    {
        if (popupStack.Count > 0)
        {
            popupStack.Pop();
        }
    }

    public void PushDialog(GameObject dialog)
    {
        DialogStack.Push(dialog);
    }

    public void PopDialog()
    {
        if (DialogStack.Count > 0)
        {
            DialogStack.Pop();
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Back();
        }
    }

    void Back()
    {
        // Entries whose objects went with an unloaded scene are dropped first.
        while (DialogStack.Count > 0 && DialogStack.Peek() == null) DialogStack.Pop();
        while (popupStack.Count > 0 && popupStack.Peek().target == null) popupStack.Pop();
        while (sceneStack.Count > 0 && sceneStack.Peek() == null) sceneStack.Pop();

        if (DialogStack.Count > 0)
        {
            // A DialogConfirm answers No and a DialogBase closes. A dialog with neither component
            // stays open, and this key press does nothing else.
            GameObject dialog = DialogStack.Peek();
            DialogConfirm confirm = dialog.GetComponent<DialogConfirm>();
            if (confirm != null)
            {
                confirm.No();
            }
            else if (dialog.GetComponent<DialogBase>() != null)
            {
                dialog.GetComponent<DialogBase>().Close();
            }
            return;
        }
        if (popupStack.Count > 0)
        {
            // The close event pops its own entry.
            Depth popup = popupStack.Peek();
            // A popup pushed with a null close event keeps its entry on top. Every later back
            // press then stops here.
            if (popup.closeEvent != null)
            {
                popup.closeEvent();
            }
            return;
        }
        if (sceneStack.Count == 0)
        {
            return;
        }
        GameObject scene = sceneStack.Peek();
        // Any screen with BaseScene closes. Title and MainLobby without BaseScene offer to quit
        // instead.
        BaseScene baseScene = scene.GetComponent<BaseScene>();
        if (baseScene != null)
        {
            baseScene.Close();
        }
        else if (!quitAsked && (scene.GetComponent<Title>() != null || scene.GetComponent<MainLobby>() != null))
        {
            // quitAsked blocks a second confirm while one is showing. The cancel callback clears
            // it, and confirming calls Application.Quit.
            quitAsked = true;
            new DialogTools(string.Empty, "ApplicationQuit", DialogType.Confirm, Application.Quit, () => quitAsked = false);
        }
    }
}
