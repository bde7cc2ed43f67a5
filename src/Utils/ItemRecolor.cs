/*
 * Gives a custom item its own colour: Recolor switches off the prefab's particle effects, tints
 * its materials and replaces its icon with a tinted sprite. RecolorIcon tries three sources in
 * turn and takes the first that works: a shipped 64x64 raw pixel file, a tinted copy of the source
 * icon's pixels read on the CPU or through a GPU blit, and a Jotunn render of the prefab. The
 * pixel-based sources must pass IsPlausible, which requires a minimum share of opaque pixels and
 * some brightness. Every texture and sprite made here is held in a static list, and one white
 * texture is created lazily and shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx;
using Jotunn.Entities;
using Jotunn.Managers;
using UnityEngine;

namespace AllTheBones.Utils
{
    internal static class ItemRecolor
    {
        // The value the darkest pixels keep, and the contrast applied on top.
        private const float ShadowFactor = 0.45f;
        /// <summary>
        /// Multiplies the shadow-lifted luminance in TintPixels; values that exceed 1 are clamped,
        /// so bright pixels saturate to the full tint colour.
        /// </summary>
        private const float Contrast = 1.15f;

        // An icon always has some transparent corners. Needing only a single opaque pixel would
        // let a half-empty readback through.
        private const int MinimumCoveragePercent = 2;

        // At least one pixel has to have some brightness. This is what tells "black because it
        // is black" apart from "black because it was never there".
        private const float MinimumLuminance = 0.05f;

        /// <summary>
        /// Created on first use by WhiteTexture and then shared by every material that gets a white
        /// main texture.
        /// </summary>
        private static Texture2D whiteTexture;

        // Sprites and textures created here, kept reachable so they are not unloaded.
        private static readonly List<UnityEngine.Object> KeepAlive = new List<UnityEngine.Object>();

        /// <summary>
        /// Works in place on the item's prefab, so every later instance of the item shows the new
        /// colour. If no icon can be made, the vanilla icon stays.
        /// </summary>
        public static void Recolor(CustomItem item, Color tint)
        {
            if (item == null || item.ItemPrefab == null || item.ItemDrop == null)
            {
                return;
            }

            // Particles are switched off before the materials are tinted, because deactivated
            // child systems keep their renderers out of the tinting loop's way visually.
            DisableParticles(item.ItemPrefab);

            TintMaterials(item.ItemPrefab, tint);

            // Only the first icon is used as the source, and the null-conditional chain turns a
            // missing item data or shared data into the same warning as an empty array.
            Sprite[] icons = item.ItemDrop.m_itemData?.m_shared?.m_icons;
            if (icons == null || icons.Length == 0)
            {
                Jotunn.Logger.LogWarning("Custom item " + item + " has no icon to recolour");
                return;
            }

            Sprite recoloured = RecolorIcon(item.ItemPrefab, icons[0], tint);
            if (recoloured == null)
            {
                Jotunn.Logger.LogWarning("Keeping the vanilla icon of " + item.ItemPrefab.name);
                return;
            }

            // The whole array is replaced by a single sprite, so any icons after the first are
            // dropped.
            item.ItemDrop.m_itemData.m_shared.m_icons = new Sprite[] { recoloured };
        }

        /// <summary>
        /// Produces a tinted <see cref="Sprite"/> for <paramref name="sourceIcon"/>.
        ///
        /// Three sources are tried in order of preference: a shipped file, a tinted readback of
        /// the source icon, and a fresh render of the prefab. The first two are checked for
        /// pixels before they are accepted.
        /// </summary>
        public static Sprite RecolorIcon(GameObject prefab, Sprite sourceIcon, Color tint)
        {
            if (prefab == null || sourceIcon == null)
            {
                return null;
            }

            // Logs the source texture's size, readability and rects, which decide whether the CPU
            // or the GPU readback path is taken.
            if (sourceIcon.texture != null)
            {
                Texture2D sourceTexture = sourceIcon.texture;
                Jotunn.Logger.LogInfo(string.Format(
                    "Icon source of {0}: '{1}' {2}x{3}, readable {4}, rect {5}, textureRect {6}",
                    prefab.name, sourceTexture.name, sourceTexture.width, sourceTexture.height,
                    sourceTexture.isReadable, sourceIcon.rect, sourceIcon.textureRect));
            }

            // A shipped file is used as it is; the tint is not applied to it.
            Sprite shipped = LoadShippedIcon(prefab, sourceIcon);
            if (shipped != null)
            {
                return shipped;
            }

            // The plausibility check runs on the untinted source pixels. After tinting, even black
            // opaque pixels would reach a luminance of about 0.52 and always pass.
            IconPixels pixels = ReadPixels(sourceIcon);
            if (pixels != null && pixels.Pixels != null)
            {
                Measure(pixels.Pixels, out int opaque, out float maxLuminance);
                Jotunn.Logger.LogInfo(string.Format(
                    "Icon of {0}: {1} readback, {2}/{3} opaque, max luminance {4:0.00}",
                    prefab.name, pixels.Origin, opaque, pixels.Pixels.Length, maxLuminance));

                if (IsPlausible(pixels.Pixels, opaque, maxLuminance))
                {
                    Sprite recoloured = CreateSprite(sourceIcon, TintPixels(pixels.Pixels, tint));
                    if (recoloured != null)
                    {
                        return recoloured;
                    }
                }
                else
                {
                    Jotunn.Logger.LogWarning("Icon readback of " + prefab.name + " via " + pixels.Origin + " looks empty, discarding it");
                }
            }

            // When reached through Recolor, the prefab's materials are already tinted, so this
            // render shows the tint colour. The rendered sprite is not checked for plausibility.
            Sprite rendered = RenderIcon(prefab);
            if (rendered != null)
            {
                Jotunn.Logger.LogWarning("Rendered the icon of " + prefab.name + " from its model");
                return rendered;
            }

            Jotunn.Logger.LogWarning("Could not create an icon for " + prefab.name);
            return null;
        }

        /// <summary>
        /// Readback result: the pixels of the sprite's region plus a "cpu" or "gpu" label used only
        /// in log lines.
        /// </summary>
        private class IconPixels
        {
            public Color32[] Pixels;
            public string Origin;
        }

        /// <summary>
        /// Reads the icon's pixels on the CPU if its texture is readable, otherwise through the GPU.
        /// </summary>
        private static IconPixels ReadPixels(Sprite source)
        {
            // A null from the CPU path, whether from an unreadable texture, a region out of bounds
            // or an exception, falls through to the GPU path.
            return ReadPixelsDirect(source) ?? ReadPixelsViaGpu(source);
        }

        /// <summary>CPU readback. Fails rather than fetching if the texture is not readable.</summary>
        private static IconPixels ReadPixelsDirect(Sprite source)
        {
            Texture2D texture = source.texture;
            // GetPixels32 throws on textures not marked readable, so those are sent to the GPU
            // path without trying.
            if (texture == null || !texture.isReadable)
            {
                return null;
            }

            try
            {
                // GetPixels32 returns the whole texture, so CopyRegion cuts out the sprite's own
                // rectangle for atlased icons.
                Color32[] pixels = CopyRegion(texture.GetPixels32(), texture.width, texture.height, source);
                return pixels != null ? new IconPixels { Pixels = pixels, Origin = "cpu" } : null;
            }
            catch (UnityException)
            {
                return null;
            }
        }

        /// <summary>
        /// GPU readback, used when the texture is not readable on the CPU. The temporary render
        /// texture is released straight after the read.
        /// </summary>
        private static IconPixels ReadPixelsViaGpu(Sprite source)
        {
            Texture2D texture = source.texture;
            if (texture == null)
            {
                return null;
            }

            Rect region = SourceRegion(source);
            int width = Mathf.RoundToInt(region.width);
            int height = Mathf.RoundToInt(region.height);
            // A zero or negative size after rounding means there is nothing to read, and the GPU
            // allocation is skipped.
            if (width <= 0 || height <= 0)
            {
                return null;
            }

            // ReadPixels reads from whatever render target is active, so the caller's target is
            // saved here and restored in the finally block.
            RenderTexture previousTarget = RenderTexture.active;
            RenderTexture target = null;
            try
            {
                // A temporary render texture from Unity's pool; the finally block always hands it
                // back with ReleaseTemporary.
                target = RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);

                // Atlased sprites blit the whole texture on the GPU, so the region has to be
                // carried over as scale and offset.
                Vector2 scale = new Vector2(region.width / texture.width, region.height / texture.height);
                // Example: a 64x64 sprite at x=128, y=0 in a 256x256 atlas gives scale (0.25,
                // 0.25) and offset (0.5, 0), so the blit samples only that quarter of the texture.
                Vector2 offset = new Vector2(region.x / texture.width, region.y / texture.height);
                Graphics.Blit(texture, target, scale, offset);

                RenderTexture.active = target;

                Texture2D readback = new Texture2D(width, height, TextureFormat.RGBA32, false);
                // Copies from the active render texture set on the line above into a CPU-side
                // texture; the single Apply then makes the copy current.
                readback.ReadPixels(new Rect(0, 0, width, height), 0, 0);
                readback.Apply();

                Color32[] pixels = readback.GetPixels32();
                // The intermediate texture is only a vehicle for GetPixels32 and is destroyed
                // right after, unlike the textures kept in KeepAlive.
                UnityEngine.Object.Destroy(readback);
                return new IconPixels { Pixels = pixels, Origin = "gpu" };
            }
            catch (Exception e)
            {
                Jotunn.Logger.LogWarning("Reading the icon texture of " + source.name + " failed: " + e.Message);
                return null;
            }
            finally
            {
                RenderTexture.active = previousTarget;
                if (target != null)
                {
                    RenderTexture.ReleaseTemporary(target);
                }
            }
        }

        /// <summary>
        /// Copies the sprite's rectangle out of the full texture's pixel array. Unity stores that
        /// array row by row from the bottom row up, and the region's y is measured from the bottom.
        /// </summary>
        private static Color32[] CopyRegion(Color32[] sourcePixels, int sourceWidth, int sourceHeight, Sprite source)
        {
            if (sourcePixels == null)
            {
                return null;
            }

            Rect region = SourceRegion(source);
            int width = Mathf.RoundToInt(region.width);
            int height = Mathf.RoundToInt(region.height);
            int left = Mathf.RoundToInt(region.x);
            int bottom = Mathf.RoundToInt(region.y);

            // A region reaching outside the source texture returns null instead of reading past
            // the array, which makes ReadPixels fall back to the GPU.
            if (width <= 0 || height <= 0 || left < 0 || bottom < 0 || left + width > sourceWidth || bottom + height > sourceHeight)
            {
                return null;
            }

            Color32[] pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                // Example: for a 256-wide texture with left=128 and bottom=64, row y=0 starts at
                // index 64*256+128 = 16512.
                int sourceRow = (bottom + y) * sourceWidth + left;
                int targetRow = y * width;
                for (int x = 0; x < width; x++)
                {
                    pixels[targetRow + x] = sourcePixels[sourceRow + x];
                }
            }

            return pixels;
        }

        /// <summary>
        /// Counts opaque pixels and finds the brightest pixel. Transparent pixels also count
        /// towards the maximum luminance, because only the colour channels are weighed.
        /// </summary>
        private static void Measure(Color32[] pixels, out int opaque, out float maxLuminance)
        {
            opaque = 0;
            maxLuminance = 0f;
            if (pixels == null)
            {
                return;
            }

            foreach (Color32 p in pixels)
            {
                // An alpha above 8 out of 255 counts as opaque, so faint anti-aliasing fringes are
                // not counted as coverage.
                if (p.a > 8)
                {
                    opaque++;
                }

                // Uses the Rec. 601 luma weights 0.299, 0.587 and 0.114 on 0 to 255 channels,
                // giving a luminance from 0 to 1.
                float luminance = (0.299f * p.r + 0.587f * p.g + 0.114f * p.b) / 255f;
                if (luminance > maxLuminance)
                {
                    maxLuminance = luminance;
                }
            }
        }

        private static bool IsPlausible(Color32[] pixels, int opaque, float maxLuminance)
        {
            if (pixels == null || pixels.Length == 0)
            {
                return false;
            }

            // Integer form of "opaque share at least 2%". For a 64x64 icon of 4096 pixels,
            // opaque*100 must reach 8192, so at least 82 opaque pixels are needed.
            return opaque * 100 >= pixels.Length * MinimumCoveragePercent && maxLuminance >= MinimumLuminance;
        }

        /// <summary>
        /// Replaces every pixel's colour with the tint scaled by the pixel's brightness, and keeps
        /// the original alpha so the icon's outline is unchanged.
        /// </summary>
        private static Color32[] TintPixels(Color32[] pixels, Color tint)
        {
            Color32[] result = new Color32[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color32 p = pixels[i];
                float luminance = (0.299f * p.r + 0.587f * p.g + 0.114f * p.b) / 255f;

                // Lifting the shadows and adding contrast keeps the tint visible on dark pixels.
                float value = Mathf.Clamp01(Mathf.Lerp(ShadowFactor, 1f, luminance) * Contrast);

                // Examples with a pure red tint: a black pixel gets value 0.45*1.15 = 0.5175 and
                // red 131 after truncation, a luminance of 0.5 gets 0.725*1.15 = 0.834 and red
                // 212, and any luminance above about 0.76 clamps to 1 and red 255.
                result[i] = new Color32(
                    (byte)(tint.r * value * 255f),
                    (byte)(tint.g * value * 255f),
                    (byte)(tint.b * value * 255f),
                    p.a);
            }

            return result;
        }

        /// <summary>
        /// Builds a new texture sized to the sprite's region and a sprite covering all of it. A
        /// pixel count that does not match the region returns null, which sends RecolorIcon on to
        /// rendering.
        /// </summary>
        private static Sprite CreateSprite(Sprite source, Color32[] pixels)
        {
            Texture2D sourceTexture = source.texture;
            Rect region = SourceRegion(source);
            int width = Mathf.RoundToInt(region.width);
            int height = Mathf.RoundToInt(region.height);

            if (sourceTexture == null || pixels == null || pixels.Length != width * height)
            {
                return null;
            }

            Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false)
            {
                name = sourceTexture.name + "_AllTheBones",
                filterMode = sourceTexture.filterMode,
                wrapMode = TextureWrapMode.Clamp
            };
            texture.SetPixels32(pixels);
            texture.Apply();
            // Both the texture and the sprite go into KeepAlive, so the static list keeps them
            // referenced for the rest of the session.
            KeepAlive.Add(texture);

            // Border 0 and a FullRect mesh; the pivot and pixels-per-unit are copied from the
            // source so the new icon sits where the vanilla one did.
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, width, height), GetPivot(source), source.pixelsPerUnit, 0, SpriteMeshType.FullRect);
            KeepAlive.Add(sprite);
            return sprite;
        }

        private static Vector2 GetPivot(Sprite sprite)
        {
            // Some sprites carry a pixel pivot rather than a normalized one.
            Vector2 pivot = sprite.pivot;
            // Example: a pixel pivot of (32, 32) on a 64x64 rect becomes (0.5, 0.5). Pivots of 1
            // or less on both axes are returned as they are.
            if (pivot.x > 1f || pivot.y > 1f)
            {
                return new Vector2(pivot.x / sprite.rect.width, pivot.y / sprite.rect.height);
            }

            return pivot;
        }

        private static Sprite RenderIcon(GameObject prefab)
        {
            try
            {
                // Jotunn's RenderManager draws the prefab's model into a sprite. Exceptions are
                // logged and turned into null, so RecolorIcon ends with its final warning.
                return RenderManager.Instance.Render(prefab);
            }
            catch (Exception e)
            {
                Jotunn.Logger.LogWarning("Rendering an icon for " + prefab.name + " failed: " + e.Message);
                return null;
            }
        }

        private static void TintMaterials(GameObject prefab, Color tint)
        {
            // Shaders with hue and saturation controls are turned grey, the others get a white
            // main texture, so the tint colour is what shows.
            foreach (Renderer renderer in prefab.GetComponentsInChildren<Renderer>(true))
            {
                // Renderer.materials hands back this renderer's own material instances, so the
                // edits below change the prefab's renderers and not the shared material assets.
                foreach (Material material in renderer.materials)
                {
                    if (material == null)
                    {
                        continue;
                    }

                    if (material.HasProperty("_Saturation"))
                    {
                        if (material.HasProperty("_Hue"))
                        {
                            material.SetFloat("_Hue", 0f);
                        }

                        material.SetFloat("_Saturation", -1f);
                    }
                    else if (material.HasProperty("_MainTex"))
                    {
                        material.SetTexture("_MainTex", WhiteTexture());
                    }

                    // _Color is preferred, and _BaseColor is set only for shaders that lack
                    // _Color, so each material receives the tint exactly once.
                    if (material.HasProperty("_Color"))
                    {
                        material.SetColor("_Color", tint);
                    }
                    else if (material.HasProperty("_BaseColor"))
                    {
                        material.SetColor("_BaseColor", tint);
                    }
                }
            }
        }

        /// <summary>
        /// Switches off the particle systems of a prefab.
        ///
        /// Child systems are deactivated together with their GameObjects. The root's own system
        /// is stopped and its renderer disabled instead, because deactivating it would hide the
        /// whole item.
        /// </summary>
        public static void DisableParticles(GameObject prefab)
        {
            // The true argument includes inactive children, so systems that are currently switched
            // off are disabled as well.
            foreach (ParticleSystem system in prefab.GetComponentsInChildren<ParticleSystem>(true))
            {
                if (system.gameObject == prefab)
                {
                    Jotunn.Logger.LogInfo("Switching off the root particle system of " + prefab.name);

                    ParticleSystem.EmissionModule emission = system.emission;
                    emission.enabled = false;
                    // Stop with children and clear also halts sub-emitters and removes particles
                    // already emitted, on top of disabling emission.
                    system.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

                    ParticleSystemRenderer renderer = system.GetComponent<ParticleSystemRenderer>();
                    if (renderer != null)
                    {
                        renderer.enabled = false;
                    }

                    continue;
                }

                Jotunn.Logger.LogInfo("Disabling the particle system '" + system.gameObject.name + "' of " + prefab.name);
                // Deactivating the GameObject also hides any renderers that sit on that child.
                system.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Prefers textureRect, the sprite's area in the texture, when it has a positive size, and
        /// otherwise falls back to the sprite's rect.
        /// </summary>
        private static Rect SourceRegion(Sprite sprite)
        {
            Rect textureRect = sprite.textureRect;
            if (textureRect.width > 0f && textureRect.height > 0f)
            {
                return textureRect;
            }

            return sprite.rect;
        }

        /// <summary>
        /// Loads a 64x64 RGBA32 icon shipped as raw pixels in a .bin file next to the mod.
        ///
        /// Pivot, pixels per unit and filter mode are taken from the source icon, so the
        /// replacement is laid out the way the vanilla one was.
        /// </summary>
        private static Sprite LoadShippedIcon(GameObject prefab, Sprite sourceIcon)
        {
            // Looks for a file named after the prefab; if none exists, this source is skipped
            // without a log line.
            string path = FindIconFile(prefab.name);
            if (path == null)
            {
                return null;
            }

            try
            {
                byte[] file = File.ReadAllBytes(path);
                // 16384 bytes is exactly 64*64 pixels at 4 bytes each, and any other size is
                // rejected.
                if (file.Length != 16384)
                {
                    Jotunn.Logger.LogWarning(string.Format(
                        "Shipped icon {0} has {1} bytes, expected {2}", path, file.Length, 16384));
                    return null;
                }

                Color32[] pixels = new Color32[64 * 64];
                for (int i = 0; i < pixels.Length; i++)
                {
                    // Each pixel takes four consecutive bytes in R, G, B, A order. Because
                    // SetPixels32 fills from the bottom row up, the file's first 256 bytes form
                    // the icon's bottom row.
                    pixels[i] = new Color32(file[i * 4], file[i * 4 + 1], file[i * 4 + 2], file[i * 4 + 3]);
                }

                Texture2D texture = new Texture2D(64, 64, TextureFormat.RGBA32, false)
                {
                    name = prefab.name + "_AllTheBones",
                    wrapMode = TextureWrapMode.Clamp
                };
                if (sourceIcon != null && sourceIcon.texture != null)
                {
                    texture.filterMode = sourceIcon.texture.filterMode;
                }

                texture.SetPixels32(pixels);
                texture.Apply();

                Measure(pixels, out int opaque, out float maxLuminance);
                Jotunn.Logger.LogInfo(string.Format(
                    "Shipped icon of {0}: {1}x{2}, {3}/{4} opaque, max luminance {5:0.00}",
                    prefab.name, texture.width, texture.height, opaque, pixels.Length, maxLuminance));

                // A rejected texture is returned as null before it is added to KeepAlive, so
                // RecolorIcon moves on to the readback.
                if (!IsPlausible(pixels, opaque, maxLuminance))
                {
                    Jotunn.Logger.LogWarning("Shipped icon " + path + " looks empty, ignoring it");
                    return null;
                }

                KeepAlive.Add(texture);

                // The defaults of 100 pixels per unit and a centred pivot apply only when there is
                // no source icon; RecolorIcon always passes one.
                float pixelsPerUnit = sourceIcon != null ? sourceIcon.pixelsPerUnit : 100f;
                Vector2 pivot = sourceIcon != null ? GetPivot(sourceIcon) : new Vector2(0.5f, 0.5f);
                Sprite sprite = Sprite.Create(
                    texture, new Rect(0, 0, texture.width, texture.height), pivot, pixelsPerUnit, 0, SpriteMeshType.FullRect);
                KeepAlive.Add(sprite);
                return sprite;
            }
            catch (Exception e)
            {
                Jotunn.Logger.LogWarning("Loading the shipped icon " + path + " failed: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the first directory that holds a matching file, so the assembly's own folder
        /// wins over the plugin path.
        /// </summary>
        private static string FindIconFile(string prefabId)
        {
            foreach (string directory in IconDirectories())
            {
                string candidate = Path.Combine(directory, prefabId + ".bin");
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }

            return null;
        }

        private static IEnumerable<string> IconDirectories()
        {
            // Where this assembly actually lives, wherever the mod manager installed it.
            string assemblyDirectory = null;
            try
            {
                // Assembly.Location can be empty, for example for an assembly loaded from bytes,
                // and the empty-string check below then skips this directory.
                assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            catch (Exception)
            {
                assemblyDirectory = null;
            }

            if (!string.IsNullOrEmpty(assemblyDirectory))
            {
                yield return Path.Combine(assemblyDirectory, "AllTheBones", "icons");
            }

            // BepInEx's plugin root is searched second, and it may name the same folder as the one
            // above.
            if (!string.IsNullOrEmpty(Paths.PluginPath))
            {
                yield return Path.Combine(Paths.PluginPath, "AllTheBones", "icons");
            }
        }

        /// <summary>
        /// Lazily builds one opaque white 1x1 texture and caches it in the static field, so every
        /// tinted material shares the same instance.
        /// </summary>
        private static Texture2D WhiteTexture()
        {
            if (whiteTexture != null)
            {
                return whiteTexture;
            }

            whiteTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false)
            {
                name = "AllTheBones_White",
                filterMode = FilterMode.Point,
                wrapMode = TextureWrapMode.Clamp
            };
            whiteTexture.SetPixels32(new Color32[] { new Color32(255, 255, 255, 255) });
            whiteTexture.Apply();
            KeepAlive.Add(whiteTexture);

            return whiteTexture;
        }
    }
}
