// Stand-in for the Unity engine (UnityEngine): the player loop that the host (player/) drives, with
// Unity's order (Awake/OnEnable at creation or first activation, Start before the first update,
// FixedUpdate and physics in 0.02 s steps, Update, coroutines, LateUpdate, destroys at frame end).
// Engine itself is the host's side and not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float fixedTime;

        /// <summary>While true, new GameObjects are prefabs: assets that never run, only copied.</summary>
        public static bool buildingPrefabs;

        /// <summary>Registers an asset that Resources.Load finds under this path.</summary>
        public static void AddResource(string path, Object asset) => resources[path] = asset;
        internal static bool TryGetResource(string path, out Object asset) => resources.TryGetValue(path, out asset);

        /// <summary>Drops the whole scene and the engine's state, as a restart does; saved PlayerPrefs stay on disk.</summary>
        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear(); coroutines.Clear(); destroys.Clear(); resources.Clear();
            Physics.Clear();
            Time.time = fixedTime = 0;
            Application.targetFrameRate = -1;
            PlayerPrefs.loaded = false;
        }

        /// <summary>Runs frames until the given game time has passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds - 1e-4f;
            while (Time.time < end) Frame();
        }

        public static void Frame()
        {
            // Each frame advances by a fixed step from targetFrameRate, or 1/60 s, instead of the
            // measured time Unity uses; a target of 30 gives 0.0333 s, so the 0.02 s fixed steps
            // run once in the first frame and twice in the second.
            float dt = Application.targetFrameRate > 0 ? 1f / Application.targetFrameRate : 1f / 60;
            Time.time += dt;
            RunStarts();
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            RunStarts();
            Each("Update");
            foreach (var c in coroutines.ToList())
            {
                if (!c.done && c.waitFor == null && Time.time >= c.resumeAt - 1e-5f) Step(c);
            }
            Each("LateUpdate");
            foreach (var d in destroys.Where(d => d.at <= Time.time + 1e-5f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            objects.ToList().SelectMany(g => g.components.ToList()).OfType<MonoBehaviour>();

        static void RunStarts()
        {
            foreach (var b in LiveBehaviours().Where(b => b.live && !b.started).ToList())
            {
                if (!b.live || b.started) continue;
                b.started = true;
                Send(b, "Start");
            }
        }

        static void Each(string message)
        {
            foreach (var b in LiveBehaviours().ToList())
            {
                if (b.live && b.started) Send(b, message);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            }
            return methods[key] = m;
        }

        /// <summary>Calls a message method on a behaviour if it has one; an exception is logged, as the engine does.</summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            var m = FindMethod(b.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, args);
                if (result is IEnumerator routine) StartCoroutine(b, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void SendToObject(GameObject g, string message, object arg)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.live) Send(b, message, arg);
            }
        }

        /// <summary>
        /// Brings the object's subtree (or one component) up to date after a change: Awake on first
        /// activation, OnEnable/OnDisable as a behaviour starts or stops being active and enabled,
        /// and an inactive object's coroutines stopped.
        /// </summary>
        internal static void Refresh(GameObject root, Component only = null)
        {
            if (root.isAsset) return;
            bool active = root.activeInHierarchy;
            foreach (var c in only != null ? new List<Component> { only } : root.components.ToList())
            {
                if (c.destroyed) continue;
                if (active && !c.awoken)
                {
                    c.awoken = true;
                    if (c is MonoBehaviour a) Send(a, "Awake");
                }
                bool live = active && c.isEnabled && c.awoken;
                if (live == c.live) continue;
                c.live = live;
                if (c is MonoBehaviour b) Send(b, live ? "OnEnable" : "OnDisable");
            }
            if (!active) StopCoroutines(c => c.owner.gameObject == root);
            if (only == null)
            {
                foreach (var child in root.transform.children.ToList()) Refresh(child.gameObject);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (var c in coroutines.Where(c => match(c)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (c.done) return;
            if (!more)
            {
                c.done = true;
                coroutines.Remove(c);
                // The coroutine that waits on this one goes on in the same frame.
                if (c.parent != null && !c.parent.done)
                {
                    c.parent.waitFor = null;
                    Step(c.parent);
                }
                return;
            }
            // Any yield other than WaitForSeconds or an unfinished Coroutine, WaitForFixedUpdate
            // and WaitForEndOfFrame included, resumes in the next frame's coroutine pass after
            // Update, unlike Unity.
            c.resumeAt = Time.time + 1e-4f;
            switch (c.routine.Current)
            {
                case WaitForSeconds w:
                    c.resumeAt = Time.time + w.seconds;
                    break;
                case Coroutine child when !child.done:
                    c.waitFor = child;
                    child.parent = c;
                    break;
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) destroys.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is Component comp)
            {
                comp.gameObject.components.Remove(comp);
                Finish(comp);
                return;
            }
            var g = (GameObject)obj;
            g.transform.m_Parent?.children.Remove(g.transform);
            DestroyTree(g);
        }

        static void DestroyTree(GameObject g)
        {
            foreach (var child in g.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in g.components.ToList()) Finish(c);
            g.destroyed = true;
            objects.Remove(g);
        }

        static void Finish(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.live) Send(b, "OnDisable");
                if (b.awoken) Send(b, "OnDestroy");
                StopCoroutines(x => x.owner == b);
            }
            c.live = false;
            c.destroyed = true;
        }

        /// <summary>
        /// Instantiate: a deep copy of the hierarchy with every component's serialized fields;
        /// references into the original hierarchy point into the copy.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            bool wasBuilding = buildingPrefabs;
            buildingPrefabs = false;
            var copy = CloneTree(original, map);
            buildingPrefabs = wasBuilding;
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields(pair.Key, pair.Value, map, 0);
            }
            copy.name = original.name + "(Clone)";
            if (parent != null)
            {
                copy.transform.m_Parent = parent;
                parent.children.Add(copy.transform);
            }
            Refresh(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = original.tag;
            copy.m_Active = original.m_Active;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Where(c => !(c is Transform)))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in original.transform.children)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.m_Parent = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            for (var t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (TryCopy(f.GetValue(from), map, depth, out var v)) f.SetValue(to, v);
                }
            }
        }

        /// <summary>Copies a serialized value as the engine does; false for what it doesn't serialize.</summary>
        static bool TryCopy(object value, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            switch (value)
            {
                case null:
                case string _:
                // Every value type is copied as is, while Unity serializes only built-in and
                // [Serializable] structs and leaves others at their default in the copy.
                case ValueType _:
                    return true;
                case Object o:
                    result = map.TryGetValue(o, out var mapped) ? mapped : o;
                    return true;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) { TryCopy(a.GetValue(i), map, depth, out var e); array.SetValue(e, i); }
                    result = array;
                    return true;
                case IList list when value.GetType().IsGenericType:
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) { TryCopy(item, map, depth, out var e); copy.Add(e); }
                    result = copy;
                    return true;
            }
            if (!value.GetType().IsDefined(typeof(SerializableAttribute), false) || depth > 8) return false;
            result = Activator.CreateInstance(value.GetType());
            CopyFields(value, result, map, depth + 1);
            return true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 s; Unity lets a script set fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always LinuxPlayer here, whatever the host runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>Where PlayerPrefs are kept; the host may point it elsewhere.</summary>
        public static string persistentDataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "bumper-arena");

        /// <summary>
        /// Only saves PlayerPrefs and keeps running, where Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => PlayerPrefs.Save();
    }

    public static class Screen
    {
        /// <summary>
        /// Writable fields with fixed values here, unlike Unity's read-only properties taken from
        /// the display.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs a line; no device vibrates.
        /// </summary>
        public static void Vibrate() => Debug.Log("[device] vibrate");
    }
}
