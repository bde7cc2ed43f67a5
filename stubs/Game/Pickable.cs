// Stand-in for the game's Pickable, something that can be picked, such as a grown crop. The mod only looks for it.
using UnityEngine;

public class Pickable : MonoBehaviour
{
}
