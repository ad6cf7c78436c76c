// Stand-in of the Unity engine: Transform, RectTransform and RectTransformUtility (hierarchy and composed position, rotation, scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        [NoClone] internal Transform parentTransform;
        [NoClone] internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

        public Vector3 position
        {
            get { return parentTransform == null ? lp : parentTransform.TransformPoint(lp); }
            set { lp = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentTransform == null ? lr : parentTransform.rotation * lr; }
            set { lr = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>Scales multiplied through the parents (rotation ignored).</summary>
        public Vector3 lossyScale { get { return parentTransform == null ? ls : Vector3.Scale(parentTransform.lossyScale, ls); } }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return parentTransform == null ? v : parentTransform.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = (parentTransform == null ? p : parentTransform.InverseTransformPoint(p)) - lp;
            v = Quaternion.Inverse(lr) * v;
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }
        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += relativeTo == Space.World ? translation : rotation * translation;
        }
        public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == null) p = null;   // a destroyed parent counts as none
            if (p == parentTransform) return;
            for (Transform t = p; t != null; t = t.parentTransform)
                if (t == this) { Debug.LogError("SetParent: " + name + " can't be its own ancestor."); return; }
            Vector3 wp = position, lossy = lossyScale;
            Quaternion wr = rotation;
            bool was = go.IsLive;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(lossy.x, ps.x), Div(lossy.y, ps.y), Div(lossy.z, ps.z));
            }
            bool now = go.IsLive;
            if (!was && now) Engine.Activate(go);
            else if (was && !now) Engine.Deactivate(go);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        /// <summary>AddComponent of a RectTransform turns the Transform into one, keeping its place and values.</summary>
        internal static Transform Replace(Transform old, System.Type type)
        {
            var t = (Transform)System.Activator.CreateInstance(type, true);
            t.lp = old.lp; t.lr = old.lr; t.ls = old.ls;
            t.parentTransform = old.parentTransform;
            t.children = old.children;
            foreach (Transform c in t.children) c.parentTransform = t;
            if (t.parentTransform != null) t.parentTransform.children[t.parentTransform.children.IndexOf(old)] = t;
            t.go = old.go;
            t.go.components[t.go.components.IndexOf(old)] = t;
            old.destroyed = true;
            return t;
        }
    }

    /// <summary>anchoredPosition is the local x, y; rect is sizeDelta around a centred pivot.</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        /// <summary>
        /// Unity measures anchoredPosition from the anchors' reference point; this stub uses the
        /// plain local x and y, so anchors and pivot never move it.
        /// </summary>
        public Vector2 anchoredPosition { get { return new Vector2(lp.x, lp.y); } set { lp = new Vector3(value.x, value.y, lp.z); } }
        public Rect rect { get { Vector2 s = sizeDelta; return new Rect(-s.x / 2f, -s.y / 2f, s.x, s.y); } }

        /// <summary>Bottom left, top left, top right, bottom right, in world space.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            fourCornersArray[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            fourCornersArray[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            fourCornersArray[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
