using System;

namespace Assets.Scripts.Sync.SyncV4
{
    /// <summary>
    /// When one stage of a sync started and ended. A value type, so a context's logs can be
    /// stamped without being created first.
    /// </summary>
    public struct DateTimeLog
    {
        public DateTime Start;
        public DateTime End;

        public TimeSpan Duration => End - Start;
    }
}
