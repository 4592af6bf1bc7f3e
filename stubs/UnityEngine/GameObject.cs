// Stand-in for the Unity engine (UnityEngine): GameObject, Component, Behaviour and Transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool selfActive = true;
        internal bool isAsset;   // a prefab placeholder: outside the scene, never active in hierarchy
        internal bool keep;      // DontDestroyOnLoad
        internal bool dying;     // being destroyed: inactive, but not yet == null
        internal string tagName = "Untagged";
        internal int layerNo;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset)
        {
            objName = name ?? "";
            isAsset = asset;
            tr = new Transform();
            tr.go = this;
            comps.Add(tr);
            if (!asset) Engine.roots.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => tr;
        /// <summary>
        /// Any string is accepted in this stub, unlike Unity, which throws when the tag is not
        /// defined in the tag manager.
        /// </summary>
        public string tag { get => tagName; set => tagName = value; }
        /// <summary>
        /// Any int is stored in this stub, unlike Unity, which rejects values outside 0..31 with an
        /// error.
        /// </summary>
        public int layer { get => layerNo; set => layerNo = value; }
        public bool activeSelf => selfActive;
        public bool activeInHierarchy => !destroyed && !dying && selfActive && (tr.parentTr is null ? !isAsset : tr.parentTr.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (selfActive == value || destroyed) return;
            bool was = activeInHierarchy;
            selfActive = value;
            if (was != activeInHierarchy) Engine.Propagate(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType, true);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (var c in comps) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() => Collect<T>(false, false, false).ToArray();
        public Component[] GetComponents(Type type) => Collect<Component>(false, false, false, type).ToArray();
        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
        public Component GetComponentInChildren(Type type)
        {
            var l = Collect<Component>(true, false, false, type);
            return l.Count > 0 ? l[0] : null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(true, includeInactive, false).ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Collect<Component>(true, includeInactive, false, type).ToArray();
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            var l = Collect<Component>(false, false, true, type);
            return l.Count > 0 ? l[0] : null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => Collect<T>(false, includeInactive, true).ToArray();

        internal List<T> Collect<T>(bool children, bool inactive, bool parents, Type type = null)
        {
            type ??= typeof(T);
            var res = new List<T>();
            if (parents)
            {
                for (var t = tr; t != null; t = t.parent)
                    if (inactive || t.go.activeInHierarchy) t.go.AddOwn(type, res);
                return res;
            }
            if (children) Walk(this, inactive, type, res); else AddOwn(type, res);
            return res;
        }
        static void Walk<T>(GameObject g, bool inactive, Type type, List<T> res)
        {
            if (!inactive && !g.activeInHierarchy) return;
            g.AddOwn(type, res);
            foreach (var ch in g.tr.children.ToArray()) Walk(ch.go, inactive, type, res);
        }
        void AddOwn<T>(Type type, List<T> res)
        {
            foreach (var c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) res.Add((T)(object)c);
        }

        // Unity 4 shortcuts
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();
        public AudioSource audio => GetComponent<AudioSource>();

        public static GameObject Find(string name) => Engine.FindGameObject(name);

        /// <summary>
        /// An undefined tag simply compares false in this stub, unlike Unity, which reports that
        /// the tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => tagName == tag;

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => Engine.SendMessage(this, methodName, value, options, false);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => Engine.SendMessage(this, methodName, parameter, options, true);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
    }

    public class Component : Object
    {
        internal GameObject go;

        internal override string GetName() => go != null ? go.name : objName;
        internal override void SetName(string v) { if (go != null) go.name = v; else objName = v; }

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.tag == tag;

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);

        public Renderer renderer => go.renderer;
        public Collider collider => go.collider;
        public Camera camera => go.camera;
        public AudioSource audio => go.audio;

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, null, options);
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && go != null && mb.awoken && go.activeInHierarchy)
                    Engine.Call(mb, value ? Callback.OnEnable : Callback.OnDisable);
            }
        }
        public bool isActiveAndEnabled => isEnabled && go != null && go.activeInHierarchy;
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTr;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos, localScl = Vector3.one, euler;
        Quaternion localRot = Quaternion.identity;

        internal Transform() { }

        public Transform parent { get => parentTr; set => SetParent(value); }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTr || destroyed) return;
            for (var a = p; a != null; a = a.parentTr) if (a == this) return;
            var world = position;
            bool was = go.activeInHierarchy;
            if (parentTr != null) parentTr.children.Remove(this); else Engine.roots.Remove(go);
            parentTr = p;
            if (p != null) p.children.Add(this); else if (!go.isAsset) Engine.roots.Add(go);
            // Only the world position is kept in this stub, unlike Unity, which also keeps world
            // rotation and scale when worldPositionStays is true.
            if (worldPositionStays) position = world;
            if (was != go.activeInHierarchy) Engine.Propagate(go, !was);
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public Transform root { get { var t = this; while (t.parentTr != null) t = t.parentTr; return t; } }

        public Transform Find(string name)
        {
            var t = this;
            foreach (var part in name.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.children) if (c.go.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
        public Transform FindChild(string name) => Find(name);

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Vector3 position
        {
            // World position is the plain sum of the ancestors' local positions, ignoring their
            // rotation and scale, unlike Unity. For example, a child at local (1,0,0) under a
            // parent at (5,0,0) with scale 2 is at (6,0,0) here but at (7,0,0) in Unity.
            get => parentTr == null ? localPos : parentTr.position + localPos;
            set => localPos = parentTr == null ? value : value - parentTr.position;
        }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => euler; set { euler = value; localRot = Quaternion.Euler(value); } }
        public Quaternion localRotation { get => localRot; set { localRot = value; euler = value.ToEuler(); } }
        /// <summary>
        /// Only this transform's world position is subtracted in this stub, unlike Unity, which
        /// also undoes rotation and scale.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 position) => position - this.position;

        internal void CopyFrom(Transform s)
        {
            localPos = s.localPos; localScl = s.localScl; euler = s.euler; localRot = s.localRot;
        }
    }
}
