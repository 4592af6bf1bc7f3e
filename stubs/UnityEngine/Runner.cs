// Stand-in for the Unity engine (UnityEngine): the player loop (frames, life cycle, coroutines, invokes, scenes) and the Runner that hosts and tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Runner
    {
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static IReadOnlyList<string> SceneRequests => Engine.requests;
        public static string LoadedScene => Engine.loadedScene;
        public static bool Quitting => Engine.quit;

        public static void RegisterScene(string sceneName, params Type[] rootComponents)
        {
            if (!Engine.loaders.ContainsKey(sceneName)) Engine.sceneOrder.Add(sceneName);
            Engine.loaders[sceneName] = rootComponents ?? Type.EmptyTypes;
        }

        public static void Start(string firstScene)
        {
            Engine.firstScene = firstScene;
            Application.LoadLevel(firstScene);
        }

        public static bool Frame() => Engine.Frame();

        public static int Run(int maxFrames, Func<bool> until = null)
        {
            int n = 0;
            while (n < maxFrames && !(until?.Invoke() ?? false))
            {
                n++;
                if (!Frame()) break;
            }
            return n;
        }

        /// <summary>The object the last tap was sent to (NGUI's UICamera.lastHit reads its collider).</summary>
        public static GameObject Tapped;

        public static bool Tap(string spec)
        {
            if (spec == "-") return true; // no tap: the player waits the settle frames out
            Input.held.Clear(); // a key is let go when the next tap comes
            string arg = null, head = spec;
            int colon = spec.IndexOf(':');
            if (colon >= 0) { arg = spec.Substring(colon + 1); head = spec.Substring(0, colon); }
            if (arg != null && (head == "key" || head == "touch" || head == "drag")) return Press(head, arg, spec);
            int dot = head.LastIndexOf('.');
            if (dot <= 0) { Console.Out.WriteLine("[Tap] bad spec: " + spec); return false; }
            string typeName = head.Substring(0, dot), method = head.Substring(dot + 1), objName = null;
            // "Name/Type.Method" taps the button on the object of that name (a button wired by its onClick list).
            int slash = typeName.LastIndexOf('/');
            if (slash > 0) { objName = typeName.Substring(0, slash); typeName = typeName.Substring(slash + 1); }
            int at = typeName.IndexOf('@'); // "Type@Name.Method": the same, written type first
            if (at > 0) { objName = typeName.Substring(at + 1); typeName = typeName.Substring(0, at); }
            int argc = arg == null ? 0 : 1;
            foreach (bool exact in new[] { true, false })
                foreach (var c in Engine.FindAll<Component>())
                {
                    if (c is Behaviour b && !b.isEnabled || objName != null && c.go.name != objName) continue;
                    if (!Engine.TypeMatches(c.GetType(), typeName, exact)) continue;
                    MethodInfo m = null, many = null;
                    // "Type.Method:a,b": a method of that many parameters (none of one) gets the args split at the commas.
                    string[] vals = arg == null ? new string[0] : new[] { arg }, split = arg?.Split(',');
                    foreach (var mi in Engine.Methods(c.GetType(), method))
                    {
                        if (!Touchable(mi)) continue;
                        var ps = mi.GetParameters();
                        if (ps.Length == argc || (ps.Length > argc && ps[argc].IsOptional)) { m = mi; break; }
                        if (split?.Length > 1 && ps.Length == split.Length) many = many ?? mi;
                    }
                    if (m == null && many != null) { m = many; vals = split; }
                    if (m == null) continue;
                    Console.Out.WriteLine("[Tap] " + spec);
                    Tapped = c.gameObject;
                    var ps2 = m.GetParameters();
                    object[] args = ps2.Length == 0 ? null : Array.ConvertAll(ps2, p => p.Position < vals.Length ? Convert(vals[p.Position], p.ParameterType) : p.DefaultValue);
                    var r = Engine.Invoke(c, m, args, out _);
                    if (r is IEnumerator e && c is MonoBehaviour mb) Engine.StartCoroutine(mb, e, method);
                    return true;
                }
            Console.Out.WriteLine("[Tap] not found: " + spec);
            return false;
        }

        // "key:Escape": the key goes down on the next frame and stays held until the next tap. "touch:Name": a
        // touch at that object's screen point, Began on the next frame and Ended on the one after (mouse button 0
        // down, then up). "drag:x1,y1,x2,y2": the same, down at the first screen point and up at the second.
        static bool Press(string kind, string arg, string spec)
        {
            if (kind == "key")
            {
                if (!Enum.TryParse(arg, out KeyCode key)) { Console.Out.WriteLine("[Tap] bad spec: " + spec); return false; }
                Input.held.Add(key);
                Input.queued.Enqueue(new Input.State { down = key });
                Console.Out.WriteLine("[Tap] " + spec);
                return true;
            }
            Vector2 from, to;
            if (kind == "touch")
            {
                var g = (GameObject)Convert(arg, typeof(GameObject));
                if (g == null) { Console.Out.WriteLine("[Tap] not found: " + spec); return false; }
                var cam = Camera.main;
                from = to = cam != null ? cam.WorldToScreenPoint(g.transform.position) : g.transform.position;
            }
            else
            {
                var v = Array.ConvertAll(arg.Split(','), x => float.Parse(x, CultureInfo.InvariantCulture));
                if (v.Length != 4) { Console.Out.WriteLine("[Tap] bad spec: " + spec); return false; }
                from = new Vector2(v[0], v[1]);
                to = new Vector2(v[2], v[3]);
            }
            Input.queued.Enqueue(new Input.State { touch = new Touch { phase = TouchPhase.Began, position = from } });
            Input.queued.Enqueue(new Input.State { touch = new Touch { phase = TouchPhase.Ended, position = to } });
            Console.Out.WriteLine("[Tap] " + spec);
            return true;
        }

        // What a player's touch reaches: the game's public methods (a button's wiring, as the editor lists
        // them) and the touch messages NGUI's UICamera sends the touched object; not what only code sends
        // (a store's answer) nor the engine's own members (SendMessage).
        static readonly string[] TouchMessages = { "OnClick", "OnDoubleClick", "OnPress", "OnHover", "OnSelect", "OnDragStart", "OnDrag", "OnDragOver", "OnDragOut", "OnDragEnd", "OnDrop", "OnScroll", "OnKey", "OnTooltip" };
        static bool Touchable(MethodInfo m) => m.DeclaringType.Assembly != typeof(Engine).Assembly && (m.IsPublic || Array.IndexOf(TouchMessages, m.Name) >= 0);

        internal static object Convert(string s, Type t)
        {
            if (t == typeof(string) || t == typeof(object)) return s;
            // A button wired with its own object passes it: the arg names it (a path or a name).
            // ("parent/child": the child may be hidden, as an object a button shows).
            int sl = s.IndexOf('/');
            if (t == typeof(GameObject))
            {
                var g = sl < 0 ? Engine.FindGameObject(s) : Engine.FindGameObject(s.Substring(0, sl))?.tr.Find(s.Substring(sl + 1))?.go;
                // Else the first active object holding a component of that type (as a list's row).
                if (g == null && sl < 0) foreach (var c in Engine.FindAll<Component>()) if (Engine.TypeMatches(c.GetType(), s, false)) { g = c.gameObject; break; }
                return g;
            }
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(Vector2)) { var v = s.Split(','); return new Vector2(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture)); }
            if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            return System.Convert.ChangeType(s, Nullable.GetUnderlyingType(t) ?? t, CultureInfo.InvariantCulture);
        }

        // keepPlayerPrefs: a relaunch of the app, whose PlayerPrefs stay on the device.
        public static void Reset(bool keepPlayerPrefs = false)
        {
            // Teardown may make new singletons (an OnDestroy asking for SceneManager.Instance): they go too.
            for (int i = 0; i < 5 && Engine.roots.Count > 0; i++)
                foreach (var g in Engine.roots.ToArray()) Engine.DestroyNow(g);
            foreach (var o in Resources.cache.Values) Engine.DestroyNow(o);
            Resources.cache.Clear();
            Engine.roots.Clear(); Engine.behaviours.Clear(); Engine.pendingStart.Clear(); Engine.coroutines.Clear();
            Engine.invokes.Clear(); Engine.destroyQueue.Clear(); Engine.pendingScenes.Clear(); Engine.requests.Clear();
            Engine.quit = false; Engine.loadedScene = null; Engine.firstScene = null; Tapped = null;
            Input.Reset();
            Time.now = Time.unscaledNow = 0f; Time.frames = 0; Time.scale = 1f;
            if (!keepPlayerPrefs) PlayerPrefs.prefs.Clear();
            Random.rng = new System.Random(12345);
            Social.user = new Social.LocalUser();
        }
    }

    internal enum Callback { Awake, OnEnable, OnDisable, Start, Update, LateUpdate, FixedUpdate, OnDestroy }

    internal sealed class Invocation
    {
        public MonoBehaviour owner;
        public string method;
        public float at, rate;
    }

    internal sealed class SceneLoad
    {
        public string name;
        public bool additive, cleaned;
        public AsyncOperation op;
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<SceneLoad> pendingScenes = new List<SceneLoad>();
        internal static readonly Dictionary<string, Type[]> loaders = new Dictionary<string, Type[]>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static readonly List<string> requests = new List<string>();
        internal static string loadedScene, firstScene;
        internal static bool quit;
        static int tick;

        // ---- reflection ----
        static readonly string[] CallbackNames = Enum.GetNames(typeof(Callback));
        static readonly Dictionary<Type, MethodInfo[]> callbackCache = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string), List<MethodInfo>> methodCache = new Dictionary<(Type, string), List<MethodInfo>>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static List<MethodInfo> Methods(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var list)) return list;
            list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                foreach (var m in t.GetMethods(All))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() && x.GetParameters().Length == m.GetParameters().Length))
                        list.Add(m);
            return methodCache[(type, name)] = list;
        }

        // argc: 0 or 1 = that many parameters; -1 = either, preferring none
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            var list = Methods(type, name);
            foreach (int n in argc < 0 ? new[] { 0, 1 } : new[] { argc })
                foreach (var m in list) if (m.GetParameters().Length == n) return m;
            return null;
        }

        static MethodInfo[] Callbacks(Type type)
        {
            if (callbackCache.TryGetValue(type, out var cbs)) return cbs;
            cbs = new MethodInfo[CallbackNames.Length];
            for (int i = 0; i < cbs.Length; i++) cbs[i] = FindMethod(type, CallbackNames[i], 0);
            return callbackCache[type] = cbs;
        }

        internal static object Invoke(object target, MethodInfo m, object[] args, out bool ok)
        {
            try { ok = true; return m.Invoke(target, args); }
            catch (TargetInvocationException ex) { ok = false; Debug.LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { ok = false; Debug.LogException(ex); }
            return null;
        }

        internal static void Call(MonoBehaviour mb, Callback cb)
        {
            var m = Callbacks(mb.GetType())[(int)cb];
            if (m == null) return;
            var r = Invoke(mb, m, null, out _);
            if (cb == Callback.Start && r is IEnumerator e) StartCoroutine(mb, e, null);
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.started && mb.isEnabled && mb.go.activeInHierarchy;

        static void CallAll(Callback cb)
        {
            var ms = behaviours.ToArray();
            foreach (var mb in ms)
                if (Live(mb) && Callbacks(mb.GetType())[(int)cb] != null) Call(mb, cb);
        }

        internal static bool TypeMatches(Type t, string name, bool exact)
        {
            for (; t != null && t != typeof(Component); t = exact ? null : t.BaseType)
                if (t.Name == name || t.FullName == name) return true;
            return false;
        }

        // ---- components and activation ----
        internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.tr;
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); return null; }
            c.go = go;
            go.comps.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (lifecycle && go.activeInHierarchy) Activate(mb);
            }
            return c;
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                pendingStart.Add(mb);
                Call(mb, Callback.Awake);
            }
            if (mb.isEnabled && !mb.destroyed && mb.go.activeInHierarchy) Call(mb, Callback.OnEnable);
        }

        internal static void Propagate(GameObject go, bool active)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || go.activeInHierarchy != active) continue;
                if (active) Activate(mb);
                else
                {
                    if (mb.awoken && mb.isEnabled) Call(mb, Callback.OnDisable);
                    StopCoroutines(mb, _ => true);
                }
            }
            foreach (var ch in go.tr.children.ToArray())
                if (ch.go.selfActive && go.activeInHierarchy == active) Propagate(ch.go, active);
        }

        internal static void KeepOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.go;
            if (g != null) g.tr.root.go.keep = true;
        }

        // ---- hierarchy queries ----
        internal static IEnumerable<GameObject> ActiveObjects()
        {
            var stack = new Stack<GameObject>();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                var g = stack.Pop();
                if (!g.activeInHierarchy) continue;
                yield return g;
                for (int i = g.tr.children.Count - 1; i >= 0; i--) stack.Push(g.tr.children[i].go);
            }
        }

        internal static IEnumerable<T> FindAll<T>() where T : class
        {
            foreach (var g in ActiveObjects())
                foreach (var c in g.comps.ToArray())
                    if (c is T t && !c.destroyed) yield return t;
        }

        internal static Object FindObjectOfType(Type type)
        {
            foreach (var g in ActiveObjects())
            {
                if (type.IsInstanceOfType(g)) return g;
                foreach (var c in g.comps) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            }
            return null;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') < 0)
            {
                foreach (var g in ActiveObjects()) if (g.name == name) return g;
                return null;
            }
            bool rooted = name.StartsWith("/");
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var g in ActiveObjects())
            {
                if (g.name != parts[0] || (rooted && g.tr.parentTr != null)) continue;
                var t = parts.Length > 1 ? g.tr.Find(parts[1]) : g.tr;
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        // ---- messages and invokes ----
        internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options, bool broadcast)
        {
            bool found = false;
            var targets = broadcast ? go.GetComponentsInChildren<MonoBehaviour>(false) : go.GetComponents<MonoBehaviour>();
            foreach (var mb in targets)
            {
                var m = FindMethod(mb.GetType(), name, value == null ? -1 : 1) ?? FindMethod(mb.GetType(), name, 0);
                if (m == null) continue;
                found = true;
                Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value }, out _);
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
        {
            if (FindMethod(mb.GetType(), name, 0) == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new Invocation { owner = mb, method = name, at = Time.now + time, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (Time.now < inv.at || !invokes.Contains(inv)) continue;
                if (inv.rate > 0f) inv.at = Math.Max(inv.at + inv.rate, Time.now + 1e-4f);
                else invokes.Remove(inv);
                var m = FindMethod(inv.owner.GetType(), inv.method, 0);
                if (m != null) Invoke(inv.owner, m, null, out _);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (mb.destroyed || mb.go == null || !mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (var c in coroutines) if (c.owner == (object)mb && match(c)) c.done = true;
        }

        static void Step(Coroutine c)
        {
            while (!c.done)
            {
                if (c.stack.Count == 0) { c.done = true; return; }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
                if (c.done) return;
                if (!moved) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.frame = Time.frames;
                c.tick = tick;
                c.target = null;
                switch (y)
                {
                    case WaitForSeconds w: c.wait = Wait.Seconds; c.until = Time.now + w.seconds; break;
                    case WaitForFixedUpdate _: c.wait = Wait.Fixed; break;
                    case WaitForEndOfFrame _: c.wait = Wait.EndOfFrame; break;
                    case Coroutine _: case WWW _: case AsyncOperation _: c.wait = Wait.Target; c.target = y; break;
                    default: c.wait = Wait.Frame; break;
                }
                return;
            }
        }

        static bool Ready(Coroutine c, Wait phase)
        {
            if (c.tick >= tick) return false;
            switch (c.wait)
            {
                case Wait.Fixed: return phase == Wait.Fixed;
                case Wait.EndOfFrame: return phase == Wait.EndOfFrame;
            }
            if (phase != Wait.Frame || c.frame >= Time.frames) return false;
            switch (c.wait)
            {
                case Wait.Seconds: return Time.now >= c.until;
                case Wait.Target:
                    return c.target is Coroutine co ? co.done : c.target is WWW w ? w.isDone : ((AsyncOperation)c.target).isDone;
                default: return true;
            }
        }

        static void RunCoroutines(Wait phase)
        {
            tick++;
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                if (Ready(c, phase)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        // ---- instantiate and destroy ----
        internal static Object CreateAsset(Type type, string name)
        {
            if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || typeof(Component).IsAssignableFrom(type)) return null;
            if (type == typeof(GameObject)) return new GameObject(name, true);
            try
            {
                var o = (Object)Activator.CreateInstance(type, true);
                o.objName = name;
                return o;
            }
            catch (Exception) { return null; }
        }

        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Component comp)
            {
                var g = CloneGameObject(comp.go, pos, rot);
                int i = comp.go.comps.IndexOf(comp);
                return i >= 0 && i < g.comps.Count ? g.comps[i] : g.GetComponent(comp.GetType());
            }
            if (original is GameObject go) return CloneGameObject(go, pos, rot);
            var copy = original.CloneAsset();
            copy.objName = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneGameObject(GameObject src, Vector3? pos, Quaternion? rot)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(src, null, map);
            copy.objName = src.name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
            copy.isAsset = false;
            roots.Add(copy);
            if (pos.HasValue) copy.tr.localPosition = pos.Value;
            if (rot.HasValue) copy.tr.localRotation = rot.Value;
            if (copy.activeInHierarchy) Propagate(copy, true);
            return copy;
        }

        static GameObject CopyTree(GameObject g, Transform parent, Dictionary<Object, Object> map)
        {
            var n = new GameObject(g.objName, true) { selfActive = g.selfActive, tagName = g.tagName, layerNo = g.layerNo };
            map[g] = n; map[g.tr] = n.tr;
            n.tr.CopyFrom(g.tr);
            if (parent != null) { n.isAsset = false; n.tr.parentTr = parent; parent.children.Add(n.tr); }
            foreach (var c in g.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = n;
                n.comps.Add(nc);
                if (nc is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = nc;
            }
            foreach (var ch in g.tr.children) CopyTree(ch.go, n.tr, map);
            return n;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (Serialized(f)) f.SetValue(dst, Remap(f.GetValue(src), map));
            if (src is Behaviour b) ((Behaviour)dst).isEnabled = b.isEnabled;
        }

        // As Unity's copy, fields of a kind it doesn't serialize (delegates, dictionaries and other generic
        // collections but List) keep what the new object's constructor set.
        static bool Serialized(FieldInfo f) =>
            !typeof(Delegate).IsAssignableFrom(f.FieldType) && !(f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() != typeof(List<>));

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case Array a:
                    var na = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                    return na;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Remap(e, map));
                    return nl;
                default: return v;
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.now + t));
        }

        static void ProcessDestroys()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var due = destroyQueue.FindAll(kv => kv.Value <= Time.now);
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(kv => kv.Value <= Time.now);
                foreach (var kv in due) DestroyNow(kv.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject g)
            {
                if (g.dying) return;
                bool wasActive = g.activeInHierarchy;
                g.dying = true;
                if (wasActive) Propagate(g, false);
                var all = new List<GameObject>();
                Collect(g, all);
                foreach (var x in all)
                {
                    x.dying = true;
                    foreach (var c in x.comps.ToArray()) if (c is MonoBehaviour mb) Dispose(mb, false);
                }
                var p = g.tr.parentTr;
                if (p is null) roots.Remove(g); else p.children.Remove(g.tr);
                foreach (var x in all)
                {
                    foreach (var c in x.comps) c.destroyed = true;
                    x.destroyed = true;
                }
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (obj is Component comp)
            {
                if (comp is MonoBehaviour mb) Dispose(mb, true);
                comp.go?.comps.Remove(comp);
                comp.destroyed = true;
                return;
            }
            obj.destroyed = true;
        }

        static void Collect(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var ch in g.tr.children) Collect(ch.go, all);
        }

        static void Dispose(MonoBehaviour mb, bool disable)
        {
            if (mb.destroyed) return;
            if (disable && mb.awoken && mb.isEnabled && mb.go.activeInHierarchy) Call(mb, Callback.OnDisable);
            if (mb.awoken) Call(mb, Callback.OnDestroy);
            StopCoroutines(mb, _ => true);
            invokes.RemoveAll(i => i.owner == (object)mb);
            mb.destroyed = true;
        }

        // ---- scenes ----
        internal static AsyncOperation RequestScene(string name, bool additive)
        {
            var op = new AsyncOperation();
            if (name == null) { Debug.LogError("Level couldn't be loaded because it has not been added to the build settings."); return op; }
            requests.Add(name);
            pendingScenes.Add(new SceneLoad { name = name, additive = additive, op = op });
            return op;
        }

        internal static string SceneName(int index)
        {
            var names = new List<string>();
            if (firstScene != null) names.Add(firstScene);
            foreach (var s in sceneOrder) if (s != firstScene) names.Add(s);
            // Scene indices follow registration order, with the first scene moved to index 0,
            // whereas Unity takes them from the build settings list.
            return index >= 0 && index < names.Count ? names[index] : null;
        }

        static void CleanScene()
        {
            foreach (var g in roots.ToArray()) if (!g.keep) DestroyNow(g);
        }

        static void LoadPendingScenes()
        {
            while (pendingScenes.Count > 0)
            {
                var s = pendingScenes[0];
                pendingScenes.RemoveAt(0);
                if (!s.additive && !s.cleaned && loaders.ContainsKey(s.name)) CleanScene();
                Build(s.name);
                s.op.done = true;
            }
        }

        static void Build(string name)
        {
            if (!loaders.TryGetValue(name, out var types))
            {
                Debug.LogWarning("Scene '" + name + "' was asked for; no loader is registered for it.");
                return;
            }
            // The scene is one GameObject named after it, which holds every registered component
            // and the spec's children. It stays inactive until the fields are set, and is then
            // activated so that Awake, OnEnable and Start see those values. A Unity scene has no
            // object of its own, and its objects are separate roots.
            var root = new GameObject(name) { selfActive = false };
            var added = new List<Component>();
            foreach (var t in types)
            {
                var c = AddComponent(root, t, false);
                if (c != null) added.Add(c);
            }
            // A scene's own objects, where the code needs more than fresh fields: Scenes/<name>.prefab.
            var spec = Resources.Spec("Scenes/" + name);
            if (spec.HasValue) Apply(root, spec.Value, added);
            foreach (var c in added) Fill(c, 0, None(spec));
            if (spec.HasValue) SetFields(spec.Value, added);
            loadedScene = name;
            root.SetActive(true);
        }

        static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

        // Finds a component type by its name or full name in the loaded assemblies.
        internal static Type FindType(string name)
        {
            if (typesByName.TryGetValue(name, out var hit)) return hit;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types; }
                foreach (var t in all)
                    if (t != null && typeof(Component).IsAssignableFrom(t) && (t.FullName == name || t.Name == name)) return typesByName[name] = t;
            }
            Debug.LogError("No component type named " + name);
            return typesByName[name] = null;
        }

        // Builds a prefab asset from {"components": [type names], "children": {name: {...}}} (Apply reads the keys); the
        // null serialized fields are filled as a scene's would be.
        internal static GameObject BuildPrefab(string name, System.Text.Json.JsonElement spec, GameObject parent)
        {
            var go = parent == null ? new GameObject(name, true) : new GameObject(name);
            if (parent != null) go.tr.SetParent(parent.tr, false);
            var added = new List<Component>();
            Apply(go, spec, added);
            foreach (var c in added) Fill(c, 0, None(spec));
            SetFields(spec, added);
            return go;
        }

        // "fields": values set in the editor.
        static void SetFields(System.Text.Json.JsonElement spec, List<Component> added)
        {
            if (spec.TryGetProperty("fields", out var fields))
                foreach (var p in fields.EnumerateObject())
                    foreach (var c in added)
                        for (var t = c.GetType(); t != null; t = t.BaseType)
                            if (t.GetField(p.Name, All) is FieldInfo f)
                            {
                                if (!(f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType))) { f.SetValue(c, Runner.Convert(p.Value.ToString(), f.FieldType)); continue; }
                                // A reference: the path from the root ("" = the root itself); the fresh object Fill made goes.
                                var g = f.GetValue(c) as GameObject ?? (f.GetValue(c) as Component)?.go;
                                if (g != null && g.name == f.Name && g.tr.parentTr == c.go.tr) DestroyNow(g);
                                var at = p.Value.GetString() == "" ? c.go.tr.root : c.go.tr.root.Find(p.Value.GetString());
                                f.SetValue(c, at == null ? null : f.FieldType == typeof(GameObject) ? at.gameObject : (object)at.GetComponent(f.FieldType));
                            }
        }

        // "none": [fields] names the fields that the scene or prefab leaves null for the code to set.
        static List<string> None(System.Text.Json.JsonElement? spec)
        {
            var names = new List<string>();
            if (spec.HasValue && spec.Value.TryGetProperty("none", out var none))
                foreach (var n in none.EnumerateArray()) names.Add(n.GetString());
            return names;
        }

        // Adds a spec's components and children to go; "arrays": {"field": n} gives an array field
        // of a component n fresh elements, children named field0, field1... ({"field": {"count": n,
        // "components": [...], "children": {...}}} builds each element from that spec).
        static void Apply(GameObject go, System.Text.Json.JsonElement spec, List<Component> added)
        {
            // "name": the object's own name, where the code finds it by name (a scene's "UI Root").
            if (spec.TryGetProperty("name", out var nm)) go.name = nm.GetString();
            // "active": false, an object the scene keeps hidden until the code shows it.
            if (spec.TryGetProperty("active", out var act) && !act.GetBoolean()) go.selfActive = false;
            if (spec.TryGetProperty("layer", out var layer)) go.layerNo = layer.GetInt32();
            if (spec.TryGetProperty("components", out var comps))
                foreach (var c in comps.EnumerateArray())
                {
                    var t = FindType(c.GetString());
                    var comp = t == null ? null : go.GetComponent(t) ?? AddComponent(go, t, false);
                    if (comp != null && !added.Contains(comp)) added.Add(comp);
                }
            if (spec.TryGetProperty("children", out var children))
                foreach (var ch in children.EnumerateObject())
                    // A string names a prefab asset (a Resources path) that the field of that name refers to.
                    if (ch.Value.ValueKind == System.Text.Json.JsonValueKind.String) assetRefs[(go, ch.Name)] = ch.Value.GetString();
                    else BuildPrefab(ch.Name, ch.Value, go);
            if (!spec.TryGetProperty("arrays", out var arrays)) return;
            foreach (var a in arrays.EnumerateObject())
                foreach (var comp in go.comps.ToArray())
                {
                    var f = FindField(comp.GetType(), a.Name);
                    if (f == null || !f.FieldType.IsArray) continue;
                    var et = f.FieldType.GetElementType();
                    bool each = a.Value.ValueKind == System.Text.Json.JsonValueKind.Object;
                    // ["name", ...]: one element per name, its child named so (code that keys elements by name).
                    bool named = a.Value.ValueKind == System.Text.Json.JsonValueKind.Array;
                    var arr = Array.CreateInstance(et, named ? a.Value.GetArrayLength() : each ? a.Value.GetProperty("count").GetInt32() : a.Value.GetInt32());
                    for (int i = 0; i < arr.Length; i++)
                    {
                        // A named element that is already a child (or a path to one) is that object.
                        var child = named ? go.tr.Find(a.Value[i].GetString())?.go : null;
                        if (child == null) { child = new GameObject(named ? a.Value[i].GetString() : a.Name + i); child.tr.SetParent(go.tr, false); }
                        var made = new List<Component>();
                        if (each) Apply(child, a.Value, made);
                        bool asset = !typeof(Component).IsAssignableFrom(et) && et != typeof(GameObject);
                        Component nc = asset || et == typeof(GameObject) || et == typeof(Transform) ? null : child.GetComponent(et) ?? AddComponent(child, et, false);
                        if (nc != null && !made.Contains(nc)) made.Add(nc);
                        foreach (var m in made) Fill(m, 1);
                        arr.SetValue(asset ? CreateAsset(et, child.name) : et == typeof(GameObject) ? child : et == typeof(Transform) ? child.tr : (object)nc, i);
                    }
                    f.SetValue(comp, arr);
                }
        }

        static FieldInfo FindField(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null) return f;
            }
            return null;
        }

        static readonly Dictionary<(GameObject, string), string> assetRefs = new Dictionary<(GameObject, string), string>();

        // Fills the null serialized fields a scene would have set.
        static void Fill(Component c, int depth, ICollection<string> none = null)
        {
            // Unity leaves a serialized reference that the scene never assigned as null. Here such
            // a field gets a child of that name, a component of that type on an ancestor, a new
            // child object, or a placeholder asset. Null strings become "" and null arrays or
            // lists become empty ones, as Unity's serializer does.
            for (var t = c.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    if (none != null && none.Contains(f.Name)) continue;
                    var ft = f.FieldType;
                    // An array of empty slots (new T[3]) with a child holding its elements counts as unset.
                    if (f.GetValue(c) is Array set && !(set.Length > 0 && c.go.tr.Find(f.Name) != null && !ft.GetElementType().IsValueType && Array.TrueForAll((object[])set, x => x == null)))
                    { if (set.Length > 0) Elements(c, f.Name, ft.GetElementType(), set); continue; }
                    if (f.GetValue(c) != null && !(f.GetValue(c) is Array)) continue;
                    object v = null;
                    if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        if (depth >= 3 || ft.IsAbstract) continue;
                        if (assetRefs.TryGetValue((c.go, f.Name), out var asset)) { f.SetValue(c, Resources.Load(asset, ft)); continue; }
                        var named = c.go.tr.Find(f.Name);
                        if (named != null && (ft == typeof(GameObject) || named.GetComponent(ft) != null))
                        {
                            f.SetValue(c, ft == typeof(GameObject) ? named.gameObject : (object)named.GetComponent(ft));
                            continue;
                        }
                        // A field of a type an ancestor carries refers to that ancestor (the scene's controller).
                        Component up = null;
                        for (var a = c.go.tr.parentTr; a != null && up == null && ft != typeof(GameObject) && ft != typeof(Transform); a = a.parentTr) up = a.GetComponent(ft);
                        if (up != null) { f.SetValue(c, up); continue; }
                        var child = new GameObject(f.Name);
                        child.tr.SetParent(c.go.tr, false);
                        if (ft == typeof(GameObject)) v = child;
                        else if (ft == typeof(Transform)) v = child.tr;
                        else
                        {
                            var nc = AddComponent(child, ft, false);
                            if (nc != null) Fill(nc, depth + 1);
                            v = nc;
                        }
                    }
                    else if (typeof(Object).IsAssignableFrom(ft)) v = CreateAsset(ft, f.Name);
                    else if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                    {
                        // A child named after an array or list field holds its elements as its children;
                        // else children named field[0], field[1]... are an array's elements.
                        var et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                        // Unity serializes arrays and lists only of serializable elements; others stay null.
                        if (!Serialized(et)) continue;
                        var holder = c.go.tr.Find(f.Name);
                        // (assets such as textures: blank ones, one a child).
                        int n = holder == null || !typeof(Object).IsAssignableFrom(et) ? 0 : holder.children.Count;
                        var arr = Array.CreateInstance(et, n);
                        for (int i = 0; i < n; i++)
                            arr.SetValue(et == typeof(GameObject) ? holder.children[i].go : typeof(Component).IsAssignableFrom(et) ? holder.children[i].GetComponent(et) : (object)CreateAsset(et, holder.children[i].name), i);
                        if (holder == null && ft.IsArray) arr = Elements(c, f.Name, et, arr);
                        v = ft.IsArray ? arr : Activator.CreateInstance(ft, arr);
                    }
                    else if (ft == typeof(string)) v = "";
                    if (v != null) f.SetValue(c, v);
                }
        }

        static bool Serialized(Type t) => t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable;

        // Children named field[0], field[1]... are an array's elements: they fill the empty slots
        // of a sized array, or make an empty one as long as there are children.
        static Array Elements(Component c, string field, Type et, Array arr)
        {
            // Elements of an asset type (sprites, clips) are placeholder assets named after their child.
            bool asset = et != typeof(GameObject) && !typeof(Component).IsAssignableFrom(et);
            if (asset && !typeof(Object).IsAssignableFrom(et)) return arr;
            var items = new List<object>();
            for (Transform named; (named = c.go.tr.Find(field + "[" + items.Count + "]")) != null;)
                items.Add(asset ? CreateAsset(et, named.name) : et == typeof(GameObject) ? named.gameObject : (object)named.GetComponent(et));
            if (arr.Length == 0) arr = Array.CreateInstance(et, items.Count);
            for (int i = 0; i < items.Count && i < arr.Length; i++) if (arr.GetValue(i) == null) arr.SetValue(items[i], i);
            return arr;
        }

        // ---- the frame ----
        static void RunStarts()
        {
            for (int guard = 0; guard < 100 && pendingStart.Count > 0; guard++)
            {
                bool any = false;
                foreach (var mb in pendingStart.ToArray())
                {
                    if (mb.destroyed) { pendingStart.Remove(mb); continue; }
                    if (!mb.isEnabled || !mb.go.activeInHierarchy) continue;
                    pendingStart.Remove(mb);
                    mb.started = true;
                    any = true;
                    Call(mb, Callback.Start);
                }
                if (!any) break;
            }
        }

        internal static bool Frame()
        {
            if (quit) return false;
            Input.NextFrame();
            LoadPendingScenes();
            RunStarts();
            // Here the fixed step runs exactly once per frame, before Update. Unity runs
            // FixedUpdate and the WaitForFixedUpdate resumptions zero, one or several times per
            // frame, as many times as the fixed time step fits into the elapsed game time.
            CallAll(Callback.FixedUpdate);
            RunCoroutines(Wait.Fixed);
            RunStarts();
            CallAll(Callback.Update);
            RunInvokes();
            RunCoroutines(Wait.Frame);
            CallAll(Callback.LateUpdate);
            RunCoroutines(Wait.EndOfFrame);
            ProcessDestroys();
            // An unregistered scene fails to load, as a scene missing from the build does, and the current one stays.
            int last = pendingScenes.FindLastIndex(s => !s.additive && loaders.ContainsKey(s.name));
            if (last >= 0 && !pendingScenes[last].cleaned)
            {
                pendingScenes.RemoveRange(0, last);
                CleanScene();
                pendingScenes[0].cleaned = true;
            }
            behaviours.RemoveAll(b => b.destroyed);
            Time.frames++;
            Time.now += Time.deltaTime;
            Time.unscaledNow += Time.unscaledDeltaTime;
            return !quit;
        }
    }
}
