// Working replacement for Jotunn's config extensions: BindConfig binds a setting, marked synced or
// not. There is no server here to sync from, so the mark changes nothing.
using BepInEx.Configuration;

namespace Jotunn.Extensions
{
    public static class ConfigExtensions
    {
        public static ConfigEntry<T> BindConfig<T>(this ConfigFile config, string section, string key, T defaultValue, string description, bool synced = true)
        {
            return config.Bind(section, key, defaultValue, description);
        }
    }
}
