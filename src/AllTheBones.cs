/*
 * Plugin entry point. Awake loads the config, copies the diagnostics switch, registers the English
 * strings and applies the Harmony patch classes. It then waits for Jotunn's vanilla-prefab event
 * to add the five items. Each patch class is applied on its own and gated by its config toggle,
 * and the diagnostic probe classes are applied only when diagnostics is on. AddItems unsubscribes
 * itself after its first run, and Update forwards every frame to the diagnostics ticker, the meal
 * bag radius indicator and the boosted plant tint refresh.
 */
using BepInEx;
using HarmonyLib;
using Jotunn.Entities;
using Jotunn.Managers;
using Jotunn.Utils;
using System.Collections.Generic;
using System.Reflection;
using AllTheBones.Configuration;
using AllTheBones.Items;
using AllTheBones.Patches;
using AllTheBones.Systems;

namespace AllTheBones
{
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    [BepInDependency(Jotunn.Main.ModGuid)]
    [SynchronizationMode(AdminOnlyStrictness.Always)]
    internal class AllTheBones : BaseUnityPlugin
    {
        public const string PluginGUID = "com.solrinix.AllTheBones";
        public const string PluginName = "AllTheBones";
        public const string PluginVersion = "0.1.0";

        /// <summary>
        /// Fetched once when the class initialises; AddLocalizations adds the English table to it
        /// and other code can look strings up through it.
        /// </summary>
        public static CustomLocalization Localization = LocalizationManager.Instance.GetLocalization();

        private void Awake()
        {
            Jotunn.Logger.LogInfo("All The Bones has landed");
            // Must run before any ModConfig entry is read, because the next line and ApplyPatches
            // both read config values.
            ModConfig.Init(Config);
            // Copied once here, so later edits to the config entry do not change
            // Diagnostics.Enabled, and ApplyPatches relies on this value to decide on the probes.
            Diagnostics.Enabled = ModConfig.Diagnostics.Value;

            AddLocalizations();
            ApplyPatches();
            // Vanilla prefabs do not exist yet during Awake, so the items are created only when
            // Jotunn raises this event.
            PrefabManager.OnVanillaPrefabsAvailable += AddItems;
        }

        private void ApplyPatches()
        {
            Harmony harmony = new Harmony(PluginGUID);
            ApplyPatch(harmony, ModConfig.UseItemPatch, typeof(UseItemPatches));
            ApplyPatch(harmony, ModConfig.PlantGrowthPatch, typeof(PlantGrowthPatches));
            // PlantAwakePatches shares the PlantGrowthPatch toggle, so switching growth off
            // removes both patch classes together.
            ApplyPatch(harmony, ModConfig.PlantGrowthPatch, typeof(PlantAwakePatches));
            ApplyPatch(harmony, ModConfig.StabilityBoostPatch, typeof(StabilityBoostPatch));
            ApplyPatch(harmony, ModConfig.WeatherImmunityPatch, typeof(WeatherImmunityPatch));
            // The probe classes pass a null toggle, which ApplyPatch treats as always on, so they
            // depend only on the diagnostics flag.
            if (Diagnostics.Enabled)
            {
                ApplyPatch(harmony, null, typeof(UpdateWearProbe));
                ApplyPatch(harmony, null, typeof(UpdateSupportProbe));
                ApplyPatch(harmony, null, typeof(ClearCacheProbe));
            }

            // One summary line per start-up, showing each toggle as on or off next to the
            // diagnostics flag.
            Jotunn.Logger.LogInfo(string.Format(
                "[AllTheBones] configuration: UseItem={0} PlantGrowth={1} StabilityBoost={2} WeatherImmunity={3} diagnostics={4}",
                ToggleText(ModConfig.UseItemPatch), ToggleText(ModConfig.PlantGrowthPatch),
                ToggleText(ModConfig.StabilityBoostPatch), ToggleText(ModConfig.WeatherImmunityPatch),
                Diagnostics.Enabled));
        }

        // A patch class only lands when its config toggle is on. The toggle is read once at
        // startup, so changing it takes a restart.
        private static void ApplyPatch(Harmony harmony, BepInEx.Configuration.ConfigEntry<bool> toggle, System.Type patchClass)
        {
            // A null toggle skips the config check and the class is always patched; only a present
            // toggle set to false disables it.
            if (toggle != null && !toggle.Value)
            {
                Jotunn.Logger.LogInfo("[AllTheBones] patch " + patchClass.Name + ": disabled by config");
                return;
            }

            try
            {
                // Harmony's class processor applies every patch attribute in the class and returns
                // the original methods it changed, whose count is logged.
                List<MethodInfo> patched = harmony.CreateClassProcessor(patchClass).Patch();
                Jotunn.Logger.LogInfo(string.Format("[AllTheBones] patch {0}: {1} method(s)", patchClass.Name, patched.Count));
            }
            catch (System.Exception e)
            {
                // The exception is logged and swallowed, so one failing patch class does not stop
                // the classes after it from being applied.
                Jotunn.Logger.LogError("[AllTheBones] patch " + patchClass.Name + " failed: " + e.Message);
            }
        }

        private static string ToggleText(BepInEx.Configuration.ConfigEntry<bool> toggle)
        {
            // A null entry reads as "off" here; every call in this class passes a real config
            // entry.
            return toggle != null && toggle.Value ? "on" : "off";
        }

        private void Update()
        {
            // BoostedPlantTint.Tick throttles itself to once per second of real time, so calling
            // it every frame is cheap.
            Diagnostics.Tick();
            MealBagRadiusIndicator.EnsureExists();
            BoostedPlantTint.Tick();
        }

        private void AddLocalizations()
        {
            // Keys are stored without the leading "$". Placeholders such as $1 and $2 are filled
            // in order from the arguments given when the text is localized.
            Localization.AddTranslation(Constants.English, new Dictionary<string, string>
            {
                { "item_bonemeal", "Bone Meal" },
                { "item_bonemeal_description", "Ground bone, rich in nutrients. Spread on a planted crop to speed up its growth. Put it on your hotbar and use it on a crop." },
                { "item_ivorypowder", "Ivory Powder" },
                { "item_ivorypowder_description", "Bone, ground to a fine white powder. Binds bone glue into bone cement." },
                { "atb_plant_mature", "This plant is already fully grown." },
                { "atb_growth_maxed", "This plant is already growing as fast as it can." },
                { "atb_no_plants_nearby", "There are no plants close enough." },
                { "atb_treat_done", "This piece is already treated." },
                { "atb_wrong_material", "That material cannot be treated with this." },
                { "atb_growth_applied", "Bone Meal applied. Growth time reduced by $1% ($2/$3)." },
                { "atb_hint_bonemeal", "Use Bone Meal on a planted crop to speed up its growth." },
                // Meal bag
                { "item_mealbag", "Meal Bag" },
                { "item_mealbag_description", "A bag of ground bone. Boosts every plant around you at once. Put it on your hotbar and use it among your crops." },
                { "atb_bag_applied", "Meal Bag applied to $1 plant(s). Growth time reduced by $2%." },
                { "atb_hint_mealbag", "Use the Meal Bag among your crops to boost every plant around you at once." },
                // Bone cement
                { "item_boneglue", "Bone Glue" },
                { "item_boneglue_description", "Sticky bone glue. Treats wood and corewood so the rain no longer rots them. Each treated piece lets the structure above it carry one extra metre. Use it on a building piece from your hotbar." },
                { "item_bonecement", "Bone Cement" },
                { "item_bonecement_description", "Bone glue bound with ivory powder. Turns stone and iron pieces into stronger structures. Each treated piece lets the structure above it carry one extra metre. Use it on a building piece from your hotbar." },
                { "atb_glue_applied", "Bone Glue applied. This piece now carries more weight above it." },
                { "atb_hint_boneglue", "Use Bone Glue on a wood or corewood building piece so the rain no longer rots it and it carries more above it." },
                { "atb_hint_bonecement", "Use Bone Cement on a stone or iron building piece to make it a stronger structure." },
                { "atb_cement_applied", "Bone Cement applied. This piece now carries more weight above it." }
            });
        }

        private void AddItems()
        {
            // Each item registers its own prefab and recipe.
            BoneMeal.Add();
            MealBag.Add();
            BoneGlue.Add();
            BoneCement.Add();
            IvoryPowder.Add();

            // Unsubscribing keeps a second raise of the event from registering the same items
            // twice.
            PrefabManager.OnVanillaPrefabsAvailable -= AddItems;
        }
    }
}
