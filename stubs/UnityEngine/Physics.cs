// Stand-in of the Unity engine: colliders, Rigidbody2D, 2D trigger overlaps and Physics.Raycast against quads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    /// <summary>A unit quad (-0.5..0.5 in x and y, local space) for Physics.Raycast.</summary>
    public class MeshCollider : Collider { }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        public bool isTrigger { get; set; }
        internal virtual Rect Bounds()
        {
            Vector3 c = transform.TransformPoint(offset);
            return new Rect(c.x, c.y, 0f, 0f);
        }
        internal static Rect Box(Vector3 c, float hx, float hy) { return new Rect(c.x - hx, c.y - hy, 2f * hx, 2f * hy); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        internal Vector3 Center { get { return transform.TransformPoint(offset); } }
        internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Rect Bounds() { float r = WorldRadius; return Box(Center, r, r); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        /// <summary>Unity 4 name of offset.</summary>
        public Vector2 center { get { return offset; } set { offset = value; } }
        internal override Rect Bounds()
        {
            Vector3 s = transform.lossyScale;
            // The box stays axis-aligned: the transform's rotation moves its center but does not
            // turn it, unlike Unity, where a box collider rotates with its object.
            return Box(transform.TransformPoint(offset), Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
        }
    }

    /// <summary>Tested by the bounds of its points.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points { get; set; } = { new Vector2(-0.5f, -0.5f), new Vector2(-0.5f, 0.5f), new Vector2(0.5f, 0.5f), new Vector2(0.5f, -0.5f) };
        internal override Rect Bounds()
        {
            float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
            foreach (Vector2 p in points)
            {
                Vector3 w = transform.TransformPoint(new Vector3(p.x + offset.x, p.y + offset.y, 0f));
                x0 = Math.Min(x0, w.x); y0 = Math.Min(y0, w.y); x1 = Math.Max(x1, w.x); y1 = Math.Max(y1, w.y);
            }
            return points.Length == 0 ? base.Bounds() : new Rect(x0, y0, x1 - x0, y1 - y0);
        }
    }

    /// <summary>Moves its object by velocity (units/s) and angularVelocity (degrees/s) each fixed step; mass 1, no gravity.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity += force * ((mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime) / mass);
        }
        /// <summary>
        /// Unity divides torque by the body's rotational inertia; this stub divides by mass.
        /// </summary>
        public void AddTorque(float torque) { angularVelocity += torque * Time.fixedDeltaTime / mass * Mathf.Rad2Deg; }
    }

    public static class Physics2D
    {
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() { touching.Clear(); }

        static List<T> Live<T>() where T : Component
        {
            var list = new List<T>();
            foreach (GameObject go in Engine.objects)
                if (go.IsLive)
                    foreach (Component c in go.components)
                        if (c is T t && !c.destroyed) list.Add(t);
            return list;
        }

        /// <summary>Moves the rigidbodies, then sends OnTriggerEnter2D/Stay2D/Exit2D to the scripts on both objects of each overlapping pair.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody2D rb in Live<Rigidbody2D>())
            {
                Transform t = rb.transform;
                // Bodies are moved straight by their velocity with no collision response, so solid
                // colliders pass through each other here, unlike Unity.
                if (rb.velocity.x != 0f || rb.velocity.y != 0f) t.position += (Vector3)(rb.velocity * dt);
                if (rb.angularVelocity != 0f) t.rotation = Quaternion.Euler(0f, 0f, rb.angularVelocity * dt) * t.rotation;
            }
            List<Collider2D> all = Live<Collider2D>().FindAll(c => c.enabled);
            var now = new HashSet<(Collider2D, Collider2D)>();
            var enter = new List<(Collider2D, Collider2D)>();
            var stay = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    // isTrigger is never checked and no Rigidbody2D is required, so every
                    // overlapping pair gets trigger messages; Unity sends trigger messages only
                    // when one collider is a trigger and a rigidbody is involved, and collision
                    // messages otherwise.
                    if (all[i].gameObject == all[j].gameObject || !Overlap(all[i], all[j])) continue;
                    var pair = (all[i], all[j]);
                    now.Add(pair);
                    (touching.Contains(pair) ? stay : enter).Add(pair);
                }
            // A pair whose collider was disabled, deactivated or destroyed is dropped without Exit (Unity 4/5 behaviour).
            var present = new HashSet<Collider2D>(all);
            var exit = new List<(Collider2D, Collider2D)>();
            foreach (var pair in touching) if (!now.Contains(pair) && present.Contains(pair.Item1) && present.Contains(pair.Item2)) exit.Add(pair);
            touching = now;
            foreach (var p in exit) Send(p, "OnTriggerExit2D");
            foreach (var p in enter) Send(p, "OnTriggerEnter2D");
            foreach (var p in stay) Send(p, "OnTriggerStay2D");
        }
        static void Send((Collider2D a, Collider2D b) p, string message)
        {
            if (!p.a || !p.b || !p.a.enabled || !p.b.enabled) return;   // changed by an earlier message of this step
            SendTo(p.a, message, p.b);
            if (p.a && p.b) SendTo(p.b, message, p.a);
        }
        // To the collider's object and, as in Unity, to the object of the Rigidbody2D it is attached to (a parent).
        static void SendTo(Collider2D c, string message, Collider2D other)
        {
            Engine.SendAll(c.gameObject, message, other, true);
            if (c.GetComponent<Rigidbody2D>() != null) return;
            for (Transform t = c.transform.parent; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody2D>() != null) { if (c && other) Engine.SendAll(t.gameObject, message, other, true); return; }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a is CircleCollider2D ca && b is CircleCollider2D cb)
            {
                float r = ca.WorldRadius + cb.WorldRadius;
                Vector3 d = ca.Center - cb.Center;
                return d.x * d.x + d.y * d.y < r * r;
            }
            if (a is CircleCollider2D c1) return CircleBox(c1, b.Bounds());
            if (b is CircleCollider2D c2) return CircleBox(c2, a.Bounds());
            Rect ra = a.Bounds(), rb = b.Bounds();
            return ra.xMin < rb.xMax && rb.xMin < ra.xMax && ra.yMin < rb.yMax && rb.yMin < ra.yMax;
        }
        static bool CircleBox(CircleCollider2D c, Rect r)
        {
            Vector3 p = c.Center;
            float dx = p.x - Mathf.Clamp(p.x, r.xMin, r.xMax), dy = p.y - Mathf.Clamp(p.y, r.yMin, r.yMax);
            float rad = c.WorldRadius;
            return dx * dx + dy * dy < rad * rad;
        }
        static bool Contains(Collider2D c, Vector3 p)
        {
            if (c is CircleCollider2D cc) { Vector3 d = p - cc.Center; float r = cc.WorldRadius; return d.x * d.x + d.y * d.y <= r * r; }
            Rect b = c.Bounds();
            return p.x >= b.xMin && p.x <= b.xMax && p.y >= b.yMin && p.y <= b.yMax;
        }

        /// <summary>The collider under a world point for mouse messages: one whose scripts take them first, then the nearest to the camera.</summary>
        internal static Collider2D Pick(Vector3 world)
        {
            Collider2D best = null;
            bool bestHandles = false;
            foreach (Collider2D c in Live<Collider2D>())
            {
                if (!c.enabled || !Contains(c, world)) continue;
                bool handles = Engine.HasMouseHandler(c.gameObject);
                if (best == null || (handles && !bestHandles) || (handles == bestHandles && c.transform.position.z < best.transform.position.z))
                { best = c; bestHandles = handles; }
            }
            return best;
        }
    }

    public static class Physics
    {
        /// <summary>Hits the nearest enabled MeshCollider quad; textureCoord is the hit point in the quad's 0..1 square.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            bool found = false;
            foreach (GameObject go in Engine.objects)
            {
                if (!go.IsLive) continue;
                MeshCollider mc = go.GetComponent<MeshCollider>();
                if (mc == null || !mc.enabled || ray.direction.z == 0f) continue;
                // The quad is taken to lie in the plane at the object's z, ignoring any tilt out
                // of that plane, and only MeshColliders are hit; Unity also hits other 3D collider
                // types and a rotated mesh's real surface.
                float d = (go.transform.position.z - ray.origin.z) / ray.direction.z;
                if (d < 0f || d >= best) continue;
                Vector3 p = ray.GetPoint(d);
                Vector3 local = go.transform.InverseTransformPoint(p);
                if (Math.Abs(local.x) > 0.5f || Math.Abs(local.y) > 0.5f) continue;
                best = d;
                found = true;
                hitInfo = new RaycastHit { collider = mc, point = p, distance = d, textureCoord = new Vector2(local.x + 0.5f, local.y + 0.5f) };
            }
            return found;
        }
    }
}
