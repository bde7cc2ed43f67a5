// Stand-in for UnityEngine.MonoBehaviour: a script component. Its Awake runs when it is added and
// its Update once a frame (see Frame).
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
    }
}
