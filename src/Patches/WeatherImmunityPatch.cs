/*
 * Runs ahead of each wear update on a building piece and, once a treatment is found on its ZDO,
 * turns off roofless wear for that piece instance, timing the call in Diagnostics.
 */
using AllTheBones.Systems;
using HarmonyLib;

namespace AllTheBones.Patches
{
    /*
     * Clears m_noRoofWear on treated pieces before their wear is updated; untreated pieces are left alone.
     */
    [HarmonyPatch(typeof(WearNTear), nameof(WearNTear.UpdateWear))]
    internal static class WeatherImmunityPatch
    {
        private static void Prefix(WearNTear __instance)
        {
            long startedAt = Diagnostics.Begin();
            bool applied = false;
            try
            {
                // The flag is changed on the component itself and stays off. A treated piece
                // cleared on an earlier call leaves here on later updates, before any ZDO read.
                if (__instance == null || !__instance.m_noRoofWear)
                {
                    return;
                }

                if (__instance.m_nview == null || !__instance.m_nview.IsValid())
                {
                    return;
                }

                if (TreatmentStore.GetTreatments(__instance.m_nview) > 0)
                {
                    applied = true;
                    __instance.m_noRoofWear = false;
                }
            }
            finally
            {
                Diagnostics.End(Diagnostics.UpdateWear, startedAt, applied);
            }
        }
    }
}
