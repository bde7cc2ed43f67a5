// Stand-in for the game's ZDO, the saved and shared data of a networked object: ints by key hash,
// and its owner.
using System.Collections.Generic;

public class ZDO
{
    private readonly Dictionary<int, int> m_ints = new Dictionary<int, int>();
    public long m_owner;

    public int GetInt(int hash, int defaultValue = 0)
    {
        return m_ints.TryGetValue(hash, out int value) ? value : defaultValue;
    }

    public void Set(int hash, int value)
    {
        m_ints[hash] = value;
    }
}
