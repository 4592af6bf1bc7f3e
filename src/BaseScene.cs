/*
 * Base for overlay UI scenes that register on a shared scene stack once loading ends and
 * unregister on Close. Start runs a coroutine that waits for loading, hides the previous top scene
 * unless the last scene was a lobby, pushes this scene, moves the shared quick bar under it and
 * makes its first camera the main one. Close reverses these steps, reactivating the scene below or
 * the main menu, and then destroys this object. Subclasses that override Start or Close need the
 * base bodies for the stack to stay consistent.
 */
using UnityEngine;
using System.Collections;

public class BaseScene : MonoBehaviour {

    public Camera[] cameras;
    public bool onQuickbar;

    Camera oldCamera;

    public virtual void OnEnable ()
    {
        // Scissor resolution is refreshed only when SceneManager does not already track this
        // object.
        if (!SceneManager.Instance.ContainsScene(this.gameObject))
            Scissor.self.UpdateResolution();
    }
    public virtual void Start () {
        StartCoroutine (LoadingWating ());
    }
    IEnumerator LoadingWating()
    {
        // 로딩 끝낸 후 집어 넣어 주어요..
        while( SceneManager.Instance.LoadingObjectCheck () ) {
            yield return null; 
        }


        if( SceneManager.Instance.GetLastScene () != SceneName.LOBBY 
         && SceneManager.Instance.GetLastScene () != SceneName.TUTORIALLOBBY ) {
            SceneManager.Instance.UIStack.Peek().SetActive(false);
        }
        SceneManager.Instance.UIStack.Push(this.gameObject);
        SceneManager.Instance.MainMenu.SetActive(false);
        // Changing the parent keeps the world scale, so the local scale is reset to one
        // afterwards.
        SceneManager.Instance.QuickBar.transform.parent = transform;
        SceneManager.Instance.QuickBar.transform.localScale = Vector3.one;
        SceneManager.Instance.QuickBar.GetComponent<Quickbar>().baseScene = this;
        SceneManager.Instance.QuickBar.SetActive(onQuickbar);
        // The previous camera is kept so that Close can restore it; cameras needs at least one
        // element.
        oldCamera = SceneManager.Instance.currentMainCamera;
        SceneManager.Instance.currentMainCamera = cameras[0];
        SceneManager.Instance.LoadManager.LoadComplete();
        SceneManager.Instance.QuickBar.GetComponent<Quickbar>().TriggerButtons();
        BackButtonManager.Instance.PushScene(this.gameObject);
    }

    public virtual void Update () {
    
    }
    public virtual void Close()
    {
        BackButtonManager.Instance.PopScene();
        SceneManager.Instance.StartSceneName = "MainLobby";
        // With more than one entry, this scene is popped and the new top gets the quick bar and
        // its own onQuickbar setting; otherwise the stack is cleared and the main menu comes back
        // with the quick bar shown.
        if( SceneManager.Instance.UIStack.Count > 1 ) {
            SceneManager.Instance.UIStack.Pop();
            GameObject scene = SceneManager.Instance.UIStack.Peek();
            SceneManager.Instance.QuickBar.transform.parent = scene.transform;
            SceneManager.Instance.QuickBar.GetComponent<Quickbar>().baseScene = scene.GetComponent<BaseScene>();
            SceneManager.Instance.QuickBar.SetActive(scene.GetComponent<BaseScene>().onQuickbar);
            scene.SetActive(true);
        }
        else {
            SceneManager.Instance.UIStack.Clear();
            SceneManager.Instance.QuickBar.transform.parent = SceneManager.Instance.MainMenu.transform;
            SceneManager.Instance.MainMenu.SetActive(true);
            SceneManager.Instance.QuickBar.GetComponent<Quickbar>().baseScene = null;
            SceneManager.Instance.QuickBar.SetActive(true);
        }

        Scissor.self.DestroyLastScissor();

        SceneManager.Instance.currentMainCamera = oldCamera;
        // Destroy takes effect at the end of the frame, so the calls after it still run on this
        // object.
        Destroy(this.gameObject);

        SceneManager.Instance.PopScene();
        SceneManager.Instance.QuickBar.GetComponent<Quickbar>().TriggerButtons();
    }
}
