// Stand-in for UnityEngine.RaycastHit: where a ray met a collider.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }
}
