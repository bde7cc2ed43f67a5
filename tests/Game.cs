// The mod started once for the whole run, as Harmony's patches are process-wide, in the world that
// the example builds; a fresh example process for a start with another config; and what the game
// prints.
using System;
using System.Diagnostics;
using System.IO;
using AllTheBones.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AllTheBones.Tests
{
    internal static class Game
    {
        public const int BoneMealSlot = 0, MealBagSlot = 1, BoneGlueSlot = 2, BoneCementSlot = 3, IvoryPowderSlot = 4;
        private static World world;
        private static int sites;

        public static string Folder { get; } = Path.Combine(Path.GetTempPath(), "AllTheBones-tests", Guid.NewGuid().ToString("N"));

        public static string StartLog { get; private set; }

        public static World World
        {
            get
            {
                if (world == null)
                {
                    // A first frame, as the example runs, brings the Meal Bag ring into being.
                    StartLog = Capture(() => (world = World.Start(Folder)).Frames(1));
                    for (int slot = 0; slot < 5; slot++)
                    {
                        world.Player.GetInventory().GetItemAt(slot, 0).m_stack = 1000;
                    }
                }

                return world;
            }
        }

        public static Player Player => World.Player;

        /// <summary>Moves the player to a new spot, far from every other test's plants and pieces.</summary>
        public static Vector3 NewSite()
        {
            var site = new Vector3(100f * ++sites, World.Ground, 100f);
            Player.transform.position = site;
            return site;
        }

        public static int Count(int slot)
        {
            return Player.GetInventory().GetItemAt(slot, 0).m_stack;
        }

        public static string Use(int slot)
        {
            return Capture(() => World.Use(slot));
        }

        public static string Capture(Action action)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }

            return output.ToString();
        }

        /// <summary>Runs the example in its own process with the given .cfg and actions, and returns its output.</summary>
        public static string RunExample(string config, string actions)
        {
            string folder = Path.Combine(Path.GetTempPath(), "AllTheBones-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "BepInEx", "config"));
            File.WriteAllText(Path.Combine(folder, "BepInEx", "config", "com.solrinix.AllTheBones.cfg"), config);
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "AllTheBones.Example.dll")}\" \"{folder}\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using Process process = Process.Start(start);
            process.StandardInput.Write(actions + "\nquit\n");
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }
}
