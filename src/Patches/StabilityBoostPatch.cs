/*
 * Runs after the game computes a building piece's support and raises it for pieces marked as
 * treated on their ZDO. Each call is timed in Diagnostics and flagged when a treatment is found.
 */
using AllTheBones.Systems;
using HarmonyLib;

namespace AllTheBones.Patches
{
    /*
     * Scales a treated piece's support by TreatmentStore.GetSupportMultiplier for its vertical loss.
     */
    [HarmonyPatch(typeof(WearNTear), nameof(WearNTear.GetSupport))]
    internal static class StabilityBoostPatch
    {
        private static void Postfix(WearNTear __instance, ref float __result)
        {
            long startedAt = Diagnostics.Begin();
            bool applied = false;
            try
            {
                if (__instance == null || __instance.m_nview == null || !__instance.m_nview.IsValid())
                {
                    return;
                }

                if (TreatmentStore.GetTreatments(__instance.m_nview) <= 0)
                {
                    return;
                }

                // Set before the multiplier test, so a treated piece counts as flagged even when
                // its factor comes out as 1.
                applied = true;
                __instance.GetMaterialProperties(out _, out _, out _, out float verticalLoss);
                // With a vertical loss of 0.25 the factor is 1 / 0.75, about 1.33, so a support of
                // 60 becomes 80.
                float multiplier = TreatmentStore.GetSupportMultiplier(__instance.m_nview, verticalLoss);
                if (multiplier > 1f)
                {
                    __result *= multiplier;
                }
            }
            finally
            {
                Diagnostics.End(Diagnostics.GetSupport, startedAt, applied);
            }
        }
    }
}
