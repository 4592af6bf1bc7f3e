using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The game's scene flow. GoTo opens a scene through the "Loading" scene: whole scenes (lobby,
/// story, game view) replace everything, the menu screens (BaseScene) load additively over the
/// lobby. The loaded scene calls LoadManager.LoadComplete, and Loading then reports it here
/// (LoadLevelAdditiveAsyncAfter) so it goes on the scene stack. Title, BundleScene and LoadTitle
/// are loaded directly and start a new stack. The screens' own state (tabs, the character
/// shown, the saved story) is in SceneManager.Screens.cs.
/// </summary>
public partial class SceneManager : MonoBehaviour
{
    private static SceneManager instance;

    public static SceneManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("SceneManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<SceneManager>();
            }
            return instance;
        }
    }

    /// <summary>Names of the scenes that have finished loading, the current one on top.</summary>
    public Stack<string> sceneStack = new Stack<string>();
    /// <summary>The open menu screens (BaseScene roots), the front one on top.</summary>
    public Stack<GameObject> UIStack = new Stack<GameObject>();

    public GameObject QuickBar;
    public GameObject MainMenu;
    public Camera currentMainCamera;
    public Loading LoadManager;
    public string StartSceneName = "Title";
    public string LoadingSceneName = string.Empty;
    public bool IsLoadingAdditive;
    public int MainLobbyVisitingCount;

    private bool isLoading;
    private int loadingObjectCount;
    private float buttonBlockedUntil;
    private float clock;

    /// <summary>
    /// A tap is taken only while this is set; a button clears it, and it comes back a moment
    /// later so that one tap cannot fire twice.
    /// </summary>
    public bool buttonEnable
    {
        get { return clock >= buttonBlockedUntil; }
        set { buttonBlockedUntil = value ? 0f : clock + 0.2f; }
    }

    void Update()
    {
        clock += Time.unscaledDeltaTime;
    }

    /// <summary>The scene shown now: the one being loaded, else the top of the stack.</summary>
    public string CurrentSceneName
    {
        get { return isLoading ? LoadingSceneName : GetLastScene(); }
    }

    public string GetLastScene()
    {
        return sceneStack.Count > 0 ? sceneStack.Peek() : string.Empty;
    }

    public void GoTo(string sceneName)
    {
        string target = sceneName;
        SelectTab(ref target);
        Debug.Log("SceneManager.GoTo : " + target);
        if (target == SceneName.TITLE || target == SceneName.BUNDLE || target == SceneName.LOADTITLE)
        {
            isLoading = false;
            UIStack.Clear();
            sceneStack.Clear();
            sceneStack.Push(target);
            Application.LoadLevel(target);
            return;
        }
        if (target == SceneName.LOBBY)
        {
            MainLobbyVisitingCount++;
        }
        isLoading = true;
        LoadingSceneName = target;
        IsLoadingAdditive = !IsWholeScene(target);
        if (IsLoadingAdditive)
        {
            Application.LoadLevelAdditiveAsync(SceneName.LOADING);
        }
        else
        {
            Application.LoadLevel(SceneName.LOADING);
        }
    }

    /// <summary>Maps a sub-screen name to its scene and sets the tab it opens on.</summary>
    partial void SelectTab(ref string name);

    static bool IsWholeScene(string name)
    {
        return name == SceneName.LOBBY || name == SceneName.TUTORIALLOBBY || name == SceneName.GAMEVIEW
            || name == SceneName.TUTORIALGAMEVIEW || name == SceneName.STORYMODE || name == SceneName.CHEATSCENE;
    }

    /// <summary>
    /// Called by Loading once the scene it loaded reports complete; addStack puts it on the
    /// scene stack.
    /// </summary>
    public void LoadLevelAdditiveAsyncAfter(string sceneName, bool addStack)
    {
        if (addStack)
        {
            sceneStack.Push(sceneName);
        }
        if (sceneName == LoadingSceneName)
        {
            isLoading = false;
        }
    }

    public void PopScene()
    {
        if (sceneStack.Count > 0)
        {
            sceneStack.Pop();
        }
    }

    public void ClearSceneStack()
    {
        sceneStack.Clear();
    }

    /// <summary>Starts the stacks over, as after the title.</summary>
    public void SceneStackInit()
    {
        sceneStack.Clear();
        UIStack.Clear();
    }

    public bool ContainsScene(GameObject scene)
    {
        return UIStack.Contains(scene);
    }

    /// <summary>Objects still loading (banner downloads) hold the loading screen.</summary>
    public void AddLoadingObject()
    {
        loadingObjectCount++;
    }

    public void EndLoadingObject()
    {
        if (loadingObjectCount > 0)
        {
            loadingObjectCount--;
        }
    }

    public bool LoadingObjectCheck()
    {
        return loadingObjectCount > 0;
    }
}
