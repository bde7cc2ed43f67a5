// Stand-in for the game's ZNetView: ties a GameObject to its ZDO. This process is the only peer.
using UnityEngine;

public class ZNetView : MonoBehaviour
{
    public const long LocalPeer = 1L;
    private ZDO m_zdo;

    private void Awake()
    {
        m_zdo = new ZDO();
    }

    public bool IsValid()
    {
        return m_zdo != null;
    }

    public ZDO GetZDO()
    {
        return m_zdo;
    }

    public void ClaimOwnership()
    {
        m_zdo.m_owner = LocalPeer;
    }
}
