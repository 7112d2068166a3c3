/*
 * Collects sync diagnostics and writes them to a report file in each user's data-service
 * directory. Log sends a message to the Unity console through the event queue and also adds it to
 * the context's log list, which WriteReportLogs later writes out as its Output Logs section. File
 * writes also go through the event queue. The report header replaces the file, and each later
 * section is appended with a dashed separator, its name and a UTC timestamp.
 * CreateDeleteItemListReport builds the text lines for delete planning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Sync.SyncV3;
using Assets.Scripts.UI;
using QuabeRix.App;
using RalbeVia;
using CalraTo;
using QUARITOR.RemoteTime;
using UnityEngine;

namespace Assets.Scripts.Sync.SyncV4
{
    public class SyncDiagnosticUtil
    {
        /// <summary>
        /// The console write waits in the event queue, but the context log gets the message at
        /// once, so context.Logs can hold it before the queued Debug.Log has run.
        /// </summary>
        public static void Log(string message, SyncProcessContext context = null)
        {
            EventProcessor.instance.QueueEvent(() => { Debug.Log(message); });
            if (context != null) context.Logs.Add(message);
        }


        /// <summary>
        /// Overwrites the whole file, so any earlier report with the same name is lost.
        /// </summary>
        public static void WriteReportToFile(string userName, string filename, string report)
        {
            EventProcessor.instance.QueueEvent(() =>
            {
                File.WriteAllText(Path.Combine(ProfileDirectory.GetDataServicePathDirectory(userName), filename), report);
            });
        }

        public static void AppendTextToFile(string userName, string filename, string sectionName, string report)
        {
            EventProcessor.instance.QueueEvent(() =>
            {
                var directory = Path.Combine(ProfileDirectory.GetDataServicePathDirectory(userName), filename);
                // Reassigns the captured parameter, so the separator, the section name and the
                // current UTC time wrap the text just before it is appended.
                report = $"\n--------------\n{sectionName} {DateTime.UtcNow:yyyy-MM-dd HH:mm:ss} \n{report}\n"; 
                File.AppendAllText(directory, report);
            });
        }

        /// <summary>
        /// Needs context.SyncV3Result and context.Credentials to be set. The header write is queued
        /// first and every section is queued after it as an append, so the sections follow the
        /// header in queue order.
        /// </summary>
        public static void WriteReportLogs(SyncProcessContext context)
        {
            var v3SyncResult = context.SyncV3Result;

            var report = "SyncReport\n";
            report += $"Started At:        {context.SyncedAt:yyyy-MM-dd HH:mm:ss}\n";
            report += $"Completed At:      {DateTime.UtcNow:yyyy-MM-dd HH:mm:ss}\n";
            report += $"Remote UTC Time:   {RemoteDateTime.UtcNow:yyyy-MM-dd HH:mm:ss}\n";
            report += $"Remote Local Time: {RemoteDateTime.UtcNow.ToLocalTime():yyyy-MM-dd HH:mm:ss}\n";
            report += $"Remote Offset MS:  {RemoteDateTime.GetOffsetMs()}\n";
            report += $"OS:                {Environment.OSVersion.VersionString}\n";
            report += $"Platform:          {SWCApp.Player}\n";
            report += $"Version:           {SWCApp.AppVersion}\n";
            report += $"User:              {context.UserName} [{context.Credentials.IdentityId}]\n";
            
            
            
            
            
            WriteReportToFile(context.UserName, "SyncReport.txt", report);
            AppendTextToFile(context.UserName, "SyncReport.txt", "Dive Log Planning Report", context.DiveLogPlanningReport);
            AppendTextToFile(context.UserName, "SyncReport.txt", "Delete Planning Report", string.Join("\n", context.DeleteReport));
            AppendTextToFile(context.UserName, "SyncReport.txt", "Detail Planning Report", context.DetailPlanningReport);
            AppendTextToFile(context.UserName, "SyncReport.txt", "Merge Reports", string.Join("\n", context.MergeReports));
            AppendTextToFile(context.UserName, "SyncReport.txt", "Sync Result", v3SyncResult.ToJson(Newtonsoft.Json.Formatting.Indented));
            AppendTextToFile(context.UserName, "SyncReport.txt", "Output Logs", string.Join("\n", context.Logs));
            AppendTextToFile(context.UserName, "SyncReport.txt", "Neptune Sync Report", string.Join("\n", context.NeptuneSyncReport));
        }

        /// <summary>
        /// Emits a count line, then one line per sync item with its log time, its id, and the
        /// deleted-at time from the matching delete metadata. The deleted-at time is blank when no
        /// key matches, because the null-conditional returns null.
        /// </summary>
        public static string[] CreateDeleteItemListReport(Dictionary<string, SyncV3Metadata> deleteItems, LogDataSyncItem[] syncItems, string itemPrefix)
        {
            var result = new List<string>();
            result.Add($"\n{itemPrefix} Count {syncItems.Length}");
            foreach(var item in syncItems)
            {
                // Takes the first item with this log_id, which is the item itself unless an
                // earlier entry shares the id.
                var logDate = DateTimeExtensions.FromUnixTimeStamp(DateTime.Now, syncItems.FirstOrDefault(y => y.log_id == item.log_id).modified_unixtime);
                var metaDate = deleteItems.FirstOrDefault(y => y.Key == item.log_id).Value?.LastModifiedServerTime;
                result.Add($"{itemPrefix} logTime[{logDate}] deletedAt[{metaDate}] Id[{item.log_id}]");
            }
            
            return result.ToArray();
        }
    }
}
