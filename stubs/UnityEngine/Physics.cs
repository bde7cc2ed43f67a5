// Stand-in for UnityEngine.Physics: a ray cast and a sphere overlap against the colliders of active
// objects, by layer mask. No collider here is a trigger, so the trigger setting changes nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>Fills the hits in no particular order, as Unity does, and returns how many.</summary>
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance, int layerMask,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Vector3 unit = direction.normalized;
            int count = 0;
            foreach (Collider collider in Colliders(layerMask))
            {
                Vector3 toCenter = collider.transform.position - origin;
                float along = Vector3.Dot(toCenter, unit);
                float missSquared = Vector3.Dot(toCenter, toCenter) - along * along;
                float radiusSquared = collider.radius * collider.radius;
                if (missSquared > radiusSquared || count == results.Length)
                {
                    continue;
                }

                // The ray enters the sphere here; a ray that starts inside meets it at once.
                float distance = System.Math.Max(0f, along - (float)System.Math.Sqrt(radiusSquared - missSquared));
                if (along + collider.radius < 0f || distance > maxDistance)
                {
                    continue;
                }

                results[count++] = new RaycastHit { collider = collider, point = origin + unit * distance, distance = distance };
            }

            return count;
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            int count = 0;
            foreach (Collider collider in Colliders(layerMask))
            {
                if (count < results.Length && Vector3.Distance(collider.transform.position, position) <= radius + collider.radius)
                {
                    results[count++] = collider;
                }
            }

            return count;
        }

        private static IEnumerable<Collider> Colliders(int layerMask)
        {
            return GameObject.All
                .Where(gameObject => gameObject.activeInHierarchy && (layerMask & (1 << gameObject.layer)) != 0)
                .SelectMany(gameObject => gameObject.components.OfType<Collider>());
        }
    }
}
