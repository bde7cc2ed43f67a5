// Stand-in for the game's Smelter, a smelter or kiln. The mod only looks for it.
using UnityEngine;

public class Smelter : MonoBehaviour
{
}
