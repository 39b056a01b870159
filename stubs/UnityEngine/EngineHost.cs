// Stands in for the engine (Unity): the frame loop and lifecycle (World), and the host API (EngineHost) that plays the
// engine's part for the example and the tests. EngineHost is not Unity's.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineHost
    {
        // The scene's content: build creates the root objects with new GameObject(...), adds components and wires fields.
        public static void RegisterScene(string name, Action build) => World.Scenes[name] = build;

        public static void LoadScene(string name) => World.LoadScene(name, LoadSceneMode.Single);

        // Runs build with the lifecycle deferred; Awake/OnEnable follow for what ends up active.
        public static void Build(Action build)
        {
            using (World.Defer()) build();
        }

        // A prefab asset: active but outside the live world; only copies made with Instantiate live.
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            using (World.Defer())
            {
                World.AssetDepth++;
                try
                {
                    var go = new GameObject(name);
                    build(go);
                    return go;
                }
                finally { World.AssetDepth--; }
            }
        }

        public static void Post(Action action) => World.Posted.Enqueue(action);

        public static void Frame(float? deltaTime = null) => World.Frame(deltaTime);

        public static bool RunUntil(Func<bool> done, float timeoutSeconds = 10f)
        {
            var sw = Stopwatch.StartNew();
            while (!done() && sw.Elapsed.TotalSeconds < timeoutSeconds)
            {
                Frame();
                Thread.Sleep(5);
            }
            return done();
        }

        public static IEnumerable<Text> ActiveTexts() =>
            World.LiveObjects(false).SelectMany(g => g._components).OfType<Text>().Where(t => t.enabled).ToList();

        public static string LastOpenedUrl => Application.LastUrl;
        public static bool QuitRequested => Application.QuitRequested;

        // OnApplicationPause(paused) / OnApplicationQuit on every live behaviour.
        public static void Pause(bool paused) => World.Broadcast("OnApplicationPause", paused);
        public static void Quit() => World.Broadcast("OnApplicationQuit");
    }

    internal static class World
    {
        internal static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();
        internal static int AssetDepth;
        internal static bool CreatingAssets => AssetDepth > 0;
        internal static Scene ActiveScene = new Scene(new SceneInfo("Untitled"));
        internal static readonly Scene DontDestroyScene = new Scene(new SceneInfo("DontDestroyOnLoad"));
        internal static readonly List<SceneInfo> Loaded = new List<SceneInfo> { ActiveScene._info };
        static Scene _building;

        static readonly List<GameObject> _roots = new List<GameObject>();
        static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        static readonly List<Object> _destroyAtEnd = new List<Object>();
        static readonly List<(Object obj, float time)> _destroyLater = new List<(Object, float)>();
        static readonly List<AsyncOperation> _loads = new List<AsyncOperation>();
        static int _deferDepth;
        static readonly List<GameObject> _pending = new List<GameObject>();
        static readonly Stopwatch _clock = Stopwatch.StartNew();
        static double _lastFrame = -1;

        internal static void AddRoot(GameObject go)
        {
            if (!go._destroyed) _roots.Add(go);
            if (go._scene._info == null) go._scene = _building._info != null ? _building : ActiveScene;
        }

        internal static void RemoveRoot(GameObject go) => _roots.Remove(go);
        internal static IEnumerable<GameObject> LiveRoots() => _roots.Where(r => !r._asset && !r._destroyed);
        internal static IEnumerable<GameObject> AllRoots() => _roots.Where(r => !r._destroyed);
        internal static IEnumerable<GameObject> LiveObjects(bool includeInactive) =>
            LiveRoots().ToList().SelectMany(r => GameObject.Tree(r, includeInactive));

        internal static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._scene = DontDestroyScene;
        }

        internal sealed class Deferral : IDisposable
        {
            public void Dispose()
            {
                if (--_deferDepth > 0) return;
                var pending = _pending.Where(g => !g._destroyed).Distinct().ToList();
                _pending.Clear();
                var set = new HashSet<GameObject>(pending);
                foreach (var g in pending)
                {
                    bool covered = false;
                    for (var t = g.transform._parent; t != null && !covered; t = t._parent) covered = set.Contains(t._gameObject);
                    if (!covered) Refresh(g);
                }
            }
        }

        internal static IDisposable Defer()
        {
            _deferDepth++;
            return new Deferral();
        }

        // Brings the lifecycle state of the object's subtree (or of one component) in line with its active state.
        internal static void Refresh(GameObject go, Component only = null)
        {
            if (_deferDepth > 0) { _pending.Add(go); return; }
            if (only != null) { Apply(only); return; }
            foreach (var g in GameObject.Tree(go, true).ToList())
                foreach (var c in g._components.ToArray()) Apply(c);
        }

        static void Apply(Component c)
        {
            var g = c._gameObject;
            if (c._destroyed || g._isAsset) return;
            if (g._live && !c._awoken && c is MonoBehaviour)
            {
                c._awoken = true;
                Call(c, "Awake");
            }
            bool want = !c._destroyed && g._live && (!(c is Behaviour b) || b._enabled);
            if (want && !c._enabledState)
            {
                c._enabledState = true;
                if (c is MonoBehaviour mb) _behaviours.Add(mb);
                Call(c, "OnEnable");
            }
            else if (!want && c._enabledState)
            {
                c._enabledState = false;
                if (c is MonoBehaviour mb) _behaviours.Remove(mb);
                Call(c, "OnDisable");
            }
            if (c is MonoBehaviour m && m._coroutines.Count > 0 && !g._live) m.StopAllCoroutines();
        }

        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        // Message methods of any access, found by name and argument count up the class chain, cached per type.
        static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (_methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argc);
            return _methods[(type, name)] = m;
        }

        internal static void Call(Component c, string name, params object[] args)
        {
            var m = FindMethod(c.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                // Any message that returns an IEnumerator is run as a coroutine here; Unity does
                // so only for some messages such as Start, and not for Awake or Update.
                if (m.Invoke(c, args) is System.Collections.IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Broadcast(string name, params object[] args)
        {
            foreach (var b in _behaviours.ToArray()) if (b._enabledState) Call(b, name, args);
        }

        internal static void DestroyAtEndOfFrame(Object obj) => _destroyAtEnd.Add(obj);
        internal static void DestroyAt(Object obj, float time) => _destroyLater.Add((obj, time));

        static readonly List<(float time, Action action)> _timed = new List<(float, Action)>();
        internal static void After(float delay, Action action) => _timed.Add((Time.time + delay, action));

        internal static void DestroyNow(Object obj)
        {
            if (obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in GameObject.Tree(go, true).Reverse().ToList())
                {
                    foreach (var c in g._components.ToArray()) DestroyComponent(c);
                    g._destroyed = true;
                }
                var parent = go.transform._parent;
                if (parent != null) parent._children.Remove(go.transform);
                else _roots.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t._gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c._gameObject._components.Remove(c);
            }
            else obj._destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c._destroyed) return;
            if (c._enabledState)
            {
                c._enabledState = false;
                if (c is MonoBehaviour mb) _behaviours.Remove(mb);
                Call(c, "OnDisable");
            }
            if (c is MonoBehaviour m) m.StopAllCoroutines();
            if (c._awoken) Call(c, "OnDestroy");
            c._destroyed = true;
        }

        /// <summary>
        /// The old scene's roots are destroyed and the new scene is built before this call returns;
        /// Unity's SceneManager.LoadScene completes on the next frame instead.
        /// </summary>
        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            if (!Scenes.TryGetValue(name, out var build)) throw new ArgumentException($"Scene '{name}' is not registered");
            if (mode == LoadSceneMode.Single)
            {
                foreach (var r in LiveRoots().Where(r => r._scene != DontDestroyScene).ToList()) DestroyNow(r);
                foreach (var s in Loaded) s.isLoaded = false;
                Loaded.Clear();
            }
            var scene = new Scene(new SceneInfo(name));
            Loaded.Add(scene._info);
            if (mode == LoadSceneMode.Single) ActiveScene = scene;
            var outer = _building;
            _building = scene;
            try
            {
                using (Defer()) build();
            }
            finally { _building = outer; }
        }

        internal static void LoadAsync(AsyncOperation op) => _loads.Add(op);

        internal static void Frame(float? deltaTime)
        {
            double now = _clock.Elapsed.TotalSeconds;
            // A frame with no given delta is capped at 0.1 seconds and the first one counts 0.02;
            // Unity caps deltaTime at Time.maximumDeltaTime, which defaults to about a third of a
            // second.
            float dt = deltaTime ?? (_lastFrame < 0 ? 0.02f : (float)Math.Min(now - _lastFrame, 0.1));
            _lastFrame = now;
            Time.Advance(dt);

            for (int n = Posted.Count; n > 0 && Posted.TryDequeue(out var a); n--)
                Run(a);
            foreach (var op in _loads.ToArray())
                if (op.Step()) _loads.Remove(op);

            for (int round = 0; round < 10; round++)
            {
                var toStart = _behaviours.Where(b => !b._started).ToList();
                if (toStart.Count == 0) break;
                foreach (var b in toStart)
                    if (b._enabledState && !b._started)
                    {
                        b._started = true;
                        Call(b, "Start");
                    }
            }
            var live = _behaviours.Where(b => b._started).ToList();
            // FixedUpdate runs exactly once per frame, before Update; Unity runs it zero or more
            // times per frame according to the fixed timestep.
            foreach (var b in live) if (b._enabledState) Call(b, "FixedUpdate");
            foreach (var b in live) if (b._enabledState) Call(b, "Update");
            AI.NavMeshAgent.StepAll();
            Coroutines.Tick(false);
            foreach (var b in live) if (b._enabledState) Call(b, "LateUpdate");
            Coroutines.Tick(true);

            var timed = _timed.Where(d => d.time <= Time.time).ToList();
            _timed.RemoveAll(d => d.time <= Time.time);
            foreach (var d in timed) Run(d.action);

            var due = _destroyLater.Where(d => d.time <= Time.time).ToList();
            _destroyLater.RemoveAll(d => d.time <= Time.time);
            var end = _destroyAtEnd.Concat(due.Select(d => d.obj)).ToList();
            _destroyAtEnd.Clear();
            foreach (var o in end) DestroyNow(o);
        }

        static void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
