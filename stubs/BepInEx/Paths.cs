// Working replacement for BepInEx's Paths: the folders of the game's BepInEx install, set by the
// Chainloader.
namespace BepInEx
{
    public static class Paths
    {
        public static string PluginPath { get; internal set; }

        public static string ConfigPath { get; internal set; }
    }
}
