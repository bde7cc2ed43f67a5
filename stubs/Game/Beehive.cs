// Stand-in for the game's Beehive, a beehive. The mod only looks for it.
using UnityEngine;

public class Beehive : MonoBehaviour
{
}
