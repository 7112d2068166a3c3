/*
 * Plain holder for the outcome of a dive load: counts, ids, a numeric code and any exception, with
 * both id arrays starting empty rather than null.
 */
using System;

namespace Assets.Scripts.Persistence.LocalCache
{
    public class LoadDivesReport
    {
        public int DiveLogCount { get; set; }
        public int FailedCount { get; set; }
        public int Code { get; set; }
        public Exception Exception { get; set; }
        public string[] DiveLogIds { get; set; } = new string[0];
        public string[] FailedIds { get; set; } = new string[0];
    }
}
