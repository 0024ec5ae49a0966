// Stand-in for the Unity engine's core: objects and components, the life cycle, coroutines,
// frames, scenes, time, input, the camera, the application and the log. Nothing is drawn; the
// start (example/) plays the engine's host part through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool destroying;
        private string objectName;

        public string name
        {
            get { return this is Component c ? c.gameObject.objectName : objectName; }
            set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return EngineHost.Clone(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return EngineHost.Clone(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return EngineHost.Clone(original, parent, null, null);
        }

        public static void Destroy(Object obj, float t = 0)
        {
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // For a child the whole root tree is kept here, whereas Unity acts only on root
            // objects and gives a warning for a child.
            go.transform.root.gameObject.keptOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keptOnLoad;
        private bool active = true;

        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            EngineHost.roots.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
            if (value)
            {
                // Only Awake is sent, and only to scripts not yet awake; unlike Unity, no OnEnable
                // or OnDisable is sent here, neither by SetActive nor when a Behaviour's enabled
                // changes.
                EngineHost.Wake(this);
            }
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            T component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            components.Add(component);
            EngineHost.Wake(this);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            // The object's own components are added even when it is inactive, whereas Unity leaves
            // them out unless includeInactive is true.
            found.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children)
            {
                if (includeInactive || child.gameObject.activeInHierarchy)
                {
                    child.gameObject.Collect(found, includeInactive);
                }
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, unlike Unity, which throws.
            return EngineHost.AllObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal int afterFrame;
        internal double untilTime;
        internal bool realtime;
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            coroutines.Add(coroutine);
            // The first step runs even on an inactive object, whereas Unity logs an error and
            // starts nothing.
            EngineHost.Step(this, coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            coroutines.RemoveAll(c => c.routine == routine);
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 local;

        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>
        /// Rotation is kept per object and is not combined with a parent's, unlike Unity's
        /// rotation, which is the world rotation.
        /// </summary>
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localPosition { get { return local; } set { local = value; } }

        public Vector3 position
        {
            // Only the parents' positions add up here; Unity's world position also applies each
            // parent's rotation and scale.
            get { return parentTransform == null ? local : parentTransform.position + local; }
            set { local = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            if (parentTransform != null) parentTransform.children.Remove(this);
            else EngineHost.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            else EngineHost.roots.Add(gameObject);
            if (worldPositionStays) position = world;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split('/'))
            {
                current = current.children.FirstOrDefault(child => child.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = rotation * Quaternion.Euler(eulers);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = (worldPosition - position).normalized;
            Vector3 axis = Vector3.Cross(Vector3.forward, direction);
            // The shortest turn from +z onto the target is taken with no up vector, so the roll
            // can differ from Unity's LookAt, which keeps the object's up toward world up.
            float angle = Mathf.Acos(Mathf.Clamp(direction.z, -1, 1)) * Mathf.Rad2Deg;
            rotation = axis.magnitude < 1e-6f ? Quaternion.identity : Quaternion.AngleAxis(angle, axis);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
    }

    /// <summary>
    /// The engine's host side: scenes registered in build order, one frame per call, and the
    /// messages that the platform sends.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static int pendingScene = -1;
        internal static Scene activeScene;
        private static bool loading;
        private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static double fixedTime;

        public static bool QuitRequested { get; internal set; }
        public static IReadOnlyList<GameObject> Roots { get { return roots; } }

        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        /// <summary>Forgets every object, scene, timer and service state, as a new start of the app.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            scenes.Clear();
            destroys.Clear();
            pendingScene = -1;
            activeScene = new Scene();
            QuitRequested = false;
            fixedTime = 0;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
            RemoteSettings.Reset();
            Analytics.Analytics.Reset();
            GoogleMobileAds.Api.MobileAds.Reset();
        }

        public static void Frame()
        {
            Time.Advance();
            RemoteSettings.OnFrame();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.awoken && !behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
            fixedTime += Time.deltaTime;
            while (fixedTime >= 0.02 - 1e-9)
            {
                fixedTime -= 0.02;
                foreach (MonoBehaviour behaviour in Behaviours())
                {
                    if (behaviour.started && Runs(behaviour)) Send(behaviour, "FixedUpdate");
                }
                Physics2D.Simulate(0.02f);
            }
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.started && Runs(behaviour)) Send(behaviour, "Update");
            }
            // No LateUpdate follows Update here, unlike Unity.
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (!behaviour.gameObject.activeInHierarchy || Dead(behaviour))
                {
                    behaviour.coroutines.Clear();
                    continue;
                }
                foreach (Coroutine coroutine in behaviour.coroutines.ToList())
                {
                    double now = coroutine.realtime ? Time.unscaledTimeAsDouble : Time.timeAsDouble;
                    if (Time.frameCount >= coroutine.afterFrame && now >= coroutine.untilTime - 1e-6) Step(behaviour, coroutine);
                }
            }
            foreach (var due in destroys.Where(d => d.Value <= Time.timeAsDouble + 1e-6).ToList())
            {
                destroys.Remove(due);
                DestroyNow(due.Key);
            }
            if (pendingScene >= 0) LoadPendingScene();
            Input.EndFrame();
        }

        /// <summary>OnApplicationPause for every running script, as when the app leaves or comes back.</summary>
        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.awoken && Runs(behaviour)) Send(behaviour, "OnApplicationPause", paused);
            }
        }

        private static void LoadPendingScene()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject root in roots.Where(r => !r.keptOnLoad).ToList()) DestroyNow(root);
            activeScene = new Scene { name = scenes[index].Key, buildIndex = index };
            loading = true;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject root in roots.ToList()) Wake(root);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            var all = new List<GameObject>();
            foreach (GameObject root in roots.ToList()) AddTree(root, all);
            return all;
        }

        private static void AddTree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.children) AddTree(child.gameObject, all);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return AllObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
        }

        private static bool Runs(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy && !Dead(behaviour);
        }

        internal static bool Dead(Component component)
        {
            if (component.destroyed || component.destroying) return true;
            for (Transform t = component.transform; t != null; t = t.parent)
            {
                if (t.gameObject.destroyed || t.gameObject.destroying) return true;
            }
            return false;
        }

        /// <summary>Awake for the scripts under go that are active and not yet awake.</summary>
        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in go.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!behaviour.awoken && !Dead(behaviour))
                {
                    behaviour.awoken = true;
                    Send(behaviour, "Awake");
                }
            }
        }

        /// <summary>Calls a message by name, private ones too; an exception is logged and the frame goes on.</summary>
        internal static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            if (Dead(behaviour)) return;
            Type type = behaviour.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(behaviour, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        internal static void Step(MonoBehaviour behaviour, Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.Log(e);
                more = false;
            }
            if (!more)
            {
                behaviour.coroutines.Remove(coroutine);
                return;
            }
            object current = coroutine.routine.Current;
            coroutine.afterFrame = Time.frameCount + 1;
            coroutine.realtime = current is WaitForSecondsRealtime;
            // Only the two wait types are timed; any other value, a nested coroutine or
            // IEnumerator included, waits one frame, whereas Unity waits for a yielded coroutine
            // to finish.
            coroutine.untilTime = current is WaitForSeconds wait ? Time.timeAsDouble + wait.seconds
                : current is WaitForSecondsRealtime real ? Time.unscaledTimeAsDouble + real.seconds : 0;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay <= 0) obj.destroying = true;
            destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + delay));
        }

        /// <summary>
        /// No OnDestroy message is sent here, neither through Destroy nor through a scene load,
        /// unlike Unity.
        /// </summary>
        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                else roots.Remove(go);
                MarkDestroyed(go);
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else obj.destroyed = true;
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component component in go.components) component.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>
        /// Copies the object tree and its components: public and serialized fields, with references
        /// into the copied tree pointed at the copies; a Button's onClick starts empty.
        /// </summary>
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            loading = wasLoading;
            Wake(copy);
            return (T)map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.SetActive(source.activeSelf);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.rotation = source.transform.rotation;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Where(k => !(k is Transform)))
            {
                var added = (Component)Activator.CreateInstance(component.GetType(), true);
                added.gameObject = copy;
                copy.components.Add(added);
                map[component] = added;
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour)) continue;
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !field.IsPublic && !field.IsDefined(typeof(SerializeField))) continue;
                    if (typeof(Events.UnityEvent).IsAssignableFrom(field.FieldType)) continue;
                    field.SetValue(to, Remap(field.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj) return map.TryGetValue(obj, out Object copy) ? copy : obj;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get { return (float)timeAsDouble; } }
        public static double timeAsDouble { get; private set; }
        public static double unscaledTimeAsDouble { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            // Every frame advances exactly 1/60 s whatever the wall clock shows, unlike Unity,
            // where deltaTime is the measured frame time.
            unscaledDeltaTime = 1f / 60;
            deltaTime = unscaledDeltaTime * timeScale;
            timeAsDouble += deltaTime;
            unscaledTimeAsDouble += unscaledDeltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = unscaledDeltaTime = 0;
            timeAsDouble = unscaledTimeAsDouble = 0;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    /// <summary>The finger as mouse button 0; the host sets it before a frame.</summary>
    public static class Input
    {
        private static bool held, wasHeld;
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        /// <summary>Where the finger is, in screen pixels, and whether it touches the screen.</summary>
        public static void SetFinger(Vector3 screenPosition, bool down)
        {
            mousePosition = screenPosition;
            held = down;
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        internal static void EndFrame()
        {
            wasHeld = held;
            keysDown.Clear();
        }

        internal static void Reset()
        {
            held = wasHeld = false;
            keysDown.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A phone's portrait screen.</summary>
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    /// <summary>An orthographic camera looking along +z; its transform's position is the centre of the view.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                return GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>())
                    .FirstOrDefault(camera => camera != null && camera.enabled);
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = orthographicSize * 2 / Screen.height;
            Vector3 centre = transform.position;
            // The camera's rotation is ignored here, whereas Unity applies it.
            return new Vector3(centre.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                centre.y + (position.y - Screen.height / 2f) * unitsPerPixel, centre.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0)), Vector3.forward);
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
    }

    public enum SystemLanguage
    {
        Belarusian = 2,
        Bulgarian = 4,
        English = 10,
        French = 14,
        German = 15,
        Hungarian = 18,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Polish = 27,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Turkish = 37,
        Ukrainian = 38,
        Unknown = 42,
    }

    public static class Application
    {
        private static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".bacteria");

        /// <summary>
        /// Has no effect here: a frame runs only when the host calls EngineHost.Frame, at whatever
        /// pace the host chooses.
        /// </summary>
        public static int targetFrameRate = -1;
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// Always Android here, whichever machine runs the code.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set { dataPath = value; }
        }

        /// <summary>The language of the current UI culture; Unknown for one with no member.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture.Parent != CultureInfo.InvariantCulture) culture = culture.Parent;
                return Enum.TryParse(culture.EnglishName, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url)
        {
            // Only logs the address, whereas Unity hands it to the system to open.
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            // Only raises QuitRequested for the host to read, whereas Unity closes the app.
            EngineHost.QuitRequested = true;
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    /// <summary>The log is standard error; standard output is the screen.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message == null ? "Null" : message.ToString());
        }
    }

    /// <summary>Public fields to and from JSON.</summary>
    public static class JsonUtility
    {
        /// <summary>
        /// Public properties are written too and private [SerializeField] fields are not, unlike
        /// Unity's JsonUtility, which takes public and [SerializeField] fields and no properties.
        /// </summary>
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            int index = EngineHost.scenes.FindIndex(scene => scene.Key == sceneName);
            if (index < 0) Debug.Log("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            else LoadScene(index);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            EngineHost.pendingScene = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return EngineHost.activeScene;
        }
    }
}
