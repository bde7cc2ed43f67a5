// Stand-in for the game's StationExtension, an extension of a crafting station. The mod only looks for it.
using UnityEngine;

public class StationExtension : MonoBehaviour
{
}
