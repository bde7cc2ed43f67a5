/*
 * Registers Bone Cement with Jotunn as a level 1 cauldron recipe that turns one Bone Glue and one
 * Ivory Powder into one cement.
 */
using AllTheBones.Configuration;
using AllTheBones.Utils;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using Logger = Jotunn.Logger;

namespace AllTheBones.Items
{
    internal static class BoneCement
    {
        public static void Add()
        {
            ItemConfig itemConfig = new()
            {
                Name = Constants.BoneCementToken,
                Description = Constants.BoneCementDescriptionToken,
                CraftingStation = CraftingStations.Cauldron,
                MinStationLevel = 1,
                Amount = 1,
                Requirements = new[]
                {
                    new RequirementConfig { Item = Constants.BoneGlue, Amount = 1, Recover = false },
                    new RequirementConfig { Item = Constants.IvoryPowder, Amount = 1, Recover = false }
                }
            };

            // The item is a copy of the vanilla Guck prefab under the BoneCement name. It is
            // recoloured to CementGray before AddItem, so it is registered already tinted.
            CustomItem customItem = new(Constants.BoneCement, Constants.GuckPrefab, itemConfig);
            ItemRecolor.Recolor(customItem, Constants.CementGray);
            ItemManager.Instance.AddItem(customItem);
            Logger.LogInfo("Bone Cement has been added to the game");
        }
    }
}
