using AllTheBones.Configuration;
using Jotunn.Managers;
using UnityEngine;

namespace AllTheBones.Systems
{
    /*
     * A flat ring on the ground at a 3m radius while the local player has a Meal Bag in the first row
     * of the inventory, identified by its shared item name.
     */
    internal class MealBagRadiusIndicator : MonoBehaviour
    {
        private const float UpdateInterval = 0.25f;
        private const int Segments = 64;

        /*
         * Lifts the ring a little above the ground so it sits on top of it rather than flickering
         * against it.
         */
        private const float HeightAboveGround = 0.06f;

        private static MealBagRadiusIndicator instance;
        private LineRenderer line;
        private float nextUpdate;

        /// <summary>
        /// Does nothing until a local player exists. DontDestroyOnLoad keeps the one ring alive
        /// across scene loads.
        /// </summary>
        public static void EnsureExists()
        {
            if (instance != null || Player.m_localPlayer == null)
            {
                return;
            }

            var go = new GameObject("AllTheBones_MealBagRadius");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<MealBagRadiusIndicator>();
            instance.Build();
        }

        private void Build()
        {
            Material material = CreateMaterial();
            if (material == null)
            {
                Jotunn.Logger.LogWarning("No usable shader for the Meal Bag radius ring, skipping it");
                Destroy(gameObject);
                // Clearing the instance lets a later EnsureExists try again.
                instance = null;
                return;
            }

            line = gameObject.AddComponent<LineRenderer>();
            line.useWorldSpace = false;
            line.loop = true;
            line.positionCount = Segments;
            line.widthMultiplier = 0.05f;
            line.numCapVertices = 0;
            line.numCornerVertices = 0;
            line.alignment = LineAlignment.View;
            line.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
            line.receiveShadows = false;
            line.material = material;
            line.startColor = material.color;
            line.endColor = material.color;

            /*
             * Local positions are relative to this object rather than to the world, and the object
             * is the only thing repositioned afterwards, so the ring comes along whole. The ring is
             * built in the XY plane and rotated flat afterwards.
             */
            for (int i = 0; i < Segments; i++)
            {
                float angle = i / (float)Segments * Mathf.PI * 2f;
                // Every point is scaled by the Meal Bag's radius, which sets the ring's 3m radius.
                line.SetPosition(i, new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * Constants.MealBagRadius);
            }

            // A 90° turn about X lays the XY circle flat onto XZ.
            transform.rotation = Quaternion.Euler(90f, 0f, 0f);
            // Hidden through the line rather than the object, since an inactive object gets no
            // Update and the ring could then never show again.
            line.enabled = false;
            Jotunn.Logger.LogInfo("Meal Bag radius ring created");
        }

        private void Update()
        {
            // Throttled to four checks a second using real time, so it keeps running while the
            // game's time scale is paused.
            if (Time.realtimeSinceStartup < nextUpdate)
            {
                return;
            }

            nextUpdate = Time.realtimeSinceStartup + UpdateInterval;
            Player player = Player.m_localPlayer;
            if (player == null || player.IsDead() || !HasMealBagInHotbar(player))
            {
                if (line.enabled)
                {
                    line.enabled = false;
                }

                return;
            }

            Vector3 position = player.transform.position;

            /*
             * Resting on the game's own ground height at the player's X/Z rather than on the
             * player's feet. The player's own height is the fallback when there is no ZoneSystem.
             */
            float groundY = ZoneSystem.instance != null
                ? ZoneSystem.instance.GetGroundHeight(position)
                : position.y;
            transform.position = new Vector3(position.x, groundY + HeightAboveGround, position.z);

            if (!line.enabled)
            {
                line.enabled = true;
            }
        }

        /*
         * Only the toolbar's eight slots, since those are what are in reach for use while an item
         * grid stays closed.
         */
        private static bool HasMealBagInHotbar(Player player)
        {
            Inventory inventory = player.GetInventory();
            if (inventory == null)
            {
                return false;
            }

            // Row 0, columns 0 to 7 are the toolbar. The match is on the localisation token, not
            // the displayed text.
            for (int i = 0; i < 8; i++)
            {
                ItemDrop.ItemData item = inventory.GetItemAt(i, 0);
                if (item != null && item.m_shared != null && item.m_shared.m_name == Constants.MealBagToken)
                {
                    return true;
                }
            }

            return false;
        }

        /*
         * Sprites/Default accepts a per-renderer colour and draws nothing else, which is what a
         * LineRenderer wants. UI/Default and Particles/Standard Unlit are the fallbacks in case
         * that shader is ever missing, and a copy of the ward marker's own material is what
         * remains after that.
         */
        private static Material CreateMaterial()
        {
            var color = new Color(1f, 0.97f, 0.9f, 0.4f);

            // Shader.Find only finds shaders that are included in the build, hence the list.
            string[] namesToTry = { "Sprites/Default", "UI/Default", "Particles/Standard Unlit" };
            foreach (string shaderName in namesToTry)
            {
                Shader shader = Shader.Find(shaderName);
                if (shader != null)
                {
                    return new Material(shader) { color = color };
                }
            }

            Material fromWard = FindWardMarkerMaterial();
            if (fromWard != null)
            {
                return new Material(fromWard) { color = color };
            }

            return null;
        }

        /*
         * The shared material of the guard stone's marker particles. CreateMaterial copies it, so the
         * prefab's own material stays untouched.
         */
        private static Material FindWardMarkerMaterial()
        {
            GameObject guardStone = PrefabManager.Instance.GetPrefab("guard_stone");
            if (guardStone == null)
            {
                return null;
            }

            Transform marker = guardStone.transform.Find("marker");
            if (marker == null)
            {
                return null;
            }

            var renderer = marker.GetComponent<ParticleSystemRenderer>();
            return renderer != null ? renderer.sharedMaterial : null;
        }
    }
}
