// Stand-in for UnityEngine.Time, from a real clock.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static readonly Stopwatch Clock = Stopwatch.StartNew();

        public static float realtimeSinceStartup => (float)Clock.Elapsed.TotalSeconds;

        /// <summary>The real time the last frame took; set by Frame.Run.</summary>
        public static float unscaledDeltaTime { get; internal set; }
    }
}
