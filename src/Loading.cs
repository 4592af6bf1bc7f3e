/*
 * Shows a loading screen while another scene loads additively. Start loads
 * SceneManager.Instance.LoadingSceneName and then moves a progress bar forward on a frame count
 * until LoadComplete or PassComplete is called. Both finish the scene swap through SceneManager,
 * wait for loading objects, then destroy the loading UI and this object. LoadComplete also adjusts
 * the scissor cameras and unloads asset bundles. Start registers this instance as SceneManager's
 * LoadManager so other code can call these completion methods.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {

    public GameObject loadingUI;
    public GameObject loadingSpeech;
    public GameObject effectObject;
    public UIProgressBar progress;
    public Camera[] cameras;
    private bool loadComplete;

    private string loadingScene;

    /// <summary>
    /// The number of frames for the bar to fill. Awake replaces it with the target frame rate.
    /// </summary>
    private int fullcount = 30;

	// Use this for initialization
    void Awake()
    {
        // With a target frame rate of 30 the bar fills in about 30 frames, and in 60 for the game
        // view after doubling.
        fullcount = Application.targetFrameRate;
        progress.value = 0;
        Application.backgroundLoadingPriority = ThreadPriority.Low;
    }

	IEnumerator Start () {

        //GameView 가 이전 씬(스택 포함) 인 경우로 예외 처리.
        if(DeviceSettings.IsTablet) {
            if( SceneManager.Instance.StartSceneName.Contains( "GameView" ) ) {
                // StartSceneName is set to "Loading" only for UpdateCamera and then restored, so
                // Complete can still find "GameView" in it.
                SceneManager.Instance.StartSceneName = "Loading";
                Scissor.self.UpdateCamera( cameras );
                SceneManager.Instance.StartSceneName = "GameView";
            }
            else {
                SceneManager.Instance.StartSceneName = "Loading";
                Scissor.self.UpdateCamera( cameras );
            }
        }
        else {
            SceneManager.Instance.StartSceneName = "Loading";
            Scissor.self.UpdateCamera( cameras );
        }

        SceneManager.Instance.LoadManager = this;
        loadComplete = false;
        loadingScene = SceneManager.Instance.LoadingSceneName;

        if(!SceneManager.Instance.IsLoadingAdditive)
            loadingUI.SetActive(true);

        //to GameView Loading
        if(loadingScene == SceneName.GAMEVIEW || loadingScene == SceneName.TUTORIALGAMEVIEW)
        {
            progress.gameObject.SetActive(true);

            loadingSpeech.gameObject.SetActive(true);
            effectObject.SetActive(false);

            fullcount *= 2;
        }

        AsyncOperation async = Application.LoadLevelAdditiveAsync(loadingScene);

        yield return async;

        // Shown after the load unless completion has already happened.
        if(!loadComplete)
            loadingUI.SetActive(true);

        int i = 0;
        float fake = 0;
        // Each frame adds 1/fullcount, for example 1/60 per frame. Values of 1 or more are never
        // written, so the loop ends through loadComplete or through Complete setting the bar to 1.
        while(!loadComplete && progress.value < 1f)
        {
            i++;

            fake = (float)i / (float)fullcount;

            if(fake < 1f)
            {
                progress.value = fake;
            }
            else
            {
                fake = 0.99f;
            }

            yield return null;
        }
	}

    public void LoadComplete()
    {
        StartCoroutine(Complete());
    }

    IEnumerator Complete()
    {
        // Setting the bar to 1 also ends the loop in Start.
        progress.value = 1f;
        SceneManager.Instance.LoadLevelAdditiveAsyncAfter(loadingScene, true);

        //unload때문에 강제로 1초 대기(원래 1초 기다리려고 하였으나 이음새 자연스럽게 0.5초로 단축)
        yield return new WaitForSeconds(0.5f);

        // Waits frame by frame while SceneManager reports loading objects.
        while (SceneManager.Instance.LoadingObjectCheck())
        {
            yield return null;
        }
        Destroy(loadingUI);

        loadComplete = true;
        Debug.Log("Loading complete");
        // On tablets, the back stack is reversed when the start scene was the game view, and the
        // last scissor is kept when it was the main lobby. Other devices always destroy the last
        // scissor.
        if(DeviceSettings.IsTablet) {
            if( SceneManager.Instance.StartSceneName.Contains("GameView") ) {
                Scissor.self.BackStackReverse();
            }

            if( !SceneManager.Instance.StartSceneName.Contains( "MainLobby" ) ) {
                Scissor.self.DestroyLastScissor();
            }
        }
        else {
            Scissor.self.DestroyLastScissor();

        }
        Destroy(gameObject);
        // Unload(false) releases the bundles but keeps the assets already loaded from them.
        if(Configuration.Instance.EnableAssetBundle) {
            if(ObjectLoader.ImageBundle != null && ObjectLoader.ImageBundle.mainAsset != null) {
                ObjectLoader.ImageBundle.Unload(false);
            }

            if(ObjectLoader.resourceBundle != null && ObjectLoader.resourceBundle.mainAsset != null) {
                ObjectLoader.resourceBundle.Unload(false);
            }
        }
    }


    //튜토리얼용.
    public void PassComplete()
    {
        // The tutorial path runs the same sequence as LoadComplete, without the scissor and asset
        // bundle steps.
        StartCoroutine(PassingComplete());
    }

    IEnumerator PassingComplete()
    {
        progress.value = 1f;
        SceneManager.Instance.LoadLevelAdditiveAsyncAfter(loadingScene, true);

        //unload때문에 강제로 1초 대기(원래 1초 기다리려고 하였으나 이음새 자연스럽게 0.5초로 단축)
        yield return new WaitForSeconds(0.5f);

        while(SceneManager.Instance.LoadingObjectCheck())
        {
            yield return null;
        }
        Destroy(loadingUI);
        
        loadComplete = true;
        Destroy(gameObject);
    }

    public void LoadOtherScene(string SceneName)
    {
        // Completes the current load first and then navigates to the named scene.
        LoadComplete();
        SceneManager.Instance.GoTo(SceneName);
    }

    IEnumerator LoadOtherScene_Async(string SceneName)
    {
        SceneManager.Instance.LoadLevelAdditiveAsyncAfter(loadingScene, true);

        yield return null;
        loadingScene = SceneName;
        AsyncOperation async = Application.LoadLevelAdditiveAsync(SceneName);

        yield return async;
    }
}
