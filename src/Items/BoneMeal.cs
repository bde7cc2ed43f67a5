/*
 * Registers Bone Meal with Jotunn: one Bone Fragments at a level 1 cauldron yields one meal. The
 * item takes its model and item data from Blueberries and is tinted BoneWhite, and its food stats
 * are then zeroed.
 */
using AllTheBones.Configuration;
using AllTheBones.Utils;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using Logger = Jotunn.Logger;

namespace AllTheBones.Items
{
    internal static class BoneMeal
    {
        public static void Add()
        {
            ItemConfig itemConfig = new()
            {
                Name = Constants.BoneMealToken,
                Description = Constants.BoneMealDescriptionToken,
                CraftingStation = CraftingStations.Cauldron,
                MinStationLevel = 1,
                Amount = 1,
                Requirements = new[]
                {
                    new RequirementConfig { Item = Constants.BoneFragments, Amount = 1, Recover = false },
                }
            };

            CustomItem customItem = new(Constants.BoneMeal, Constants.BlueberriesPrefab, itemConfig);
            ItemRecolor.Recolor(customItem, Constants.BoneWhite);
            // A fertilizer is not food: clear the food values cloned from Blueberries.
            ItemDrop.ItemData.SharedData shared = customItem.ItemDrop.m_itemData.m_shared;
            shared.m_food = 0f;
            shared.m_foodStamina = 0f;
            shared.m_foodEitr = 0f;
            shared.m_foodBurnTime = 0f;
            shared.m_foodRegen = 0f;
            shared.m_foodEatAnimTime = 0f;
            ItemManager.Instance.AddItem(customItem);
            Logger.LogInfo("Bone Meal has been added to the game");
        }
    }
}
