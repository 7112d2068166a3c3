/*
 * Keeps named timers in one static dictionary shared by the whole program, so any caller can
 * start, stop, read or reset a timer by its string tag without holding a Stopwatch object.
 * NamedStopwatch creates a timer on first use of a tag, and its FormattedElapsed passes the stored
 * Stopwatch to StopWatchTools for text output. TaggedStopWatch is a Stopwatch that carries its own
 * tag and uses the same formatter. The dictionary is never emptied, so every tag ever started or
 * reset stays in it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Assets.Scripts.Analytics
{
    class NamedStopwatch
    {
        //Create a Dictionary Store of Timers that we can reference and start. start start start start as many as you want
        static Dictionary<string, Stopwatch> stopwatches = new Dictionary<string, Stopwatch>();


        /// <summary>
        /// Restarts from zero on every call, so calling Start twice with the same tag discards the
        /// first interval instead of continuing it.
        /// </summary>
        public static void Start(string tag)
        {
            if (!stopwatches.ContainsKey(tag))
            {
                stopwatches[tag] = new Stopwatch();
            }

            stopwatches[tag].Reset();
            stopwatches[tag].Start();
        }

        /// <summary>
        /// An unknown tag is ignored and no timer is created.
        /// </summary>
        public static void Stop(string tag)
        {
            if (stopwatches.ContainsKey(tag))
            {
                stopwatches[tag].Stop();
            }
        }


        /// <summary>
        /// Returns TimeSpan.MinValue for a tag that was never started or reset; callers must check
        /// for that value rather than for zero.
        /// </summary>
        public static TimeSpan Elapsed(string tag)
        {
            if (stopwatches.ContainsKey(tag))
            {
                return stopwatches[tag].Elapsed;
            }
            else
            {
                return TimeSpan.MinValue;
            }
        }


        /// <summary>
        /// For a new tag this creates a stopped timer, so Elapsed then returns zero instead of
        /// MinValue.
        /// </summary>
        public static void Reset(string tag)
        {
            if (!stopwatches.ContainsKey(tag))
            {
                stopwatches[tag] = new Stopwatch();
            }
            else
            {
                stopwatches[tag].Reset();
            }
        }


        public static string FormattedElapsed(string tag)
        {
            if (!stopwatches.ContainsKey(tag))
            {
                // For an unknown tag this returns a message listing the known tags, e.g. "load not
                // available from [boot, login]", instead of throwing.
                return tag + " not available from [" + string.Join(", ", stopwatches.Keys.ToArray()) + "]";
            }
            return StopWatchTools.FormattedElapsed(
                stopwatches[tag], 
                tag
                );
        }

        /// <summary>
        /// Stops every timer in the shared dictionary without removing any, so this affects tags
        /// used by all callers, not just this instance.
        /// </summary>
        public void Dispose()
        {
            foreach (var sw in stopwatches)
            {
                sw.Value.Stop();
            }
        }
    }

    public static class StopWatchTools
    {
        /// <summary>
        /// Formats as name then HH:MM:SS.hh, with hundredths taken as Milliseconds / 10; 1 h 2 min
        /// 3 s 456 ms prints "name 01:02:03.45". Days are not shown, so 25 hours prints as 01
        /// hours.
        /// </summary>
        public static string FormattedElapsed(Stopwatch watch, string name, string prefix = "", string suffix = "")
        {
            var ts = watch.Elapsed;

            // Format and display the TimeSpan value.
            var stopWatchString = string.Format("{0} {1:00}:{2:00}:{3:00}.{4:00}", name, ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 10);

            return prefix + stopWatchString + suffix;
        }
    }

    public class TaggedStopWatch : Stopwatch
    {
        public string Tag { get; set; }

        public TaggedStopWatch(string tag)
        {
            Tag = tag;
        }

        /// <summary>
        /// Hides Stopwatch.Start rather than overriding it, so the restart happens only when called
        /// through a TaggedStopWatch reference; a call through a plain Stopwatch reference resumes
        /// instead.
        /// </summary>
        public void Start()
        {
            Restart();
        }

        /// <summary>
        /// With printTag false the name slot is empty, so the result starts with a space before the
        /// time.
        /// </summary>
        public string FormattedElapsed(string prefix = "", string suffix = "", bool printTag = true)
        {
            return StopWatchTools.FormattedElapsed(this, printTag ? Tag : "", prefix, suffix);
        }
    }
}
