// Stand-in for UnityEngine.Shader. There is no renderer here, so no shader is built in and Find finds
// none; callers take the fallbacks they have for a missing shader.
namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return null;
        }
    }
}
