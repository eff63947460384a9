// Stand-in for the host side of the Unity engine (UnityEngine). Host-only: no part of Unity's API; the player and the tests drive scenes, resources, prefabs, frames, time, input and the log through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class UnityHost
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly List<GameObject> objects = new List<GameObject>(), roots = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<MonoBehaviour> awaiting = new List<MonoBehaviour>();
        internal static int activeScene = -1, pendingScene = -1, building;
        internal static bool makingAsset;
        static bool firstLoad;

        public static event Action<string> Logged;

        // A fresh engine whose data folder is persistentDataPath.
        public static void Reset(string persistentDataPath)
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            roots.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroys.Clear();
            loads.Clear();
            awaiting.Clear();
            scenes.Clear();
            Resources.assets.Clear();
            activeScene = pendingScene = -1;
            building = 0;
            Time.now = 0;
            Time.frames = 0;
            Time.timeScale = 1f;
            Input.held.Clear();
            Input.mouse = Vector3.zero;
            Logged = null;
            Directory.CreateDirectory(persistentDataPath);
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Forget();
        }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        public static void AddResource(string path, Object asset)
        {
            if (string.IsNullOrEmpty(asset.name))
                asset.name = path.Substring(path.LastIndexOf('/') + 1);
            Resources.assets.Add((path, asset));
        }

        // A prefab asset: Instantiate runs build on a fresh root named name + "(Clone)".
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            makingAsset = true;
            try
            {
                return new GameObject(name) { builder = build };
            }
            finally
            {
                makingAsset = false;
            }
        }

        public static void Start()
        {
            firstLoad = true;
            SceneManager.LoadScene(0);
        }

        public static Vector3 MousePosition { get => Input.mouse; set => Input.mouse = value; }

        public static void HoldKeys(params KeyCode[] keys) => Input.held.UnionWith(keys);

        public static IEnumerable<GameObject> Roots => roots.Where(go => !go.destroyed).ToArray();

        public static void Frame()
        {
            Time.frames++;
            Time.now += Time.deltaTime;
            if (pendingScene >= 0)
                LoadPendingScene();
            // Only Start and Update are sent each frame; unlike Unity, no LateUpdate, FixedUpdate,
            // OnEnable or OnDisable message is ever sent.
            foreach (var b in behaviours.ToArray())
                if (!b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            foreach (var b in behaviours.ToArray())
                if (b.started && !b.destroyed && b.isActiveAndEnabled)
                    Send(b, "Update");
            // Coroutines on inactive owners are only skipped and resume on reactivation; Unity
            // stops them for good when the object is deactivated.
            foreach (var co in coroutines.ToArray())
                if (!co.done && Object.Alive(co.owner) && co.owner.gameObject.activeInHierarchy)
                    co.Tick();
            coroutines.RemoveAll(co => co.done || !Object.Alive(co.owner));
            foreach (var d in destroys.ToArray())
                if (d.due <= Time.now + 1e-6)
                {
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            // Held keys are cleared after every frame, so HoldKeys lasts one frame; in Unity a key
            // stays held for as long as it is pressed.
            Input.held.Clear();
        }

        public static int RunUntilIdle(int maxFrames = 3000)
        {
            int n = 0;
            do
            {
                Frame();
                n++;
                // Game time runs faster than a web request; give it real time.
                foreach (var co in coroutines.ToArray())
                    if (co.wait is WWW w && !w.isDone)
                        w.task.Wait(20);
            }
            while (!Idle && n < maxFrames);
            return n;
        }

        public static bool Idle =>
            pendingScene < 0
            && !destroys.Any(d => !d.obj.destroyed && d.due - Time.now <= 3.0)
            && !behaviours.Any(b => !b.started && b.awoken && !b.destroyed && b.isActiveAndEnabled)
            && coroutines.All(co => co.done || !Object.Alive(co.owner) || !co.owner.gameObject.activeInHierarchy || Waiting(co));

        static bool Waiting(Coroutine co)
        {
            try
            {
                return co.Waiting();
            }
            catch (Exception)
            {
                return true;
            }
        }

        static void LoadPendingScene()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (var go in roots.ToArray())
                if (!go.persistent)
                    DestroyNow(go);
            activeScene = index;
            building++;
            try
            {
                scenes[index].build();
            }
            catch (Exception e)
            {
                Report(e);
            }
            finally
            {
                EndBuild();
            }
            foreach (var op in loads)
                op.isDone = true;
            loads.Clear();
            if (firstLoad)
                firstLoad = false;
            else
                foreach (var b in behaviours.ToArray())
                    if (b.awoken && !b.destroyed)
                        Send(b, "OnLevelWasLoaded", index);
        }

        // Awake for every component added while building, in creation order, on active objects.
        internal static void EndBuild()
        {
            if (--building > 0)
                return;
            var list = awaiting;
            awaiting = new List<MonoBehaviour>();
            foreach (var b in list)
                Awake(b);
        }

        internal static void Added(MonoBehaviour b)
        {
            behaviours.Add(b);
            if (building > 0)
                awaiting.Add(b);
            else
                Awake(b);
        }

        // An object became active in the hierarchy: components that never woke get Awake.
        internal static void Activated(GameObject go)
        {
            foreach (var b in go.GetComponentsInChildren<MonoBehaviour>())
                if (building > 0)
                    awaiting.Add(b);
                else
                    Awake(b);
        }

        static void Awake(MonoBehaviour b)
        {
            if (b.awoken || b.destroyed || !b.gameObject.activeInHierarchy)
                return;
            b.awoken = true;
            Send(b, "Awake");
        }

        // Calls a message by name, found on the component's class or its bases, private ones included.
        static void Send(MonoBehaviour b, string message, object arg = null)
        {
            var type = b.GetType();
            if (!messages.TryGetValue((type, message), out var m))
            {
                int count = arg == null ? 0 : 1;
                for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == count);
                messages[(type, message)] = m;
            }
            if (m == null)
                return;
            try
            {
                m.Invoke(b, arg == null ? null : new[] { arg });
            }
            catch (Exception e)
            {
                Report(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        internal static void Report(Exception e) =>
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + string.Join("\n", (e.StackTrace ?? "").Split('\n').Take(6)));

        internal static void Write(string line)
        {
            Console.WriteLine(line);
            Logged?.Invoke(line);
        }

        /// <summary>
        /// No OnDestroy message reaches destroyed behaviours here, unlike Unity.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.up is not null)
                    go.up.children.Remove(go);
                else
                    roots.Remove(go);
                Kill(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour b)
                    behaviours.Remove(b);
            }
            else if (!(obj is Component))
                obj.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b)
                    behaviours.Remove(b);
            }
            foreach (var child in go.children)
                Kill(child);
        }
    }
}
