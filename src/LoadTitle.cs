using UnityEngine;

/// <summary>
/// The end of the forced tutorial: reloads the user data and opens the lobby, in place of the
/// return to the title that would log in again.
/// </summary>
public class LoadTitle : MonoBehaviour
{
    void Start()
    {
        Title.isAutoLogin = false;
        BackButtonManager.Instance.Init();
        CServer.Instance.User.GetUserData(r =>
        {
            SceneManager.Instance.GoTo(SceneName.LOBBY);
        });
    }
}
