// Working replacement for Jotunn's CustomLocalization: a mod's translations. The game here speaks
// English, so those are handed to its Localization and the other languages are set aside.
using System.Collections.Generic;

namespace Jotunn.Entities
{
    public class CustomLocalization
    {
        public void AddTranslation(string language, Dictionary<string, string> tokens)
        {
            if (language != "English")
            {
                return;
            }

            foreach (KeyValuePair<string, string> token in tokens)
            {
                Localization.instance.AddWord(token.Key, token.Value);
            }
        }
    }
}
