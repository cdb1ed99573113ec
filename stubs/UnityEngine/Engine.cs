// Stand-in for the Unity engine: the host's part. Unity runs the player loop itself; here the
// example and the tests drive it through this class (stand-in only, not an engine API): a frame
// of a given length, frames over a span of game time, and a reset of the whole world.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static int loadingAssets;
        static List<GameObject> building;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo[]> methods = new Dictionary<string, MethodInfo[]>();
        static bool endOfFrame;
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();
        internal static string pendingScene;

        /// <summary>Set by Application.Quit; the host's loop reads it.</summary>
        public static bool quitRequested { get; internal set; }

        internal static bool Building { get { return building != null; } }

        /// <summary>Presses a key for the next frame (Input.GetKeyDown answers it).</summary>
        public static void Press(KeyCode key) { keysPressed.Add(key); }

        /// <summary>Runs frames of deltaTime seconds until the given game time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        /// <summary>One frame: Start, Update, Invokes and coroutines, LateUpdate, end of frame,
        /// deferred Destroys and a pending scene load.</summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            // Time is not read from a clock: realtimeSinceStartup and unscaledDeltaTime advance by
            // exactly the given frame length, however long the frame takes in real time.
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            keysDown = keysPressed;
            keysPressed = new HashSet<KeyCode>();

            foreach (MonoBehaviour b in Behaviours())
            {
                if (!Live(b) || !b.awoken || b.started) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine, null);
            }
            // No FixedUpdate pass runs here, and nothing raises collision or trigger messages;
            // Unity calls FixedUpdate on its fixed timestep and sends those messages from physics.
            foreach (MonoBehaviour b in Behaviours())
                if (Live(b) && b.started) Call(b, "Update");

            foreach (var invoke in invokes.Where(i => i.Value.Value <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                if (!invoke.Key.destroyed) Call(invoke.Key, invoke.Value.Key);
            }
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && !(c.wait is WaitForEndOfFrame) && Ready(c)) Step(c);

            foreach (MonoBehaviour b in Behaviours())
                if (Live(b) && b.started) Call(b, "LateUpdate");

            endOfFrame = true;
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.wait is WaitForEndOfFrame && c.frame <= Time.frameCount) Step(c);
            endOfFrame = false;
            coroutines.RemoveAll(c => c.done);

            foreach (var entry in destroys.Where(d => d.Value <= Time.time).ToList())
            {
                destroys.Remove(entry);
                DestroyNow(entry.Key);
            }
            if (pendingScene != null) LoadPendingScene();
        }

        /// <summary>Destroys every object without messages, clears PlayerPrefs, and sets time,
        /// input and scenes back to the start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            building = null;
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            keysDown.Clear();
            keysPressed.Clear();
            pendingScene = null;
            quitRequested = false;
            PlayerPrefs.DeleteAll();
            Time.Reset();
            SceneManager.Reset();
        }

        internal static void Register(GameObject go)
        {
            if (go.isAsset) return;
            objects.Add(go);
            if (building != null) building.Add(go);
        }

        internal static void Defer(GameObject go)
        {
            if (!building.Contains(go)) building.Add(go);
        }

        static MonoBehaviour[] Behaviours()
        {
            // Scripts run in the order their objects were registered, then in each object's
            // component order; Unity gives no such order unless one is set for the scripts.
            return objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
        }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.isEnabled && b.gameObject.activeInHierarchy; }

        internal static void Wake(MonoBehaviour b)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (!b.onEnableCalled && Live(b))
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        /// <summary>Wakes the scripts of objects just made, in the order they were made.</summary>
        static void WakeAll(List<GameObject> made)
        {
            foreach (GameObject go in made)
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) Wake(b);
        }

        internal static void Disable(MonoBehaviour b, bool deactivated)
        {
            if (deactivated) StopCoroutines(b, null);
            if (!b.onEnableCalled) return;
            b.onEnableCalled = false;
            Call(b, "OnDisable");
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (!methods.TryGetValue(key, out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1));
                methods[key] = found = list.ToArray();
            }
            return found;
        }

        static object Invoke(MonoBehaviour b, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(b, args);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(ex.InnerException);
                return null;
            }
        }

        /// <summary>Calls a message that takes no argument, if the script has it.</summary>
        internal static object Call(MonoBehaviour b, string name)
        {
            MethodInfo method = Methods(b.GetType(), name).FirstOrDefault(m => m.GetParameters().Length == 0);
            return method == null ? null : Invoke(b, method, null);
        }

        /// <summary>SendMessage to one script: the method with the value, or without an argument.</summary>
        internal static bool Send(MonoBehaviour b, string name, object value)
        {
            MethodInfo[] found = Methods(b.GetType(), name);
            MethodInfo method = found.FirstOrDefault(m => m.GetParameters().Length == (value == null ? 0 : 1)) ?? found.FirstOrDefault();
            if (method == null) return false;
            Invoke(b, method, method.GetParameters().Length == 1 ? new[] { value } : null);
            return true;
        }

        internal static void AddInvoke(MonoBehaviour b, string name, float delay)
        {
            invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(b, new KeyValuePair<string, float>(name, Time.time + delay)));
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            if (routine == null) return c;
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && (method == null || c.method == method)) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy || c.frame >= Time.frameCount) return false;
            if (c.wait is WaitForSeconds) return Time.time >= c.until;
            if (c.wait is WWW w) return w.isDone;
            return true;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            if (c.wait is WaitForSeconds s) c.until = Time.time + s.seconds;
            // A wait for the end of the frame set after this frame's end resumes at the next one.
            if (c.wait is WaitForEndOfFrame && endOfFrame) c.frame++;
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (obj != null) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (GameObject g in go.Subtree().ToList())
                    foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                        if (!go.isAsset) Disable(b, true);
                foreach (GameObject g in go.Subtree().ToList())
                {
                    foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                        if (b.awoken) Call(b, "OnDestroy");
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParent(null, false);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Disable(b, true);
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        /// <summary>Instantiate: copies a GameObject with its children and components into the
        /// active scene, where it wakes like any new object.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            var source = (GameObject)original;
            var copies = new List<GameObject>();
            GameObject copy = CloneTree(source, null, copies);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            if (building == null) WakeAll(copies);
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, List<GameObject> copies)
        {
            var copy = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            copies.Add(copy);
            copy.tag = source.tag;
            if (!source.activeSelf) copy.SetActive(false);
            Transform from = source.transform, to = copy.transform;
            to.SetParent(parent, false);
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform fromRect && to is RectTransform toRect)
            {
                toRect.offsetMin = fromRect.offsetMin;
                toRect.offsetMax = fromRect.offsetMax;
                toRect.sizeDelta = fromRect.sizeDelta;
            }
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                // Every declared instance field is copied, private and non-serialized ones
                // included, and references keep pointing at the original's objects; Unity's
                // Instantiate copies serialized fields and points references inside the copied
                // hierarchy at the copies.
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(clone, f.GetValue(c));
                if (c is Behaviour behaviour) ((Behaviour)clone).isEnabled = behaviour.isEnabled;
                copy.Attach(clone);
            }
            foreach (Transform child in from.children.ToArray())
                CloneTree(child.gameObject, to, copies);
            return copy;
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.kept) DestroyNow(go);
            Scene scene = SceneManager.Activate(name);
            var built = building = new List<GameObject>();
            try
            {
                // Handlers run before the new scene's scripts get Awake and OnEnable, which lets
                // them fill fields first; in Unity sceneLoaded comes after Awake and OnEnable of
                // the scene's objects.
                SceneManager.RaiseSceneLoaded(scene);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
            }
            building = null;
            WakeAll(built);
        }
    }
}
