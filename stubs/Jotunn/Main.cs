// Working replacement for Jotunn's Main: the library's plug-in GUID, which mods depend on.
namespace Jotunn
{
    public class Main
    {
        public const string ModGuid = "com.jotunn.jotunn";
    }
}
