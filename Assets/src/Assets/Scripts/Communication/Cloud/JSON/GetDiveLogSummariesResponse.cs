/*
 * Data shapes for a dive log summary listing: a root object wraps a data block holding the summary
 * items together with Count and ScannedCount integers.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Communication.Cloud.JSON
{
    public class GetDiveLogSummariesResponse
    {
        /// <summary>
        /// Timestamp is nullable, so an item may arrive without a time.
        /// </summary>
        public class Item
        {
            public DateTime? Timestamp { get; set; }
            public string DiveID { get; set; }
            public bool Deleted { get; set; }
        }

        public class Data
        {
            public List<Item> Items { get; set; }
            public int Count { get; set; }
            public int ScannedCount { get; set; }
        }

        public class RootObject
        {
            public Data data { get; set; }
        }

    }
}
