/*
 * Extends a log_data row with a header mode and source device.
 */
using System;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    public class LogDataDTO : log_data
    {
        public int header_mode { get; set; }

        public String source_device { get; set; }
    }
}
