// Working replacement for BepInEx's Chainloader: loads the assemblies in the plugins folder and puts
// each [BepInPlugin] class of theirs onto a GameObject, which runs its Awake.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static void Start(string gameRoot)
        {
            Paths.PluginPath = Path.Combine(gameRoot, "BepInEx", "plugins");
            Paths.ConfigPath = Path.Combine(gameRoot, "BepInEx", "config");
            var manager = new GameObject("BepInEx_Manager");
            foreach (string file in Directory.GetFiles(Paths.PluginPath, "*.dll", SearchOption.AllDirectories))
            {
                foreach (Type type in Load(file).GetTypes().Where(type => type.IsDefined(typeof(BepInPlugin))))
                {
                    BepInPlugin info = type.GetCustomAttribute<BepInPlugin>();
                    Console.WriteLine($"[Info   :   BepInEx] Loading [{info.Name} {info.Version}]");
                    manager.AddComponent(type);
                }
            }
        }

        /// <summary>An assembly that this process already holds under the same name is used as it is.</summary>
        private static Assembly Load(string file)
        {
            string name = AssemblyName.GetAssemblyName(file).Name;
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => assembly.GetName().Name == name)
                ?? Assembly.LoadFrom(file);
        }
    }
}
