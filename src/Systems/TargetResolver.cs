using System.Collections.Generic;
using UnityEngine;

namespace AllTheBones.Systems
{
    /*
     * Raycast target resolution for the held-item actions.
     *
     * The casts walk every hit instead of taking the first, and keep the nearest one within the
     * player's own reach. Hits are filled into reused arrays rather than allocated per call.
     */
    internal static class TargetResolver
    {
        private const float RayLength = 50f;

        /// <summary>
        /// The buffers are shared by every cast here. Hits past 16 or colliders past 64 are
        /// silently dropped, and the methods are not reentrant.
        /// </summary>
        private static readonly RaycastHit[] Hits = new RaycastHit[16];
        private static readonly Collider[] Colliders = new Collider[64];

        /*
         * Prefers the hover object when it belongs to a plant, otherwise returns the plant the camera
         * raycast would meet.
         */
        public static Plant FindAimedPlant(Player player)
        {
            GameObject hover = player.GetHoverObject();
            if (hover != null)
            {
                Plant fromHover = hover.GetComponentInParent<Plant>();
                if (fromHover != null)
                {
                    return fromHover;
                }
            }

            // Unlike FindAimedWearNTear, the hover object wins here.
            return FindAimed<Plant>(player, player.m_interactMask);
        }

        public static WearNTear FindAimedWearNTear(Player player)
        {
            // The removal mask cast is tried first, then the hover object, then the interact mask
            // cast.
            WearNTear fromCast = FindAimed<WearNTear>(player, player.m_removeRayMask);
            if (fromCast != null)
            {
                return fromCast;
            }

            GameObject hover = player.GetHoverObject();
            if (hover != null)
            {
                WearNTear fromHover = hover.GetComponentInParent<WearNTear>();
                if (fromHover != null)
                {
                    return fromHover;
                }
            }

            return FindAimed<WearNTear>(player, player.m_interactMask);
        }

        /*
         * Every Plant whose root is within radius of the player, from one sphere overlap.
         */
        public static List<Plant> FindPlantsAround(Player player, float radius)
        {
            var plants = new List<Plant>();
            if (player == null)
            {
                return plants;
            }

            Vector3 origin = player.transform.position;
            // Uses every layer and ignores triggers. A dense area beyond 64 colliders can miss
            // plants.
            int count = Physics.OverlapSphereNonAlloc(origin, radius, Colliders, ~0, QueryTriggerInteraction.Ignore);
            for (int i = 0; i < count; i++)
            {
                Collider hitCollider = Colliders[i];
                if (hitCollider == null)
                {
                    continue;
                }

                Plant plant = hitCollider.GetComponentInParent<Plant>();
                // List.Contains keeps each plant once when it has several colliders. The check is
                // linear, which is fine for small counts.
                if (plant == null || plants.Contains(plant))
                {
                    continue;
                }

                /*
                 * GetComponentInParent walks all the way up from a child collider, so a larger radius than
                 * intended would pull in a Plant whose own root is outside it.
                 */
                if (Vector3.Distance(plant.transform.position, origin) <= radius)
                {
                    plants.Add(plant);
                }
            }

            return plants;
        }

        /*
         * The hover object if there is one, otherwise the nearest hit within the player's reach that is
         * neither the player's own body nor terrain.
         */
        public static GameObject FindAimedObject(Player player)
        {
            GameObject hover = player.GetHoverObject();
            if (hover != null)
            {
                return hover;
            }

            GameCamera camera = GameCamera.instance;
            // The player null check comes after the player is already used for hover, so a null
            // player would fail on that first call.
            if (player == null || camera == null || player.m_eye == null)
            {
                return null;
            }

            Transform cameraTransform = camera.transform;
            int hitCount = Physics.RaycastNonAlloc(
                cameraTransform.position,
                cameraTransform.forward,
                Hits,
                RayLength,
                ~0,
                QueryTriggerInteraction.Ignore);

            // Reach is the larger of interact and place distance, measured from the eye rather
            // than from the camera. In third person the camera can sit farther back.
            float maxDistance = Mathf.Max(player.m_maxInteractDistance, player.m_maxPlaceDistance);
            float closest = float.MaxValue;
            GameObject best = null;
            for (int i = 0; i < hitCount; i++)
            {
                RaycastHit hit = Hits[i];
                if (hit.collider == null || hit.collider.GetComponentInParent<Player>() != null)
                {
                    continue;
                }

                /*
                 * Terrain is skipped rather than treated as in the way.
                 */
                if (hit.collider.GetComponent<Heightmap>() != null)
                {
                    continue;
                }

                if (Vector3.Distance(hit.point, player.m_eye.position) > maxDistance)
                {
                    continue;
                }

                // RaycastNonAlloc returns hits unordered, so the nearest one is picked by hand.
                if (hit.distance >= closest)
                {
                    continue;
                }

                closest = hit.distance;
                best = hit.collider.gameObject;
            }

            return best;
        }

        private static T FindAimed<T>(Player player, int mask) where T : Component
        {
            GameCamera camera = GameCamera.instance;
            if (player == null || camera == null || player.m_eye == null)
            {
                return null;
            }

            Transform cameraTransform = camera.transform;
            // Unlike FindAimedObject, this cast does not pass a trigger setting, so triggers
            // follow the physics default.
            int hitCount = Physics.RaycastNonAlloc(
                cameraTransform.position,
                cameraTransform.forward,
                Hits,
                RayLength,
                mask);

            /*
             * No height cap: the mask decides what can be in the way. maxDistance is the player's own
             * reach, measured from the eye.
             */
            float maxDistance = Mathf.Max(player.m_maxInteractDistance, player.m_maxPlaceDistance);
            float closest = float.MaxValue;
            T best = default;
            for (int i = 0; i < hitCount; i++)
            {
                RaycastHit hit = Hits[i];
                if (hit.collider == null)
                {
                    continue;
                }

                if (Vector3.Distance(hit.point, player.m_eye.position) > maxDistance)
                {
                    continue;
                }

                // The first hit whose parents carry T wins by distance. A nearer hit without T
                // does not block a farther one.
                T component = hit.collider.GetComponentInParent<T>();
                if (component == null || hit.distance >= closest)
                {
                    continue;
                }

                best = component;
                closest = hit.distance;
            }

            return best;
        }
    }
}
