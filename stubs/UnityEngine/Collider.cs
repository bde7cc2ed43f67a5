// Stand-in for UnityEngine.Collider. Every collider here is a solid sphere of its radius around its
// GameObject's position; none is a trigger.
namespace UnityEngine
{
    public class Collider : Component
    {
        public float radius = 0.5f;
    }
}
