// Stand-in for the Unity engine's player loop (UnityEngine), written for this project's scripts: the host (a test or
// the example) steps frames; this class runs lifecycle messages, invokes, coroutines, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
            public bool dead;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double at)> pendingDestroy = new List<(Object, double)>();
        static readonly Dictionary<int, (string name, Action build)> scenes = new Dictionary<int, (string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static Scene activeScene = new Scene(-1, "");
        internal static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
        static int? pendingScene;
        static AsyncOperation pendingOp;
        static int deferDepth;
        static double fixedAcc;
        static bool quitNotified;

        public static bool QuitRequested { get; private set; }
        public static string QuitReason { get; private set; }
        public static bool LogToConsole { get; set; } = true;   // Debug output to the console

        public static event Action OnFixedStep;
        public static event Action OnUpdate;
        public static event Action OnReset;

        public static void RegisterScene(int buildIndex, string name, Action build) => scenes[buildIndex] = (name, build);
        public static void SetPersistentDataPath(string path) { dataPath = path; PlayerPrefs.Forget(); }
        public static void SetMousePosition(Vector3 pos) => Input.mousePosition = pos;
        public static void SetMouseButton(int button, bool down) => Input.Set(KeyCode.Mouse0 + button, down);
        public static void SetKey(KeyCode key, bool down) => Input.Set(key, down);
        public static void SetScreenSize(int width, int height) { Screen.width = width; Screen.height = height; }

        // Runs build with Awake/OnEnable held back; then every new component, in creation order, gets Awake then
        // OnEnable (if active). Lets a scene or test set fields the way the inspector does, before Awake.
        public static void Build(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            if (deferDepth == 0)
                for (int i = 0; i < comps.Count; i++)
                    SyncComponent(comps[i]);
        }

        public static void Step(float dt = 1f / 60f)
        {
            Time.frameCount++;
            // Unlike Unity, nothing clamps the step to a maximum delta time: whatever dt the host
            // passes, times timeScale, becomes deltaTime.
            float sdt = dt * Time.timeScale;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = sdt;
            Time.timeD += sdt;
            Time.unscaledD += dt;
            // Real time here is the sum of the stepped dt values, not the wall clock as in Unity.
            // So WaitForSecondsRealtime and realtime reads depend only on the steps the host
            // takes.
            Time.realtimeD += dt;
            Input.NextFrame();

            for (int i = 0, n = comps.Count; i < n; i++)
                if (!comps[i].destroyed && comps[i].onEnabled) EnsureStarted(comps[i]);

            fixedAcc += sdt;
            // With no maximum-step cap, one long step runs every owed fixed update in that frame.
            // For example, dt 1 at timeScale 1 with fixedDeltaTime 0.02 gives 50 FixedUpdate
            // calls, and the small remainder stays in fixedAcc for the next frame.
            while (Time.fixedDeltaTime > 0f && fixedAcc >= Time.fixedDeltaTime)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Phase("FixedUpdate");
                Raise(OnFixedStep);
                Time.deltaTime = sdt;
            }
            Phase("Update");
            RunInvokes();
            RunCoroutines(false);
            Raise(OnUpdate);
            Phase("LateUpdate");
            RunCoroutines(true);

            for (int i = 0; i < pendingDestroy.Count; i++)
            {
                if (pendingDestroy[i].at > Time.timeD) continue;
                Object o = pendingDestroy[i].obj;
                pendingDestroy.RemoveAt(i--);
                DestroyNow(o);
            }
            ProcessLoad();
            objects.RemoveAll(g => g.destroyed);
            comps.RemoveAll(c => c.destroyed);
            routines.RemoveAll(c => c.done);
            invokes.RemoveAll(v => v.dead);
        }

        // Like the player's launch: builds the first scene at once, before the first frame.
        public static void LoadFirstScene(int buildIndex)
        {
            RequestLoad(buildIndex, null);
            ProcessLoad();
        }

        // Steps until a quit request, finishing the frame in which it came (a request from the first scene's Awake
        // still lets the first frame run); then sends OnApplicationQuit and saves PlayerPrefs. Returns the frames run.
        public static int RunUntilQuit(int maxFrames, float dt = 1f / 60f)
        {
            int n = 0;
            do
            {
                Step(dt);
                n++;
            }
            while (n < maxFrames && !QuitRequested);
            if (QuitRequested && !quitNotified)
            {
                quitNotified = true;
                foreach (Component c in comps.ToArray())
                    if (!c.destroyed && c.awakened) CallMsg(c, "OnApplicationQuit");
                PlayerPrefs.Save();
            }
            return n;
        }

        // Destroys every object at once (OnDisable/OnDestroy sent, as when play stops), drops scenes, input, time and
        // the quit request; then raises OnReset.
        public static void Reset()
        {
            deferDepth = 0;
            // Unlike stopping play in Unity, Reset sends no OnApplicationQuit; only RunUntilQuit
            // sends it.
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.par is null) DestroyNow(g);
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.comps) c.destroyed = true;
            }
            objects.Clear();
            comps.Clear();
            routines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            scenes.Clear();
            pendingScene = null;
            pendingOp = null;
            activeScene = new Scene(-1, "");
            fixedAcc = 0;
            Time.Clear();
            Input.Clear();
            SetScreenSize(1080, 1920);
            QuitRequested = false;
            QuitReason = null;
            quitNotified = false;
            PlayerPrefs.Forget();
            Application.ClearListeners();
            Raise(OnReset);
        }

        internal static void RequestQuit(string reason)
        {
            if (QuitRequested) return;
            QuitRequested = true;
            QuitReason = reason;
        }

        internal static int SceneIndex(string name)
        {
            foreach (var kv in scenes)
                if (kv.Value.name == name) return kv.Key;
            return -1;
        }

        internal static void RequestLoad(int index, AsyncOperation op)
        {
            if (!scenes.ContainsKey(index))
            {
                Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been registered.");
                return;
            }
            pendingScene = index;
            pendingOp = op;
        }

        // At the end of a frame: unload every root not kept, then build the scene.
        static void ProcessLoad()
        {
            if (pendingScene == null) return;
            AsyncOperation op = pendingOp;
            if (op != null)
            {
                // Unity reports real loading progress, but here progress rises by a fixed 0.2 per
                // frame and holds at 0.9. From 0 it reads 0.2, 0.4, 0.6 and 0.8, then 0.9 on the
                // fifth frame counting the request's own frame. The scene is built on the sixth
                // frame at the earliest, once allowSceneActivation is true.
                if (op.progress < 0.9f) { op.progress = Math.Min(0.9f, op.progress + 0.2f); return; }
                if (!op.allowSceneActivation) return;
            }
            int index = pendingScene.Value;
            pendingScene = null;
            pendingOp = null;
            foreach (GameObject g in objects.ToArray())
                if (!g.destroyed && g.transform.par is null && !g.keepOnLoad && (g.hideFlags & HideFlags.DontSave) == 0)
                    DestroyNow(g);
            activeScene = new Scene(index, scenes[index].name);
            Build(scenes[index].build);
            op?.Finish();
        }

        // ---- lifecycle ----

        static void Raise(Action a)
        {
            try { a?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // The most derived parameterless method of that name, any access, declared by the script classes.
        internal static MethodInfo Msg(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = m;
        }

        // Calls m; an exception is logged and the frame goes on.
        internal static object Call(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        static object CallMsg(Component c, string name)
        {
            MethodInfo m = Msg(c.GetType(), name);
            return m == null ? null : Call(c, m, null);
        }

        static void EnsureStarted(Component c)
        {
            if (c.started) return;
            c.started = true;
            if (CallMsg(c, "Start") is IEnumerator e && c is MonoBehaviour mb)
                mb.StartCoroutine(e);
        }

        static void Phase(string name)
        {
            for (int i = 0, n = comps.Count; i < n; i++)
            {
                Component c = comps[i];
                if (c.destroyed || !c.onEnabled) continue;
                MethodInfo m = Msg(c.GetType(), name);
                if (m == null) continue;
                EnsureStarted(c);
                if (!c.destroyed && c.onEnabled) Call(c, m, null);
            }
        }

        internal static void SyncTree(GameObject go)
        {
            if (deferDepth > 0 || go.destroyed) return;
            foreach (Component c in go.comps.ToArray())
                SyncComponent(c);
            foreach (Transform k in go.transform.kids.ToArray())
                SyncTree(k.gameObject);
        }

        // Brings one component in line with its GameObject: Awake once when first active, then OnEnable/OnDisable.
        internal static void SyncComponent(Component c)
        {
            if (deferDepth > 0 || c.destroyed || c.gameObject is null) return;
            GameObject go = c.gameObject;
            if (go.activeInHierarchy && !c.awakened)
            {
                c.awakened = true;
                CallMsg(c, "Awake");
                if (c.destroyed) return;
            }
            bool want = c.awakened && go.activeInHierarchy && (c is not Behaviour b || b.enabled);
            if (want != c.onEnabled)
            {
                c.onEnabled = want;
                CallMsg(c, want ? "OnEnable" : "OnDisable");
            }
            if (!go.activeInHierarchy && c is MonoBehaviour mb && mb.routines.Count > 0)
                mb.StopAllCoroutines();
        }

        static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject go)
            {
                var all = new List<GameObject>();
                Gather(go, all);
                foreach (GameObject g in all)
                    foreach (Component c in g.comps.ToArray())
                        if (c.onEnabled) { c.onEnabled = false; CallMsg(c, "OnDisable"); }
                foreach (GameObject g in all)
                    foreach (Component c in g.comps.ToArray())
                        Kill(c);
                foreach (GameObject g in all)
                    g.destroyed = true;
                go.transform.par?.kids.Remove(go.transform);
            }
            else if (o is Transform)
                Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c.onEnabled) { c.onEnabled = false; CallMsg(c, "OnDisable"); }
                Kill(c);
                c.gameObject.comps.Remove(c);
            }
            else
                o.destroyed = true;
        }

        static void Gather(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform k in go.transform.kids)
                Gather(k.gameObject, all);
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c.awakened) CallMsg(c, "OnDestroy");
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.CancelInvoke();
            }
        }

        // ---- invokes and coroutines ----

        static void RunInvokes()
        {
            for (int i = 0, n = invokes.Count; i < n; i++)
            {
                Invocation v = invokes[i];
                if (v.dead || v.owner.destroyed) { v.dead = true; continue; }
                if (Time.timeD < v.due) continue;
                if (v.rate > 0f) v.due += v.rate;
                else v.dead = true;
                MethodInfo m = Msg(v.owner.GetType(), v.method);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + v.owner.GetType().Name + "." + v.method + " couldn't be called.");
                    v.dead = true;
                }
                else
                    Call(v.owner, m, null);
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            for (int i = 0, n = routines.Count; i < n; i++)
            {
                Coroutine co = routines[i];
                if (co.done || (co.wait is WaitForEndOfFrame) != endOfFrame) continue;
                if (!endOfFrame && (co.lastFrame == Time.frameCount || !Ready(co))) continue;
                co.lastFrame = Time.frameCount;
                co.wait = null;
                Advance(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.timeD >= co.until;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // Runs the coroutine to its next yield. A yielded IEnumerator (also WaitForSecondsRealtime) is run
        // first, on the coroutine's stack; when it ends, the outer one carries on at once.
        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!more) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                if (y is WaitForSeconds w) co.until = Time.timeD + w.seconds;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.routines.Remove(co);
        }

        // ---- finding and cloning ----

        internal static IEnumerable<Object> Find(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject))
            {
                foreach (GameObject g in objects.ToArray())
                    if (!g.destroyed && (includeInactive || g.activeInHierarchy)) yield return g;
                yield break;
            }
            for (int i = 0; i < comps.Count; i++)
            {
                Component c = comps[i];
                if (!c.destroyed && type.IsInstanceOfType(c) && (includeInactive || c.gameObject.activeInHierarchy)) yield return c;
            }
        }

        internal static RectTransform SwapToRect(GameObject go)
        {
            Transform old = go.transform;
            var rt = new RectTransform { gameObject = go, lp = old.lp, lr = old.lr, ls = old.ls, par = old.par };
            rt.kids.AddRange(old.kids);
            foreach (Transform k in rt.kids) k.par = rt;
            if (old.par is not null) old.par.kids[old.par.kids.IndexOf(old)] = rt;
            go.comps[0] = rt;
            comps[comps.IndexOf(old)] = rt;
            old.destroyed = true;
            return rt;
        }

        // Copies the GameObject tree of original; references inside the tree point at the copies.
        internal static T Clone<T>(T original, Transform parent, bool setPose, Vector3 pos, Quaternion rot) where T : Object
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root;
            deferDepth++;
            try
            {
                root = CloneTree(src, map);
                root.name = src.name + "(Clone)";
                foreach (var kv in map)
                    if (kv.Key is Component from) CopyFields(from, (Component)kv.Value, map);
                Transform t = root.transform;
                if (parent is null)
                {
                    t.lp = setPose ? pos : src.transform.position;
                    t.lr = setPose ? rot : src.transform.rotation;
                }
                else
                {
                    t.par = parent;
                    parent.kids.Add(t);
                    if (setPose) { t.position = pos; t.rotation = rot; }
                }
            }
            finally { deferDepth--; }
            SyncTree(root);
            return original is GameObject ? (T)(Object)root : (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, hideFlags = src.hideFlags };
            if (!src.activeSelf) g.SetActive(false);
            if (src.transform is RectTransform) SwapToRect(g);
            Transform st = src.transform, gt = g.transform;
            gt.lp = st.lp;
            gt.lr = st.lr;
            gt.ls = st.ls;
            map[src] = g;
            map[st] = gt;
            foreach (Component c in src.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform k in st.kids)
            {
                Transform kt = CloneTree(k.gameObject, map).transform;
                kt.par = gt;
                gt.kids.Add(kt);
            }
            return g;
        }

        static bool EngineBase(Type t) =>
            t == null || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);

        // Every instance field of the script/component classes is copied, except [NonSerialized] ones.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            // Unity's Instantiate copies only serialized fields. Here every instance field
            // declared by the component's own classes is copied, including private ones without
            // [SerializeField]; only [NonSerialized] ones are skipped.
            for (Type t = from.GetType(); !EngineBase(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false)) f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        // Objects are remapped into the copy; arrays, lists, dictionaries and [Serializable] (or engine) classes of
        // this assembly are copied deeply; anything else is shared.
        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v is null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate || depth > 10) return v;
            if (v is Array a && a.Rank == 1)
            {
                var n = (Array)a.Clone();
                for (int i = 0; i < n.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) l.Add(CopyValue(e, map, depth + 1));
                return l;
            }
            // Unity does not serialize dictionaries, so a clone there does not carry the
            // original's entries; here they are copied.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var d = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v) d[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                return d;
            }
            // Unity deep-copies any [Serializable] class and leaves non-serializable class fields
            // out of the clone. Here a class from another assembly, or one that is neither
            // [Serializable] nor in a UnityEngine namespace, is shared by reference with the
            // original.
            if (t.Assembly != typeof(Object).Assembly || !(t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("UnityEngine"))) return v;
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
