// Stand-in for the game's Localization: "$token" from its table, "[token]" when the table has none,
// then "$1", "$2", ... from the arguments.
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class Localization
{
    private readonly Dictionary<string, string> m_translations = new Dictionary<string, string>();

    public static Localization instance { get; } = new Localization();

    public void AddWord(string key, string value)
    {
        m_translations[key] = value;
    }

    public string Localize(string text)
    {
        return Regex.Replace(text, @"\$([A-Za-z_]\w*)",
            match => m_translations.TryGetValue(match.Groups[1].Value, out string word) ? word : "[" + match.Groups[1].Value + "]");
    }

    public string Localize(string text, params string[] words)
    {
        string result = Localize(text);
        // From the last, so that $1 does not eat the start of $10.
        for (int i = words.Length; i >= 1; i--)
        {
            result = result.Replace("$" + i, words[i - 1]);
        }

        return result;
    }
}
