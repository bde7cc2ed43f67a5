// Stand-in for the game's Heightmap, the terrain. The mod only looks for it.
using UnityEngine;

public class Heightmap : MonoBehaviour
{
}
