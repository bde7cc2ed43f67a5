// Starts the mod in a small world and reads the player's actions as typed lines, one a line, running
// frames between them. The game folder, and with it the mod's .cfg, stays between runs.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace AllTheBones.Example
{
    /// <summary>
    /// Each typed line becomes one action on a single World. Main splits the line into words and
    /// Act carries out the first word with the rest as its arguments. Twenty frames run after every
    /// non-empty line, whether the action worked or failed.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The default branch of Act prints this, so both help and any unknown first word show it.
        /// </summary>
        private const string Help =
            "aim <object> | aim sky     look at an object, or away from everything\n" +
            "use <slot>                 use the item in hotbar slot 1 to 8\n" +
            "move <x> <z>               walk to a point (the world lies around 0 0)\n" +
            "swap <slot>                swap a hotbar slot with the inventory slot under it\n" +
            "wait <seconds>             let game time pass\n" +
            "frames <count>             run frames, about sixty a second\n" +
            "look <object>              an object's state: a plant, a piece, an item, or ring\n" +
            "hotbar                     what the hotbar holds\n" +
            "objects, help, quit";

        /// <summary>
        /// The first argument, when given, is the game folder. Without it, the folder is
        /// AllTheBones/game under the system temp folder.
        /// </summary>
        private static void Main(string[] args)
        {
            // Invariant culture makes float.Parse and double.Parse take a dot as the decimal mark,
            // so 'move 1.5 2' parses the same on every machine, and the numbers Describe prints
            // use dots too.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            string gameFolder = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "AllTheBones", "game");
            Console.WriteLine("Game folder: " + gameFolder);
            World world = World.Start(gameFolder);
            // One frame runs before the first prompt, so the built world has been through a frame
            // before any action is read.
            world.Frames(1);
            Console.WriteLine("Ready; type help for the actions.");

            string line;
            // Input ends at end of stream or at a line that reads quit once trimmed, so ' quit '
            // also stops.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                // Empty entries are dropped, so doubled spaces make no empty words. A line of only
                // spaces gives no words and is skipped with no echo and no frames.
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }

                // The echo puts each action in the output, which keeps a transcript readable when
                // the lines are piped in.
                Console.WriteLine("> " + line.Trim());
                // Only three exception types become a message. FormatException comes from a bad
                // number or from Find. IndexOutOfRangeException comes when an argument is missing:
                // 'use' alone reads words[1] of a one-word array. The third is
                // NullReferenceException. Any other exception ends the program.
                try
                {
                    Act(world, words);
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException)
                {
                    Console.WriteLine("Cannot do that: " + e.Message);
                }

                // A third of a second of frames between actions.
                world.Frames(20);
            }
        }

        /// <summary>
        /// The first word is matched case-sensitively, and words after the ones an action needs are
        /// ignored.
        /// </summary>
        private static void Act(World world, string[] words)
        {
            Inventory inventory = world.Player.GetInventory();
            switch (words[0])
            {
                case "aim":
                    // For sky, the target is a point one metre straight above the camera, so the
                    // view turns upward. Otherwise it is the named object's position, or its
                    // prefab's when no live object has that name.
                    world.Aim(words[1] == "sky" ? world.Camera.position + new Vector3(0f, 1f, 0f) : Find(words[1]).transform.position);
                    break;
                case "use":
                    // Slots are typed from 1 and stored from 0, so 'use 2' reaches index 1, the
                    // MealBag that World.Build puts there.
                    world.Use(int.Parse(words[1]) - 1);
                    break;
                case "move":
                    // The player is set at the point at once, always at height World.Ground.
                    world.Player.transform.position = new Vector3(float.Parse(words[1]), World.Ground, float.Parse(words[2]));
                    break;
                case "swap":
                    // Row 0 of the inventory is the hotbar, and row 1 is the row under it.
                    int slot = int.Parse(words[1]) - 1;
                    // Both items are read before either is written, so the second AddItem does not
                    // see the result of the first. An empty side is skipped, so swapping with an
                    // empty slot only moves the one item.
                    ItemDrop.ItemData above = inventory.GetItemAt(slot, 0), below = inventory.GetItemAt(slot, 1);
                    if (above != null)
                    {
                        inventory.AddItem(above, slot, 1);
                    }

                    if (below != null)
                    {
                        inventory.AddItem(below, slot, 0);
                    }

                    break;
                case "wait":
                    // World.Wait moves game time forward by the whole amount at once, then runs
                    // one frame.
                    world.Wait(double.Parse(words[1]));
                    break;
                case "frames":
                    world.Frames(int.Parse(words[1]));
                    break;
                case "look":
                    Console.WriteLine(Describe(Find(words[1])));
                    break;
                case "hotbar":
                    // This lists eight slots, numbered 1 to 8 as typed for use. An empty slot
                    // prints a dash; any other prints the localised name and the stack count.
                    for (int i = 0; i < 8; i++)
                    {
                        ItemDrop.ItemData item = inventory.GetItemAt(i, 0);
                        Console.WriteLine($"{i + 1}: " + (item == null ? "-" : Localization.instance.Localize(item.m_shared.m_name) + " x" + item.m_stack));
                    }

                    break;
                case "objects":
                    // This is a fixed list of the names World builds or makes prefabs of, plus
                    // ring. It is not read from the scene.
                    Console.WriteLine("carrot_near turnip_near onion_grown barley_far Barley(Clone) rock wood_wall stone_wall iron_beam wood_chest wood_chair " +
                                      "BoneMeal MealBag BoneGlue BoneCement IvoryPowder Blueberries Guck BarleyFlour SpiceMountains ring");
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }

        private static GameObject Find(string name)
        {
            // ring stands for the object named AllTheBones_MealBagRadius. When World.Named finds
            // nothing, the FormatException reaches the catch in Main and is printed as a message.
            return World.Named(name == "ring" ? "AllTheBones_MealBagRadius" : name)
                ?? throw new FormatException("there is no " + name);
        }

        /// <summary>What the game would show of the object, and what the mod changed on it.</summary>
        private static string Describe(GameObject target)
        {
            // The first kind of component found decides the report, in this order: plant, building
            // piece, item, line. An object with none of them gives only its name and colour.
            Plant plant = target.GetComponent<Plant>();
            WearNTear wearNTear = target.GetComponent<WearNTear>();
            ItemDrop itemDrop = target.GetComponent<ItemDrop>();
            LineRenderer line = target.GetComponent<LineRenderer>();
            Renderer renderer = target.GetComponent<Renderer>();
            // The colour part is left out when the object has no renderer or the renderer has no
            // material.
            string color = renderer != null && renderer.sharedMaterial != null ? ", colour " + renderer.sharedMaterial.color : "";
            if (plant != null)
            {
                // A plant counts as grown once its time since planting reaches its grow time.
                // onion_grown has a grow time of 0, so 0 >= 0 reports it grown from the start.
                bool grown = plant.TimeSincePlanted() >= plant.GetGrowTime();
                return $"{target.name}: grow time {plant.GetGrowTime():0} s, planted {plant.TimeSincePlanted():0} s ago, {(grown ? "grown" : "growing")}{color}";
            }

            if (wearNTear != null)
            {
                return $"{target.name}: {wearNTear.m_materialType}, support {wearNTear.GetSupport():0.0}, health {wearNTear.m_health:0.0}, " +
                       $"rain wear {(wearNTear.m_noRoofWear ? "on" : "off")}";
            }

            if (itemDrop != null)
            {
                ItemDrop.ItemData.SharedData shared = itemDrop.m_itemData.m_shared;
                Sprite icon = shared.m_icons.FirstOrDefault();
                // This reads the pixel at the centre of the icon's rectangle, indexed as row times
                // width plus column. For World.MakeItem's icons the rect is (64, 0, 64, 64) in a
                // 128-wide atlas, so row 32 and column 96 give index 32 * 128 + 96 = 4192. A
                // texture that is not readable, as Guck's icon is made, prints unreadable instead.
                string pixel = icon != null && icon.texture.isReadable
                    ? icon.texture.GetPixels32()[(int)(icon.rect.y + icon.rect.height / 2) * icon.texture.width + (int)(icon.rect.x + icon.rect.width / 2)].ToString()
                    : "unreadable";
                // Every renderer on the object and its children, inactive ones included, is listed
                // with its material name and _Color, or _BaseColor when the material has no
                // _Color.
                string materials = string.Join(" ", target.GetComponentsInChildren<Renderer>(true).Select(part =>
                    part.sharedMaterial.name + " " + part.sharedMaterial.GetColor(part.sharedMaterial.HasProperty("_Color") ? "_Color" : "_BaseColor")));
                // A particle system counts as playing only when it is playing and its own object
                // is active.
                string particles = string.Join(" ", target.GetComponentsInChildren<ParticleSystem>(true).Select(system =>
                    system.gameObject.name + (system.isPlaying && system.gameObject.activeSelf ? " playing" : " off")));
                // An item with no icon prints an empty icon name.
                return $"{target.name}: {Localization.instance.Localize(shared.m_name)}, food {shared.m_food}, icon '{icon?.texture.name}' centre {pixel}, " +
                       $"materials {materials}, particles {(particles.Length > 0 ? particles : "none")}";
            }

            if (line != null)
            {
                // The radius is taken as the length of the first line point, that is, its distance
                // from the origin of the line's space.
                return $"ring: {(line.enabled ? "shown" : "hidden")} at {target.transform.position}, radius {line.GetPosition(0).magnitude:0.0} m";
            }

            return target.name + color;
        }
    }
}
