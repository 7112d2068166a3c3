/*
 * Turns legacy record list entries into dive logs by parsing each record's file under a root
 * folder and attaching the record and its file name.
 */
using Assets.Scripts.Communication.Cloud.Users;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Persistence.LocalCache.Extensions;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using System.Collections.Generic;

namespace Assets.Scripts.DataModels.Extensions
{
    public static class RecordListExtensions
    {
        public static List<DiveLog.DataModel.DiveLog> ToDiveLogs(this RecordList recordList, string optionalroot = null)
        {
            // An explicit root is used verbatim, so it must end with its own separator; the
            // default root appends one.
            var root = optionalroot == null
                ? AccountManager.Instance.GetCurrentDataPath() + "/"
                : optionalroot;

			var diveLogs = new List<DiveLog.DataModel.DiveLog>();
			if (recordList == null)
            {
                return diveLogs;
            }

            foreach (var rec in recordList.Records)
            {
                // A null first parse result is replaced by a blank log, so each record still
                // yields exactly one entry.
                var diveLog = DiveLogUtil.ParseDiveLogFileBasedOnFilename(root + rec.FileName)[0] ?? new DiveLog.DataModel.DiveLog();
                diveLog.DiveLogDetails = rec;
                diveLog.FileName = rec.FileName;
                diveLogs.Add(diveLog);
            }
            return diveLogs;
        }
    }
}
