/*
 * Runs the terms-of-service consent dialog. The link button opens the configured terms URL in a
 * web view. The cancel button destroys the dialog and calls selectNO, and the OK button records
 * consent in PlayerPrefs and calls selectOK. Unity carries out Destroy at the end of the frame, so
 * the callbacks still run on a live component.
 */
using UnityEngine;

public class DialogPolicy : MonoBehaviour
{
    public delegate void SelectOK();
    public SelectOK selectOK = null;
    public delegate void SelectNO();
    public SelectNO selectNO = null;
    
    /// <summary>
    /// タイトル
    /// </summary>
    public Title title;

    /// <summary>
    /// 利用規約表示
    /// </summary>
    public void TermsAndConditionsViewer()
    {
        WebViewManager.instance.StartWebView( Configuration.Instance.CommonConfig.termsOfServiceUrl, null, null, false, false );
        GameObject.Find("Camera").camera.enabled = false;
        GameObject.Find("Camera").camera.enabled = true;
    }

    /// <summary>
    /// キャンセルボタン管理
    /// </summary>
    public void close()
    {
        SoundManager.Instance.CancleSoundPlay();

        Destroy(gameObject);
        if (null != selectNO)
        {
            selectNO();
        }
    }

    /// <summary>
    /// OKボタン管理
    /// </summary>
    public void yes()
    {
        SoundManager.Instance.OKSoundPlay();
        Destroy(gameObject);
        // The key "policy" is set to "true" as the stored record of acceptance.
        PlayerPrefs.SetString("policy", "true");


        if (null != selectOK)
        {
            selectOK();
        }   
    }

}
