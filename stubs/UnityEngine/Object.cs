// Stand-in for the Unity engine (not rebuilt here): objects, game objects, components and transforms,
// with Unity's null check for destroyed objects and its messages (Awake, Start, Update, LateUpdate, OnDestroy).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public string name
        {
            get { return this is Component c ? c.gameObject._name : _name; }
            set { if (this is Component c) c.gameObject._name = value; else _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Unity's Equals, like ==, reports a destroyed object equal to null; this one compares
        /// references only, so a destroyed object is not Equals(null).
        /// </summary>
        public override bool Equals(object o)
        {
            return ReferenceEquals(this, o);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        /// <summary>
        /// Only prefabs (GameObject.Prefab, as the host registers them) can be instantiated: the copy is
        /// built anew and activated, which runs its Awake.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)(Object)((GameObject)(Object)original).Build(null, null);
        }

        /// <summary>
        /// The rotation argument is ignored; position is set as a world position after the copy is
        /// parented.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return original.Build(parent, position);
        }

        /// <summary>
        /// Awoken behaviours get OnDestroy, but OnDisable, which Unity sends first, is never sent;
        /// a destroyed GameObject still sits in PlayerLoop.objects until the frame ends.
        /// </summary>
        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject go)
            {
                go.Destroy();
            }
            else if (obj is Component c && !c.destroyed)
            {
                c.gameObject.components.Remove(c);
                PlayerLoop.Destroyed(c);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : (GameObject)target;
            // Unity ignores a non-root object here with a warning; this stub instead keeps that
            // object's whole root hierarchy.
            go.transform.root.gameObject.keep = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keep;
        readonly Func<GameObject> prefab;

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            PlayerLoop.objects.Add(this);
            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        GameObject(string name, Func<GameObject> build)
        {
            this.name = name;
            prefab = build;
        }

        /// <summary>
        /// A prefab asset: not in the world; Instantiate runs build, which returns the new object
        /// (built inactive, so that its fields are set before Awake) and activates it.
        /// </summary>
        public static GameObject Prefab(string name, Func<GameObject> build)
        {
            return new GameObject(name, build);
        }

        internal GameObject Build(Transform parent, Vector3? position)
        {
            GameObject go = prefab();
            go.name = name + "(Clone)";
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            if (position.HasValue)
            {
                go.transform.position = position.Value;
            }
            go.SetActive(true);
            return go;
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
            active = value;
            if (value && activeInHierarchy)
            {
                PlayerLoop.Wake(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                PlayerLoop.Awake(mb);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            Collect(list);
            return list.ToArray();
        }

        void Collect<T>(List<T> list)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            list.AddRange(components.OfType<T>());
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Collect(list);
            }
        }

        internal void Destroy()
        {
            if (destroyed)
            {
                return;
            }
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Destroy();
            }
            foreach (Component c in components.ToList())
            {
                PlayerLoop.Destroyed(c);
            }
            destroyed = true;
            transform.parent?.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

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

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    /// <summary>
    /// Unity's Behaviour has an enabled flag; here there is none, so every behaviour on an active
    /// object gets its messages.
    /// </summary>
    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal Action update;
        internal Action lateUpdate;

        public void Invoke(string methodName, float time)
        {
            PlayerLoop.Invoke(this, methodName, time);
        }

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal System.Collections.IEnumerator routine;
        internal object wait;
    }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Only the parent's position is added: parent rotation and scale, which Unity's world
            // position also applies, are ignored, and localScale plays no part.
            get { return ReferenceEquals(_parent, null) ? localPosition : _parent.position + localPosition; }
            set { localPosition = ReferenceEquals(_parent, null) ? value : value - _parent.position; }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return ReferenceEquals(_parent, null) ? this : _parent.root; }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
            if (gameObject.activeInHierarchy)
            {
                PlayerLoop.Wake(gameObject);
            }
        }
    }

    public class RectTransform : Transform
    {
    }
}
