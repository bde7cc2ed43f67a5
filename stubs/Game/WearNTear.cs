// Stand-in for the game's WearNTear: a building piece's health, material and support. Plainly, every
// piece stands on its own with its material's full support, it always rains, and nothing has a roof.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class WearNTear : MonoBehaviour
{
    /// <summary>Health lost a second of game time by a piece that wears in the rain.</summary>
    public const float RainDamage = 0.01f;

    private static readonly List<WearNTear> s_allInstances = new List<WearNTear>();
    public ZNetView m_nview;
    public Piece m_piece;
    public MaterialType m_materialType;
    public bool m_noRoofWear = true;
    public float m_health = 100f;
    private float m_support;
    private bool m_supportCached;
    private double m_lastWear;

    public enum MaterialType
    {
        Wood,
        Stone,
        Iron,
        HardWood
    }

    private void Awake()
    {
        m_nview = GetComponent<ZNetView>();
        m_piece = GetComponent<Piece>();
        m_lastWear = ZNet.m_time;
        s_allInstances.Add(this);
    }

    public static List<WearNTear> GetAllInstances()
    {
        return s_allInstances;
    }

    /// <summary>Wears the piece by the game time that passed since its last frame.</summary>
    private void Update()
    {
        float time = (float)(ZNet.m_time - m_lastWear);
        m_lastWear = ZNet.m_time;
        UpdateWear(time);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateWear(float time)
    {
        if (m_noRoofWear)
        {
            m_health -= RainDamage * time;
        }

        if (!m_supportCached)
        {
            UpdateSupport();
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetSupport()
    {
        return m_support;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateSupport()
    {
        GetMaterialProperties(out float maxSupport, out _, out _, out _);
        m_support = maxSupport;
        m_supportCached = true;
    }

    public void ClearCachedSupport()
    {
        RPC_ClearCachedSupport(ZNetView.LocalPeer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void RPC_ClearCachedSupport(long sender)
    {
        m_supportCached = false;
    }

    /// <summary>Plain figures for each material: the stronger the material, the less it loses a metre up.</summary>
    public void GetMaterialProperties(out float maxSupport, out float minSupport, out float horizontalLoss, out float verticalLoss)
    {
        switch (m_materialType)
        {
            case MaterialType.Stone:
                (maxSupport, minSupport, horizontalLoss, verticalLoss) = (1000f, 100f, 1f, 0.125f);
                break;
            case MaterialType.Iron:
                (maxSupport, minSupport, horizontalLoss, verticalLoss) = (1500f, 20f, 0.08f, 0.08f);
                break;
            case MaterialType.HardWood:
                (maxSupport, minSupport, horizontalLoss, verticalLoss) = (140f, 10f, 0.1f, 0.1f);
                break;
            default:
                (maxSupport, minSupport, horizontalLoss, verticalLoss) = (100f, 10f, 0.15f, 0.2f);
                break;
        }
    }
}
