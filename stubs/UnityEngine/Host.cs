// Stand-in for the Unity engine (not Unity's code). Host is the stand-in's own driver, not Unity API:
// the example and the tests use it to do the host's part (give the build list, build scenes, run frames,
// move the mouse) and to read back what the engine was asked to do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int activeScene = -1, frame, fixedStep;
        static int? pendingLoad;
        static long pass;
        static float owed;
        static bool building, waking;
        internal static bool mouseHeld, mouseDown, mouseUp;
        internal static Vector3 mousePosition;

        /// <summary>The engine was asked to quit.</summary>
        public static bool QuitRequested { get; internal set; }
        /// <summary>The last URL the engine was asked to open.</summary>
        public static string OpenedUrl { get; internal set; }
        /// <summary>Whether the pointer is on a UI element.</summary>
        public static bool PointerOverUI { get; set; }
        /// <summary>The last image that reached the screen.</summary>
        public static RenderTexture LastImage { get; private set; }

        /// <summary>Objects made by the host in a scene's builder or before the first frame wait to wake.</summary>
        internal static bool Deferred => building || frame == 0 && !waking;

        /// <summary>Clears all state: objects, PlayerPrefs, time, input, scenes and the screen size.</summary>
        public static void Reset()
        {
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); destroyQueue.Clear(); scenes.Clear();
            PlayerPrefs.values.Clear(); Physics2D.contacts.Clear();
            activeScene = -1; frame = fixedStep = 0; pendingLoad = null; pass = 0; owed = 0; building = waking = false;
            Time.time = Time.deltaTime = 0; Time.timeScale = 1;
            mouseHeld = mouseDown = mouseUp = false; mousePosition = Vector3.zero; PointerOverUI = false;
            QuitRequested = false; OpenedUrl = null; LastImage = null;
            Screen.width = 1080; Screen.height = 1920;
            Random.rng = new System.Random(1);
        }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        /// <summary>The build list: scene names in build order, each with the builder that makes its objects.</summary>
        public static void Scenes(params (string name, Action build)[] list) { scenes.Clear(); scenes.AddRange(list); }

        /// <summary>Loads a scene of the build list at once, as the engine loads the first scene.</summary>
        public static void Load(int buildIndex) => LoadNow(buildIndex);

        internal static int IndexOf(string name)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' is not in the build list");
            return i;
        }

        internal static Scene ActiveScene => new Scene(activeScene < 0 ? "" : scenes[activeScene].name, activeScene);
        internal static void RequestLoad(int buildIndex) => pendingLoad = buildIndex;

        static void LoadNow(int index)
        {
            if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene " + index + " is not in the build list");
            foreach (var go in Live(true).Where(o => o.transform.parent == null && !o.persistent).ToList()) DestroyNow(go);
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            activeScene = index;
            building = true;
            try { scenes[index].build?.Invoke(); }
            finally { building = false; }
            Wake();
        }

        /// <summary>Keeps an object out of the scene, as an asset is: not found, not updated, no contacts.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            foreach (Transform child in go.transform) Prefab(child.gameObject);
            return go;
        }

        internal static IEnumerable<GameObject> Live(bool inactiveToo = false) =>
            objects.Where(o => !o.destroyed && !o.asset && (inactiveToo || o.activeInHierarchy));

        /// <summary>Awake, then OnEnable, for every behaviour not yet woken whose object is active, in the order made.</summary>
        internal static void Wake()
        {
            bool was = waking;
            waking = true;
            for (int i = 0; i < behaviours.Count; i++)
            {
                var b = behaviours[i];
                if (b.awoken || !b || b.gameObject.asset || !b.gameObject.activeInHierarchy) continue;
                b.awoken = true;
                Send(b, "Awake");
                if (b.enabled) Send(b, "OnEnable");
            }
            waking = was;
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Frame(float dt = 0.02f)
        {
            frame++;
            Wake();
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            owed += Time.deltaTime;
            while (owed >= Time.fixedDeltaTime - 1e-5f)
            {
                owed -= Time.fixedDeltaTime;
                fixedStep++;
                Time.deltaTime = Time.fixedDeltaTime;
                StartDue();
                Each("FixedUpdate");
                Physics2D.Step();
                Resume(c => c.wait is WaitForFixedUpdate && c.fixedStep < fixedStep);
            }
            Time.deltaTime = dt * Time.timeScale;

            var cam = Camera.main;
            if (mouseDown && cam)
            {
                var hit = Physics2D.At(cam.ScreenToWorldPoint(mousePosition));
                // Only OnMouseDown is sent, to the object under the pointer; this stub sends no
                // OnMouseUp, OnMouseDrag or other mouse messages, unlike Unity.
                if (hit) SendTo(hit.gameObject, "OnMouseDown");
            }
            StartDue();
            // Only FixedUpdate and Update are sent, and only to started behaviours; this stub
            // never sends LateUpdate, unlike Unity, which calls it after every frame's Update.
            Each("Update");
            Resume(c => c.wait is WaitForSeconds w ? Time.time >= c.at - 1e-4f && (w.seconds > 0 || c.frame < frame)
                : !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame) && c.frame < frame);

            cam = Camera.main;
            if (cam)
            {
                var source = new RenderTexture { contents = "frame " + frame };
                var destination = new RenderTexture();
                foreach (var b in cam.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (Runs(b)) Send(b, "OnRenderImage", source, destination);
                LastImage = destination.contents == null ? source : destination;
            }
            Resume(c => c.wait is WaitForEndOfFrame && c.pass < pass);
            // Queued destroys happen here, after the frame is rendered and end-of-frame coroutines
            // resume; Unity carries them out after the Update loop and before rendering.
            foreach (var o in destroyQueue.ToList()) DestroyNow(o);
            destroyQueue.Clear();
            mouseDown = mouseUp = false;
            if (pendingLoad.HasValue)
            {
                int index = pendingLoad.Value;
                pendingLoad = null;
                LoadNow(index);
            }
        }

        /// <summary>Runs frames of dt seconds for the given time, or until the condition holds.</summary>
        public static void Run(float seconds, Func<bool> until = null, float dt = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f && (until == null || !until()); t += dt) Frame(dt);
        }

        public static void Press(Vector3 screenPoint) { mousePosition = screenPoint; mouseDown = mouseHeld = true; }
        public static void Move(Vector3 screenPoint) { mousePosition = screenPoint; }
        public static void Release() { mouseHeld = false; mouseUp = true; }

        /// <summary>The screen point that the main camera shows a world point at.</summary>
        public static Vector3 ToScreen(Vector3 world)
        {
            var cam = Camera.main;
            float perUnit = Screen.height / (2 * cam.orthographicSize);
            var p = cam.transform.position;
            return new Vector3(Screen.width / 2f + (world.x - p.x) * perUnit, Screen.height / 2f + (world.y - p.y) * perUnit);
        }

        static bool Runs(MonoBehaviour b) => b && b.awoken && b.enabled && !b.gameObject.asset && b.gameObject.activeInHierarchy;

        static void StartDue()
        {
            foreach (var b in behaviours.ToList())
                if (Runs(b) && !b.started) { b.started = true; Send(b, "Start"); }
        }

        static void Each(string message)
        {
            foreach (var b in behaviours.ToList())
                if (Runs(b) && b.started) Send(b, message);
        }

        /// <summary>Sends a message to every behaviour on an active object.</summary>
        internal static void SendTo(GameObject go, string message, params object[] args)
        {
            if (!go.activeInHierarchy || go.asset) return;
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                if (b && b.awoken) Send(b, message, args);
        }

        /// <summary>Calls the behaviour's method of that name, at any access level, if it has one.</summary>
        internal static object Send(MonoBehaviour b, string name, params object[] args)
        {
            var key = (b.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                methods[key] = method;
            }
            // An exception from a script's message is rethrown and ends the whole frame, unlike
            // Unity, which logs it and goes on calling the other scripts.
            try { return method?.Invoke(b, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            if (c.stopped || !c.owner || !c.owner.gameObject.activeInHierarchy || !c.routine.MoveNext() || c.stopped)
            {
                coroutines.Remove(c);
                return;
            }
            c.wait = c.routine.Current;
            c.frame = frame;
            c.fixedStep = fixedStep;
            c.pass = pass;
            if (c.wait is WaitForSeconds w) c.at = Time.time + w.seconds;
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            pass++;
            foreach (var c in coroutines.ToList())
                if (coroutines.Contains(c) && (c.stopped || due(c))) Step(c);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is Transform t) o = t.gameObject;
            if (o is GameObject go)
            {
                go.transform.parentT?.children.Remove(go.transform);
                Kill(go);
            }
            else
            {
                // A component destroyed on its own gets no OnDestroy in this stub, whereas Unity
                // sends OnDestroy to a behaviour that is destroyed alone.
                o.destroyed = true;
                (o as Component)?.gameObject.components.Remove((Component)o);
            }
        }

        static void Kill(GameObject go)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                if (b.awoken && !b.destroyed) Send(b, "OnDestroy");
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) Kill(child.gameObject);
        }

        /// <summary>Deep-copies an object with its children and components; references inside the copy point into it.</summary>
        internal static T Clone<T>(T original, Vector3? position, Quaternion? rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object r && map.TryGetValue(r, out var mapped)) f.SetValue(c, mapped);
            if (!Deferred) Wake();
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            foreach (var c in source.components)
            {
                var copy = c is Transform && !(c is RectTransform) ? go.transform : go.AddComponent(c.GetType(), false);
                map[c] = copy;
                // Every instance field is copied, private ones included, unlike Unity's
                // Instantiate, which copies only serialized fields and leaves the rest at their
                // defaults. Plain class objects other than arrays and lists are shared with the
                // original, where Unity gives the copy new instances of serializable ones.
                for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (t != typeof(MonoBehaviour) && f.Name != nameof(Transform.parentT) && f.Name != nameof(Transform.children))
                            f.SetValue(copy, CopyValue(f.GetValue(c)));
            }
            if (parent != null)
            {
                go.transform.parentT = parent;
                parent.children.Add(go.transform);
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static object CopyValue(object value) =>
            value is Array a ? a.Clone() : value is IList list ? Activator.CreateInstance(value.GetType(), list) : value;
    }
}
