// Stand-in for the game's ItemStand, an item stand. The mod only looks for it.
using UnityEngine;

public class ItemStand : MonoBehaviour
{
}
