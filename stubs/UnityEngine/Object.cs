// Stand-in for the Unity engine's scene objects: GameObject, its components and transform.
// No renderer: objects live in memory, and Engine (Engine.cs) sends them their messages each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public string name { get; set; }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        /// <summary>Destroys at once (Unity waits for the frame's end): OnDestroy runs, and the object then compares equal to null.</summary>
        public static void Destroy(Object obj)
        {
            if (!Alive(obj)) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray())
                    Destroy(child.gameObject);
                foreach (var c in go.components.ToArray())
                    Destroy(c);
                go.transform.SetParent(null);
            }
            else if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour mb) Engine.Send(mb, "OnDestroy");
            }
            obj.destroyed = true;
        }

        /// <summary>
        /// Does nothing in this stub; in Unity it keeps the object alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>A copy of a GameObject, with its components and children.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null);
        }

        static Object Clone(Object original, Transform parent)
        {
            // An original that is not a GameObject is copied alone and shallowly; Unity's
            // Instantiate of a component copies its whole GameObject and returns the copy's
            // component.
            if (!(original is GameObject src)) return (Object)original.MemberwiseClone();
            var go = new GameObject(src.name + "(Clone)") { layer = src.layer };
            go.SetActive(src.activeSelf);
            foreach (var c in src.components.Where(x => !(x is Transform)))
                go.Attach((Component)c.MemberwiseClone());
            go.transform.SetParent(parent);
            foreach (var child in src.transform.children)
                Clone(child.gameObject, go.transform);
            return go;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public int layer { get; set; }
        public Transform transform { get; }
        public bool activeSelf { get { return active; } }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
        }

        /// <summary>
        /// No OnEnable or OnDisable message is sent here, unlike Unity.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        /// <summary>As in Unity, a MonoBehaviour's Awake runs before AddComponent returns.</summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)Attach((Component)Activator.CreateInstance(typeof(T), true));
        }

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            c.destroyed = false;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.Add(mb);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) { return Engine.Start(this, routine); }
    }

    public class Transform : Component, System.Collections.IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }
        public int childCount { get { return children.Count; } }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public System.Collections.IEnumerator GetEnumerator() { return children.GetEnumerator(); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
    }
}
