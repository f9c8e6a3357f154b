// Stand-in for the Unity engine: the frame loop, scenes, time, coroutines, invokes and instantiation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: the host's handle on the frame loop.
    /// The host sets <see cref="sceneBuilder"/> (builds a scene's objects in code), calls <see cref="LoadScene"/>, then
    /// <see cref="Step"/> (one frame of <see cref="frameStep"/> seconds) or <see cref="Run"/>. Objects made while a scene is
    /// being built wake (Awake, OnEnable) only when the build is done; <see cref="MakePrefab"/> turns a hierarchy into an
    /// asset that <c>Instantiate</c> copies. <see cref="SceneObjects"/> lists the running roots; <see cref="Reset"/> clears all for tests.
    /// </summary>
    public static class Engine
    {
        public static float frameStep = 1f / 60f;
        public static Action<string> sceneBuilder;
        public static string activeScene;
        public static bool quitRequested;

        static bool building;
        static string pendingScene;
        static AsyncOperation pendingOp;
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        internal sealed class InvokeCall { public MonoBehaviour owner; public string method; public double due; public float rate; }

        internal static void Register(GameObject g) => all.Add(g);
        internal static IEnumerable<GameObject> LiveObjects() => all.Where(g => g.Live);
        internal static GameObject Find(string name)
        {
            int i = name.IndexOf('/', 1);
            if (i < 0) return LiveObjects().FirstOrDefault(g => g.name == name.TrimStart('/') && g.activeInHierarchy && (name[0] != '/' || g.transform.parent == null));
            string head = name.Substring(0, i), rest = name.Substring(i + 1);
            foreach (var g in LiveObjects().Where(g => "/" + g.name == head && g.transform.parent == null || g.name == head).ToList())
            {
                var t = g.transform.Find(rest);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        public static IEnumerable<GameObject> SceneObjects() => all.Where(g => g.Live && g.transform.parent == null).ToList();

        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.SetParentRaw(null);
            go.asset = true;
            SyncTree(go);
            return go;
        }

        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (var g in SceneObjects().Where(g => !g.kept).Reverse().ToList()) DestroyNow(g);
            activeScene = name;
            building = true;
            try { sceneBuilder?.Invoke(name); }
            finally { building = false; }
            foreach (var g in all.ToList()) if (g.Live) foreach (var c in g.comps.ToArray()) SyncComponent(c);
            SceneManager.Loaded(new Scene(name));
        }

        internal static void RequestLoad(string name, AsyncOperation op) { pendingScene = name; pendingOp = op; }

        public static void Run(float seconds)
        {
            double end = Time.ut + seconds - 1e-6;
            while (Time.ut < end && !quitRequested) Step();
        }

        public static void Step()
        {
            Time.frameCount++;
            Input.BeginFrame();
            float dt = frameStep * Time.timeScale;
            Time.deltaTime = dt;
            Time.unscaledDeltaTime = frameStep;
            Time.t += dt;
            Time.ut += frameStep;
            RunStarts();
            // FixedUpdate, the components' fixed ticks and the 2D physics step each run exactly
            // once per frame with the frame's scaled step, and they are skipped when timeScale is
            // 0. Unity instead runs FixedUpdate on its fixed timestep, which can be zero, one or
            // several times in a frame.
            if (dt > 0)
            {
                Each("FixedUpdate");
                foreach (var c in Components()) if (c.running) c.EngineFixedTick(dt);
                Physics2D.Simulate(dt);
            }
            Each("Update");
            RunInvokes();
            foreach (var co in routines.ToArray()) if (!co.done && Ready(co)) { co.wait = null; Advance(co); }
            foreach (var c in Components()) if (c.running) c.EngineTick(dt, frameStep);
            Each("LateUpdate");
            while (toDestroy.Count > 0)
            {
                var l = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in l) DestroyNow(o);
            }
            if (pendingScene != null)
            {
                var op = pendingOp;
                if (op != null && !op.allowSceneActivation) op.progress = 0.9f;
                else { LoadScene(pendingScene); if (op != null) { op.progress = 1; op.isDone = true; } }
            }
            Input.EndFrame();
        }

        public static void Reset()
        {
            foreach (var g in all.Where(g => !g.destroyed && g.transform.parent == null).ToList()) DestroyNow(g);
            all.Clear(); toDestroy.Clear(); routines.Clear(); invokes.Clear();
            pendingScene = null; pendingOp = null; quitRequested = false; activeScene = null; building = false;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Resources.Reset(); Random.Reseed(); SceneManager.Reset();
            UnityEngine.Monetization.Monetization.Reset(); AudioListener.pause = false; AudioListener.volume = 1;
        }

        static Component[] Components() => all.ToArray().SelectMany(g => g.comps.ToArray()).ToArray();

        // Behaviours turned on during the pass wait for the next frame's pass, as the engine's update lists do.
        static void Each(string method)
        {
            foreach (var m in Components().OfType<MonoBehaviour>().Where(m => m.startCalled && m.running).ToList())
                if (m.running && !m.destroyed) Call(m, method);
        }

        /// <summary>Calls Start on every behaviour that is on and has not started; the host calls it before pointer input.</summary>
        public static void RunStarts()
        {
            MonoBehaviour[] l;
            while ((l = Components().OfType<MonoBehaviour>().Where(m => m.running && !m.startCalled).ToArray()).Length > 0)
                foreach (var m in l)
                    if (m.running && !m.startCalled && !m.destroyed)
                    {
                        m.startCalled = true;
                        if (Call(m, "Start") is IEnumerator e) StartCoroutine(m, e);
                    }
        }

        // ---- lifecycle ----
        internal static void SyncTree(GameObject g)
        {
            if (building) return;
            foreach (var c in g.comps.ToArray()) SyncComponent(c);
            foreach (var ch in g.transform.children.ToArray()) SyncTree(ch.gameObject);
        }

        internal static void SyncComponent(Component c)
        {
            if (building || c.destroyed || c is Transform) return;
            var g = c.gameObject;
            var m = c as MonoBehaviour;
            bool act = g.Live && !g.dying && g.activeInHierarchy;
            if (act && !c.awoken)
            {
                c.awoken = true;
                if (m != null) Call(m, "Awake");
                if (c.destroyed) return;
                act = g.Live && !g.dying && g.activeInHierarchy;
            }
            bool on = act && (!(c is Behaviour b) || b.enabled);
            if (on && !c.running) { c.running = true; c.EngineOnEnable(); if (m != null) Call(m, "OnEnable"); }
            else if (!on) TurnOff(c);
            if (!act && m != null) StopCoroutines(r => r.owner == m);
        }

        static void TurnOff(Component c)
        {
            if (!c.running) return;
            c.running = false;
            if (c is MonoBehaviour m) Call(m, "OnDisable");
            c.EngineOnDisable();
        }

        internal static void Destroy(Object o) { if (o != null && !toDestroy.Contains(o)) toDestroy.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g)
            {
                var tree = g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                foreach (var x in tree) x.dying = true;
                foreach (var x in tree) foreach (var c in x.comps.ToArray()) { TurnOff(c); Stop(c); }
                foreach (var x in tree) foreach (var c in x.comps.ToArray()) Kill(c);
                g.transform.SetParentRaw(null);
                foreach (var x in tree) { x.destroyed = true; all.Remove(x); }
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c) { TurnOff(c); Stop(c); Kill(c); c.gameObject.comps.Remove(c); }
            else o.destroyed = true;
        }

        static void Stop(Component c)
        {
            if (!(c is MonoBehaviour m)) return;
            StopCoroutines(r => r.owner == m);
            invokes.RemoveAll(i => i.owner == m);
        }

        static void Kill(Component c)
        {
            if (c.destroyed) return;
            if (c.awoken && c is MonoBehaviour m) Call(m, "OnDestroy");
            c.destroyed = true;
        }

        // ---- script calls by name ----
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var mi)) return mi;
            for (var t = type; t != null && mi == null; t = t.BaseType)
                mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.ContainsGenericParameters);
            return methods[(type, name, args)] = mi;
        }
        internal static MethodInfo FindMethod(Type type, string name, bool withArg) => withArg ? FindMethod(type, name, 1) : FindMethod(type, name, 0);

        internal static object Invoke(MethodInfo mi, object target, params object[] args)
        {
            try { return mi.Invoke(target, args.Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        internal static object Call(object target, string name)
        {
            var mi = FindMethod(target.GetType(), name, 0);
            return mi == null ? null : Invoke(mi, target);
        }

        internal static void Send(GameObject g, string name, object value, bool hasValue)
        {
            if (!g.activeInHierarchy) return;
            bool any = false;
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray())
            {
                var mi = hasValue ? FindMethod(m.GetType(), name, 1) : null;
                if (mi != null) { any = true; Invoke(mi, m, value); }
                else if ((mi = FindMethod(m.GetType(), name, 0)) != null) { any = true; Invoke(mi, m); }
            }
            if (!any) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // Calls a message such as OnTriggerEnter2D on every script of the object, enabled or not.
        internal static void Message(GameObject g, string name, object arg)
        {
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray())
            {
                var mi = FindMethod(m.GetType(), name, 1);
                if (mi != null) Invoke(mi, m, arg);
                else if ((mi = FindMethod(m.GetType(), name, 0)) != null) Invoke(mi, m);
            }
        }

        // ---- invokes ----
        internal static void AddInvoke(MonoBehaviour m, string method, float time, float rate) =>
            invokes.Add(new InvokeCall { owner = m, method = method, due = Time.t + time, rate = rate });

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.t < i.due - 1e-5) continue;
                if (i.rate > 0) i.due += i.rate; else invokes.Remove(i);
                var mi = FindMethod(i.owner.GetType(), i.method, 0);
                if (mi == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Invoke(mi, i.owner);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator e)
        {
            if (e == null) return null;
            if (!m.gameObject.activeInHierarchy || m.destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = m, root = e };
            co.stack.Push(e);
            routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (var co in routines.Where(which).ToList()) { co.done = true; routines.Remove(co); }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); more = false; co.stack.Clear(); }
                if (co.done) return;
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; routines.Remove(co); return; }
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator n) { co.stack.Push(n); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.until = Time.t + w.seconds;
                if ((y is CustomYieldInstruction || y is Coroutine || y is AsyncOperation) && Ready(co)) continue;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case WaitForSeconds _: return Time.frameCount > co.waitFrame && Time.t >= co.until - 1e-5;
                case CustomYieldInstruction c: return !c.keepWaiting;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                default: return Time.frameCount > co.waitFrame;
            }
        }

        // ---- instantiate: a deep copy whose inner references point into the copy ----
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var o = (Object)New(original.GetType());
                CopyFields(original, o, map);
                o.name = original.name + "(Clone)";
                if (o is ScriptableObject) { Call(o, "Awake"); Call(o, "OnEnable"); }
                return o;
            }
            var root = CloneTree(src, map);
            foreach (var kv in map.ToArray()) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map);
            root.name = src.name + "(Clone)";
            var t = root.transform;
            if (parent != null) t.SetParentRaw(parent);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            else if (parent == null || worldStays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            SyncTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
            if (src.transform.GetType() != typeof(Transform)) g.transform.ReplaceWith((Transform)New(src.transform.GetType()));
            map[src] = g;
            foreach (var c in src.comps)
            {
                if (c is Transform) { map[c] = g.transform; continue; }
                var n = (Component)New(c.GetType());
                g.Attach(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.children) CloneTree(ch.gameObject, map).transform.SetParentRaw(g.transform);
            return g;
        }

        static object New(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        static readonly Assembly engineAsm = typeof(Object).Assembly;

        // Copies what the engine serializes: public or [SerializeField] fields of the game's types, every field of the
        // engine's own types, except [NonSerialized] ones and types it cannot serialize. The engine's own plain classes
        // (controller tables and the like) are shared, as assets are.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            if (src is ISerializationCallbackReceiver before) try { before.OnBeforeSerialize(); } catch (Exception e) { Debug.LogException(e); }
            for (var t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || !Serializable(f.FieldType)) continue;
                    if (t.Assembly != engineAsm && (f.IsInitOnly || !f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map));
                }
            if (dst is ISerializationCallbackReceiver after) try { after.OnAfterDeserialize(); } catch (Exception e) { Debug.LogException(e); }
        }

        static bool Serializable(Type t)
        {
            // Delegate fields count as serializable here. On Instantiate they are copied, and a
            // delegate whose target lies in the cloned tree is rebound to that target's copy.
            // Unity does not serialize delegate fields, so its clones do not receive them from the
            // original this way.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return !t.IsPointer;
            if (Shared(t)) return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t) || IsEvent(t);
        }
        static bool Shared(Type t) => t.IsClass && t.Assembly == engineAsm && !typeof(YieldInstruction).IsAssignableFrom(t) && !IsEvent(t) && !t.IsDefined(typeof(SerializableAttribute), false);
        static bool IsEvent(Type t) => t != null && (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(UnityEventBase<>) || IsEvent(t.BaseType));

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case Delegate d: return d.Target is Object to && map.TryGetValue(to, out var nt) ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
                    return arr;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType && t.Assembly == engineAsm || Shared(t)) return v;
            if (v is IList l)
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var x in l) r.Add(CopyValue(x, map));
                return r;
            }
            var c = New(t);
            CopyFields(v, c, map);
            return c;
        }
    }

    public static class Time
    {
        internal static double t, ut;
        public static float time => (float)t;
        /// <summary>
        /// This is the sum of the unscaled frame steps taken since the last Reset, not wall-clock
        /// time as in Unity. A game that runs 120 Steps at the default 1/60 reads 2 seconds,
        /// however long the host took.
        /// </summary>
        public static float realtimeSinceStartup => (float)ut;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
        internal static void Reset() { t = ut = 0; deltaTime = unscaledDeltaTime = 0; timeScale = 1; frameCount = 0; }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int waitFrame;
        internal double until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// Unity's CustomYieldInstruction implements IEnumerator, and its MoveNext returns keepWaiting.
    /// This one implements nothing, so keepWaiting is read only by the coroutine loop in Engine,
    /// and an instance can't be iterated or nested as an enumerator.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float seconds;
        double until = -1;
        public WaitForSecondsRealtime(float time) { seconds = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.ut + seconds;
                if (Time.ut < until - 1e-5) return true;
                until = -1;
                return false;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>
        /// The mode is always reported as Single, because this stub has no additive loading. Unity
        /// reports the mode the load was requested with.
        /// </summary>
        internal static void Loaded(Scene s) => sceneLoaded?.Invoke(s, LoadSceneMode.Single);
        internal static void Reset() => sceneLoaded = null;
        public static void LoadScene(string sceneName) => Engine.RequestLoad(sceneName, null);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestLoad(sceneName, op);
            return op;
        }
    }
}
