// Plain stand-in for Jotunn's RenderManager, which draws a prefab's model into an icon. There is no
// renderer here: the icon is the model's first material colour on a 64 x 64 square.
using UnityEngine;

namespace Jotunn.Managers
{
    public class RenderManager
    {
        public static RenderManager Instance { get; } = new RenderManager();

        public Sprite Render(GameObject target)
        {
            Renderer renderer = target.GetComponentInChildren<Renderer>(true);
            Color color = renderer != null && renderer.sharedMaterial != null ? renderer.sharedMaterial.color : new Color(1f, 1f, 1f);
            var texture = new Texture2D(64, 64, TextureFormat.RGBA32, false) { name = target.name + "_render" };
            var pixel = new Color32((byte)(color.r * 255f), (byte)(color.g * 255f), (byte)(color.b * 255f), 255);
            var pixels = new Color32[64 * 64];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = pixel;
            }

            texture.SetPixels32(pixels);
            return Sprite.Create(texture, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f), 100f, 0, SpriteMeshType.FullRect);
        }
    }
}
