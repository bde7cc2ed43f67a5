/*
 * Holds the shared names, localization tokens, ZDO keys and tuning numbers that the item
 * registrations and the use-item patch read. Custom item names double as their prefab names. The
 * vanilla prefab names are either clone sources or recipe inputs. Tokens are resolved by
 * Localization only when a message is shown. The ZDO hashes are computed once, when the class is
 * first touched.
 */
using UnityEngine;

namespace AllTheBones.Configuration
{

    internal static class Constants
    {
        // Custom item names
        public const string BoneMeal = "BoneMeal";
        public const string MealBag = "MealBag";
        public const string BoneGlue = "BoneGlue";
        public const string BoneCement = "BoneCement";
        public const string IvoryPowder = "IvoryPowder";

        // Vanilla item prefab names
        public const string BlueberriesPrefab = "Blueberries";
        /// <summary>
        /// BarleyFlour, Guck and SpiceMountains only lend their model and data to the custom items,
        /// while BoneFragments and Resin are recipe inputs.
        /// </summary>
        public const string BarleyFlourPrefab = "BarleyFlour";
        public const string GuckPrefab = "Guck";
        public const string SpiceMountainsPrefab = "SpiceMountains";
        public const string BoneFragments = "BoneFragments";
        public const string Resin = "Resin";

        // Localization tokens
        public const string BoneMealToken = "$item_bonemeal";
        /// <summary>
        /// Each item token is also the m_name that the use patch matches to recognise its items, so
        /// changing a token changes both the display key and that match.
        /// </summary>
        public const string BoneMealDescriptionToken = "$item_bonemeal_description";
        public const string MealBagToken = "$item_mealbag";
        public const string MealBagDescriptionToken = "$item_mealbag_description";
        public const string BoneGlueToken = "$item_boneglue";
        public const string BoneGlueDescriptionToken = "$item_boneglue_description";
        public const string BoneCementToken = "$item_bonecement";
        public const string BoneCementDescriptionToken = "$item_bonecement_description";
        public const string IvoryPowderToken = "$item_ivorypowder";
        public const string IvoryPowderDescriptionToken = "$item_ivorypowder_description";
        public const string UseOnWhatToken = "$msg_useonwhat";
        public const string CantUseOnToken = "$msg_cantuseon";
        public const string PlantMatureToken = "$atb_plant_mature";
        public const string GrowthMaxedToken = "$atb_growth_maxed";
        public const string NoPlantsNearbyToken = "$atb_no_plants_nearby";
        public const string TreatmentDoneToken = "$atb_treat_done";
        public const string BoneMealHintToken = "$atb_hint_bonemeal";
        public const string MealBagHintToken = "$atb_hint_mealbag";
        public const string BoneGlueHintToken = "$atb_hint_boneglue";
        public const string BoneCementHintToken = "$atb_hint_bonecement";
        public const string WrongMaterialToken = "$atb_wrong_material";
        public const string GrowthAppliedToken = "$atb_growth_applied";
        public const string MealBagAppliedToken = "$atb_bag_applied";
        public const string GlueAppliedToken = "$atb_glue_applied";
        public const string CementAppliedToken = "$atb_cement_applied";
        public const string English = "English";

        // ZDO data keys
        public const string GrowthCountKey = "AllTheBones_growthCount";
        public const string GrowthSourceKey = "AllTheBones_growthSource";
        public const string TreatmentCountKey = "AllTheBones_treatmentCount";
        /// <summary>
        /// GetStableHashCode yields the same int for the same string on every machine, so these
        /// values can key data stored on networked ZDOs.
        /// </summary>
        public static readonly int GrowthCountHash = GrowthCountKey.GetStableHashCode();
        public static readonly int GrowthSourceHash = GrowthSourceKey.GetStableHashCode();
        public static readonly int TreatmentCountHash = TreatmentCountKey.GetStableHashCode();

        /// <summary>
        /// These are growth source ids stored with a boost. 0 marks no source, and the use patch
        /// passes 1 for Bone Meal and 2 for the Meal Bag.
        /// </summary>
        public const int GrowthSourceNone = 0;
        public const int GrowthSourceBoneMeal = 1;
        public const int GrowthSourceMealBag = 2;

        // Gameplay values
        public const float BoneMealGrowthFactor = 0.8f;
        /// <summary>
        /// Players see a factor of 0.8 as a 20% boost, computed as round((1 - 0.8) * 100).
        /// MaxBoneMealStacks is printed as the cap in the same message.
        /// </summary>
        public const int MaxBoneMealStacks = 5;
        public const float MealBagGrowthFactor = 0.8f;
        public const float MealBagRadius = 3f;
        public const float StabilityBoostPerTreatment = 1f;
        public const bool ExcludeStationsForCement = true;
        public const string PlantTintProperty = "_Color";
        public const float PlantTintStrength = 0.45f;

        // Tints
        public static readonly Color PlantTint = new(1.00f, 0.94f, 0.70f);
        /// <summary>
        /// Colours are RGB in the 0 to 1 range, and this constructor sets alpha to 1. BoneWhite
        /// tints both Bone Meal and Ivory Powder.
        /// </summary>
        public static readonly Color BoneWhite = new(0.96f, 0.95f, 0.90f);
        public static readonly Color ChalkWhite = new(0.93f, 0.94f, 0.93f);
        public static readonly Color MealBagWarmWhite = new(0.90f, 0.87f, 0.78f);
        public static readonly Color CementGray = new(0.63f, 0.64f, 0.62f);
    }
}
