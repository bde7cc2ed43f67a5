/*
 * Tests Bone Glue and Bone Cement treatments: using one on an aimed piece, the refusals and their
 * messages, which pieces count as treatable, and what a treatment does to support and rain wear.
 * Pieces come from Game.World.AddPiece at a fresh site, and refusals reuse
 * PlantTests.AssertRefused, which also checks that no item was spent. The last test pins the
 * growth and support multipliers at their edges on a bare ZNetView.
 */
using AllTheBones.Configuration;
using AllTheBones.Systems;
using UnityEngine;
using Xunit;

namespace AllTheBones.Tests
{
    public class PieceTests
    {
        /// <summary>
        /// Each row pairs a slot with a material its item accepts and the item's display name used
        /// in the messages.
        /// </summary>
        [Theory]
        [InlineData(Game.BoneGlueSlot, WearNTear.MaterialType.HardWood, "Bone Glue")]
        [InlineData(Game.BoneCementSlot, WearNTear.MaterialType.Iron, "Bone Cement")]
        public void TreatsAStructureOfItsMaterialOnce(int slot, WearNTear.MaterialType material, string item)
        {
            // Placed 1.5 m above the site, which the log reports as the height above ground.
            WearNTear piece = Game.World.AddPiece("treat_" + material, Game.NewSite() + new Vector3(0f, 1.5f, 2f), material, Piece.PieceCategory.BuildingWorkbench);
            Game.World.Aim(piece.transform.position);
            int before = Game.Count(slot);

            string output = Game.Use(slot);
            Assert.Contains($"Treated treat_{material} with {item} at 1.5 m above ground", output);
            Assert.Contains($"[HUD TopLeft] {item} applied. This piece now carries more weight above it.", output);
            Assert.Equal(1, TreatmentStore.GetTreatments(piece.m_nview));
            Assert.Equal(before - 1, Game.Count(slot));
            // A second use on the same piece is refused and spends nothing.
            PlantTests.AssertRefused(slot, piece.transform.position, "This piece is already treated.");
        }

        [Fact]
        public void TreatmentIsRefusedWithItsMessageAndKept()
        {
            Vector3 site = Game.NewSite();
            WearNTear stone = Game.World.AddPiece("stone", site + new Vector3(2f, 1f, 0f), WearNTear.MaterialType.Stone, Piece.PieceCategory.BuildingStonecutter);
            WearNTear chest = Game.World.AddPiece("chest", site + new Vector3(-2f, 1f, 0f), WearNTear.MaterialType.Wood, Piece.PieceCategory.BuildingWorkbench, typeof(Container));
            WearNTear chair = Game.World.AddPiece("chair", site + new Vector3(0f, 1f, 2f), WearNTear.MaterialType.Wood, Piece.PieceCategory.Furniture);

            PlantTests.AssertRefused(Game.BoneGlueSlot, stone.transform.position, "That material cannot be treated with this.");
            // The chest is wood and a container, yet Bone Cement gets the material message, so the
            // material check is reported before the structure check.
            PlantTests.AssertRefused(Game.BoneCementSlot, chest.transform.position, "That material cannot be treated with this.");
            // With the right material, the container makes the chest no structure, and the message
            // names the object.
            PlantTests.AssertRefused(Game.BoneGlueSlot, chest.transform.position, "Bone Glue can't be used on chest.");
            PlantTests.AssertRefused(Game.BoneGlueSlot, chair.transform.position, "Bone Glue can't be used on chair.");
            Assert.Equal(0, TreatmentStore.GetTreatments(chest.m_nview));
        }

        [Fact]
        public void OnlyStructuresOfTheRightMaterialWithoutStationsAreTreatable()
        {
            WearNTear wood = Bare(WearNTear.MaterialType.Wood), hardWood = Bare(WearNTear.MaterialType.HardWood);
            WearNTear stone = Bare(WearNTear.MaterialType.Stone), iron = Bare(WearNTear.MaterialType.Iron);
            Assert.True(TreatmentStore.MatchesGlueMaterial(wood) && TreatmentStore.MatchesGlueMaterial(hardWood));
            Assert.False(TreatmentStore.MatchesGlueMaterial(stone) || TreatmentStore.MatchesGlueMaterial(iron));
            Assert.True(TreatmentStore.MatchesCementMaterial(stone) && TreatmentStore.MatchesCementMaterial(iron));
            Assert.False(TreatmentStore.MatchesCementMaterial(wood) || TreatmentStore.MatchesCementMaterial(null));

            // No Piece counts as a structure; a station anywhere on the piece's tree does not.
            Assert.True(TreatmentStore.IsTreatableStructure(wood));
            Assert.False(TreatmentStore.IsTreatableStructure(null));
            var station = new GameObject("station");
            station.AddComponent<CraftingStation>();
            // The station is a child of the stone piece, so it is found below the piece and not
            // only on its own object.
            station.transform.parent = stone.transform;
            Assert.False(TreatmentStore.IsTreatableStructure(stone));
            foreach (Piece.PieceCategory category in new[] { Piece.PieceCategory.Misc, Piece.PieceCategory.Crafting, Piece.PieceCategory.Food, Piece.PieceCategory.Meads, Piece.PieceCategory.Max })
            {
                // A Piece with each listed category is added and wired into m_piece, checked, then
                // destroyed before the next.
                iron.gameObject.AddComponent<Piece>().m_category = category;
                iron.m_piece = iron.GetComponent<Piece>();
                Assert.False(TreatmentStore.IsTreatableStructure(iron));
                Object.Destroy(iron.m_piece);
            }
        }

        [Fact]
        public void ATreatedPieceHoldsMore()
        {
            Vector3 site = Game.NewSite();
            WearNTear treated = Game.World.AddPiece("support_treated", site, WearNTear.MaterialType.Wood, Piece.PieceCategory.BuildingWorkbench);
            WearNTear plain = Game.World.AddPiece("support_plain", site, WearNTear.MaterialType.Wood, Piece.PieceCategory.BuildingWorkbench);
            TreatmentStore.TryApply(treated.m_nview);
            Frame.Run();

            // 100 / (1 − 0.2) = 125; the plain piece at the same spot keeps 100.
            Assert.Equal(100f / (1f - 0.2f), treated.GetSupport(), 3);
            Assert.Equal(100f, plain.GetSupport());
        }

        [Fact]
        public void ATreatedPieceTakesNoRainWear()
        {
            Vector3 site = Game.NewSite();
            WearNTear treated = Game.World.AddPiece("rain_treated", site, WearNTear.MaterialType.Stone, Piece.PieceCategory.BuildingStonecutter);
            WearNTear plain = Game.World.AddPiece("rain_plain", site, WearNTear.MaterialType.Stone, Piece.PieceCategory.BuildingStonecutter);
            TreatmentStore.TryApply(treated.m_nview);
            // 100 seconds pass on the network clock before one frame runs the wear.
            ZNet.m_time += 100.0;
            Frame.Run();

            Assert.Equal(100f, treated.m_health);
            // The treated piece is spared without its m_noRoofWear flag being set.
            Assert.False(treated.m_noRoofWear);
            Assert.Equal(100f - 100f * WearNTear.RainDamage, plain.m_health, 3);
        }

        [Fact]
        public void GrowthAndSupportMultipliersAtTheirBounds()
        {
            ZNetView view = new GameObject("view").AddComponent<ZNetView>();
            // An untreated, unboosted view gives 1 for both, so a multiplier acts only after
            // TryApply.
            Assert.Equal(1f, GrowthBoostStore.GetGrowTimeMultiplier(view));
            Assert.Equal(1f, TreatmentStore.GetSupportMultiplier(view, 0.5f));
            for (int i = 0; i < 5; i++)
            {
                GrowthBoostStore.TryApply(view, Constants.GrowthSourceBoneMeal);
            }

            TreatmentStore.TryApply(view);
            // Five stacks at 0.8 each: 0.8^5 = 0.32768.
            Assert.Equal(0.32768f, GrowthBoostStore.GetGrowTimeMultiplier(view), 4);
            // As with 100 / (1 − 0.2), the multiplier is 1 / (1 − x), so 0.5 gives 2 and 0 gives
            // 1; 1 and −0.1, which would divide by zero or give 0.909, are held at 1.
            Assert.Equal(2f, TreatmentStore.GetSupportMultiplier(view, 0.5f));
            Assert.Equal(1f, TreatmentStore.GetSupportMultiplier(view, 0f));
            Assert.Equal(1f, TreatmentStore.GetSupportMultiplier(view, 1f));
            Assert.Equal(1f, TreatmentStore.GetSupportMultiplier(view, -0.1f));
        }

        /// <summary>
        /// A WearNTear with only a material set and no Piece attached, as the treatable checks see
        /// it.
        /// </summary>
        private static WearNTear Bare(WearNTear.MaterialType material)
        {
            WearNTear wearNTear = new GameObject("bare").AddComponent<WearNTear>();
            wearNTear.m_materialType = material;
            return wearNTear;
        }
    }
}
