// Stand-in for the Unity engine, not Unity itself: only the members that src/ calls, written from
// those callers, plus Engine, through which host/ builds scenes and runs frames as the engine would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class Object
    {
        public static GameObject Instantiate(GameObject original) => Engine.Copy(original);
        /// <summary>
        /// Removal is immediate here, unlike Unity, which destroys at the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        /// <summary>
        /// A component passed here throws on the cast, unlike Unity, which keeps the component's
        /// object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
        internal Object Clone() => (Object)MemberwiseClone();
    }

    public class GameObject : Object
    {
        public string name;
        public bool activeSelf = true;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only sets the flag here; Unity also runs OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Fill(component);
            Engine.Awaken(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        public void StartCoroutine(string methodName) => Engine.StartCoroutine(this, (IEnumerator)GetType().GetMethod(methodName, Engine.Any).Invoke(this, null));
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            // Ignores the parent's rotation and scale here, unlike Unity, where a child's world
            // position turns and scales with its parent.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        // Keeps the world position, as Unity does.
        public Transform parent
        {
            get => parentTransform;
            set { Vector3 world = position; parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); position = world; }
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public void Rotate(Vector3 eulers) => rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class Camera : Component
    {
        /// <summary>
        /// Gives the first live camera here, unlike Unity, which takes the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Find<Camera>();
    }

    public class Material
    {
        public string name;
        public Vector2 offset;
        public Material(string name) => this.name = name;
        /// <summary>
        /// Ignores the property name and keeps one offset, unlike Unity, which sets the named
        /// texture property.
        /// </summary>
        public void SetTextureOffset(string propertyName, Vector2 value) => offset = value;
        public override string ToString() => offset.x == 0 && offset.y == 0 ? name : $"{name} offset {offset.x:F2},{offset.y:F2}";
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
        /// <summary>
        /// Both names share one field here; in Unity, reading material makes a copy for this
        /// renderer, while sharedMaterial stays the shared asset.
        /// </summary>
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class Animation : Component
    {
        public string clip;
        public void Play(string animation) => clip = animation;
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) => this.text = text;
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// The members hold other numeric values than Unity's KeyCode, so only the names carry over.
    /// </summary>
    public enum KeyCode
    {
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        Space, Escape
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyDown(string name) => down.Contains(Enum.Parse<KeyCode>(name, true));
    }

    public enum CursorLockMode { None, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Time
    {
        /// <summary>
        /// Fixed here; Unity measures each frame's real time.
        /// </summary>
        public static float deltaTime = 1f / 60f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(format, args);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
        /// <summary>
        /// Never returns max here; Unity's float Range can return it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Application
    {
        private static string path;

        // A folder under the user's local data folder, made when missing; tests point it elsewhere.
        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(path ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity3d", "game")).FullName;
            set => path = value;
        }
    }

    /// <summary>
    /// JSON names are matched regardless of case here, whereas Unity's JsonUtility matches them
    /// exactly.
    /// </summary>
    public static class JsonUtility
    {
        // Public fields, lists replaced rather than added to, as JsonUtility does.
        public static void FromJsonOverwrite(string json, object objectToOverwrite) =>
            JsonConvert.PopulateObject(json, objectToOverwrite, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
    }

    /// <summary>
    /// Not part of Unity: the life cycle that the engine runs, driven by host/.
    /// </summary>
    public static class Engine
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly List<MonoBehaviour> asleep = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static float time;
        private static bool loading, inFrame;
        private static Action pendingScene;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public float until;
        }

        // The components of the objects that are active in play.
        private static IEnumerable<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components);

        public static T Find<T>() => Live().OfType<T>().FirstOrDefault();

        /// <summary>
        /// Builds a scene: every object gets its fields from build before any Awake runs.
        /// </summary>
        public static void Load(Action build)
        {
            loading = true;
            build();
            loading = false;
            var waking = asleep.ToList();
            asleep.Clear();
            // Wakes behaviours on inactive objects too, unlike Unity, which runs Awake only once
            // an object is active.
            foreach (var behaviour in waking.Where(b => objects.Contains(b.gameObject))) Call(behaviour, "Awake");
        }

        /// <summary>
        /// Takes an object and its children out of play, to be copied with Instantiate.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            Remove(go);
            return go;
        }

        public static void Frame()
        {
            inFrame = true;
            time += Time.deltaTime;
            var live = Live().OfType<MonoBehaviour>().ToList();
            foreach (var behaviour in live.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (var behaviour in live.Where(b => objects.Contains(b.gameObject) && b.gameObject.activeInHierarchy)) Call(behaviour, "Update");
            foreach (var routine in routines.ToList())
            {
                // Coroutines stop only when their object leaves play; Unity also stops them when
                // the object is deactivated.
                if (!objects.Contains(routine.owner.gameObject)) routines.Remove(routine);
                else if (time >= routine.until) Step(routine);
            }
            inFrame = false;
            if (pendingScene != null)
            {
                var build = pendingScene;
                pendingScene = null;
                Open(build);
            }
        }

        /// <summary>
        /// Holds a key for the given number of frames; it counts as pressed down in the first.
        /// </summary>
        public static void Press(KeyCode key, int frames)
        {
            Input.held.Add(key);
            Input.down.Add(key);
            for (int i = 0; i < frames; i++)
            {
                Frame();
                Input.down.Clear();
            }
            Input.held.Clear();
        }

        internal static void LoadScene(string name)
        {
            // Outside a frame the scene opens at once here; Unity finishes a LoadScene in the next
            // frame.
            if (!SceneManagement.SceneManager.scenes.TryGetValue(name, out var build)) Debug.LogWarning($"Scene '{name}' is not part of this project");
            else if (inFrame) pendingScene = build;
            else Open(build);
        }

        private static void Open(Action build)
        {
            objects.RemoveAll(o => !Root(o).kept);
            Load(build);
        }

        private static GameObject Root(GameObject go) => go.transform.parent == null ? go : Root(go.transform.parent.gameObject);

        // Unity's serializer gives each public field of a serializable class an instance.
        internal static void Fill(Component component)
        {
            foreach (var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type type = field.FieldType;
                if (field.GetValue(component) == null && type.IsDefined(typeof(SerializableAttribute), false) && !type.IsSubclassOf(typeof(Object)) && type.GetConstructor(Type.EmptyTypes) != null)
                    field.SetValue(component, Activator.CreateInstance(type));
            }
        }

        internal static void Awaken(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                if (loading) asleep.Add(behaviour);
                else Call(behaviour, "Awake");
            }
        }

        /// <summary>
        /// Copies an object with its children and components; references inside the copied
        /// hierarchy are pointed at the copies, others stay shared.
        /// </summary>
        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = CopyTree(original, null, map);
            copy.name += "(Clone)";
            foreach (var behaviour in map.Values.OfType<MonoBehaviour>())
                for (Type t = behaviour.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var field in t.GetFields(Any | BindingFlags.DeclaredOnly))
                        if (field.GetValue(behaviour) is object value && map.TryGetValue(value, out var mapped)) field.SetValue(behaviour, mapped);
            foreach (var component in map.Values.OfType<Component>().ToList()) Awaken(component);
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.components.Skip(1))
            {
                var clone = (Component)component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in original.transform) CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        internal static void Destroy(Object obj)
        {
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                return;
            }
            var go = (GameObject)obj;
            go.transform.parent = null;
            Remove(go);
        }

        private static void Remove(GameObject go)
        {
            objects.Remove(go);
            foreach (Transform child in go.transform) Remove(child.gameObject);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) => Step(new Routine { owner = owner, body = body });

        // Runs a coroutine to its next yield: null waits a frame, WaitForSeconds waits game time
        // (a thousandth less, so that frame times summed in floats do not cost a frame more).
        private static void Step(Routine routine)
        {
            routines.Remove(routine);
            try
            {
                if (!routine.body.MoveNext()) return;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return;
            }
            routine.until = time + (routine.body.Current is WaitForSeconds wait ? wait.seconds - 0.001f : 0.001f);
            routines.Add(routine);
        }

        // Unity logs an exception thrown by a script and goes on with the frame.
        private static void Call(MonoBehaviour behaviour, string method)
        {
            try
            {
                behaviour.GetType().GetMethod(method, Any)?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Filled by host/: the scenes that the build holds, by name.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent
    {
        private Action listeners;
        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    /// <summary>
    /// Unity's PointerEventData is built with an EventSystem; this one takes no argument.
    /// </summary>
    public class PointerEventData { }
}

namespace UnityEngine.UI { }

namespace UnityEngine.UIElements { }
