/*
 * Intercepts Humanoid.UseItem so that when a player uses Bone Meal, the Meal Bag, Bone Glue or
 * Bone Cement, the item acts on the aimed or nearby target instead of taking the vanilla path.
 * Each handler finds targets through TargetResolver and checks them. It then writes the effect
 * through GrowthBoostStore or TreatmentStore, reports the outcome as a localized top-left message,
 * and removes one item only on success. The remaining classes are probes that time or count
 * vanilla WearNTear support and wear work for Diagnostics.
 */
using System.Collections.Generic;
using AllTheBones.Configuration;
using AllTheBones.Systems;
using HarmonyLib;
using UnityEngine;
using Logger = Jotunn.Logger;

namespace AllTheBones.Patches;

[HarmonyPatch(typeof(Humanoid), nameof(Humanoid.UseItem))]
internal static class UseItemPatches
{
    /// <summary>
    /// This set is static and is only ever added to, so each item's hint appears on its first use
    /// in the running game and never again, whatever the world or character.
    /// </summary>
    private static readonly HashSet<ItemKind> HintShown = new();

    /// <summary>
    /// Returning true runs vanilla UseItem and returning false skips it. Non-mod items and
    /// non-player users pass through, while every mod-item path returns false so vanilla never
    /// handles these items.
    /// </summary>
    private static bool Prefix(Humanoid __instance, Inventory inventory, ItemDrop.ItemData item, bool fromInventoryGui)
    {
        ItemKind kind = GetItemKind(item);
        if (kind == ItemKind.None || __instance is not Player player)
        {
            return true;
        }

        // Callers may pass no inventory, so the player's own is used instead. If that is missing
        // too, the use is dropped silently.
        inventory ??= player.GetInventory();
        if (inventory == null)
        {
            return false;
        }

        ShowFirstUseHint(player, kind);
        // Begin returns a start stamp, and the finally block hands it to End even on the early
        // returns inside the switch.
        long profileStart = Diagnostics.Begin();
        try
        {
            switch (kind)
            {
                case ItemKind.BoneMeal:
                    return UseOnPlant(player, inventory, item);
                case ItemKind.MealBag:
                    return UseMealBag(player, inventory, item);
                case ItemKind.BoneGlue:
                    return UseOnPiece(player, inventory, item, glue: true);
                case ItemKind.BoneCement:
                    return UseOnPiece(player, inventory, item, glue: false);
                default:
                    return true;
            }
        }
        finally
        {
            Diagnostics.End(Diagnostics.UseItem, profileStart, flagged: true);
        }
    }

    /// <summary>
    /// Items are recognised by m_shared.m_name, which carries the token set as Name in each
    /// ItemConfig; for example, $item_bonemeal maps to BoneMeal. A null item, null shared data or
    /// any other name gives None.
    /// </summary>
    private static ItemKind GetItemKind(ItemDrop.ItemData item)
    {
        string name = item?.m_shared?.m_name;
        if (name == null)
        {
            return ItemKind.None;
        }

        switch (name)
        {
            case Constants.BoneMealToken:
                return ItemKind.BoneMeal;
            case Constants.MealBagToken:
                return ItemKind.MealBag;
            case Constants.BoneGlueToken:
                return ItemKind.BoneGlue;
            case Constants.BoneCementToken:
                return ItemKind.BoneCement;
        }

        return ItemKind.None;
    }

    /// <summary>
    /// Checks run in order: a plant is aimed at, its view is valid, it is not yet mature, and then
    /// the boost is applied. Only Applied removes an item. OtherSource and AtMaximum both report
    /// the growth as maxed and keep the item.
    /// </summary>
    private static bool UseOnPlant(Player player, Inventory inventory, ItemDrop.ItemData item)
    {
        Plant plant = TargetResolver.FindAimedPlant(player);
        if (plant == null)
        {
            return RejectWithoutTarget(player, item);
        }

        if (!IsUsable(plant, plant.m_nview))
        {
            return RejectTarget(player, item, plant);
        }

        if (GrowthBoostStore.IsMature(plant))
        {
            ShowMessage(player, Constants.PlantMatureToken);
            return false;
        }

        switch (GrowthBoostStore.TryApply(plant.m_nview, Constants.GrowthSourceBoneMeal))
        {
            case GrowthApplyResult.Applied:
                // The message is built after TryApply, so the stack count it reads already
                // includes the stack just added.
                ShowGrowthApplied(player, plant);
                inventory.RemoveOneItem(item);
                return false;
            case GrowthApplyResult.OtherSource:
            case GrowthApplyResult.AtMaximum:
                ShowMessage(player, Constants.GrowthMaxedToken);
                return false;
        }

        return RejectTarget(player, item, plant);
    }

    /// <summary>
    /// Plants without a valid view are skipped without a message. One bag is consumed per use,
    /// however many plants took a stack.
    /// </summary>
    private static bool UseMealBag(Player player, Inventory inventory, ItemDrop.ItemData item)
    {
        List<Plant> plants = TargetResolver.FindPlantsAround(player, Constants.MealBagRadius);
        if (plants.Count == 0)
        {
            ShowMessage(player, Constants.NoPlantsNearbyToken);
            return false;
        }

        int applied = 0;
        int mature = 0;
        foreach (Plant plant in plants)
        {
            if (!IsUsable(plant, plant.m_nview))
            {
                continue;
            }

            if (GrowthBoostStore.IsMature(plant))
            {
                mature++;
                continue;
            }

            // The bag adds its one stack to each plant, marked as the Meal Bag's.
            if (GrowthBoostStore.TryApply(plant.m_nview, Constants.GrowthSourceMealBag) == GrowthApplyResult.Applied)
            {
                applied++;
            }
        }

        if (applied == 0)
        {
            // When nothing was boosted, any mature plant decides the message. For example, three
            // plants with one mature and two at maximum give the mature message. If none were
            // mature, or all were skipped as invalid, the maxed message shows.
            ShowMessage(player, mature > 0 ? Constants.PlantMatureToken : Constants.GrowthMaxedToken);
            return false;
        }

        ShowBagApplied(player, applied);
        inventory.RemoveOneItem(item);
        return false;
    }

    /// <summary>
    /// Glue and cement share one path, and the glue flag picks the material check and the success
    /// message. Checks run in order: aim, valid view, material, treatable structure, and then the
    /// treatment itself.
    /// </summary>
    private static bool UseOnPiece(Player player, Inventory inventory, ItemDrop.ItemData item, bool glue)
    {
        WearNTear wearNTear = TargetResolver.FindAimedWearNTear(player);
        if (wearNTear == null)
        {
            return RejectWithoutTarget(player, item);
        }

        if (!IsUsable(wearNTear, wearNTear.m_nview))
        {
            return RejectTarget(player, item, wearNTear);
        }

        bool matchesMaterial = glue
            ? TreatmentStore.MatchesGlueMaterial(wearNTear)
            : TreatmentStore.MatchesCementMaterial(wearNTear);
        if (!matchesMaterial)
        {
            ShowMessage(player, Constants.WrongMaterialToken);
            return false;
        }

        if (!TreatmentStore.IsTreatableStructure(wearNTear))
        {
            return RejectTarget(player, item, wearNTear);
        }

        // Only AlreadyTreated stops here. Applied continues to the support refresh, the message
        // and the item removal.
        if (TreatmentStore.TryApply(wearNTear.m_nview) == TreatmentApplyResult.AlreadyTreated)
        {
            ShowMessage(player, Constants.TreatmentDoneToken);
            return false;
        }

        // Clears the piece's cached support so the game recalculates it rather than reusing the
        // value from before the treatment.
        wearNTear.ClearCachedSupport();
        ShowTreatmentApplied(player, wearNTear, glue);
        inventory.RemoveOneItem(item);
        return false;
    }

    private static void ShowGrowthApplied(Player player, Plant plant)
    {
        int stacks = GrowthBoostStore.GetStacks(plant.m_nview);
        // With a factor of 0.8 the percent is round(0.2 * 100) = 20. The arguments fill the token
        // in the order percent, stacks, cap, for example 20, 2, 5.
        int percent = Mathf.RoundToInt((1f - Constants.BoneMealGrowthFactor) * 100f);
        ShowMessage(player, Constants.GrowthAppliedToken, percent.ToString(), stacks.ToString(), Constants.MaxBoneMealStacks.ToString());
    }

    private static void ShowBagApplied(Player player, int plants)
    {
        int percent = Mathf.RoundToInt((1f - Constants.MealBagGrowthFactor) * 100f);
        ShowMessage(player, Constants.MealBagAppliedToken, plants.ToString(), percent.ToString());
    }

    private static void ShowFirstUseHint(Player player, ItemKind kind)
    {
        // HashSet.Add returns false when the kind is already present, and that is what limits each
        // hint to one showing.
        if (!HintShown.Add(kind))
        {
            return;
        }

        switch (kind)
        {
            case ItemKind.BoneMeal:
                ShowMessage(player, Constants.BoneMealHintToken);
                break;
            case ItemKind.MealBag:
                ShowMessage(player, Constants.MealBagHintToken);
                break;
            case ItemKind.BoneGlue:
                ShowMessage(player, Constants.BoneGlueHintToken);
                break;
            case ItemKind.BoneCement:
                ShowMessage(player, Constants.BoneCementHintToken);
                break;
        }
    }

    private static void ShowTreatmentApplied(Player player, WearNTear wearNTear, bool glue)
    {
        Logger.LogInfo(
            $"Treated {wearNTear.gameObject.name} with {(glue ? "Bone Glue" : "Bone Cement")} " +
            $"at {TreatmentStore.GetHeightAboveGround(wearNTear):0.0} m above ground");
        ShowMessage(player, glue ? Constants.GlueAppliedToken : Constants.CementAppliedToken);
    }

    /// <summary>
    /// The Unity null check also catches destroyed components, and IsValid rejects a view that has
    /// no live ZDO.
    /// </summary>
    private static bool IsUsable(Component target, ZNetView nview)
    {
        return target != null && nview != null && nview.IsValid();
    }

    private static bool RejectWithoutTarget(Player player, ItemDrop.ItemData item)
    {
        // Separates three misses. If nothing is aimed at, the player is asked what to use the item
        // on. A grown crop is reported as mature, and anything else is named along with the item.
        // The item is kept in every case.
        GameObject target = TargetResolver.FindAimedObject(player);
        string itemName = Localization.instance.Localize(item.m_shared.m_name);
        if (target == null)
        {
            ShowMessage(player, Constants.UseOnWhatToken, itemName);
        }
        else if (PlantedCrops.IsGrownCrop(target))
        {
            ShowMessage(player, Constants.PlantMatureToken);
        }
        else
        {
            ShowMessage(player, Constants.CantUseOnToken, itemName, GetTargetName(target));
        }
        return false;
    }

    private static bool RejectTarget(Player player, ItemDrop.ItemData item, Component target)
    {
        ShowMessage(player, Constants.CantUseOnToken, Localization.instance.Localize(item.m_shared.m_name),
            GetTargetName(target.gameObject));
        return false;
    }

    private static string GetTargetName(GameObject target)
    {
        if (target == null)
        {
            return string.Empty;
        }

        // Prefers the plant's localized name, then the building piece's name, and falls back to
        // the raw GameObject name. A null target yields an empty string.
        Plant plant = target.GetComponentInParent<Plant>();
        if (plant != null && !string.IsNullOrEmpty(plant.m_name))
        {
            return Localization.instance.Localize(plant.m_name);
        }

        WearNTear wearNTear = target.GetComponentInParent<WearNTear>();
        if (wearNTear != null && wearNTear.m_piece != null && !string.IsNullOrEmpty(wearNTear.m_piece.m_name))
        {
            return Localization.instance.Localize(wearNTear.m_piece.m_name);
        }

        return target.name;
    }

    private static void ShowMessage(Player player, string token, params string[] arguments)
    {
        // An omitted params list arrives as an empty array, so this picks the argument-free
        // Localize overload; the pattern also covers a null array.
        string text = arguments is { Length: > 0 } ? Localization.instance.Localize(token, arguments) : Localization.instance.Localize(token);
        player.Message(MessageHud.MessageType.TopLeft, text);
    }

    private enum ItemKind
    {
        None,
        BoneMeal,
        MealBag,
        BoneGlue,
        BoneCement,
    }
}

[HarmonyPatch(typeof(WearNTear), nameof(WearNTear.UpdateWear))]
internal static class UpdateWearProbe
{
    /// <summary>
    /// __state carries the start stamp from the prefix to the postfix. If the original method
    /// throws, the postfix does not run and that sample is lost.
    /// </summary>
    private static void Prefix(out long __state) => __state = Diagnostics.Begin();

    private static void Postfix(long __state)
    {
        Diagnostics.End(Diagnostics.VanillaUpdateWear, __state, flagged: false);
    }
}

[HarmonyPatch(typeof(WearNTear), "UpdateSupport")]
internal static class UpdateSupportProbe
{
    private static void Prefix(out long __state) => __state = Diagnostics.Begin();

    private static void Postfix(long __state)
    {
        Diagnostics.End(Diagnostics.VanillaUpdateSupport, __state, flagged: false);
    }
}

/// <summary>Counts the <c>RPC_ClearCachedSupport</c> calls.</summary>
[HarmonyPatch(typeof(WearNTear), "RPC_ClearCachedSupport")]
internal static class ClearCacheProbe
{
    /// <summary>
    /// This is a postfix only, so each call adds to a counter without being timed.
    /// </summary>
    private static void Postfix()
    {
        Diagnostics.Count(Diagnostics.VanillaClearCacheRpc);
    }
}
