// Working replacement for Jotunn's SynchronizationMode attribute, which tells how strictly a mod's
// admin-only settings follow the server. There is no server here to follow.
using System;

namespace Jotunn.Utils
{
    public enum AdminOnlyStrictness
    {
        Always
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SynchronizationModeAttribute : Attribute
    {
        public SynchronizationModeAttribute(AdminOnlyStrictness strictness)
        {
        }
    }
}
