using System;

namespace QUARITOR.RemoteTime
{
    /// <summary>
    /// The clock that records are stamped with: the device's UTC time corrected by the offset to the
    /// server's clock, which stays 0 until the server's time is known.
    /// </summary>
    public static class RemoteDateTime
    {
        private static long _offsetMs;

        public static DateTime UtcNow => DateTime.UtcNow.AddMilliseconds(_offsetMs);

        /// <summary>0 means the time is the device's own, not yet checked against the server.</summary>
        public static long GetOffsetMs()
        {
            return _offsetMs;
        }

        public static void SetOffsetMs(long offsetMs)
        {
            _offsetMs = offsetMs;
        }
    }
}
