// Working replacement for BepInEx's ConfigFile: settings by section and key in a text file that a
// user can edit. Bind takes the file's value, or writes the default with its description when the
// file has none.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        private readonly string path;
        // Values by section, then key, in the order of the file.
        private readonly Dictionary<string, Dictionary<string, string>> values = new Dictionary<string, Dictionary<string, string>>();
        private readonly Dictionary<string, string> descriptions = new Dictionary<string, string>();

        public ConfigFile(string configPath, bool saveOnInit)
        {
            path = configPath;
            if (File.Exists(path))
            {
                Read();
            }
            else if (saveOnInit)
            {
                Save();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            descriptions[section + "." + key] = description;
            if (!values.TryGetValue(section, out Dictionary<string, string> keys))
            {
                keys = values[section] = new Dictionary<string, string>();
            }

            if (keys.TryGetValue(key, out string text))
            {
                // A file value goes through Convert.ChangeType, so an enum or an unparsable value
                // throws here. BepInEx reads enums, and it logs and ignores a value it cannot
                // parse.
                return new ConfigEntry<T>((T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));
            }

            keys[key] = Convert.ToString(defaultValue, CultureInfo.InvariantCulture);
            Save();
            return new ConfigEntry<T>(defaultValue);
        }

        private void Read()
        {
            Dictionary<string, string> keys = null;
            foreach (string line in File.ReadAllLines(path))
            {
                string trimmed = line.Trim();
                if (trimmed.StartsWith("[") && trimmed.EndsWith("]"))
                {
                    keys = values[trimmed.Substring(1, trimmed.Length - 2)] = new Dictionary<string, string>();
                }
                else if (keys != null && !trimmed.StartsWith("#") && trimmed.Contains("="))
                {
                    int equals = trimmed.IndexOf('=');
                    keys[trimmed.Substring(0, equals).Trim()] = trimmed.Substring(equals + 1).Trim();
                }
            }
        }

        private void Save()
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<string, Dictionary<string, string>> section in values)
            {
                text.AppendLine("[" + section.Key + "]").AppendLine();
                foreach (KeyValuePair<string, string> entry in section.Value)
                {
                    if (descriptions.TryGetValue(section.Key + "." + entry.Key, out string description))
                    {
                        // Only a description line is written above each key. BepInEx also writes
                        // the setting type and default value as comments.
                        text.AppendLine("## " + description);
                    }

                    text.AppendLine(entry.Key + " = " + entry.Value).AppendLine();
                }
            }

            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text.ToString());
        }
    }
}
