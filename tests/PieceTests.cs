using AllTheBones.Systems;
using UnityEngine;
using Xunit;

namespace AllTheBones.Tests
{
    public class PieceTests
    {
        [Theory]
        [InlineData(Game.BoneGlueSlot, WearNTear.MaterialType.HardWood, "Bone Glue")]
        [InlineData(Game.BoneCementSlot, WearNTear.MaterialType.Iron, "Bone Cement")]
        public void TreatsAStructureOfItsMaterialOnce(int slot, WearNTear.MaterialType material, string item)
        {
            WearNTear piece = Game.World.AddPiece("treat_" + material, Game.NewSite() + new Vector3(0f, 1.5f, 2f), material, Piece.PieceCategory.BuildingWorkbench);
            Game.World.Aim(piece.transform.position);
            int before = Game.Count(slot);

            string output = Game.Use(slot);
            Assert.Contains($"Treated treat_{material} with {item} at 1.5 m above ground", output);
            Assert.Contains($"[HUD TopLeft] {item} applied. This piece now carries more weight above it.", output);
            Assert.Equal(1, TreatmentStore.GetTreatments(piece.m_nview));
            Assert.Equal(before - 1, Game.Count(slot));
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
            PlantTests.AssertRefused(Game.BoneCementSlot, chest.transform.position, "That material cannot be treated with this.");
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
            station.transform.parent = stone.transform;
            Assert.False(TreatmentStore.IsTreatableStructure(stone));
            foreach (Piece.PieceCategory category in new[] { Piece.PieceCategory.Misc, Piece.PieceCategory.Crafting, Piece.PieceCategory.Food, Piece.PieceCategory.Meads, Piece.PieceCategory.Max })
            {
                iron.gameObject.AddComponent<Piece>().m_category = category;
                iron.m_piece = iron.GetComponent<Piece>();
                Assert.False(TreatmentStore.IsTreatableStructure(iron));
                Object.Destroy(iron.m_piece);
            }
        }

        private static WearNTear Bare(WearNTear.MaterialType material)
        {
            WearNTear wearNTear = new GameObject("bare").AddComponent<WearNTear>();
            wearNTear.m_materialType = material;
            return wearNTear;
        }
    }
}
