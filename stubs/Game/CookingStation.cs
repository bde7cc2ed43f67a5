// Stand-in for the game's CookingStation, a cooking station. The mod only looks for it.
using UnityEngine;

public class CookingStation : MonoBehaviour
{
}
