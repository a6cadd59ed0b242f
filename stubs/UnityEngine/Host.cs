// Stand-in for the Unity player's loop: the registries of live objects, the lifecycle messages
// (Awake, Start, Update, OnDestroy, trigger messages), deferred destroys and scene loads, run one
// frame at a time by the host program.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<AudioSource> sources = new List<AudioSource>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static int? pendingScene;
        static readonly Dictionary<string, List<GameObject>> byTag = new Dictionary<string, List<GameObject>>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();
        static bool building;

        /// <summary>Set by Application.Quit; the host's loop ends on it.</summary>
        public static bool QuitRequested { get; internal set; }

        internal static List<GameObject> Tagged(string tag)
        {
            if (!byTag.TryGetValue(tag, out var list)) byTag[tag] = list = new List<GameObject>();
            return list;
        }

        /// <summary>Runs one frame: Starts, trigger messages, Updates, audio, layout, destroys, a scene load.</summary>
        public static void Frame()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (b.awoken && !b.started && Runs(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Physics2D.Step();
            foreach (var b in behaviours.ToArray())
                if (b.started && Runs(b)) Send(b, "Update");
            foreach (var s in sources.ToArray()) s.PlayOut(Time.deltaTime);
            foreach (var group in behaviours.OfType<LayoutGroup>().Where(Runs).ToArray())
                Run(() =>
                {
                    group.CalculateLayoutInputHorizontal();
                    group.CalculateLayoutInputVertical();
                    group.SetLayoutHorizontal();
                    group.SetLayoutVertical();
                });
            DestroyPending();
            Input.EndFrame();
            if (pendingScene is int scene)
            {
                pendingScene = null;
                foreach (var root in objects.Where(go => go.transform.parent == null && !kept.Contains(go)).ToArray())
                    DestroyTree(root);
                Compact();
                BuildScene(SceneManager.buildList[scene]);
            }
        }

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>Builds a scene's objects, then wakes them, so that the fields they set are there.</summary>
        public static void BuildScene(Action build)
        {
            int from = objects.Count;
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var go in objects.Skip(from).ToArray()) Awaken(go);
        }

        /// <summary>Calls Awake on the components of go and its children that are alive on active objects.</summary>
        internal static void Awaken(GameObject go)
        {
            if (building || !go.activeInHierarchy) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.awoken) continue;
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (var child in go.transform.children.ToArray()) Awaken(child.gameObject);
        }

        /// <summary>Calls the private or public message method by name, if the script has one.</summary>
        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            var key = (b.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
                messages[key] = method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                Run(() => method.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { arg }));
        }

        /// <summary>Runs host-called script code; an exception prints as Unity's console shows it.</summary>
        public static void Run(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                string at = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
                Console.WriteLine($"{e.GetType().Name}: {e.Message}\n{at}");
            }
        }

        /// <summary>Copies the public and [SerializeField] fields, pointing references inside the clone at its own parts.</summary>
        internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Type type = from.GetType();
            if (!serialized.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Component); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized));
                serialized[type] = fields = list.ToArray();
            }
            foreach (var f in fields)
            {
                object value = f.GetValue(from);
                if (value is Object o && map.TryGetValue(o, out var mapped)) value = mapped;
                f.SetValue(to, value);
            }
        }

        static void DestroyPending()
        {
            if (pendingDestroys.Count == 0) return;
            foreach (var obj in pendingDestroys.ToArray())
            {
                if (obj.destroyed) continue;
                if (obj is GameObject go)
                {
                    go.transform.parent = null;
                    DestroyTree(go);
                }
                else if (obj is Component c)
                {
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                }
                else obj.destroyed = true;
            }
            pendingDestroys.Clear();
            Compact();
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var c in go.components) DestroyComponent(c);
            go.destroyed = true;
            foreach (var child in go.transform.children) DestroyTree(child.gameObject);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b && b.awoken) Send(b, "OnDestroy");
            c.destroyed = true;
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            colliders.RemoveAll(o => o.destroyed);
            sources.RemoveAll(o => o.destroyed);
            kept.RemoveWhere(o => o.destroyed);
            foreach (var list in byTag.Values) list.RemoveAll(o => o.destroyed);
        }
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60f;
    }

    public static class Application
    {
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        /// <summary>The upper end excluded; min when the range is empty.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public enum KeyCode
    {
        None, Space, Return, Escape,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        /// <summary>-1, 0 or 1 from the held keys, as Unity's default Horizontal and Vertical axes.</summary>
        public static float GetAxis(string axisName) =>
            axisName == "Horizontal" ? Axis(KeyCode.D, KeyCode.A) : axisName == "Vertical" ? Axis(KeyCode.W, KeyCode.S) : 0f;

        static float Axis(KeyCode plus, KeyCode minus) => (held.Contains(plus) ? 1f : 0f) - (held.Contains(minus) ? 1f : 0f);

        /// <summary>The host's keyboard: a key going down counts for GetKeyDown in the next frame.</summary>
        public static void SetKey(KeyCode key, bool isDown)
        {
            if (isDown && held.Add(key)) down.Add(key);
            if (!isDown) held.Remove(key);
        }

        internal static void EndFrame() => down.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The build list of scenes, set by the host: each entry builds one scene's objects.</summary>
        public static List<Action> buildList = new List<Action>();

        /// <summary>At the end of the frame, replaces every object that DontDestroyOnLoad did not keep with scene sceneBuildIndex.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;
    }
}
