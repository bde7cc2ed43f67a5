// Stand-in for the game's Plant: a planted crop that is grown once its grow time of game time has
// passed since it was planted.
using System.Runtime.CompilerServices;
using UnityEngine;

public class Plant : MonoBehaviour
{
    public string m_name = "";
    public float m_growTime = 3000f;
    public GameObject[] m_grownPrefabs = new GameObject[0];
    public ZNetView m_nview;
    private double m_plantedAt;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        m_nview = GetComponent<ZNetView>();
        m_plantedAt = ZNet.m_time;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public float GetGrowTime()
    {
        return m_growTime;
    }

    public double TimeSincePlanted()
    {
        return ZNet.m_time - m_plantedAt;
    }
}
