/*
 * Declares the mod's BepInEx switches and binds them through Jotunn's BindConfig: a Diagnostics
 * toggle that is off by default, plus four patch toggles that default to on.
 */
using BepInEx.Configuration;
using Jotunn.Extensions;

namespace AllTheBones.Configuration
{
    internal static class ModConfig
    {
        public static ConfigEntry<bool> Diagnostics;
        public static ConfigEntry<bool> UseItemPatch;
        public static ConfigEntry<bool> PlantGrowthPatch;
        public static ConfigEntry<bool> StabilityBoostPatch;
        public static ConfigEntry<bool> WeatherImmunityPatch;

        /// <summary>
        /// This must run before any field is read, because the fields stay null until they are
        /// bound. The four patch entries pass synced: true so that Jotunn keeps them matching
        /// between server and clients, while Diagnostics stays per machine.
        /// </summary>
        public static void Init(ConfigFile config)
        {
            Diagnostics = config.BindConfig("Diagnostics", "Enabled", false,
                "Log per second counters for the mod's patches, frame spikes and GC activity.",
                synced: false);
            UseItemPatch = config.BindConfig("Patches", "UseItem", true,
                "Route using the mod's items (hotbar key or inventory) to plants and building pieces.",
                synced: true);
            PlantGrowthPatch = config.BindConfig("Patches", "PlantGrowth", true,
                "Apply Bone Meal and Meal Bag growth boosts to plants.", synced: true);
            StabilityBoostPatch = config.BindConfig("Patches", "StabilityBoost", true,
                "Let treated pieces hand extra support to the structure above them.", synced: true);
            WeatherImmunityPatch = config.BindConfig("Patches", "WeatherImmunity", true,
                "Stop treated pieces from taking rain damage.", synced: true);
        }
    }
}
