// Stand-in for UnityEngine.ParticleSystemRenderer: the renderer of a particle system.
namespace UnityEngine
{
    public class ParticleSystemRenderer : Renderer
    {
    }
}
