using AllTheBones.Configuration;
using UnityEngine;

namespace AllTheBones.Systems
{
    /*
     * Stability Boost treatment state, stored on the piece's persisted ZDO. Counted in case anything ever
     * applies it more than once; the current item only ever writes 0 or 1.
     */
    internal static class TreatmentStore
    {
        /// <summary>
        /// Reads the stored treatment count, or 0 when the view is missing or has no valid ZDO. The
        /// read is timed under the ZdoRead counter.
        /// </summary>
        public static int GetTreatments(ZNetView nview)
        {
            long startedAt = Diagnostics.Begin();
            try
            {
                if (nview == null || !nview.IsValid())
                {
                    return 0;
                }

                return nview.GetZDO().GetInt(Constants.TreatmentCountHash, 0);
            }
            finally
            {
                Diagnostics.End(Diagnostics.ZdoRead, startedAt);
            }
        }

        /// <summary>
        /// Any count above zero counts as treated, so a count of 2 or more behaves the same as 1.
        /// </summary>
        public static bool IsTreated(ZNetView nview)
        {
            return GetTreatments(nview) > 0;
        }

        /// <summary>
        /// Whether the build material is one the glue rules handle at all: wood or hardwood.
        /// </summary>
        public static bool MatchesGlueMaterial(WearNTear wearNTear)
        {
            return HasMaterial(wearNTear, WearNTear.MaterialType.Wood, WearNTear.MaterialType.HardWood);
        }

        /*
         * Whether a piece's build material is one the cement rules handle at all.
         */
        public static bool MatchesCementMaterial(WearNTear wearNTear)
        {
            return HasMaterial(wearNTear, WearNTear.MaterialType.Stone, WearNTear.MaterialType.Iron);
        }

        /// <summary>
        /// Null is never treatable. A piece must be a structure by category and must not carry any
        /// storage or station component.
        /// </summary>
        public static bool IsTreatableStructure(WearNTear wearNTear)
        {
            if (wearNTear == null)
            {
                return false;
            }

            return IsStructure(wearNTear) && !IsStorageOrStation(wearNTear);
        }

        /// <summary>
        /// Sets the count to 1 rather than incrementing it, so the stored value is only ever 0 or 1
        /// from here. Ownership is claimed before the write so the change goes out from this
        /// client.
        /// </summary>
        public static TreatmentApplyResult TryApply(ZNetView nview)
        {
            // An invalid or null view reads as untreated, so the calls below would still run on
            // it; callers must pass a valid view.
            if (IsTreated(nview))
            {
                return TreatmentApplyResult.AlreadyTreated;
            }

            nview.ClaimOwnership();
            nview.GetZDO().Set(Constants.TreatmentCountHash, 1);
            return TreatmentApplyResult.Applied;
        }

        /*
         * A treated piece's support is scaled by 1 / (1 - verticalLoss); untreated pieces and losses
         * outside [0, 1) keep a factor of 1.
         */
        public static float GetSupportMultiplier(ZNetView nview, float verticalLoss)
        {
            if (!IsTreated(nview) || verticalLoss >= 1f || verticalLoss < 0f)
            {
                return 1f;
            }

            // For example, a vertical loss of 0.2 gives 1 / 0.8 = 1.25, and a loss of 0.5 doubles
            // support.
            return 1f / (1f - verticalLoss);
        }

        /*
         * Height above the terrain at the tile below the piece, not above y=0.
         */
        public static float GetHeightAboveGround(WearNTear wearNTear)
        {
            if (wearNTear == null || ZoneSystem.instance == null)
            {
                return 0f;
            }

            Vector3 position = wearNTear.transform.position;
            // Can be negative when the piece sits below the terrain surface.
            return position.y - ZoneSystem.instance.GetGroundHeight(position);
        }

        private static bool HasMaterial(WearNTear wearNTear, WearNTear.MaterialType first, WearNTear.MaterialType second)
        {
            if (wearNTear == null)
            {
                return false;
            }

            WearNTear.MaterialType material = wearNTear.m_materialType;
            return material == first || material == second;
        }

        /// <summary>
        /// A piece with no Piece component counts as a structure.
        /// </summary>
        private static bool IsStructure(WearNTear wearNTear)
        {
            Piece piece = wearNTear.m_piece;
            if (piece == null)
            {
                return true;
            }

            switch (piece.m_category)
            {
                case Piece.PieceCategory.Misc:
                case Piece.PieceCategory.Crafting:
                case Piece.PieceCategory.Furniture:
                case Piece.PieceCategory.Food:
                case Piece.PieceCategory.Meads:
                // Max is the enum's end marker, not a real category. It is listed so it never
                // passes as a structure.
                case Piece.PieceCategory.Max:
                    return false;
            }

            return true;
        }

        /*
         * Positively identifying storage and the rest keeps the feature aimed at structures rather than at
         * anything that happens not to wear. Chests, crafting stations and their extensions, smelters,
         * fermenters, cooking stations, beehives, item stands, incinerators, feasts and portals are not
         * treated.
         */
        private static bool IsStorageOrStation(WearNTear wearNTear)
        {
            return HasComponent<Container>(wearNTear)
                || HasComponent<CraftingStation>(wearNTear)
                || HasComponent<StationExtension>(wearNTear)
                || HasComponent<Smelter>(wearNTear)
                || HasComponent<Fermenter>(wearNTear)
                || HasComponent<CookingStation>(wearNTear)
                || HasComponent<Beehive>(wearNTear)
                || HasComponent<ItemStand>(wearNTear)
                || HasComponent<Incinerator>(wearNTear)
                || HasComponent<Feast>(wearNTear)
                || HasComponent<TeleportWorld>(wearNTear);
        }

        private static bool HasComponent<T>(WearNTear wearNTear) where T : Component
        {
            // Searches both up the hierarchy and down, inactive children included, so a station
            // component anywhere on the piece's object tree disqualifies it.
            return wearNTear.GetComponentInParent<T>() != null || wearNTear.GetComponentInChildren<T>(true) != null;
        }
    }
}
