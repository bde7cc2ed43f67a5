// Working replacement for Jotunn's LocalizationManager: hands a mod its CustomLocalization.
using Jotunn.Entities;

namespace Jotunn.Managers
{
    public class LocalizationManager
    {
        public static LocalizationManager Instance { get; } = new LocalizationManager();

        public CustomLocalization GetLocalization()
        {
            return new CustomLocalization();
        }
    }
}
