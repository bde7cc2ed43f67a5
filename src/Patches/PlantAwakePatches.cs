using AllTheBones.Systems;
using HarmonyLib;

namespace AllTheBones.Patches
{
    /*
     * Registers every plant with the boosted-plant tint when it wakes.
     */
    [HarmonyPatch(typeof(Plant), nameof(Plant.Awake))]
    internal static class PlantAwakePatches
    {
        /// <summary>
        /// The vanilla Awake runs first, so the plant's components are set up before it is
        /// registered.
        /// </summary>
        private static void Postfix(Plant __instance)
        {
            BoostedPlantTint.Register(__instance);
        }
    }
}
