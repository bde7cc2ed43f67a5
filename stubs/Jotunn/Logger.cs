// Working replacement for Jotunn's Logger: prints to the console.
namespace Jotunn
{
    /// <summary>
    /// Jotunn logs through BepInEx log sources; this writes straight to the console.
    /// </summary>
    public static class Logger
    {
        public static void LogInfo(object data)
        {
            System.Console.WriteLine("[Info   :   Jotunn] " + data);
        }

        public static void LogWarning(object data)
        {
            System.Console.WriteLine("[Warning:   Jotunn] " + data);
        }

        public static void LogError(object data)
        {
            System.Console.WriteLine("[Error  :   Jotunn] " + data);
        }
    }
}
