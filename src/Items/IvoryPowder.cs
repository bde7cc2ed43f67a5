/*
 * Registers Ivory Powder with Jotunn: a level 2 cauldron turns 20 Bone Fragments into one powder,
 * which the Bone Cement recipe then consumes.
 */
using AllTheBones.Configuration;
using AllTheBones.Utils;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using Logger = Jotunn.Logger;

namespace AllTheBones.Items
{
    internal static class IvoryPowder
    {
        public static void Add()
        {
            ItemConfig itemConfig = new()
            {
                Name = Constants.IvoryPowderToken,
                Description = Constants.IvoryPowderDescriptionToken,
                CraftingStation = CraftingStations.Cauldron,
                MinStationLevel = 2,
                Amount = 1,
                Requirements = new[]
                {
                    new RequirementConfig { Item = Constants.BoneFragments, Amount = 20, Recover = false }
                }
            };

            // It borrows the SpiceMountains prefab and the same BoneWhite tint as Bone Meal. The
            // use patch does not match its token, so using it is left to vanilla.
            CustomItem customItem = new(Constants.IvoryPowder, Constants.SpiceMountainsPrefab, itemConfig);
            ItemRecolor.Recolor(customItem, Constants.BoneWhite);
            ItemManager.Instance.AddItem(customItem);
            Logger.LogInfo("Ivory Powder has been added to the game");
        }
    }
}
