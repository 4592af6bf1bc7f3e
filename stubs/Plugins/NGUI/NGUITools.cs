// Stand-in for NGUI (Tasharen): NGUITools helpers, RealTime, UIRoot and UICamera, without input or rendering.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    // A new empty child under parent, on the parent's layer.
    public static GameObject AddChild(this GameObject parent) => AddChild(parent, true);

    public static GameObject AddChild(this GameObject parent, bool undo)
    {
        var go = new GameObject();
        Attach(parent, go);
        return go;
    }

    // A copy of prefab under parent, on the parent's layer.
    public static GameObject AddChild(this GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab) as GameObject;
        Attach(parent, go);
        return go;
    }

    static void Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null) return;
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static bool GetActive(Behaviour mb) => mb && mb.enabled && mb.gameObject.activeInHierarchy;

    public static bool GetActive(GameObject go) => go && go.activeInHierarchy;

    public static GameObject GetRoot(GameObject go)
    {
        Transform t = go.transform;
        while (t.parent != null) t = t.parent;
        return t.gameObject;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        Transform t = go.transform;
        for (int i = 0, n = t.childCount; i < n; ++i) SetLayer(t.GetChild(i).gameObject, layer);
    }
}

// NGUI's clock that ignores the time scale.
public static class RealTime
{
    public static float time => Time.unscaledTime;
    public static float deltaTime => Time.unscaledDeltaTime;
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    protected virtual void OnEnable() { list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
}

public class UICamera : MonoBehaviour
{
    static readonly List<UICamera> cameras = new List<UICamera>();

    // Stands in for UnityEngine.RaycastHit (not in the engine stand-in): the part NGUI's callers read.
    public struct RaycastHit
    {
        public Collider collider;
    }

    // The collider hit by the last touch: that of the object the host's last tap went to.
    public static RaycastHit lastHit => new RaycastHit { collider = UnityEngine.StandIn.Runner.Tapped ? UnityEngine.StandIn.Runner.Tapped.collider : null };

    // Camera of the first active UICamera, else the scene's main camera.
    public static Camera mainCamera
    {
        get
        {
            foreach (var c in cameras)
            {
                var cam = c ? c.GetComponent<Camera>() : null;
                if (cam != null) return cam;
            }
            return Camera.main;
        }
    }

    protected virtual void OnEnable() { cameras.Add(this); }
    protected virtual void OnDisable() { cameras.Remove(this); }
}
