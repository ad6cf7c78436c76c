// Stand-in of the Unity engine: Object (null-equality of destroyed objects, Instantiate, Destroy, DontDestroyOnLoad).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Marks engine bookkeeping fields that Instantiate must not copy.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class NoCloneAttribute : Attribute { }

    public class Object
    {
        [NoClone] internal bool destroyed;
        string objectName = "";

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return objectName; }
        internal virtual void SetName(string value) { objectName = value; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) { return Cloner.Clone(original, false, default(Vector3), default(Quaternion)); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, true, position, rotation); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, false, default(Vector3), default(Quaternion)); }

        /// <summary>Takes effect at the end of the frame (OnDisable, OnDestroy), as in Unity.</summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.QueueDestroy(obj); }

        /// <summary>Keeps the object's root across scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component c ? c.gameObject : null);
            if (go != null) go.Root.keep = true;
        }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }
    }

    /// <summary>Object.Instantiate: clones a hierarchy with its components, then points references inside it at the clone.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if ((object)original == null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Anything that is neither a GameObject nor a Component is cloned by a shallow
                // memberwise copy, so its reference fields are shared with the original; Unity
                // copies such assets through serialization.
                Object copy = original.ShallowCopy();
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            Transform t = root.transform;
            if (placed) { t.localPosition = position; t.localRotation = rotation; }
            else { t.localPosition = source.transform.position; t.localRotation = source.transform.rotation; }
            t.localScale = source.transform.localScale;
            root.name = source.name + "(Clone)";
            if (root.IsLive) Engine.Activate(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform.GetType(), src.activeSelf);
            go.tag = src.tag;
            map[src] = go;
            map[src.transform] = go.transform;
            if (parent != null) { go.transform.parentTransform = parent; parent.children.Add(go.transform); }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children.ToArray())
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }

        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NoCloneAttribute), false)) continue;
                    // Every instance field is copied, private and non-serialized ones included,
                    // whereas Unity's Instantiate copies only serialized fields and leaves the
                    // rest at their defaults.
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object clone)) return clone;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsPrimitive)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            Type type = v.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object e in (IList)v) list.Add(Remap(e, map));
                return list;
            }
            // Other reference values, such as instances of serializable classes, stay shared
            // between original and clone; Unity gives the clone its own copies of those.
            return v;
        }
    }
}
