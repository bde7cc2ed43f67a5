// Stand-in for the game's TeleportWorld, a portal. The mod only looks for it.
using UnityEngine;

public class TeleportWorld : MonoBehaviour
{
}
