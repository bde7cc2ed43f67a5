// Working replacement for BepInEx's BepInDependency attribute: names a plug-in this one needs. The
// libraries it names here are linked in, so the loader has nothing to wait for.
using System;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public BepInDependency(string DependencyGUID)
        {
        }
    }
}
