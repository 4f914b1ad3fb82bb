// Stand-in for the Unity engine's player loop and scene management. SceneManager is the engine's
// own surface; EngineHost is what only a host needs: register the build list, start a fresh play
// session, run a frame, press keys, make prefabs, quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads a scene of the build list at the end of the frame, unloading the current one.</summary>
        public static void LoadScene(string sceneName) => EngineHost.RequestScene(sceneName);
    }
}

namespace UnityEngine
{
    public static class EngineHost
    {
        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public bool done, stopped;
            public object wait;
            public int frame;
            public float until;
            public readonly List<Routine> waiters = new List<Routine>();
        }

        static readonly Dictionary<string, Action> buildList = new Dictionary<string, Action>();
        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<Component> sceneComponents = new List<Component>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static string pendingScene;
        static bool building, inFrame, inEndOfFrame, quitRequested;

        /// <summary>The fixed frame step in seconds (1/64 s).</summary>
        public static float FrameStep { get; } = 1f / 64f;

        public static string StreamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string ActiveScene { get; private set; }

        public static bool HasQuit { get; private set; }

        /// <summary>Raised once a scene is built and awake, before its first frame.</summary>
        public static event Action<string> SceneLoaded;

        public static IReadOnlyList<GameObject> SceneObjects => sceneObjects;

        public static void RegisterScene(string name, Action build) => buildList[name] = build;

        /// <summary>As pressing Play: nothing of a previous session stays. The scripts' static references
        /// to engine objects are cleared and their static lists emptied, as a fresh domain has them.</summary>
        public static void NewPlaySession(params Assembly[] scriptAssemblies)
        {
            sceneObjects.Clear();
            sceneComponents.Clear();
            routines.Clear();
            toDestroy.Clear();
            pendingScene = ActiveScene = null;
            building = inFrame = inEndOfFrame = quitRequested = HasQuit = false;
            SceneLoaded = null;
            Time.time = 0;
            Time.frameCount = 0;
            Input.held.Clear();
            Input.pressedThisFrame.Clear();
            RenderSettings.skybox = null;
            foreach (FieldInfo f in scriptAssemblies.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
            {
                if (f.IsLiteral || f.IsInitOnly || f.DeclaringType.IsGenericTypeDefinition)
                {
                    continue;
                }
                if (typeof(Object).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(null, null);
                }
                else if (f.GetValue(null) is IList list && !list.IsFixedSize)
                {
                    list.Clear();
                }
            }
        }

        /// <summary>Builds a scene of the build list and wakes it; its first frame comes next.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject g in sceneObjects.ToArray())
            {
                MarkDestroyed(g);
            }
            sceneObjects.Clear();
            sceneComponents.Clear();
            routines.Clear();
            building = true;
            try
            {
                buildList[name]();
            }
            finally
            {
                building = false;
            }
            ActiveScene = name;
            foreach (GameObject g in sceneObjects.Where(g => g.transform.parent == null).ToArray())
            {
                Wake(g);
            }
            SceneLoaded?.Invoke(name);
        }

        /// <summary>A prefab: kept as an asset outside the running scene; Instantiate clones it into it.</summary>
        public static GameObject CreatePrefab(string name)
        {
            var prefab = new GameObject(name);
            MakeAsset(prefab);
            return prefab;
        }

        static void MakeAsset(GameObject g)
        {
            g.isAsset = true;
            sceneObjects.Remove(g);
            sceneComponents.RemoveAll(c => c.gameObject == (object)g);
            foreach (Transform child in g.transform.children)
            {
                MakeAsset(child.gameObject);
            }
        }

        public static void PressKey(KeyCode key)
        {
            Input.held.Add(key);
            Input.pressedThisFrame.Add(key);
        }

        public static void ReleaseKey(KeyCode key) => Input.held.Remove(key);

        /// <summary>An object of the running scene by name or path ("Parent/Child"), active or not when asked.</summary>
        public static GameObject Find(string path, bool includeInactive)
        {
            string[] parts = path.Trim('/').Split('/');
            return sceneObjects.FirstOrDefault(g => (includeInactive || g.activeInHierarchy) && PathEndsWith(g.transform, parts, parts.Length - 1));
        }

        static bool PathEndsWith(Transform t, string[] parts, int i)
            => t != null && t.name == parts[i] && (i == 0 || PathEndsWith(t.parent, parts, i - 1));

        /// <summary>One frame: physics, Start, Update, coroutines, end of frame, then destruction,
        /// scene change and quit.</summary>
        public static void RunFrame()
        {
            inFrame = true;
            Time.frameCount++;
            Time.time += FrameStep;
            // Each active Rigidbody steps once per frame, unlike Unity, which steps physics on its
            // own fixed timestep, zero or more times a frame.
            foreach (Rigidbody body in sceneComponents.OfType<Rigidbody>().ToArray())
            {
                if (body.gameObject.activeInHierarchy) body.Step();
            }
            foreach (MonoBehaviour b in sceneComponents.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.destroyed && b.awoken && !b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // Only Start and Update are called each frame; Unity also calls FixedUpdate and
            // LateUpdate, which this stub never calls.
            foreach (MonoBehaviour b in sceneComponents.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.destroyed && b.started && b.isActiveAndEnabled)
                {
                    Call(b, "Update");
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (!(r.wait is WaitForEndOfFrame) && !(r.wait is Coroutine) && r.frame <= Time.frameCount && Time.time >= r.until)
                {
                    Step(r);
                }
            }
            inEndOfFrame = true;
            foreach (Routine r in routines.ToArray())
            {
                if (r.wait is WaitForEndOfFrame && r.frame <= Time.frameCount)
                {
                    Step(r);
                }
            }
            inEndOfFrame = false;
            inFrame = false;
            foreach (Object o in toDestroy.ToArray())
            {
                MarkDestroyed(o);
            }
            toDestroy.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            if (quitRequested)
            {
                Quit();
            }
            Input.pressedThisFrame.Clear();
        }

        /// <summary>Quits as the engine does: OnApplicationQuit on every behaviour, then the end.</summary>
        public static void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            // Unity follows OnApplicationQuit with OnDisable and OnDestroy on the scene's
            // behaviours; this stub calls neither and leaves the objects in place.
            foreach (MonoBehaviour b in sceneComponents.OfType<MonoBehaviour>().ToArray())
            {
                Call(b, "OnApplicationQuit");
            }
        }

        internal static void RequestQuit() => quitRequested = true;

        internal static void RequestScene(string name)
        {
            if (buildList.ContainsKey(name)) pendingScene = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        internal static void Register(GameObject g) => sceneObjects.Add(g);

        internal static void Register(Component c)
        {
            if (!c.gameObject.isAsset) sceneComponents.Add(c);
        }

        internal static void Reparented(GameObject g)
        {
            Transform parent = g.transform.parent;
            if (parent != null && parent.gameObject.isAsset && !g.isAsset)
            {
                MakeAsset(g);
            }
        }

        /// <summary>Awake for the components not yet awake, where the object is active in the running scene.</summary>
        internal static void Wake(GameObject g)
        {
            if (building || g.isAsset || !g.activeInHierarchy || g.destroyed)
            {
                return;
            }
            foreach (Component c in g.components.ToArray())
            {
                if (!c.awoken)
                {
                    c.awoken = true;
                    // Only Awake is called; Unity follows each enabled script's Awake with
                    // OnEnable.
                    Call(c, "Awake");
                }
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        static void Call(Component c, string method)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(c, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.LogException(e);
                    }
                    return;
                }
            }
        }

        internal static void Destroy(Object o)
        {
            if (o is null || o.destroyed || o.destroyPending) return;
            o.destroyPending = true;
            toDestroy.Add(o);
        }

        static void MarkDestroyed(Object o)
        {
            if (o.destroyed) return;
            o.destroyed = true;
            if (o is GameObject g)
            {
                g.transform.parent?.children.Remove(g.transform);
                foreach (Transform child in g.transform.children.ToArray())
                {
                    MarkDestroyed(child.gameObject);
                }
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    if (c.awoken) Call(c, "OnDestroy");
                }
                sceneObjects.Remove(g);
                sceneComponents.RemoveAll(c => c.gameObject == (object)g);
            }
            else if (o is Component c)
            {
                // A component destroyed on its own gets no OnDestroy call here, unlike in Unity.
                c.gameObject.components.Remove(c);
                sceneComponents.Remove(c);
            }
            routines.RemoveAll(r => r.owner.destroyed && (r.stopped = true));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
            return new Coroutine(r);
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c == null) return;
            c.routine.stopped = true;
            routines.Remove(c.routine);
        }

        /// <summary>Coroutines stop when their object is deactivated.</summary>
        internal static void StopInactiveCoroutines() => routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy && (r.stopped = true));

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        static void Step(Routine r)
        {
            while (!r.stopped)
            {
                bool more;
                try
                {
                    more = r.body.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (r.stopped)
                {
                    return;
                }
                if (!more)
                {
                    r.done = true;
                    routines.Remove(r);
                    foreach (Routine waiter in r.waiters.ToArray())
                    {
                        Step(waiter);
                    }
                    return;
                }
                object yielded = r.body.Current;
                r.wait = yielded;
                r.until = 0;
                r.frame = Time.frameCount + 1;
                // Any yielded value other than these three, null included, resumes on the next
                // frame; Unity honours the waits of instructions such as WaitForSeconds or
                // WaitUntil.
                if (yielded is Coroutine child)
                {
                    if (child.routine.done)
                    {
                        continue;
                    }
                    child.routine.waiters.Add(r);
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    r.frame = inFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
                }
                else if (yielded is WaitForSecondsRealtime w)
                {
                    // Waits in game time (Time.time), unlike Unity's WaitForSecondsRealtime, which
                    // counts unscaled real time.
                    r.until = Time.time + w.waitTime;
                }
                return;
            }
        }
    }
}
