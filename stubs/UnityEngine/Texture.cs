// Stand-in for UnityEngine.Texture: a grid of pixels, rows from the bottom.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal Color32[] pixels;
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;

        protected Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color32[width * height];
        }

        public int width { get; }

        public int height { get; }
    }
}
