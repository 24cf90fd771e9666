// Stand-in for the Unity engine (not Unity's code): objects, components and transforms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static Object Instantiate(Object original)
        {
            GameObject go = Owner(original);
            var map = new Dictionary<Object, Object>();
            GameObject clone = go.CloneInto(map, null);
            clone.name = go.name + "(Clone)";
            foreach (Object copy in map.Values)
                foreach (FieldInfo f in Fields(copy.GetType()))
                    if (f.GetValue(copy) is Object o && map.TryGetValue(o, out Object mine))
                        f.SetValue(copy, mine);
            return original is GameObject ? clone : map[original];
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (typeof(Object).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        // The object itself, or the one a component is on.
        static GameObject Owner(Object o) { return o as GameObject ?? ((Component)o).gameObject; }

        internal Object Copy() { return (Object)MemberwiseClone(); }

        /// <summary>
        /// Passing a component here marks its whole GameObject for destruction, unlike Unity, which
        /// removes only that component.
        /// </summary>
        public static void Destroy(Object o)
        {
            GameObject go = Owner(o);
            Engine.toDestroy.Add(go);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = Owner(o);
            go.kept = true;
        }

        public override string ToString() { return name; }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool kept, destroyed;
        bool active = true;

        public GameObject(string name, params Type[] componentTypes) : this(name, true, componentTypes) { }

        GameObject(string name, bool register, Type[] componentTypes)
        {
            this.name = name;
            Transform t = componentTypes.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(t);
            foreach (Type c in componentTypes)
                if (c != typeof(RectTransform))
                    AddComponent(c);
            if (register)
                Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Only the flag changes in this stub, unlike Unity, which also calls OnEnable or OnDisable
        /// on the object's behaviours.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type t) { return Attach((Component)Activator.CreateInstance(t)); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            // The object's own component is returned even when the object is inactive, unlike
            // Unity, which by default returns a component only from an active GameObject.
            T mine = GetComponent<T>();
            if (mine != null)
                return mine;
            foreach (Transform child in transform.children)
                if (child.gameObject.activeInHierarchy && child.gameObject.GetComponentInChildren<T>() is T found)
                    return found;
            return default(T);
        }

        public void SendMessage(string methodName)
        {
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
                Engine.Send(mb, methodName);
        }

        /// <summary>
        /// Any tag is accepted here and an unknown one gives null, unlike Unity, which throws for a
        /// tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        internal GameObject CloneInto(Dictionary<Object, Object> map, Transform parent)
        {
            var clone = new GameObject(name, true, new Type[0]);
            clone.tag = tag;
            clone.active = active;
            clone.components.Clear();
            map[this] = clone;
            foreach (Component c in components)
            {
                Component copy = (Component)c.Copy();
                copy.Reset();
                map[c] = clone.Attach(copy);
            }
            clone.transform.children = new List<Transform>();
            clone.transform.parent = null;
            clone.transform.parent = parent;
            foreach (Transform child in transform.children)
                child.gameObject.CloneInto(map, clone.transform);
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        internal virtual void Reset() { }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal override void Reset() { awoken = false; started = false; }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index) { return children[index]; }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }
}
