// A plain stand-in for the Unity engine API: objects, components, transforms, Instantiate and
// Destroy, only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;

        internal virtual bool Alive => !destroyed;

        // A destroyed object counts as null, as the scripts test it.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || !a.Alive;
            bool bNull = (object)b == null || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = GameObject.Copy(source, map);
            copy.name = source.name + "(Clone)";
            return (T)map[original];
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = Instantiate(original);
            Transform t = copy is GameObject go ? go.transform : (copy as Component).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        // Takes effect at the end of the frame, or once the delay has passed.
        public static void Destroy(Object obj, float t = 0f)
        {
            if ((object)obj != null)
            {
                Engine.pendingDestroys.Add((obj, Time.time + t));
            }
        }
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public Transform transform;
        [NonSerialized] internal bool prefab;
        public bool activeSelf { get; internal set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject", params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform))
                {
                    Add(type);
                }
            }
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && Alive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => transform.parent == null ? !prefab : transform.parent.gameObject.InScene;
        // What the engine finds, updates and simulates.
        internal bool InPlay => InScene && activeInHierarchy;

        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

        Component Add(Type type) => Attach((Component)Activator.CreateInstance(type, true));

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T t && c.Alive)
                {
                    return t;
                }
            }
            return null;
        }

        // Searches this object and all its children, depth first.
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            // Inactive children are searched too, unlike Unity's form without an argument, which
            // skips inactive objects.
            var found = new List<T>();
            Collect(this, found);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        static void Collect<T>(GameObject go, List<T> found) where T : Component
        {
            foreach (Component c in go.components)
            {
                if (c is T t && c.Alive)
                {
                    found.Add(t);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                Collect(child.gameObject, found);
            }
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.Find(go => go.name == name && go.InPlay);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that no object uses gives null in this stub, unlike Unity, which throws for a
            // tag that is not defined.
            return Engine.objects.Find(go => go.tag == tag && go.InPlay);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(go => go.tag == tag && go.InPlay).ToArray();
        }

        // Copies the object with its children and their components' serialized fields; references
        // inside the copied tree point at the copies, and events start with no listeners.
        internal static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(source, map, pairs);
            foreach (var (from, to) in pairs)
            {
                for (Type type = from.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsNotSerialized)
                        {
                            object value = f.GetValue(from);
                            // Private fields without SerializeField are copied too, unlike Unity.
                            // A list or array is shared by reference with the source, and its
                            // Object entries are not remapped, whereas Unity gives the copy its
                            // own list.
                            f.SetValue(to, value is Object o && map.TryGetValue(o, out Object mapped) ? mapped : value);
                        }
                    }
                }
            }
            return copy;
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.tag = source.tag;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            pairs.Add((source.transform, copy.transform));
            foreach (Component c in source.components)
            {
                if (c != source.transform && c.Alive)
                {
                    Component n = copy.Add(c.GetType());
                    map[c] = n;
                    pairs.Add((c, n));
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, map, pairs).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        [NonSerialized] public GameObject gameObject;

        internal override bool Alive => !destroyed && gameObject != null && !gameObject.destroyed;

        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        /// <summary>
        /// Returns nothing here, where Unity returns a Coroutine handle.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        public void StartCoroutine(string methodName)
        {
            Engine.StartCoroutine(this, (IEnumerator)Engine.Send(this, methodName));
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        /// <summary>
        /// Rotation is a plain stored value here. It does not follow the parent's rotation and does
        /// not turn the children, whereas in Unity the world rotation is composed with the
        /// parent's.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;
        public int childCount => children.Count;

        // World position is the parent's position plus the local one.
        public Vector3 position
        {
            // Parent rotation and scale are ignored, unlike Unity: under a parent at (5, 0, 0)
            // that is turned or scaled by 2, a local (1, 0, 0) is still world (6, 0, 0).
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
            }
        }

        public Transform GetChild(int index) => children[index];

        // Looks among the direct children, inactive ones too.
        public Transform FindChild(string n) => children.Find(c => c.gameObject.name == n);
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// These are independent fields here. In Unity, setting offsetMin or offsetMax also changes
        /// anchoredPosition and sizeDelta.
        /// </summary>
        public Vector2 sizeDelta, anchorMin, anchorMax, anchoredPosition, offsetMin, offsetMax;
    }
}
