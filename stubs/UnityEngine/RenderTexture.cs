// Stand-in for UnityEngine.RenderTexture: a texture drawn into on the GPU, here a plain pixel grid.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        private RenderTexture(int width, int height) : base(width, height)
        {
        }

        /// <summary>The target that draws and ReadPixels use.</summary>
        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            return new RenderTexture(width, height);
        }

        /// <summary>There is no pool to hand it back to; the texture is simply let go.</summary>
        public static void ReleaseTemporary(RenderTexture temporary)
        {
        }
    }
}
