// Stand-in for the game's CraftingStation, a crafting station. The mod only looks for it.
using UnityEngine;

public class CraftingStation : MonoBehaviour
{
}
