// Stand-in for the game's network clock: the game time in seconds, which the host moves on.
public static class ZNet
{
    public static double m_time;
}
