// Stand-in for UnityEngine.Texture2D. It keeps its pixels; as in Unity, they can be read on the CPU
// only while the texture is readable, and Apply can make it unreadable.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : base(width, height)
        {
        }

        public bool isReadable { get; private set; } = true;

        public Color32[] GetPixels32()
        {
            if (!isReadable)
            {
                throw new UnityException("Texture '" + name + "' is not readable");
            }

            return (Color32[])pixels.Clone();
        }

        public void SetPixels32(Color32[] colors)
        {
            colors.CopyTo(pixels, 0);
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
            isReadable = !makeNoLongerReadable && isReadable;
        }

        /// <summary>Copies a region of RenderTexture.active into this texture at the destination.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture active = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    pixels[(destY + y) * width + destX + x] = active.pixels[((int)source.y + y) * active.width + (int)source.x + x];
                }
            }
        }
    }
}
