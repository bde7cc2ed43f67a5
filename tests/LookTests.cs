/*
 * Checks how the added items look: Bone Meal recoloured from a vanilla atlas, Bone Glue's material
 * settings and an inert Ivory Powder particle system. Recolor feeds a made-up 128 × 64 atlas
 * through ItemRecolor.RecolorIcon's icon sources, and Expected, Region and Tinted rebuild the
 * pixels it must return. A last test reads the diagnostics log.
 */
using System.IO;
using System.Linq;
using AllTheBones.Configuration;
using AllTheBones.Example;
using AllTheBones.Utils;
using BepInEx;
using UnityEngine;
using Xunit;

namespace AllTheBones.Tests
{
    public class LookTests
    {
        /// <summary>
        /// Shared by Recolor and Expected; only r, g and b are read.
        /// </summary>
        private static readonly Color Tint = new Color(1f, 0.5f, 0.25f);

        [Fact]
        public void AddedItemsCarryTheirTintedLooks()
        {
            _ = Game.World;
            GameObject boneMeal = World.Named("BoneMeal"), blueberries = World.Named("Blueberries");
            Sprite source = blueberries.GetComponent<ItemDrop>().m_itemData.m_shared.m_icons[0];
            Sprite icon = boneMeal.GetComponent<ItemDrop>().m_itemData.m_shared.m_icons.Single();
            // The icon must be the right half of the Blueberries texture, tinted with BoneWhite by
            // the same formula as Tinted.
            Assert.Equal(Region(source.texture.GetPixels32()).Select(pixel => Tinted(pixel, Constants.BoneWhite)), icon.texture.GetPixels32());
            Assert.Equal(Constants.BoneWhite, boneMeal.GetComponent<Renderer>().sharedMaterial.color);
            // Bone Meal gets a texture of its own while Blueberries keep the original.
            Assert.NotSame(source.texture, boneMeal.GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex"));
            Assert.Same(source.texture, blueberries.GetComponent<Renderer>().sharedMaterial.GetTexture("_MainTex"));
            Assert.NotEqual(Constants.BoneWhite, blueberries.GetComponent<Renderer>().sharedMaterial.color);

            // Guck's icon can only be read on the GPU; its material has hue and saturation.
            GameObject boneGlue = World.Named("BoneGlue");
            Assert.Equal(64, boneGlue.GetComponent<ItemDrop>().m_itemData.m_shared.m_icons.Single().texture.width);
            Material glue = boneGlue.GetComponent<Renderer>().sharedMaterial;
            Assert.Equal((0f, -1f, Constants.ChalkWhite), (glue.GetFloat("_Hue"), glue.GetFloat("_Saturation"), glue.color));
            Assert.False(boneGlue.transform.Find("drips").gameObject.activeSelf);
            Assert.Equal(Constants.MealBagWarmWhite, World.Named("MealBag").GetComponent<Renderer>().sharedMaterial.GetColor("_BaseColor"));

            ParticleSystem root = World.Named("IvoryPowder").GetComponent<ParticleSystem>();
            // Neither playing, emitting nor rendering.
            Assert.False(root.isPlaying || root.emission.enabled || root.GetComponent<ParticleSystemRenderer>().enabled);
        }

        [Fact]
        public void TheIconComesFromTheFirstSourceThatGivesOne()
        {
            _ = Game.World;
            var prefab = new GameObject("IconSources");
            // This green is the fallback: when no icon source works, the first pixel must be 0,
            // 255, 0.
            prefab.AddComponent<Renderer>().sharedMaterial = new Material((Shader)null) { color = new Color(0f, 1f, 0f) };
            var bright = new Color32(200, 180, 160, 255);
            var rendered = new Color32(0, 255, 0, 255);

            // 4096 fills the whole 64 × 64 icon, and the result is the same whether the texture is
            // CPU-readable or not.
            Assert.Equal(Expected(4096, bright), Recolor(prefab, 4096, bright, true));
            Assert.Equal(Expected(4096, bright), Recolor(prefab, 4096, bright, false));
            // Two in a hundred pixels must be opaque, and one at least as bright as 0.05.
            Assert.Equal(Expected(82, bright), Recolor(prefab, 82, bright, true));
            // 2 % of 4096 is 81.92, so 82 opaque pixels pass and 81 fall back to green.
            Assert.Equal(rendered, Recolor(prefab, 81, bright, true)[0]);
            // 10, 10, 10 has luminance 10/255 ≈ 0.039, below 0.05, so this falls back too.
            Assert.Equal(rendered, Recolor(prefab, 4096, new Color32(10, 10, 10, 255), false)[0]);

            string shipped = Path.Combine(Paths.PluginPath, "AllTheBones", "icons", "IconSources.bin");
            Directory.CreateDirectory(Path.GetDirectoryName(shipped));
            // A 100-byte file is passed over.
            File.WriteAllBytes(shipped, new byte[100]);
            Assert.Equal(Expected(4096, bright), Recolor(prefab, 4096, bright, true));
            // 16384 bytes are 64 × 64 × 4; such a file is used byte for byte, untinted.
            File.WriteAllBytes(shipped, Enumerable.Repeat((byte)90, 16384).ToArray());
            Assert.All(Recolor(prefab, 4096, bright, true), pixel => Assert.Equal(new Color32(90, 90, 90, 90), pixel));
            File.Delete(shipped);
        }

        [Fact]
        public void DiagnosticsReportWhenSetInTheConfig()
        {
            Assert.DoesNotContain("[ATB-DIAG]", Game.Capture(() => Game.World.Frames(2)));

            // The script aims at a wood wall, uses slot 3 twice and runs 70 frames.
            string output = Game.RunExample("[Diagnostics]\nEnabled = true\n", "aim wood_wall\nuse 3\nuse 3\nframes 70");
            Assert.Contains("patch UpdateWearProbe: 1 method(s)", output);
            Assert.Contains("patch ClearCacheProbe: 1 method(s)", output);
            Assert.Contains("[ATB-DIAG] scale pieces=5 treated=0", output);
            Assert.Contains("[ATB-DIAG] frames>50ms=", output);
            Assert.Contains("[ATB-DIAG] vanillaUpdateWear calls=", output);
            // The trailing space pins the count to exactly 1.
            Assert.Contains("[ATB-DIAG] vanillaClearCacheRpc calls=1 ", output);
            Assert.Contains("[ATB-DIAG] UseItemPrefix calls=", output);
            // The hint shows on the first use alone.
            Assert.Single(output.Split('\n'), line => line.Contains("Use Bone Glue on a wood"));
        }

        /// <summary>
        /// Apply's second argument makes the texture unreadable when readable is false; the sprite
        /// is the right 64 × 64.
        /// </summary>
        private static Color32[] Recolor(GameObject prefab, int opaque, Color32 color, bool readable)
        {
            var texture = new Texture2D(128, 64, TextureFormat.RGBA32, false) { name = "atlas" };
            texture.SetPixels32(Enumerable.Range(0, 128 * 64).Select(i => Atlas(i, opaque, color)).ToArray());
            texture.Apply(false, !readable);
            Sprite icon = Sprite.Create(texture, new Rect(64f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.FullRect);
            return ItemRecolor.RecolorIcon(prefab, icon, Tint).texture.GetPixels32();
        }

        /// <summary>The left half of the atlas is another icon; the right half has its first pixels opaque.</summary>
        private static Color32 Atlas(int index, int opaque, Color32 color)
        {
            int x = index % 128;
            // A right-half pixel's place is row × 64 + x − 64; with opaque 82, row 0 is coloured
            // and row 1 up to x − 64 = 17.
            return x < 64 ? new Color32(255, 0, 0, 255) : index / 128 * 64 + x - 64 < opaque ? color : default;
        }

        private static Color32[] Expected(int opaque, Color32 color)
        {
            return Region(Enumerable.Range(0, 128 * 64).Select(i => Atlas(i, opaque, color)).ToArray()).Select(pixel => Tinted(pixel, Tint)).ToArray();
        }

        /// <summary>The right half of a 128 x 64 atlas, where the icons sit.</summary>
        private static Color32[] Region(Color32[] atlas)
        {
            return atlas.Where((pixel, i) => i % 128 >= 64).ToArray();
        }

        /// <summary>Grey by luminance, shadows lifted to 0.45 and contrast 1.15, in the tint's colour; alpha kept.</summary>
        private static Color32 Tinted(Color32 pixel, Color tint)
        {
            // Example: 200, 180, 160 has luminance ≈ 0.720, lerped to 0.846, times 1.15 is 0.973,
            // giving 248, 124, 62 with Tint after truncation; a transparent pixel gives 0.5175, so
            // 131, 65, 32 with alpha 0.
            float value = Mathf.Clamp01(Mathf.Lerp(0.45f, 1f, (0.299f * pixel.r + 0.587f * pixel.g + 0.114f * pixel.b) / 255f) * 1.15f);
            return new Color32((byte)(tint.r * value * 255f), (byte)(tint.g * value * 255f), (byte)(tint.b * value * 255f), pixel.a);
        }
    }
}
