// Working replacement for Jotunn's CraftingStations: the prefab names of the game's stations.
namespace Jotunn.Configs
{
    public static class CraftingStations
    {
        public const string Workbench = "piece_workbench";
        public const string Cauldron = "piece_cauldron";
    }
}
