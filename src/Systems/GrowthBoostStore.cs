using AllTheBones.Configuration;
using UnityEngine;

namespace AllTheBones.Systems
{
    /*
     * Each stack of a grow-time boost is one flat 20% off the base grow time, compounding on its own.
     * Flat 20% is used for both sources.
     */
    internal static class GrowthBoostStore
    {
        /// <summary>
        /// Stack count, or 0 for a null or invalid view.
        /// </summary>
        public static int GetStacks(ZNetView nview)
        {
            return Read(nview, Constants.GrowthCountHash);
        }

        public static int GetSource(ZNetView nview)
        {
            return Read(nview, Constants.GrowthSourceHash);
        }

        public static bool IsMature(Plant plant)
        {
            return plant != null && plant.TimeSincePlanted() >= plant.GetGrowTime();
        }

        /// <summary>
        /// Stacks only build on the same source. The Meal Bag is capped at one stack and any other
        /// source at five. A different source on a boosted plant is refused rather than replacing
        /// it.
        /// </summary>
        public static GrowthApplyResult TryApply(ZNetView nview, int source)
        {
            int stacks = GetStacks(nview);
            int existing = GetSource(nview);
            if (stacks > 0)
            {
                if (existing != source)
                {
                    return GrowthApplyResult.OtherSource;
                }

                if (source == Constants.GrowthSourceMealBag || stacks >= Constants.MaxBoneMealStacks)
                {
                    return GrowthApplyResult.AtMaximum;
                }
            }

            // The source is rewritten each time. That is harmless because it can only equal the
            // existing source once stacks are above zero.
            nview.ClaimOwnership();
            ZDO zdo = nview.GetZDO();
            zdo.Set(Constants.GrowthSourceHash, source);
            zdo.Set(Constants.GrowthCountHash, stacks + 1);
            BoostedPlantTint.Mark(nview);
            return GrowthApplyResult.Applied;
        }

        /*
         * Uses Mathf.Pow rather than Math.Pow, which returns a double and wants a cast back down.
         */
        public static float GetGrowTimeMultiplier(ZNetView nview)
        {
            int stacks = GetStacks(nview);
            if (stacks <= 0)
            {
                return 1f;
            }

            // Both branches are 0.8, so the source currently makes no difference to the rate.
            float perStack = GetSource(nview) == Constants.GrowthSourceMealBag
                ? Constants.MealBagGrowthFactor
                : Constants.BoneMealGrowthFactor;

            // For example, 5 stacks give 0.8^5 ≈ 0.328, about a third of the base grow time.
            return Mathf.Pow(perStack, stacks);
        }

        private static int Read(ZNetView nview, int hash)
        {
            if (nview == null || !nview.IsValid())
            {
                return 0;
            }

            return nview.GetZDO().GetInt(hash, 0);
        }
    }
}
