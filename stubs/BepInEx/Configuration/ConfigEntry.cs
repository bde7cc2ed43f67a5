// Working replacement for BepInEx's ConfigEntry: one setting's value, as bound from its file.
namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        internal ConfigEntry(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
