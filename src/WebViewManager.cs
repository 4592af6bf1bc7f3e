/*
 * Shows a web page over the game and tears it down again. StartWebView creates a shadow overlay,
 * the web view, and exit and scroll-to-top buttons. It then builds a query string from the
 * parameters, with an optional session key and HMAC signature, and opens the URL in a way that
 * depends on the platform. EndWebView runs the stored end delegate once and destroys every object
 * StartWebView made. A message sent from the page is treated as a scene name: the manager moves to
 * that scene and then ends the web view.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class WebViewManager : MonoBehaviour
{
    /// <summary>
    /// WebView 종료 시 호출되는 델리게이트
    /// </summary>
    public delegate void EndWebviewDelegate();

    static WebViewManager _instance = null;
    WebViewObject webViewObject;
    GameObject shadowObject;
    GameObject exitButton;
    GameObject topButton;

    EndWebviewDelegate endDelegate;

    /// <summary>
    /// Creates a persistent GameObject on first access, so the manager lasts across scene loads.
    /// </summary>
    public static WebViewManager instance
    {
        get
        {
            if (_instance == null)
            {
                var obj = new GameObject ("WebViewManager");
				DontDestroyOnLoad (obj);
				_instance = obj.AddComponent<WebViewManager>();
            }

            return _instance;
        }
    }

    void Update ()
    {
    }

    /// <summary>
    /// WebView 시작
    /// </summary>
    /// <param name="URL">URL</param>
    /// <param name="endDelegate">WebView 종료시 호출되는 델리게이트</param>
    /// <param name="param">Param</param>
    /// <param name="sessionKeyNeeded">sessionKey 필요 여부</param>
    /// <param name="signatureNeeded">signature 필요 여부</param>
    public void StartWebView (string URL, EndWebviewDelegate endDelegate = null, KeyValuePair<string, string>[] param = null, bool sessionKeyNeeded = false, bool signatureNeeded = false)
    {
        // Only one web view can be open; a call made while one exists does nothing, and its
        // delegate and parameters are dropped.
        if (webViewObject != null)
        {
            return;
        }

        // ShadowObject 생성
        if (shadowObject != null)
        {
            Destroy(shadowObject);
        }
        shadowObject = Instantiate(Resources.Load("prefabs/UI/Gacha/Shadow")) as GameObject;

        webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
        // The page's message is taken as a scene name. When asset bundles are enabled, every scene
        // not in the list below gets the configured version appended before the scene change.
        webViewObject.Init((sceneName) =>
		{
			Debug.Log(string.Format("CallFromJS[{0}]", sceneName));
            if (Configuration.Instance.EnableAssetBundle)
            {
                if (sceneName != SceneName.TITLE &&
                    sceneName != SceneName.GACHANORMAL &&
                    sceneName != SceneName.GACHATIME &&
                    sceneName != SceneName.CHARACTERDETAILINFO &&
                    sceneName != SceneName.CHARACTERDETAILSKILL &&
                    sceneName != SceneName.CHARACTERDETAILACCESSORY &&
                    sceneName != SceneName.INVENTORYACCESSORY &&
                    sceneName != SceneName.INVENTORYITEM &&
                    sceneName != SceneName.ACCESSORYENHANCEMENT &&
                    sceneName != SceneName.ACCESSORYCRAFT &&
                    sceneName != SceneName.ACCESSORYEQUIPMENT &&
                    sceneName != SceneName.ACCESSORYEXTRACT &&
                    sceneName != SceneName.SELECTMISSIONNORMAL &&
                    sceneName != SceneName.SELECTMISSIONEVENT &&
                    sceneName != SceneName.FRIENDLISTREQUEST &&
                    sceneName != SceneName.FRIENDLISTSEARCH    )
                {
                    // For example, a scene "Shop" with version "12" becomes "Shop_12".
                    sceneName += "_" + Configuration.Instance.version;
                }
            }
			
            SceneManager.Instance.GoTo(sceneName);
            // The web view closes right after the scene change is requested, and the end delegate
            // fires at that point.
            EndWebView();
		});

        // exitButton생성
        exitButton = Instantiate(Resources.Load("Prefabs/UI/WebView/WebViewExitButton")) as GameObject;
        Button btn = exitButton.GetComponentInChildren<Button>();
        // The exit button closes through the same EndWebView path, so cleanup and the delegate
        // behave the same either way.
        btn.onClick.AddListener(EndWebView);

        // delegate 저장
        this.endDelegate = endDelegate;

        // topButton생성
        topButton = Instantiate(Resources.Load("Prefabs/UI/WebView/WebViewTopButton")) as GameObject;
        Button topBtn = topButton.GetComponentInChildren<Button>();
        topBtn.onClick.AddListener(ScrollToTopWebView);

        webViewObject.SetMargins(0, 0, 100, 0);

        StringBuilder paramSB = new StringBuilder();
        if (param != null)
        {
            foreach (KeyValuePair<string, string> pair in param)
            {
                if (!string.IsNullOrEmpty(pair.Key) && !string.IsNullOrEmpty(pair.Value))
                {
                    // Pairs with an empty key or an empty value are skipped. Each pair is prefixed
                    // with "&", so {("a","1"),("b","")} gives "&a=1".
                    paramSB.Append("&" + pair.Key + "=" + pair.Value);
                }
            }
        }

        // Copy taken before the session key is added, so the editor log shows the URL without it.
        string logURL = URL;

        if (sessionKeyNeeded)
        {
            URL = URL + "?sessionKey=" + CServer.Instance.SessionKey;
        }

        if (signatureNeeded)
        {
            // The HMAC-SHA1 key is the user ID. The signed text is "sessionKey=<key>" followed by
            // the parameter string, URL-unescaped.
            HMACSHA1 signatureAlgo = new HMACSHA1(Encoding.UTF8.GetBytes(AccountManager.Instance.GetUserID()));
            byte[] hash = signatureAlgo.ComputeHash(Encoding.UTF8.GetBytes(System.Uri.UnescapeDataString("sessionKey=" + CServer.Instance.SessionKey + paramSB.ToString())));
            signatureAlgo.Clear();
            // The 20-byte hash, such as "AB-CD-…", loses its dashes and becomes lowercase hex,
            // "abcd…", 40 characters long.
            paramSB.Append("&signature=" + System.BitConverter.ToString(hash).Replace("-", string.Empty).ToLower());

            Debug.Log("paramSB : " + paramSB.ToString());
        }

        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
                Debug.Log("Editor Webview Start" + logURL);
                // In the editor the page opens in the external browser, while the web view object
                // is still created and made visible.
                Application.OpenURL(URL + paramSB.ToString());
                break;
            case RuntimePlatform.Android:
                webViewObject.LoadURL(URL + paramSB.ToString());
                break;
            case RuntimePlatform.IPhonePlayer:
                webViewObject.LoadURL(URL + paramSB.ToString());
                // On iOS, after load, window.Unity.call is defined. It sends a message by briefly
                // adding an iframe whose src is 'unity:' plus the message. A second script calls
                // it with 'clicked' on every click.
                webViewObject.EvaluateJS(
                "window.addEventListener('load', function() {\twindow.Unity = {\t\tcall:function(msg) {\t\t\tvar iframe = document.createElement('IFRAME');\t\t\tiframe.setAttribute('src', 'unity:' + msg);\t\t\tdocument.documentElement.appendChild(iframe);\t\t\tiframe.parentNode.removeChild(iframe);\t\t\tiframe = null;\t\t}\t}}, false);");
                webViewObject.EvaluateJS(
                "window.addEventListener('load', function() {\twindow.addEventListener('click', function() {\t\tUnity.call('clicked');\t}, false);}, false);");
                break;
        }
		webViewObject.SetVisibility(true);
    }

    /// <summary>
    /// WebView 강제 종료
    /// </summary>
    public void EndWebView()
    {
        // The delegate is cleared after it runs, so a second close call does not fire it again.
        if (webViewObject != null)
        {
            if (endDelegate != null)
            {
                endDelegate();
                endDelegate = null;
            }

            Destroy(webViewObject.gameObject);
            Destroy(exitButton);
            Destroy(topButton);
            Destroy(shadowObject);
        }
    }

    /// <summary>
    /// WebView 화면 상단으로 이동
    /// </summary>
    void ScrollToTopWebView()
    {
        if (webViewObject != null)
        {
            // Runs only while a web view exists, so a stray button press after closing does
            // nothing.
            webViewObject.EvaluateJS("window.scrollTo(0, 0);");
        }
    }
}
