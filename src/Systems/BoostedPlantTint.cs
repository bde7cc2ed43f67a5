using System.Collections.Generic;
using AllTheBones.Configuration;
using UnityEngine;

namespace AllTheBones.Systems
{
    /// <summary>
    /// Shows which plants the mod has already boosted.
    ///
    /// Loaded plants are registered here, and a slow timer re-reads their ZDO and recolours the
    /// plants that carry boost stacks.
    /// </summary>
    internal static class BoostedPlantTint
    {
        /// <summary>
        /// Seconds of real time between refreshes.
        /// </summary>
        private const float UpdateInterval = 1f;

        /// <summary>
        /// Dead plants are not removed on unload; Tick prunes them once Unity reports them
        /// destroyed.
        /// </summary>
        private static readonly List<Plant> loaded = new List<Plant>();
        /// <summary>
        /// Keyed by the original material, so every renderer sharing a material ends up sharing one
        /// tinted copy. A null value records a material that has no _Color and cannot be tinted.
        /// </summary>
        private static readonly Dictionary<Material, Material> tintCache = new Dictionary<Material, Material>();

        // Materials already made by this class, so a plant that keeps its tint is not treated
        // as a fresh material and tinted a second time.
        private static readonly HashSet<Material> tintedMaterials = new HashSet<Material>();

        private static float nextUpdate;

        /// <summary>Records a plant that is currently loaded.</summary>
        public static void Register(Plant plant)
        {
            if (plant != null)
            {
                loaded.Add(plant);
            }
        }

        /// <summary>Tints the plant that owns the given view.</summary>
        public static void Mark(ZNetView nview)
        {
            Apply(nview != null ? nview.GetComponent<Plant>() : null);
        }

        /// <summary>Refreshes the tint of the plants that carry boost stacks. Runs once a second.</summary>
        public static void Tick()
        {
            // Uses real time, so the refresh keeps going even when game time is paused or scaled.
            if (Time.realtimeSinceStartup < nextUpdate)
            {
                return;
            }

            nextUpdate = Time.realtimeSinceStartup + UpdateInterval;

            // Walks backwards so RemoveAt does not shift entries that are still to be visited.
            for (int i = loaded.Count - 1; i >= 0; i--)
            {
                Plant plant = loaded[i];
                if (plant == null)
                {
                    loaded.RemoveAt(i);
                    continue;
                }

                // Plants with no stacks are left untouched, not untinted; a tint stays once
                // applied.
                if (GrowthBoostStore.GetStacks(plant.m_nview) > 0)
                {
                    Apply(plant);
                }
            }
        }

        private static void Apply(Plant plant)
        {
            if (plant == null)
            {
                return;
            }

            foreach (Renderer renderer in plant.GetComponentsInChildren<Renderer>(true))
            {
                // Assigning sharedMaterial rather than material, so no copy of the material
                // is made for every renderer.
                if (renderer == null || renderer.sharedMaterial == null || tintedMaterials.Contains(renderer.sharedMaterial))
                {
                    continue;
                }

                Material tinted = Tinted(renderer.sharedMaterial);
                if (tinted != null)
                {
                    renderer.sharedMaterial = tinted;
                }
            }
        }

        private static Material Tinted(Material source)
        {
            if (tintCache.TryGetValue(source, out Material cached))
            {
                return cached;
            }

            Material tinted = null;
            if (source.HasProperty(Constants.PlantTintProperty))
            {
                // The copy keeps the shader and textures of the source; only _Color changes.
                tinted = new Material(source);
                tinted.name = source.name + " (boosted)";

                Color baseColor = source.GetColor(Constants.PlantTintProperty);
                // Moves 45% of the way from the original colour toward the tint, so the plant
                // stays recognisable.
                tinted.SetColor(Constants.PlantTintProperty, Color.Lerp(baseColor, Constants.PlantTint, Constants.PlantTintStrength));
                tintedMaterials.Add(tinted);
            }

            // Stored even when null, so a material without _Color is checked only once.
            tintCache[source] = tinted;
            return tinted;
        }
    }
}
