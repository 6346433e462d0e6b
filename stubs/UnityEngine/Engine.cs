// Stand-in for the Unity player loop: the scene's objects, script messages, frames and time, destroying, scene loading,
// input and the log. Engine is what the console player and the tests drive; the rest of this file is Unity's API.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> _roots = new List<GameObject>();
        static readonly List<(Object obj, float time)> _destroyQueue = new List<(Object, float)>();
        static readonly List<(MonoBehaviour mb, string method, float time)> _invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<(string obj, string method, string arg)> _messages = new List<(string, string, string)>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> _keysPending = new HashSet<KeyCode>();
        static string _pendingScene;

        internal static bool CreatingAsset;

        /// <summary>Builds a scene by name (the player's part); returns false when it knows no such scene.</summary>
        public static Func<string, bool> SceneBuilder;

        /// <summary>Where printed lines go (Debug.Log, platform requests); every line is also kept in Log.</summary>
        public static TextWriter Output = Console.Out;
        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        public static string ActiveScene { get; private set; } = string.Empty;

        public static void Print(string line)
        {
            Log.Add(line);
            Output?.WriteLine(line);
        }

        /// <summary>Destroys everything and resets time, input and the log: a fresh player.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _roots.ToList()) DestroyGameObject(go);
            _roots.Clear();
            _destroyQueue.Clear();
            _invokes.Clear();
            _messages.Clear();
            _keysDown.Clear();
            _keysPending.Clear();
            _pendingScene = null;
            Log.Clear();
            Errors.Clear();
            QuitRequested = false;
            ActiveScene = string.Empty;
            Time.Reset();
            Physics.Reset();
            Resources.ClearCache();
            SceneManager.ClearHandlers();
        }

        // ---- the scene ----

        internal static void AddRoot(GameObject go) { if (!_roots.Contains(go)) _roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => _roots.Remove(go);
        public static IEnumerable<GameObject> Roots() => _roots.Where(r => !r._destroyed).ToList();

        internal static void MarkAsset(GameObject go, bool asset)
        {
            go._isAsset = asset;
            foreach (Transform c in go.transform._children) MarkAsset(c.gameObject, asset);
        }

        /// <summary>Active objects, depth first from the roots in order.</summary>
        public static IEnumerable<GameObject> AllLiveObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject r in _roots.ToList()) Walk(r.transform, list);
            return list;
        }

        static void Walk(Transform t, List<GameObject> list)
        {
            GameObject go = t.gameObject;
            if (go._destroyed || !go._activeSelf) return;
            list.Add(go);
            foreach (Transform c in t._children.ToArray()) Walk(c, list);
        }

        static List<Behaviour> ActiveBehaviours(GameObject go)
        {
            List<Behaviour> list = new List<Behaviour>();
            Collect(go.transform, list);
            return list;
        }

        static void Collect(Transform t, List<Behaviour> list)
        {
            foreach (Component c in t.gameObject._components)
                if (c is Behaviour b && b.isActiveAndEnabled) list.Add(b);
            foreach (Transform child in t._children) Collect(child, list);
        }

        /// <summary>Runs a change to activity or parenting and sends Awake/OnEnable/OnDisable to what it turned on or off.</summary>
        internal static void ChangeActivation(GameObject go, Action change)
        {
            List<Behaviour> before = ActiveBehaviours(go);
            change();
            List<Behaviour> after = ActiveBehaviours(go);
            foreach (Behaviour b in before)
                if (!after.Contains(b)) Deactivate(b, true);
            foreach (Behaviour b in after)
                if (!before.Contains(b)) Activate(b);
        }

        internal static void ActivateTree(GameObject go)
        {
            // ActiveBehaviours holds only enabled scripts, so a disabled script gets no Awake from
            // this call, whereas Unity runs Awake when the script's object becomes active.
            foreach (Behaviour b in ActiveBehaviours(go)) Activate(b);
        }

        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            if (!mb._awoken)
            {
                mb._awoken = true;
                Call(mb, "Awake", null, false);
            }
            if (mb.isActiveAndEnabled) Call(mb, "OnEnable", null, false);
        }

        internal static void Deactivate(Behaviour b, bool objectInactive)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (objectInactive) mb.StopAllCoroutines();
            Call(mb, "OnDisable", null, false);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go._destroyed) return;
            foreach (Behaviour b in ActiveBehaviours(go)) Deactivate(b, true);
            MarkDestroyed(go.transform);
            if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
            else _roots.Remove(go);
        }

        static void MarkDestroyed(Transform t)
        {
            foreach (Transform child in t._children.ToArray()) MarkDestroyed(child);
            foreach (Component c in t.gameObject._components)
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    if (mb._awoken) Call(mb, "OnDestroy", null, false);
                }
                c._destroyed = true;
            }
            t.gameObject._destroyed = true;
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is Transform) throw new InvalidOperationException("Can't destroy Transform component");
            if (c is Behaviour b && b.isActiveAndEnabled) Deactivate(b, true);
            if (c is MonoBehaviour mb && mb._awoken) Call(mb, "OnDestroy", null, false);
            c._destroyed = true;
            c.gameObject._components.Remove(c);
        }

        internal static void ScheduleDestroy(Object obj, float t) => _destroyQueue.Add((obj, Time.time + t));

        internal static void ScheduleInvoke(MonoBehaviour mb, string method, float t) => _invokes.Add((mb, method, Time.time + t));

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name)
        {
            if (_methods.TryGetValue((type, name), out MethodInfo found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            _methods[(type, name)] = m;
            return m;
        }

        /// <summary>Calls a script's method by name, as Unity sends messages; an exception is logged and the frame goes on.</summary>
        public static object Call(MonoBehaviour mb, string name, object arg, bool withArg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new[] { arg } : Array.Empty<object>();
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>What the Android side sends the game (UnitySendMessage): delivered at the start of the next frame.</summary>
        public static void SendMessage(string objectName, string method, string arg) => _messages.Add((objectName, method, arg));

        // ---- input ----

        public static void PressKey(KeyCode key) => _keysPending.Add(key);
        internal static bool KeyDown(KeyCode key) => _keysDown.Contains(key);

        public static PointerEventData Pointer(GameObject target, Vector2 offset)
        {
            Vector3 p = target.transform.position;
            return new PointerEventData(null) { position = new Vector2(p.x, p.y) + offset, pointerPress = target };
        }

        /// <summary>Sends a pointer event to the first object from the target up its parents that handles it.</summary>
        public static bool Send<T>(GameObject target, Action<T> call) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();
                if (handlers.Length == 0) continue;
                foreach (T h in handlers)
                {
                    try { call(h); }
                    catch (Exception e) { Debug.LogException(e); }
                }
                return true;
            }
            return false;
        }

        // ---- frames ----

        public static void LoadScene(string name) => _pendingScene = name;

        /// <summary>Runs one frame of 1/60 s.</summary>
        public static void Step()
        {
            Time.Advance();
            foreach (KeyCode k in _keysPending) _keysDown.Add(k);
            _keysPending.Clear();

            foreach (var msg in _messages.ToList())
            {
                _messages.Remove(msg);
                GameObject go = GameObject.Find(msg.obj);
                if (go == null) Debug.Log("SendMessage: no object " + msg.obj);
                else go.SendMessage(msg.method, msg.arg);
            }

            List<MonoBehaviour> scripts = Scripts();
            foreach (MonoBehaviour mb in scripts)
            {
                if (mb._started || !mb.isActiveAndEnabled) continue;
                mb._started = true;
                Call(mb, "Start", null, false);
            }
            // FixedUpdate and the physics step run exactly once per frame with that frame's
            // deltaTime, and not at all while timeScale is 0; Unity runs them on a fixed step
            // (0.02 s by default), as many times as the elapsed time needs.
            if (Time.deltaTime > 0)
            {
                foreach (MonoBehaviour mb in scripts)
                    if (mb._started && mb.isActiveAndEnabled) Call(mb, "FixedUpdate", null, false);
                Physics.Step(Time.deltaTime);
            }
            foreach (MonoBehaviour mb in scripts)
                if (mb._started && mb.isActiveAndEnabled) Call(mb, "Update", null, false);
            RunCoroutines(false);
            foreach (var inv in _invokes.Where(i => Time.time >= i.time - 1e-5f).ToList())
            {
                _invokes.Remove(inv);
                if (inv.mb != null) Call(inv.mb, inv.method, null, false);
            }
            foreach (MonoBehaviour mb in scripts)
                if (mb._started && mb.isActiveAndEnabled) Call(mb, "LateUpdate", null, false);
            foreach (Camera cam in Object.FindObjectsOfType<Camera>())
                foreach (string message in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
                    foreach (MonoBehaviour mb in cam.GetComponents<MonoBehaviour>())
                        if (mb.isActiveAndEnabled) Call(mb, message, null, false);
            RunCoroutines(true);
            _keysDown.Clear();

            foreach (var d in _destroyQueue.Where(d => Time.time >= d.time - 1e-5f).ToList())
            {
                _destroyQueue.Remove(d);
                Object.DestroyImmediate(d.obj);
            }

            if (_pendingScene != null)
            {
                string scene = _pendingScene;
                _pendingScene = null;
                foreach (GameObject go in _roots.Where(r => !r._dontDestroy).ToList()) DestroyGameObject(go);
                _destroyQueue.RemoveAll(d => d.obj == null);
                ActiveScene = scene;
                if (SceneBuilder == null || !SceneBuilder(scene)) Debug.LogError("Scene '" + scene + "' couldn't be loaded");
                else SceneManager.RaiseLoaded(scene);
            }
        }

        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Step();
        }

        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllLiveObjects())
                foreach (Component c in go._components)
                    if (c is MonoBehaviour mb) list.Add(mb);
            return list;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Scripts())
                foreach (Coroutine co in mb._coroutines.ToList())
                    if (co.Ready(endOfFrame)) co.Step();
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
            unscaledTime += Engine.FrameTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            time = 0;
            deltaTime = 0;
            unscaledTime = 0;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Print(message?.ToString() ?? "Null");
        public static void LogError(object message) => Engine.Print("Error: " + message);

        public static void LogException(Exception e)
        {
            Engine.Errors.Add(e);
            Engine.Print("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// This body is empty, so width and height stay 1280 by 720, while Unity changes the
        /// resolution.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        /// <summary>
        /// This value is only stored: Engine.Step always advances 1/60 s per frame whatever it
        /// holds, while Unity paces frames by it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>The save folder: the UNITY_PERSISTENT_DATA_PATH environment variable, else a folder in the user's home.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".parking-game");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit()
        {
            Engine.Print("Application.Quit");
            // Unlike Unity, where the player closes, this only sets a flag: Run takes no further
            // frames, but Step can still be called.
            Engine.QuitRequested = true;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        BackQuote = 96, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.KeyDown(key);
    }

    public static class LayerMask
    {
        static readonly string[] _names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "Player", "HitObject", "HitEndObject", "Ghost", "MissionObject", "Object", "Shield" };

        public static int NameToLayer(string name) => Array.IndexOf(_names, name);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public string path;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Takes effect at the end of the frame: the old scene's objects go, the player builds the new one.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

        internal static void ClearHandlers() => sceneLoaded = null;

        internal static void RaiseLoaded(string path)
        {
            try { sceneLoaded?.Invoke(new Scene { name = Path.GetFileName(path), path = path }, LoadSceneMode.Single); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
