/*
 * Starts the plugin through Game and checks the result: the written config file, the patch log,
 * localisation and the five items registered once vanilla prefabs are available. The second test
 * runs the example with UseItem off and checks that its patch stays out and the game's own use
 * takes over.
 */
using System.IO;
using System.Linq;
using AllTheBones.Example;
using Jotunn.Entities;
using Jotunn.Managers;
using Xunit;

namespace AllTheBones.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartWritesTheConfigAppliesThePatchesAndAddsTheItemsOnce()
        {
            _ = Game.World;
            // The config is written on start with diagnostics off and all four features on.
            string config = File.ReadAllText(Path.Combine(Game.Folder, "BepInEx", "config", "com.solrinix.AllTheBones.cfg"));
            foreach (string setting in new[] { "Enabled = False", "UseItem = True", "PlantGrowth = True", "StabilityBoost = True", "WeatherImmunity = True" })
            {
                Assert.Contains(setting, config);
            }

            Assert.Contains("## Stop treated pieces from taking rain damage.", config);
            foreach (string patch in new[] { "UseItemPatches", "PlantGrowthPatches", "PlantAwakePatches", "StabilityBoostPatch", "WeatherImmunityPatch" })
            {
                // Each patch class reports one patched method in the start log.
                Assert.Contains($"patch {patch}: 1 method(s)", Game.StartLog);
            }

            Assert.Contains("configuration: UseItem=on PlantGrowth=on StabilityBoost=on WeatherImmunity=on diagnostics=False", Game.StartLog);
            Assert.Equal("Bone Meal", Localization.instance.Localize("$item_bonemeal"));

            // Raises the vanilla-prefabs event by hand; comparing the whole list also shows that
            // no item appears twice.
            PrefabManager.InvokeOnVanillaPrefabsAvailable();
            Assert.Equal(new[]
            {
                "BoneMeal $item_bonemeal piece_cauldron 1 x1: BoneFragments 1",
                "MealBag $item_mealbag piece_cauldron 3 x1: BoneFragments 10",
                "BoneGlue $item_boneglue piece_workbench 1 x1: Resin 1, BoneMeal 1",
                "BoneCement $item_bonecement piece_cauldron 1 x1: BoneGlue 1, IvoryPowder 1",
                "IvoryPowder $item_ivorypowder piece_cauldron 2 x1: BoneFragments 20"
            }, ItemManager.Instance.Items.Select(Describe));

            ItemDrop.ItemData.SharedData boneMeal = World.Named("BoneMeal").GetComponent<ItemDrop>().m_itemData.m_shared;
            ItemDrop.ItemData.SharedData blueberries = World.Named("Blueberries").GetComponent<ItemDrop>().m_itemData.m_shared;
            Assert.Equal("$item_bonemeal_description", boneMeal.m_description);
            // Bone Meal carries no food value, while Blueberries still carry 8.
            Assert.Equal(0f, boneMeal.m_food);
            Assert.Equal(8f, blueberries.m_food);
        }

        [Fact]
        public void ASettingTurnedOffInTheConfigLeavesItsPatchOut()
        {
            // UseItem is turned off; the script aims at a carrot, uses slot 1 and prints the
            // hotbar.
            string output = Game.RunExample("[Patches]\nUseItem = false\n", "aim carrot_near\nuse 1\nhotbar");

            Assert.Contains("patch UseItemPatches: disabled by config", output);
            Assert.Contains("patch PlantGrowthPatches: 1 method(s)", output);
            Assert.Contains("configuration: UseItem=off PlantGrowth=on", output);
            // With the patch out, the game's own Center message shows, nothing is applied and slot
            // 1 keeps all ten Bone Meal.
            Assert.Contains("[HUD Center] Use Bone Meal on what?", output);
            Assert.DoesNotContain("applied", output);
            Assert.Contains("1: Bone Meal x10", output);
        }

        private static string Describe(CustomItem item)
        {
            // Formats an item as prefab name, name token, station, minimum station level and
            // amount, then each requirement with its amount.
            return $"{item.ItemPrefab.name} {item.ItemDrop.m_itemData.m_shared.m_name} {item.Recipe.CraftingStation} {item.Recipe.MinStationLevel} x{item.Recipe.Amount}: " +
                   string.Join(", ", item.Recipe.Requirements.Select(requirement => requirement.Item + " " + requirement.Amount));
        }
    }
}
