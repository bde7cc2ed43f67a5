// Stand-ins for the Unity enums that the mod passes, with the members it names.
namespace UnityEngine
{
    /// <summary>
    /// RGBA32 is 0 here; in Unity it is 4.
    /// </summary>
    public enum TextureFormat
    {
        RGBA32
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    public enum RenderTextureReadWrite
    {
        sRGB
    }

    public enum FilterMode
    {
        Point,
        Bilinear
    }

    /// <summary>
    /// Clamp is 0 here; in Unity it is 1.
    /// </summary>
    public enum TextureWrapMode
    {
        Clamp
    }

    public enum SpriteMeshType
    {
        FullRect
    }

    public enum LineAlignment
    {
        View
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off
    }
}
