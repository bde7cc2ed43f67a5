// Stand-in for the game's Fermenter, a fermenter. The mod only looks for it.
using UnityEngine;

public class Fermenter : MonoBehaviour
{
}
