/*
 * Runs after the game's grow-time calculation and shortens the returned value for boosted plants.
 * Each call is timed through Diagnostics, and calls that changed the result are flagged.
 */
using AllTheBones.Systems;
using HarmonyLib;

namespace AllTheBones.Patches
{
    /*
     * Scales a plant's grow time by its grow-time boost, on top of whatever vanilla computed.
     */
    [HarmonyPatch(typeof(Plant), nameof(Plant.GetGrowTime))]
    internal static class PlantGrowthPatches
    {
        private static void Postfix(Plant __instance, ref float __result)
        {
            long startedAt = Diagnostics.Begin();
            bool flagged = false;
            try
            {
                if (__instance == null)
                {
                    return;
                }

                float multiplier = GrowthBoostStore.GetGrowTimeMultiplier(__instance.m_nview);
                // The store returns exactly 1 for an unboosted plant, so only a boosted plant is
                // changed; a multiplier of 0.64 turns 1000 seconds into 640.
                if (multiplier < 1f)
                {
                    flagged = true;
                    __result *= multiplier;
                }
            }
            finally
            {
                Diagnostics.End(Diagnostics.GrowTime, startedAt, flagged);
            }
        }
    }
}
