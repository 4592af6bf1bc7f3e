// Stand-in for unity-webview's WebViewObject (global namespace): no browser; logs what it is asked to show.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<string> callback;

    public void Init(Action<string> cb = null) { callback = cb; Debug.Log("WebViewObject.Init"); }
    public void LoadURL(string url) => Debug.Log("WebViewObject.LoadURL: " + url);
    public void EvaluateJS(string js) => Debug.Log("WebViewObject.EvaluateJS: " + js);
    public void SetMargins(int left, int top, int right, int bottom) => Debug.Log("WebViewObject.SetMargins: " + left + "," + top + "," + right + "," + bottom);
    public void SetVisibility(bool v) => Debug.Log("WebViewObject.SetVisibility: " + v);

    /// <summary>What the page's script sends back (Unity.call(msg) in the real plug-in); reaches the Init callback.</summary>
    public void CallFromJS(string message) => callback?.Invoke(message);
}
