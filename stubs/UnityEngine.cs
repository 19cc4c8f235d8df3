// Stand-in for the Unity engine: the members the scripts call, behaving as the engine does where they rely on
// it, and a host side (Engine) playing the engine's frames and scene loads for the start and the tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        internal bool m_Destroyed;
        public string name;

        public override string ToString() => name;

        // As in the engine, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) =>
            ReferenceEquals(a, b) || (ReferenceEquals(a, null) || a.m_Destroyed) && (ReferenceEquals(b, null) || b.m_Destroyed);

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, original.transform.rotation);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = original.Clone(null, original.name + "(Clone)", false);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            // The copy is always activated here, whereas Unity's copy keeps the original's active
            // state, so an inactive prefab gives an inactive copy there.
            copy.SetActive(true);
            return copy;
        }

        /// <summary>
        /// Destruction and OnDestroy happen at once here, so the object equals null straight after
        /// the call; Unity defers them to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj == null)
                return;
            obj.m_Destroyed = true;
            if (obj is Component component)
            {
                component.gameObject.m_Components.Remove(component);
                if (component.m_Awoken)
                    component.Call("OnDestroy");
                return;
            }
            var go = (GameObject)obj;
            foreach (var c in go.m_Components.ToArray())
                Destroy(c);
            foreach (var child in go.transform.m_Children.ToArray())
                Destroy(child.gameObject);
            go.transform.SetParent(null);
            s_Scene.Remove(go);
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            s_Scene.Where(go => go.activeInHierarchy).SelectMany(go => go.m_Components.Prepend<Object>(go)).OfType<T>().ToArray();
    }
#pragma warning restore CS0660, CS0661

    public class Component : Object
    {
        internal bool m_Awoken, m_Started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // Runs one of the engine's messages, found by name at any access level, where the component has it.
        internal void Call(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        internal void Wake()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Call("Awake");
            }
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        internal readonly List<Transform> m_Children = new List<Transform>();
        /// <summary>
        /// position is stored as given: a child keeps it when its parent moves, whereas Unity
        /// derives a child's world position from its parent's.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;

        public Transform parent { get; private set; }
        public int childCount => m_Children.Count;
        public Transform GetChild(int index) => m_Children[index];

        public void SetParent(Transform newParent)
        {
            parent?.m_Children.Remove(this);
            parent = newParent;
            newParent?.m_Children.Add(this);
        }
    }

    public enum SendMessageOptions
    {
        DontRequireReceiver = 1
    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            s_Scene.Add(this);
        }

        // Awake runs on each component the first time its object becomes active in the hierarchy.
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (activeInHierarchy)
                Wake();
        }

        private void Wake()
        {
            foreach (var c in m_Components.ToArray())
                c.Wake();
            foreach (var child in transform.m_Children.ToArray())
                if (child.gameObject.activeSelf)
                    child.gameObject.Wake();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            return c;
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            c.name = name;
            m_Components.Add(c);
            if (activeInHierarchy)
                c.Wake();
        }

        public T GetComponent<T>() => m_Components.OfType<T>().FirstOrDefault();

        // As in the engine, only active objects are searched.
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => !activeInHierarchy ? new T[0] :
            m_Components.OfType<T>().Concat(transform.m_Children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            foreach (var c in m_Components.ToArray())
                c.Call(methodName);
        }

        // Copies the object, its children and its components' public and serialized fields, built inactive.
        internal GameObject Clone(Transform parent, string copyName, bool active)
        {
            var copy = new GameObject(copyName) { activeSelf = false };
            copy.transform.SetParent(parent);
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            foreach (var c in m_Components)
            {
                // Field values are assigned as they are, so a list field is shared with the
                // original; Unity duplicates serialized data when it instantiates.
                var clone = (Component)Activator.CreateInstance(c.GetType());
                foreach (var field in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        field.SetValue(clone, field.GetValue(c));
                copy.Attach(clone);
            }
            foreach (var child in transform.m_Children)
                child.gameObject.Clone(copy.transform, child.gameObject.name, child.gameObject.activeSelf);
            copy.activeSelf = active;
            return copy;
        }
    }

    public class Rigidbody : Component
    {
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// Both LogError overloads print a plain line to standard output and ignore the context,
        /// where Unity logs an error entry linked to that object.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine(message);
        public static void LogError(object message, Object context) => Console.WriteLine(message);
    }

    public enum KeyCode
    {
        Alpha2 = '2',
        Alpha3 = '3'
    }

    public static class Input
    {
        internal static string s_Held = "", s_Down = "";

        public static bool GetKeyDown(KeyCode key) => s_Down.Contains((char)key);
    }

    public static class Time
    {
        internal static int s_Frames;

        /// <summary>
        /// A fixed 0.1 seconds per frame, where Unity's deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime => 0.1f;
        public static float time => s_Frames * deltaTime;
    }

    public static class Random
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    // The host side.
    public static class Engine
    {
        // Runs one frame with these number keys held down: Start where it has not run yet, then Update.
        public static void Frame(string keys = "")
        {
            Input.s_Down = new string(keys.Except(Input.s_Held).ToArray());
            Input.s_Held = keys;
            Time.s_Frames++;
            var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var b in behaviours.Where(b => !b.m_Started))
            {
                b.m_Started = true;
                b.Call("Start");
            }
            foreach (var b in behaviours.Where(b => b != null))
                b.Call("Update");
        }

        // Destroys every object, as loading a new scene does.
        public static void Clear()
        {
            foreach (var go in Object.s_Scene.ToArray())
                Object.Destroy(go);
            Input.s_Held = "";
            Time.s_Frames = 0;
        }

        // Loads one object as a scene does: its component added while inactive, the serialized fields set from
        // name and value pairs, then activated.
        public static T Load<T>(string name, params object[] fields) where T : Component
        {
            var c = Prefab(name, typeof(T)).GetComponent<T>();
            for (int i = 0; i < fields.Length; i += 2)
                Set(c, (string)fields[i], fields[i + 1]);
            c.gameObject.SetActive(true);
            return c;
        }

        // An inactive object with these components, as a prefab is.
        public static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (var type in components)
                go.AddComponent(type);
            return go;
        }

        public static void Set(Object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action m_Calls;

        public void AddListener(Action call) => m_Calls += call;
        public void Invoke() => m_Calls?.Invoke();
    }
}
