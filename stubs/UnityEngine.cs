// Stand-in for UnityEngine's object model: objects and their liveness, GameObjects with their
// components, transforms, ScriptableObject assets, Time and AnimationCurve, and the engine's
// physics tick, which the host drives.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private bool destroyed;

        public string name { get; set; }

        protected virtual bool alive => !destroyed;

        public static void Destroy(Object obj) => obj.destroyed = true;

        public static implicit operator bool(Object obj) => obj != null && obj.alive;
    }

    public class ScriptableObject : Object
    {
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform(this);
        }

        public Transform transform { get; }

        public int layer { get; set; }

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Attaches a new T and runs its Awake at once, as Unity does.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            EngineLoop.SendMessage(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.Where(component => component).OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component) => (component = GetComponent<T>()) != null;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        protected override bool alive => base.alive && gameObject;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T[] GetComponents<T>() => gameObject.GetComponents<T>();

        public bool TryGetComponent<T>(out T component) => gameObject.TryGetComponent(out component);
    }

    public class MonoBehaviour : Component
    {
    }

    /// <summary>
    /// Keeps what is set, with no parent maths; children are found by their GameObject's name.
    /// </summary>
    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();

        internal Transform(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public Vector3 position { get; set; }

        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Vector3 forward => rotation * new Vector3(0f, 0f, 1f);

        public void SetParent(Transform parent) => parent.children.Add(this);

        public Transform Find(string n) => children.FirstOrDefault(child => child.gameObject.name == n);

        public Transform GetChild(int index) => children[index];
    }

    public static class Time
    {
        public static float fixedDeltaTime => 0.02f;

        public static float deltaTime => fixedDeltaTime;
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; }

        public float value { get; }
    }

    public class AnimationCurve
    {
        private readonly List<Keyframe> keyList = new List<Keyframe>();

        public Keyframe[] keys => keyList.ToArray();

        public int AddKey(float time, float value)
        {
            keyList.Add(new Keyframe(time, value));
            return keyList.Count - 1;
        }
    }

    /// <summary>
    /// The engine's loop, driven by the host: each Tick is one physics step of the given objects.
    /// </summary>
    public static class EngineLoop
    {
        public static void Tick(params GameObject[] gameObjects)
        {
            foreach (var behaviour in gameObjects.SelectMany(gameObject => gameObject.GetComponents<MonoBehaviour>()).ToArray())
            {
                SendMessage(behaviour, "FixedUpdate");
            }
        }

        /// <summary>
        /// Calls the component's message method by name, public or not, as Unity does.
        /// </summary>
        internal static void SendMessage(Component component, string methodName)
        {
            component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null)
                ?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }
}
