using UnityEngine;

/// <summary>
/// After the login: fetches the bundle list and the user data, then lets the tutorial progress
/// decide the next scene (a tutorial step, or LoadTitle and the lobby once it is over).
/// Asset bundles are off, so nothing is downloaded here.
/// </summary>
public class BundleScene : MonoBehaviour
{
    void Start()
    {
        CServer.Instance.Common.GetBundleList(r =>
        {
            CGetBundleList bundles = Configuration.Instance.BundleList;
            if (Configuration.Instance.EnableAssetBundle && bundles != null && !bundles.AllBundleVersionCompare())
            {
                Debug.LogWarning("Asset bundles are out of date; this build loads from Resources.");
            }
            CServer.Instance.User.GetUserData(rr =>
            {
                TutorialManager.Instance.CheckTutorialProgress();
            });
        });
    }
}
