// Stand-in of the Unity engine: Ray and RaycastHit (filled in by Physics.Raycast).
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        Transform hitTransform;
        public Collider collider { get; set; }
        /// <summary>The collider's transform unless set otherwise.</summary>
        public Transform transform { get { return hitTransform != null ? hitTransform : collider != null ? collider.transform : null; } set { hitTransform = value; } }
        public Vector2 textureCoord { get; set; }
        public Vector3 point { get; set; }
        public float distance { get; set; }
    }
}
