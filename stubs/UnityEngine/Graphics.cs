// Stand-in for UnityEngine.Graphics: the one draw the mod asks for, a blit.
namespace UnityEngine
{
    public static class Graphics
    {
        /// <summary>
        /// Fills the destination with the region of the source that the scale and offset choose,
        /// in texture coordinates, taking the nearest pixel. A GPU reads any texture, readable or
        /// not.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest, Vector2 scale, Vector2 offset)
        {
            for (int y = 0; y < dest.height; y++)
            {
                for (int x = 0; x < dest.width; x++)
                {
                    int sourceX = Clamp((int)((offset.x + scale.x * (x + 0.5f) / dest.width) * source.width), source.width);
                    int sourceY = Clamp((int)((offset.y + scale.y * (y + 0.5f) / dest.height) * source.height), source.height);
                    dest.pixels[y * dest.width + x] = source.pixels[sourceY * source.width + sourceX];
                }
            }
        }

        private static int Clamp(int value, int size)
        {
            return value < 0 ? 0 : value >= size ? size - 1 : value;
        }
    }
}
