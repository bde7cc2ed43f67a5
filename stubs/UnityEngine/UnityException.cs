// Stand-in for UnityEngine.UnityException, which the engine throws for a misuse such as reading an
// unreadable texture.
namespace UnityEngine
{
    public class UnityException : System.Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
