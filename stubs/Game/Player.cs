// Stand-in for the game's Player: the local player, their eye and reach, and what they aim at.
using UnityEngine;

public class Player : Humanoid
{
    public static Player m_localPlayer;
    public Transform m_eye;
    public int m_interactMask = ~0;
    public int m_removeRayMask = ~0;
    public float m_maxInteractDistance = 5f;
    public float m_maxPlaceDistance = 8f;

    /// <summary>The nearest collider along the camera's ray within interact reach of the eye.</summary>
    public GameObject GetHoverObject()
    {
        GameCamera camera = GameCamera.instance;
        if (camera == null || m_eye == null)
        {
            return null;
        }

        var hits = new RaycastHit[16];
        int count = Physics.RaycastNonAlloc(camera.transform.position, camera.transform.forward, hits, 50f, m_interactMask);
        GameObject hover = null;
        float closest = float.MaxValue;
        for (int i = 0; i < count; i++)
        {
            if (hits[i].distance < closest && Vector3.Distance(hits[i].point, m_eye.position) <= m_maxInteractDistance)
            {
                closest = hits[i].distance;
                hover = hits[i].collider.gameObject;
            }
        }

        return hover;
    }
}
