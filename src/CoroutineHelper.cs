using UnityEngine;
using System.Collections;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour, on an object that survives scene loads.
/// </summary>
public class CoroutineHelper : MonoBehaviour
{
    private static CoroutineHelper instance;

    /// <summary>
    /// Typed as MonoBehaviour so that Instance.StartCoroutine reaches the instance method, while
    /// CoroutineHelper.StartCoroutine reaches the static one below.
    /// </summary>
    public static MonoBehaviour Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("CoroutineHelper");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<CoroutineHelper>();
            }
            return instance;
        }
    }

    public static new Coroutine StartCoroutine(IEnumerator routine)
    {
        return Instance.StartCoroutine(routine);
    }
}
