// Stand-in for the game's Container, a chest's storage. The mod only looks for it.
using UnityEngine;

public class Container : MonoBehaviour
{
}
