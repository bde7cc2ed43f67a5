using System.Collections.Generic;
using UnityEngine;

namespace AllTheBones.Systems
{
    /*
     * Recognises grown crops: pickables whose object name is one that some Plant prefab grows into.
     * The list is built once from the scene's prefabs.
     */
    internal static class PlantedCrops
    {
        private static HashSet<string> grownPrefabs;
        private static bool scanned;

        /// <summary>
        /// Matches on the pickable's object name, less the "(Clone)" suffix that a spawned copy of
        /// the grown prefab carries.
        /// </summary>
        public static bool IsGrownCrop(GameObject aimed)
        {
            if (aimed == null)
            {
                return false;
            }

            Pickable pickable = aimed.GetComponentInParent<Pickable>();
            if (pickable == null)
            {
                return false;
            }

            HashSet<string> prefabs = GetGrownPrefabs();
            return prefabs != null && prefabs.Contains(pickable.gameObject.name.Replace("(Clone)", string.Empty));
        }

        private static HashSet<string> GetGrownPrefabs()
        {
            // The result is cached only after a successful scan. Calls made before ZNetScene
            // exists return null and retry later.
            if (scanned)
            {
                return grownPrefabs;
            }

            ZNetScene scene = ZNetScene.instance;
            if (scene == null)
            {
                return null;
            }

            // Later additions to the scene's prefab list are not seen once the scan has run.
            grownPrefabs = new HashSet<string>();
            foreach (GameObject prefab in scene.m_prefabs)
            {
                if (prefab == null)
                {
                    continue;
                }

                Plant plant = prefab.GetComponent<Plant>();
                if (plant == null || plant.m_grownPrefabs == null)
                {
                    continue;
                }

                foreach (GameObject grown in plant.m_grownPrefabs)
                {
                    if (grown != null)
                    {
                        grownPrefabs.Add(grown.name);
                    }
                }
            }

            scanned = true;
            Jotunn.Logger.LogInfo($"Tracked {grownPrefabs.Count} grown plant prefabs");
            return grownPrefabs;
        }
    }
}
