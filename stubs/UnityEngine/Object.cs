// Stand-in for the Unity engine: objects, components and the transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object, component and transform classes over one shared engine list, with a
    /// few differences from Unity. Instantiate copies only a GameObject that carries a builder, by
    /// running that builder, where Unity clones any object. A Transform keeps a plain offset from
    /// its parent, so the parent's rotation and scale never change a child's world position.
    /// </summary>
    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only prefabs from Resources.Load are copied: their builder makes a fresh hierarchy.
            GameObject prefab = original as GameObject;
            GameObject go = Engine.Build(prefab.builder);
            go.transform.SetParent(parent, false);
            Engine.Activate(go);
            // When T is a component type the result is null here, since the built GameObject is
            // cast to T, whereas Unity returns the matching component on the copy.
            return go as T;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }
    }

    public class GameObject : Object
    {
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        internal Func<GameObject> builder;
        internal bool keepOnLoad;
        internal bool destroyed;
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        internal GameObject(string name, Func<GameObject> builder)
        {
            this.name = name;
            this.builder = builder;
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active = value;
            if (!was)
            {
                Engine.Activate(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            if (!Engine.building && activeInHierarchy)
            {
                Engine.Wake(c);
            }
            return c;
        }

        private void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found == null && child.gameObject.activeSelf)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }

        internal void Send(string message, params object[] args)
        {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null)
            {
                return;
            }
            object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : args);
            if (result is IEnumerator routine)
            {
                StartCoroutine(routine);
            }
        }
    }

    public class Transform : Component
    {
        private Vector3 localPosition;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        // Children keep an offset from their parent and move with it.
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent
        {
            get { return parentTransform; }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public void Translate(float x, float y, float z)
        {
            position = position + rotation * new Vector3(x, y, z);
        }

        public void Rotate(float x, float y, float z)
        {
            rotation = rotation * Quaternion.Euler(x, y, z);
        }
    }
}
