// Stand-in for the game's Feast, a feast table. The mod only looks for it.
using UnityEngine;

public class Feast : MonoBehaviour
{
}
