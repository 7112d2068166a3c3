using System;
using System.Collections.Generic;

namespace Assets.Scripts.Persistence.LocalCache
{
    public static partial class DiveLogExternalDatabaseUtil
    {
        /// <summary>
        /// What an import of another dive log database brings in.
        /// </summary>
        public enum SWCDBImportDiveLogType
        {
            LogData
        }

        /// <summary>
        /// The import type this build uses for database files.
        /// </summary>
        public static readonly SWCDBImportDiveLogType BuildImportType = SWCDBImportDiveLogType.LogData;

        /// <summary>
        /// The outcome of an import: the dives brought in and what went wrong.
        /// </summary>
        public class ImportDiveLogLogDataReport
        {
            public string[] IdsImported { get; set; } = new string[0];
            public List<string> Errors { get; set; } = new List<string>();
            public List<Exception> Exceptions { get; set; } = new List<Exception>();
        }
    }
}
