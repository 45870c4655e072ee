// Stands in for the Unity player loop: the loaded scenes and their objects, the lifecycle (Awake and OnEnable
// once a scene is built whole, Start before the first Update, Update, coroutines, Invoke, 2D triggers,
// LateUpdate), deferred Destroy and scene loads at the frame's end. The host registers the scene and prefab
// builders here and runs the frames; the game's scripts never call it directly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string Name;
        public int Handle;
        public bool IsLoaded;
        public readonly List<GameObject> Objects = new List<GameObject>();
    }

    public static class Engine
    {
        private static readonly Dictionary<string, Action> _sceneBuilders = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> _prefabBuilders = new Dictionary<string, Func<GameObject>>();
        private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        internal static readonly List<SceneData> _scenes = new List<SceneData>();
        internal static SceneData _activeScene;
        private static SceneData _dontDestroy;
        private static SceneData _building;             // the scene being built, or null
        private static bool _buildingAsset;            // a prefab is being built: its objects live outside every scene
        private static readonly List<GameObject> _pendingAwake = new List<GameObject>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour target, string method, float at, float repeat)> _invokes = new List<(MonoBehaviour, string, float, float)>();
        private static readonly List<(Object target, float at)> _destroys = new List<(Object, float)>();
        private static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> _loads = new List<(string, LoadSceneMode, AsyncOperation)>();
        private static readonly List<string> _unloads = new List<string>();
        private static int _nextHandle = 1, _nextOrder;

        /// <summary>Raised once a frame after Update and the coroutines (LeanTween moves its tweens there).</summary>
        public static event Action FrameTick;
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void RegisterScene(string name, Action builder) => _sceneBuilders[name] = builder;
        public static void RegisterPrefab(string name, Func<GameObject> builder) => _prefabBuilders[name] = builder;
        public static bool HasScene(string name) => _sceneBuilders.ContainsKey(name);
        public static IEnumerable<string> LoadedSceneNames => _scenes.Where(s => s.IsLoaded && s != _dontDestroy).Select(s => s.Name);

        /// <summary>Starts afresh: no scenes, no objects, time zero (each test plays its own game).</summary>
        public static void Reset()
        {
            _sceneBuilders.Clear(); _prefabBuilders.Clear(); _prefabs.Clear(); _scenes.Clear();
            _pendingAwake.Clear(); _coroutines.Clear(); _invokes.Clear(); _destroys.Clear(); _loads.Clear(); _unloads.Clear();
            _activeScene = null; _building = null; _buildingAsset = false; FrameTick = null; QuitRequested = false;
            _dontDestroy = new SceneData { Name = "DontDestroyOnLoad", Handle = -1, IsLoaded = true };
            _scenes.Add(_dontDestroy);
            LeanTween.reset();
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
        }

        static Engine() { Reset(); }

        internal static GameObject LoadPrefab(string name)
        {
            if (_prefabs.TryGetValue(name, out GameObject prefab)) return prefab;
            if (!_prefabBuilders.TryGetValue(name, out Func<GameObject> builder)) return null;
            bool wasAsset = _buildingAsset;
            SceneData wasBuilding = _building;
            _buildingAsset = true;
            _building = null;
            try { prefab = builder(); }
            finally { _buildingAsset = wasAsset; _building = wasBuilding; }
            prefab.name = name;
            return _prefabs[name] = prefab;
        }

        internal static IEnumerable<GameObject> LiveObjects() =>
            _scenes.Where(s => s.IsLoaded).SelectMany(s => s.Objects).Where(g => !g._destroyed).ToList();

        internal static void Register(GameObject g)
        {
            g._order = _nextOrder++;
            if (_buildingAsset) return;
            SceneData scene = _building ?? _activeScene ?? _dontDestroy;
            g._scene = scene;
            scene.Objects.Add(g);
            if (_building != null) _pendingAwake.Add(g);
        }

        internal static void MoveToScene(GameObject g, SceneData scene)
        {
            foreach (Transform t in g.transform.SelfAndDescendants())
            {
                t.gameObject._scene?.Objects.Remove(t.gameObject);
                t.gameObject._scene = scene;
                scene?.Objects.Add(t.gameObject);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target is Component c ? c.gameObject : (GameObject)target;
            MoveToScene(g.transform.root.gameObject, _dontDestroy);
        }

        /// <summary>Awake (then OnEnable) on every behaviour of these objects that is active and not awake yet.</summary>
        internal static void Awaken(IEnumerable<GameObject> objects)
        {
            foreach (GameObject g in objects.ToList())
            {
                if (g._destroyed || g.IsAsset || !g.activeInHierarchy) continue;
                foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
                {
                    if (m._awoken) continue;
                    m._awoken = true;
                    Messages.Call(m, "Awake");
                    if (m.enabled && !m._destroyed) Messages.Call(m, "OnEnable");
                }
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            GameObject g = c.gameObject;
            if (g.IsAsset || _building != null || !(c is MonoBehaviour)) return;
            Awaken(new[] { g });
        }

        internal static void OnActiveChanged(GameObject g, bool active)
        {
            if (g.IsAsset || _building != null) return;
            List<GameObject> hierarchy = g.transform.SelfAndDescendants().Select(t => t.gameObject).ToList();
            if (active)
            {
                foreach (GameObject child in hierarchy.Where(h => h.activeInHierarchy))
                    foreach (MonoBehaviour m in child.GetComponents<MonoBehaviour>())
                        if (m._awoken && m.enabled) Messages.Call(m, "OnEnable");
                Awaken(hierarchy);
            }
            else
            {
                foreach (GameObject child in hierarchy)
                    foreach (MonoBehaviour m in child.GetComponents<MonoBehaviour>())
                    {
                        if (m._awoken && m.enabled) Messages.Call(m, "OnDisable");
                        StopCoroutines(m, c => true);
                    }
            }
        }

        // ---- coroutines and Invoke ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { _routine = routine, _owner = owner, _name = name };
            if (Step(c)) _coroutines.Add(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in _coroutines.Where(c => c._owner == (object)owner && which(c))) c._done = true;
        }

        /// <summary>Runs the routine to its next yield; false once it has ended.</summary>
        private static bool Step(Coroutine c)
        {
            if (c._done) return false;
            bool more = false;
            Messages.Guard(() => more = c._routine.MoveNext());
            if (!more) { c._done = true; return false; }
            c._waiting = c._routine.Current;
            if (c._waiting is WaitForSeconds w) w._until = Time.time + w._seconds;
            if (c._waiting is IEnumerator nested) c._waiting = StartCoroutine(c._owner, nested, null);
            return true;
        }

        private static bool IsWaiting(Coroutine c)
        {
            switch (c._waiting)
            {
                case WaitForSeconds w: return Time.time < w._until - 1e-6f;
                case Coroutine inner: return !inner._done;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in _coroutines.ToList())
            {
                if (c._done || !c._owner || !c._owner.gameObject.activeInHierarchy) { c._done = true; continue; }
                if (IsWaiting(c)) continue;
                Step(c);
            }
            _coroutines.RemoveAll(c => c._done);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat) =>
            _invokes.Add((target, method, Time.time + time, repeat));

        private static void RunInvokes()
        {
            foreach (var invoke in _invokes.Where(i => Time.time >= i.at - 1e-6f).ToList())
            {
                _invokes.Remove(invoke);
                if (!invoke.target) continue;
                if (invoke.repeat > 0) _invokes.Add((invoke.target, invoke.method, invoke.at + invoke.repeat, invoke.repeat));
                if (invoke.target.gameObject.activeInHierarchy) Messages.Call(invoke.target, invoke.method);
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj is null) return;
            _destroys.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            if (obj is Component component)
            {
                if (component is MonoBehaviour m && m._awoken)
                {
                    if (m.enabled && m.gameObject.activeInHierarchy) Messages.Call(m, "OnDisable");
                    Messages.Call(m, "OnDestroy");
                }
                component._destroyed = true;
                component.gameObject?._components.Remove(component);
                return;
            }
            if (!(obj is GameObject g)) { obj._destroyed = true; return; }
            // Destroying a whole object sends only OnDestroy, unlike Unity, which first sends
            // OnDisable to the enabled behaviours of an active object.
            foreach (Transform t in g.transform.SelfAndDescendants().Reverse().ToList())
            {
                GameObject each = t.gameObject;
                foreach (MonoBehaviour m in each.GetComponents<MonoBehaviour>())
                    if (m._awoken) Messages.Call(m, "OnDestroy");
                foreach (Component c in each._components) c._destroyed = true;
                each._destroyed = true;
                each._scene?.Objects.Remove(each);
            }
            g.transform._parent?._children.Remove(g.transform);
            g.transform._parent = null;
        }

        // ---- scenes ----

        internal static void QueueLoad(string name, LoadSceneMode mode, AsyncOperation operation)
        {
            if (!_sceneBuilders.ContainsKey(name))
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            _loads.Add((name, mode, operation));
        }

        internal static void QueueUnload(string name) => _unloads.Add(name);

        /// <summary>Loads a scene now (the host's first scene); the game's own loads wait for the frame's end.</summary>
        public static void LoadSceneNow(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in _scenes.Where(s => s != _dontDestroy).ToList())
                {
                    foreach (GameObject g in old.Objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(g);
                    old.IsLoaded = false;
                    _scenes.Remove(old);
                }
            }
            SceneData scene = new SceneData { Name = name, Handle = _nextHandle++ };
            _scenes.Add(scene);
            if (mode == LoadSceneMode.Single || _activeScene == null || !_activeScene.IsLoaded) _activeScene = scene;
            _building = scene;
            try { _sceneBuilders[name](); }
            finally { _building = null; }
            scene.IsLoaded = true;
            List<GameObject> built = _pendingAwake.ToList();
            _pendingAwake.Clear();
            Awaken(built);
            SceneManager.RaiseSceneLoaded(new Scene(scene), mode);
        }

        private static void UnloadNow(string name)
        {
            SceneData scene = _scenes.FirstOrDefault(s => s.Name == name && s.IsLoaded && s != _dontDestroy);
            if (scene == null) return;
            foreach (GameObject g in scene.Objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(g);
            scene.IsLoaded = false;
            _scenes.Remove(scene);
            if (_activeScene == scene) _activeScene = _scenes.LastOrDefault(s => s != _dontDestroy && s.IsLoaded);
        }

        // ---- the frame ----

        /// <summary>One frame of the player loop, then time moves on by one fixed step.</summary>
        public static void RunFrame()
        {
            List<GameObject> objects = LiveObjects().OrderBy(g => g._order).ToList();
            ForEachBehaviour(objects, m =>
            {
                if (m._started) return;
                m._started = true;
                Messages.Call(m, "Start");
            });
            // No FixedUpdate is ever sent in this stub, unlike Unity's player loop.
            ForEachBehaviour(objects, m => { if (m._started) Messages.Call(m, "Update"); });
            RunCoroutines();
            RunInvokes();
            Messages.Guard(() => FrameTick?.Invoke());
            foreach (GameObject g in LiveObjects().Where(g => g.activeInHierarchy))
                foreach (Component c in g._components.ToList())
                    if (!c._destroyed && (!(c is Behaviour b) || b.enabled)) Messages.Guard(c.EngineTick);
            // The 2D triggers run once a frame here rather than on Unity's fixed physics steps.
            Physics2D.RunTriggers(LiveObjects().Where(g => g.activeInHierarchy).OrderBy(g => g._order).ToList());
            ForEachBehaviour(objects, m => { if (m._started) Messages.Call(m, "LateUpdate"); });
            EndOfFrame();
            Input.EndFrame();
            Time.Advance();
        }

        private static void ForEachBehaviour(List<GameObject> objects, Action<MonoBehaviour> action)
        {
            foreach (GameObject g in objects)
            {
                if (g._destroyed || !g.activeInHierarchy) continue;
                foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
                {
                    if (!m._destroyed && m.enabled && m._awoken && g.activeInHierarchy) action(m);
                }
            }
        }

        private static void EndOfFrame()
        {
            foreach (var d in _destroys.Where(d => Time.time >= d.at - 1e-6f).ToList())
            {
                _destroys.Remove(d);
                DestroyNow(d.target);
            }
            foreach (string name in _unloads.ToList()) UnloadNow(name);
            _unloads.Clear();
            foreach (var load in _loads.ToList())
            {
                if (load.operation != null)
                {
                    // An asynchronous load reports 0.9 at the first frame end and then completes
                    // in one step once activation is allowed, where Unity's progress climbs over
                    // several frames.
                    load.operation._progress = 0.9f;
                    if (!load.operation.allowSceneActivation) continue;
                }
                _loads.Remove(load);
                LoadSceneNow(load.name, load.mode);
                if (load.operation != null) { load.operation._progress = 1f; load.operation._isDone = true; }
            }
        }
    }
}
