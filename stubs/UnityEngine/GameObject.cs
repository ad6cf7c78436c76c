// Stand-in of the Unity engine: GameObject (components, activation, tags, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tf;
        internal bool active = true;
        internal bool keep;    // DontDestroyOnLoad (on the root)
        internal bool asset;   // a prefab or resource: out of the scene (on the root)
        string objectTag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        /// <summary>Pass typeof(RectTransform) for a UI object.</summary>
        public GameObject(string name, params Type[] components)
            : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform), true)
        {
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, Type transformType, bool active)
        {
            this.name = name;
            this.active = active;
            Attach((Transform)Activator.CreateInstance(transformType, true));
            Engine.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) { tf = t; components.Insert(0, t); }
            else components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return tf; } }
        /// <summary>
        /// Any string is stored as the tag here, while Unity rejects a tag that is not defined in
        /// its tag manager.
        /// </summary>
        public string tag { get { return objectTag; } set { objectTag = value; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tf.parentTransform == null || tf.parentTransform.go.activeInHierarchy); } }
        internal GameObject Root { get { Transform t = tf; while (t.parentTransform != null) t = t.parentTransform; return t.go; } }
        /// <summary>Active in the hierarchy of the scene (not a prefab, not destroyed): gets messages.</summary>
        internal bool IsLive { get { return !destroyed && activeInHierarchy && !Root.asset; } }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = IsLive;
            active = value;
            bool now = IsLive;
            if (!was && now) Engine.Activate(this);
            else if (was && !now) Engine.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(tf)) tf = Transform.Replace(tf, type);
                return tf;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is ParticleSystem && GetComponent<ParticleSystemRenderer>() == null) Attach(new ParticleSystemRenderer());
            if (c is MonoBehaviour mb && IsLive) Engine.Wake(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (!c.destroyed && c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (!c.destroyed && c is T t) list.Add(t);
            return list.ToArray();
        }
        /// <summary>Depth first, self included; inactive objects are skipped, as in Unity.</summary>
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return;
            foreach (Component c in go.components) if (!c.destroyed && c is T t) list.Add(t);
            foreach (Transform child in go.tf.children) Collect(child.go, includeInactive, list);
        }

        /// <summary>The first active object of that name in the scene.</summary>
        public static GameObject Find(string name)
        {
            // Names are compared whole, so a name containing a slash is matched literally here,
            // whereas Unity reads it as a path through the hierarchy.
            foreach (GameObject go in Engine.objects) if (go.IsLive && go.name == name) return go;
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            // An unknown tag just gives null here; Unity throws for a tag that is not defined.
            foreach (GameObject go in Engine.objects) if (go.IsLive && go.tag == tag) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.objects) if (go.IsLive && go.tag == tag) list.Add(go);
            return list.ToArray();
        }

        /// <summary>Calls the method of that name (any visibility) on every script of the object; inactive objects get nothing.</summary>
        public void SendMessage(string methodName) { Send(methodName, null, false); }
        public void SendMessage(string methodName, object value) { Send(methodName, value, true); }
        void Send(string methodName, object value, bool hasValue)
        {
            if (!IsLive) return;
            bool found = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) found |= Engine.Call(mb, methodName, value, hasValue);
            if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
