/*
 * Registers the Meal Bag with Jotunn: a level 3 cauldron turns 10 Bone Fragments into one bag.
 */
using AllTheBones.Configuration;
using AllTheBones.Utils;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using Logger = Jotunn.Logger;

namespace AllTheBones.Items
{
    internal static class MealBag
    {
        public static void Add()
        {
            ItemConfig itemConfig = new()
            {
                Name = Constants.MealBagToken,
                Description = Constants.MealBagDescriptionToken,
                CraftingStation = CraftingStations.Cauldron,
                MinStationLevel = 3,
                Amount = 1,
                Requirements = new[]
                {
                    new RequirementConfig { Item = Constants.BoneFragments, Amount = 10, Recover = false }
                }
            };

            // The bag is cloned from BarleyFlour and tinted MealBagWarmWhite. When used, it is
            // spent once no matter how many nearby plants it boosts.
            CustomItem customItem = new(Constants.MealBag, Constants.BarleyFlourPrefab, itemConfig);
            ItemRecolor.Recolor(customItem, Constants.MealBagWarmWhite);
            ItemManager.Instance.AddItem(customItem);
            Logger.LogInfo("Meal Bag has been added to the game");
        }
    }
}
