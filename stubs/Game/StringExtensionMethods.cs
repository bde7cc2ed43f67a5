// Stand-in for the game's string extensions: a hash that stays the same on every run and machine,
// unlike string.GetHashCode.
public static class StringExtensionMethods
{
    public static int GetStableHashCode(this string text)
    {
        unchecked
        {
            int hash = 17;
            foreach (char character in text)
            {
                hash = hash * 31 + character;
            }

            return hash;
        }
    }
}
