using UnityEngine;

/// <summary>
/// The developer's server URL box (prefab Prefabs/UI/ServerUrl, made by CreateInputArea): shows
/// the URL in use and, on its OK button, points CServer at the URL typed in.
/// </summary>
public class ServerUrlInput : MonoBehaviour
{
    public UILabel ServerUrlInputText;

    public void ApplyServerUrl()
    {
        if (!string.IsNullOrEmpty(ServerUrlInputText.text))
        {
            CServer.Instance.ServerUrlChanger(ServerUrlInputText.text.Trim());
        }
        Destroy(gameObject);
    }
}
