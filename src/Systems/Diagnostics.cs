/*
 * Begin/End pairs around patched code add up call counts, Stopwatch time and the worst single call
 * for each counter. Tick tracks slow frames and garbage collections. Every second Tick logs and
 * zeroes the counters that saw calls, along with the frame and GC tallies. Every ten seconds it
 * counts the treated pieces among all wear instances.
 */
using System.Diagnostics;
using UnityEngine;

/*
 * Development-only instrumentation for tracking frame hitches against this mod's own work.
 *
 * Off by default so that normal play never pays for the clocks or the periodic scans.
 */
namespace AllTheBones.Systems
{
    internal static class Diagnostics
    {
        /// <summary>
        /// Begin, Count and Tick record nothing while this is false. An End whose Begin ran while
        /// it was true still records, since End checks only the start timestamp.
        /// </summary>
        public static bool Enabled;

        /// <summary>
        /// Both start at 0, so the first enabled Tick reports at once and then schedules the next
        /// report.
        /// </summary>
        private static float nextReport;
        private static float nextScaleReport;
        private static int framesOver50;
        private static int framesOver100;
        private static int framesOver200;
        private static float worstFrame;
        /// <summary>
        /// Collection counts at the previous report. The first report after enabling therefore
        /// shows every collection since the process started.
        /// </summary>
        private static int lastGc0;
        private static int lastGc1;
        private static int lastGc2;

        public static readonly Counter GetSupport = new Counter("GetSupportPostfix");
        public static readonly Counter UpdateWear = new Counter("UpdateWearPrefix");
        public static readonly Counter ZdoRead = new Counter("TreatmentStoreRead");
        public static readonly Counter GrowTime = new Counter("GetGrowTimePostfix");
        public static readonly Counter UseItem = new Counter("UseItemPrefix");

        public static readonly Counter VanillaUpdateWear = new Counter("vanillaUpdateWear");
        public static readonly Counter VanillaUpdateSupport = new Counter("vanillaUpdateSupport");
        public static readonly Counter VanillaClearCacheRpc = new Counter("vanillaClearCacheRpc");

        /// <summary>
        /// Fixed order in which ReportInterval logs counters; a counter left out of this array is
        /// updated but never logged or reset.
        /// </summary>
        private static readonly Counter[] All =
        {
            GetSupport, UpdateWear, ZdoRead, GrowTime, UseItem,
            VanillaUpdateWear, VanillaUpdateSupport, VanillaClearCacheRpc
        };

        /*
         * Zero when disabled so the End call can skip itself with one comparison.
         */
        public static long Begin()
        {
            return Enabled ? Stopwatch.GetTimestamp() : 0;
        }

        public static void End(Counter counter, long startedAt, bool flagged = false)
        {
            // A zero start means Begin ran while disabled.
            if (startedAt == 0 || counter == null)
            {
                return;
            }

            long elapsed = Stopwatch.GetTimestamp() - startedAt;
            counter.Calls++;
            counter.Ticks += elapsed;
            if (elapsed > counter.WorstTicks)
            {
                counter.WorstTicks = elapsed;
            }

            if (flagged)
            {
                counter.Flagged++;
            }
        }

        /// <summary>
        /// Counts a call without timing it, so the logged time and worst stay at zero for counters
        /// fed only this way.
        /// </summary>
        public static void Count(Counter counter)
        {
            if (Enabled && counter != null)
            {
                counter.Calls++;
            }
        }

        /*
         * Called once per frame.
         */
        public static void Tick()
        {
            if (!Enabled)
            {
                return;
            }

            float now = Time.realtimeSinceStartup;
            float frame = Time.unscaledDeltaTime;
            if (frame > worstFrame)
            {
                worstFrame = frame;
            }

            // The thresholds nest, so a 0.15 s frame adds to both the 50 ms and 100 ms tallies but
            // not to the 200 ms one.
            if (frame > 0.05f)
            {
                framesOver50++;
            }

            if (frame > 0.10f)
            {
                framesOver100++;
            }

            if (frame > 0.20f)
            {
                framesOver200++;
            }

            if (now >= nextReport)
            {
                // The next deadline is set from now rather than from the old deadline, so a long
                // stall delays later reports instead of causing a burst of them.
                nextReport = now + 1f;
                ReportInterval();
            }

            if (now >= nextScaleReport)
            {
                nextScaleReport = now + 10f;
                ReportScale();
            }
        }

        private static double Ms(long ticks)
        {
            return ticks * 1000.0 / Stopwatch.Frequency;
        }

        private static void ReportInterval()
        {
            foreach (Counter counter in All)
            {
                if (counter.Calls <= 0)
                {
                    continue;
                }

                Jotunn.Logger.LogInfo($"[ATB-DIAG] {counter.Name} calls={counter.Calls} time={Ms(counter.Ticks):0.00}ms " +
                                      $"worst={Ms(counter.WorstTicks):0.00}ms flagged={counter.Flagged}");
                // Each logged counter restarts from zero, so every line covers about one second.
                counter.Reset();
            }

            int gc0 = System.GC.CollectionCount(0);
            int gc1 = System.GC.CollectionCount(1);
            int gc2 = System.GC.CollectionCount(2);
            // Bytes divided by 1048576, so 52,428,800 bytes logs as 50MB.
            Jotunn.Logger.LogInfo($"[ATB-DIAG] frames>50ms={framesOver50} >100ms={framesOver100} >200ms={framesOver200} " +
                                  $"worstFrame={worstFrame * 1000f:0}ms gc0=+{gc0 - lastGc0} gc1=+{gc1 - lastGc1} " +
                                  $"gc2=+{gc2 - lastGc2} managed={System.GC.GetTotalMemory(false) / 1048576L}MB");

            framesOver50 = 0;
            framesOver100 = 0;
            framesOver200 = 0;
            worstFrame = 0f;
            lastGc0 = gc0;
            lastGc1 = gc1;
            lastGc2 = gc2;
        }

        private static void ReportScale()
        {
            // Each treated check goes through GetTreatments, so this scan adds its own ZdoRead
            // calls to the next interval's figures.
            var all = WearNTear.GetAllInstances();
            if (all == null)
            {
                return;
            }

            int treated = 0;
            foreach (WearNTear wearNTear in all)
            {
                if (wearNTear != null && TreatmentStore.IsTreated(wearNTear.m_nview))
                {
                    treated++;
                }
            }

            Jotunn.Logger.LogInfo($"[ATB-DIAG] scale pieces={all.Count} treated={treated}");
        }
    }
}
