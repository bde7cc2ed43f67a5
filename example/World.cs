// The host's part: what the game and BepInEx do around the mod, and no more. It lays out the game
// folder, loads the plug-in, makes the game's prefabs that the mod clones and raises the prefabs
// event, and builds a small world of plants and building pieces around the local player.
using System;
using System.IO;
using System.Threading;
using BepInEx.Bootstrap;
using Jotunn.Managers;
using UnityEngine;

namespace AllTheBones.Example
{
    /// <summary>
    /// Only Start makes a World, after the plug-in has loaded and the prefabs exist. It holds the
    /// local player and its camera.
    /// </summary>
    public class World
    {
        /// <summary>
        /// This is the zone system's ground height and the y of the player, the plants and the
        /// points that move goes to.
        /// </summary>
        public const float Ground = 30f;

        private World()
        {
        }

        public Player Player { get; private set; }

        public Transform Camera { get; private set; }

        /// <summary>
        /// The order matters. _NetScene must exist before MakePrefabs, which adds each prefab to
        /// ZNetScene.instance. The prefabs must exist before the prefabs event lets the mod clone
        /// them. Build comes last because it takes the hotbar items from PrefabManager.
        /// </summary>
        public static World Start(string gameFolder)
        {
            string plugins = Path.Combine(gameFolder, "BepInEx", "plugins");
            Directory.CreateDirectory(plugins);
            Directory.CreateDirectory(Path.Combine(gameFolder, "BepInEx", "config"));
            // The DLL is overwritten on every start, so each run loads the copy beside this
            // program, while the config folder and its files are kept.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "AllTheBones.dll"), Path.Combine(plugins, "AllTheBones.dll"), true);
            Chainloader.Start(gameFolder);

            new GameObject("_NetScene").AddComponent<ZNetScene>();
            MakePrefabs();
            PrefabManager.InvokeOnVanillaPrefabsAvailable();
            Localization.instance.AddWord("msg_useonwhat", "Use $1 on what?");
            Localization.instance.AddWord("msg_cantuseon", "$1 can't be used on $2.");

            var world = new World();
            world.Build();
            return world;
        }

        /// <summary>The live object of that name, else the prefab.</summary>
        public static GameObject Named(string name)
        {
            // GameObject.Find returns only active objects and prefabs are kept inactive, so a
            // prefab name is found through PrefabManager unless a live object shares it. The
            // result is null when neither knows the name.
            return GameObject.Find(name) ?? PrefabManager.Instance.GetPrefab(name);
        }

        public Plant AddPlant(string name, Vector3 position, float growTime)
        {
            GameObject gameObject = Place(name, position, new Color(0.3f, 0.7f, 0.2f));
            Plant plant = gameObject.AddComponent<Plant>();
            // The display name is the object name's part before the first underscore, so
            // carrot_near becomes 'carrot sapling'.
            plant.m_name = name.Split('_')[0] + " sapling";
            plant.m_growTime = growTime;
            return plant;
        }

        public WearNTear AddPiece(string name, Vector3 position, WearNTear.MaterialType material, Piece.PieceCategory category, params Type[] parts)
        {
            GameObject gameObject = Place(name, position, new Color(0.6f, 0.5f, 0.4f));
            Piece piece = gameObject.AddComponent<Piece>();
            piece.m_name = name.Replace('_', ' ');
            piece.m_category = category;
            foreach (Type part in parts)
            {
                gameObject.AddComponent(part);
            }

            // WearNTear is added last, so the Piece and any extra parts, such as the chest's
            // Container, are already on the object when its Awake runs.
            WearNTear wearNTear = gameObject.AddComponent<WearNTear>();
            wearNTear.m_materialType = material;
            return wearNTear;
        }

        /// <summary>Turns the camera to look at the point.</summary>
        public void Aim(Vector3 point)
        {
            // The rotation is set on the camera, which hangs under the player's eye, so it points
            // along the line from the camera to the point.
            Camera.rotation = Quaternion.LookRotation(point - Camera.position);
        }

        /// <summary>Uses the item in the hotbar slot (0 to 7), as its key does.</summary>
        public void Use(int slot)
        {
            ItemDrop.ItemData item = Player.GetInventory().GetItemAt(slot, 0);
            if (item == null)
            {
                Console.WriteLine("Nothing in hotbar slot " + (slot + 1));
                return;
            }

            Player.UseItem(null, item, false);
        }

        /// <summary>Runs frames at about sixty a second.</summary>
        public void Frames(int count)
        {
            // A 16 ms sleep follows each frame, so 60 frames take about a second and Program's 20
            // between actions about a third of one.
            for (int i = 0; i < count; i++)
            {
                Frame.Run();
                Thread.Sleep(16);
            }
        }

        /// <summary>Lets game time pass, then runs a frame.</summary>
        public void Wait(double seconds)
        {
            // For example, 'wait 3000' covers the grow time given to carrot_near.
            ZNet.m_time += seconds;
            Frames(1);
        }

        private static void MakePrefabs()
        {
            // The four items differ in how their look is set up. Blueberries has a texture, _Color
            // and food 8. Guck has no texture but two float properties, an unreadable icon and a
            // child particle object. BarleyFlour uses _BaseColor. SpiceMountains carries its
            // particles on the item object itself.
            MakeItem("Blueberries", new Color(0.3f, 0.35f, 0.85f), true, "_MainTex", "_Color").GetComponent<ItemDrop>().m_itemData.m_shared.m_food = 8f;
            GameObject guck = MakeItem("Guck", new Color(0.4f, 0.75f, 0.2f), false, "_Hue", "_Saturation", "_Color");
            AddParticles(new GameObject("drips"), guck);
            MakeItem("BarleyFlour", new Color(0.9f, 0.85f, 0.6f), true, "_MainTex", "_BaseColor");
            GameObject spice = MakeItem("SpiceMountains", new Color(0.7f, 0.3f, 0.2f), true, "_MainTex", "_Color");
            AddParticles(spice, null);

            var guardStone = new GameObject("guard_stone");
            AddParticles(new GameObject("marker"), guardStone);
            Prefab(guardStone);

            // Barley is the grown crop, and sapling_barley grows into it through m_grownPrefabs,
            // so Barley is made first.
            var barley = new GameObject("Barley");
            barley.AddComponent<Pickable>();
            barley.AddComponent<Collider>().radius = 0.4f;
            Prefab(barley);
            var sapling = new GameObject("sapling_barley");
            sapling.AddComponent<Plant>().m_grownPrefabs = new[] { barley };
            Prefab(sapling);
        }

        /// <summary>
        /// An item prefab with a renderer whose material has the given properties, and an icon that
        /// is the right half of a two-icon atlas. An unreadable icon can only be read on the GPU.
        /// </summary>
        private static GameObject MakeItem(string name, Color color, bool readableIcon, params string[] properties)
        {
            var prefab = new GameObject(name);
            ItemDrop.ItemData.SharedData shared = prefab.AddComponent<ItemDrop>().m_itemData.m_shared;
            shared.m_name = "$item_" + name.ToLowerInvariant();

            // The atlas holds two 64 by 64 icons side by side, and the sprite takes the right one.
            var atlas = new Texture2D(128, 64, TextureFormat.RGBA32, false) { name = name + "_atlas" };
            var pixels = new Color32[128 * 64];
            for (int i = 0; i < pixels.Length; i++)
            {
                // A disc of the colour, darker toward its rim; the left half holds another icon.
                int x = i % 128 - 96, y = i / 128 - 32;
                // x and y are offsets from the right icon's centre at column 96, row 32. shade
                // falls from 1 at the centre to 0.5 at the rim, distance 24. At the centre pixel,
                // which Describe reads, Blueberries' (0.3, 0.35, 0.85) becomes bytes (76, 89,
                // 216).
                float shade = 1f - (float)Math.Sqrt(x * x + y * y) / 48f;
                // Columns 0 to 63 are solid red for the left icon. In the right half, pixels
                // within 24 of the centre get the shaded colour and the rest stay transparent
                // black.
                pixels[i] = i % 128 < 64 ? new Color32(200, 40, 40, 255)
                    : x * x + y * y < 24 * 24 ? new Color32((byte)(color.r * shade * 255f), (byte)(color.g * shade * 255f), (byte)(color.b * shade * 255f), 255)
                    : default;
            }

            atlas.SetPixels32(pixels);
            // The second argument is makeNoLongerReadable, which is true only when readableIcon is
            // false.
            atlas.Apply(false, !readableIcon);
            shared.m_icons = new[] { Sprite.Create(atlas, new Rect(64f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.FullRect) };

            var material = new Material(Shader.Find("Custom/Item")) { name = name };
            foreach (string property in properties)
            {
                // A name ending in Color, such as _Color or _BaseColor, gets the item colour, and
                // _MainTex gets the atlas. Any other name, such as Guck's _Hue and _Saturation,
                // gets 0.5. Properties not named are never set.
                if (property.EndsWith("Color"))
                {
                    material.SetColor(property, color);
                }
                else if (property == "_MainTex")
                {
                    material.SetTexture(property, atlas);
                }
                else
                {
                    material.SetFloat(property, 0.5f);
                }
            }

            prefab.AddComponent<Renderer>().sharedMaterial = material;
            Prefab(prefab);
            return prefab;
        }

        private static void AddParticles(GameObject holder, GameObject parent)
        {
            holder.AddComponent<ParticleSystem>();
            holder.AddComponent<ParticleSystemRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Ward")) { name = "ward_marker", color = new Color(0.9f, 0.8f, 0.5f) };
            // A null parent leaves the holder unparented, which is how SpiceMountains carries its
            // own particles.
            if (parent != null)
            {
                holder.transform.parent = parent.transform;
            }
        }

        /// <summary>Prefabs are kept out of the world: inactive, and listed with the scene's prefabs.</summary>
        private static void Prefab(GameObject prefab)
        {
            // An inactive prefab is skipped by GameObject.Find, so Named reaches it through
            // PrefabManager.
            prefab.SetActive(false);
            ZNetScene.instance.m_prefabs.Add(prefab);
        }

        private void Build()
        {
            new GameObject("_ZoneSystem").AddComponent<ZoneSystem>().m_groundHeight = Ground;
            Player = new GameObject("Player").AddComponent<Player>();
            Player.m_localPlayer = Player;
            Player.transform.position = new Vector3(0f, Ground, 0f);
            // The eye sits 1.6 m above the ground, and the camera is placed at the eye and
            // parented under it, so aiming turns the view from eye height.
            Player.m_eye = new GameObject("eye").transform;
            Player.m_eye.parent = Player.transform;
            Player.m_eye.position = new Vector3(0f, Ground + 1.6f, 0f);
            Camera = new GameObject("Main Camera").AddComponent<GameCamera>().transform;
            Camera.parent = Player.m_eye;
            Camera.position = Player.m_eye.position;
            // MakePrefabs makes none of these names; they are looked up in PrefabManager. They
            // fill hotbar slots 1 to 5 with ten each, leaving slots 6 to 8 empty.
            string[] hotbar = { "BoneMeal", "MealBag", "BoneGlue", "BoneCement", "IvoryPowder" };
            for (int slot = 0; slot < hotbar.Length; slot++)
            {
                ItemDrop.ItemData item = PrefabManager.Instance.GetPrefab(hotbar[slot]).GetComponent<ItemDrop>().m_itemData.Clone();
                item.m_stack = 10;
                Player.GetInventory().AddItem(item, slot, 0);
            }

            // With the player at the origin, carrot_near is 2 m away, turnip_near about 2.24 m
            // (the root of 1 + 4), onion_grown 2 m and grown at once, and barley_far 6 m.
            AddPlant("carrot_near", new Vector3(2f, Ground, 0f), 3000f);
            AddPlant("turnip_near", new Vector3(-1f, Ground, 2f), 3000f);
            AddPlant("onion_grown", new Vector3(0f, Ground, -2f), 0f);
            AddPlant("barley_far", new Vector3(6f, Ground, 0f), 3000f);
            // Spawned from its prefab as the game spawns a grown crop, so it carries the clone suffix.
            GameObject crop = UnityEngine.Object.Instantiate(Named("Barley"));
            crop.transform.position = new Vector3(-2f, Ground, -2f);
            // The crop stands about 2.83 m from the player. Its prefab is inactive, so the copy is
            // switched on to be found by name.
            crop.SetActive(true);
            Place("rock", new Vector3(-3f, Ground, 0f), new Color(0.5f, 0.5f, 0.5f));
            // The pieces stand in a row 4 m from the player: walls raised 1 m, the beam 2.5 m, the
            // chest and chair 0.5 m.
            AddPiece("wood_wall", new Vector3(0f, Ground + 1f, 4f), WearNTear.MaterialType.Wood, Piece.PieceCategory.BuildingWorkbench);
            AddPiece("stone_wall", new Vector3(2f, Ground + 1f, 4f), WearNTear.MaterialType.Stone, Piece.PieceCategory.BuildingStonecutter);
            AddPiece("iron_beam", new Vector3(-2f, Ground + 2.5f, 4f), WearNTear.MaterialType.Iron, Piece.PieceCategory.BuildingStonecutter);
            AddPiece("wood_chest", new Vector3(3f, Ground + 0.5f, 2f), WearNTear.MaterialType.Wood, Piece.PieceCategory.BuildingWorkbench, typeof(Container));
            AddPiece("wood_chair", new Vector3(-3f, Ground + 0.5f, 2f), WearNTear.MaterialType.Wood, Piece.PieceCategory.Furniture);
        }

        /// <summary>An object in the world with a network view, a collider and a renderer.</summary>
        private static GameObject Place(string name, Vector3 position, Color color)
        {
            var gameObject = new GameObject(name);
            gameObject.transform.position = position;
            // The network view is on the object before it is returned, so components the callers
            // add later find it there when they wake.
            gameObject.AddComponent<ZNetView>();
            gameObject.AddComponent<Collider>().radius = 0.4f;
            gameObject.AddComponent<Renderer>().sharedMaterial = new Material(Shader.Find("Custom/Piece")) { name = name, color = color };
            return gameObject;
        }
    }
}
