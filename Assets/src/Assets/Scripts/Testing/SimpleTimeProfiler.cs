/*
 * Times a span of code in milliseconds through static fields that every caller shares. Start must
 * run before Stop or StopLog, and overlapping timings overwrite each other's start and end values.
 */
using System;

using CalraTo;

using UnityEngine;

namespace Assets.Scripts.Testing
{
    public class SimpleTimeProfiler
    {
        public static long StartMs;
        public static long EndMs;
        public static long TotalMs => EndMs - StartMs;

        public static void Start() => StartMs = DateTime.Now.EpochTotalMilliseconds();

        public static long Stop()
        {
            EndMs = DateTime.Now.EpochTotalMilliseconds();
            return TotalMs;
        }

        public static long StopLog(string log)
        {
            Stop();
            Debug.Log($"[{TotalMs}] {log}");
            return TotalMs;
        }
    }
}
