// Stand-in for the game's Incinerator, an incinerator. The mod only looks for it.
using UnityEngine;

public class Incinerator : MonoBehaviour
{
}
