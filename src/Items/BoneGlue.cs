/*
 * Registers Bone Glue with Jotunn as a level 1 workbench recipe: one Resin plus one Bone Meal
 * gives one glue, so glue depends on the cauldron-made Bone Meal.
 */
using AllTheBones.Configuration;
using AllTheBones.Utils;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using Logger = Jotunn.Logger;

namespace AllTheBones.Items
{
    internal static class BoneGlue
    {
        public static void Add()
        {
            ItemConfig itemConfig = new()
            {
                Name = Constants.BoneGlueToken,
                Description = Constants.BoneGlueDescriptionToken,
                CraftingStation = CraftingStations.Workbench,
                MinStationLevel = 1,
                Amount = 1,
                Requirements = new[]
                {
                    new RequirementConfig { Item = Constants.Resin, Amount = 1, Recover = false },
                    new RequirementConfig { Item = Constants.BoneMeal, Amount = 1, Recover = false }
                }
            };

            // Like Bone Cement it clones the Guck prefab, here tinted ChalkWhite. The tint is
            // applied before the item is handed to ItemManager.
            CustomItem customItem = new(Constants.BoneGlue, Constants.GuckPrefab, itemConfig);
            ItemRecolor.Recolor(customItem, Constants.ChalkWhite);
            ItemManager.Instance.AddItem(customItem);
            Logger.LogInfo("Bone Glue has been added to the game");
        }
    }
}
