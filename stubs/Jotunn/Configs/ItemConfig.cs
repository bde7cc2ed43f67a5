// Working replacement for Jotunn's ItemConfig: a custom item's name and description tokens and its
// recipe.
namespace Jotunn.Configs
{
    public class ItemConfig
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string CraftingStation { get; set; }

        public int MinStationLevel { get; set; }

        public int Amount { get; set; }

        public RequirementConfig[] Requirements { get; set; }
    }
}
