// Stand-in for UnityEngine.Collider. Every collider here is a sphere of its radius around its
// GameObject's position.
namespace UnityEngine
{
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;
        public bool enabled = true;
    }
}
