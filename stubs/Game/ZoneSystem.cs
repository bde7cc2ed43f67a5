// Stand-in for the game's ZoneSystem: the ground, here flat at one height.
using UnityEngine;

public class ZoneSystem : MonoBehaviour
{
    public static ZoneSystem instance;
    public float m_groundHeight;

    private void Awake()
    {
        instance = this;
    }

    public float GetGroundHeight(Vector3 position)
    {
        return m_groundHeight;
    }
}
