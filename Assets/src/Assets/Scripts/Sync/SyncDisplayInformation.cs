/*
 * Turns raw sync progress events into short localized status lines for display, and writes the
 * timing and change counts of a run to the Unity log. The progress text is matched against marker
 * substrings to pick a localized phrase, and a percentage is appended from the event's numerator
 * and denominator. The metrics dump reads the local and remote V3 reports and the two time logs
 * carried by the sync context.
 */
using System;
using Assets.Scripts.Sync.SyncV4;
using UnityEngine;
using I2.Loc;
using Assets.Scripts.UI.Helpers;

namespace Assets.Scripts.Sync
{
    public class SyncDisplayInformation
    {
        /// <summary>
        /// The checks run in a fixed order and do not stop at the first match, so the last matching
        /// marker wins, and text matching none keeps the raw progress text. For example, text
        /// containing both CacheInsert and Syncable:Item: ends up as the syncing phrase.
        /// </summary>
        public static string InterpretProgressTextToFlavourText(ProgressEvent progressEvent)
        {
            string flavourText = progressEvent.ProgressText;

#pragma warning disable 162
            if (progressEvent.ProgressText.Contains("V3Sync:Upgrade"))
            {
                flavourText = ScriptLocalization.sync.upgrading;
            }
            if (progressEvent.ProgressText.Contains("DataService"))
            {
                flavourText = ScriptLocalization.sync.writing;
            }
            if (progressEvent.ProgressText.Contains("CacheInsert"))
            {
                flavourText = ScriptLocalization.sync.inserting;
            }
            if (progressEvent.ProgressText.Contains("CacheUpdate"))
            {
                flavourText = ScriptLocalization.sync.updating;
            }
            if (progressEvent.ProgressText.Contains("CloudSyncable:Send:"))
            {
                flavourText = ScriptLocalization.sync.sending;
            }
            // The GET test is case-insensitive and matches anywhere in the text, so any progress
            // text whose upper-case form contains GET, such as a word like target, is shown as
            // downloading unless a later marker also matches.
            if (progressEvent.ProgressText.Contains("CloudSyncable:Receive:") ||
                progressEvent.ProgressText.ToUpperInvariant().Contains("GET"))
            {
                flavourText = ScriptLocalization.sync.downloading;
            }
            if (progressEvent.ProgressText.Contains("Syncable:Delete:"))
            {
                flavourText = ScriptLocalization.sync.checking_journal;
            }
            if (progressEvent.ProgressText.Contains("Syncable:Item:"))
            {
                flavourText = ScriptLocalization.sync.syncing;
            }
            if (progressEvent.ProgressText.Contains("V3Sync:Finishing"))
            {
                flavourText = ScriptLocalization.sync.almost_done;
            }
#pragma warning restore 162
            // A zero or negative denominator leaves the percentage out. The value is truncated,
            // not rounded: numerator 3 over denominator 8 gives 300 / 8 = 37.5, shown as [37%].
            if (progressEvent.denominator > 0)
            {
                flavourText =
                    $"{flavourText} [{(int)((progressEvent.numerator * 100f) / progressEvent.denominator)}%]";
            }

            return flavourText;
        }

        public static void DebugLogSyncMetrics(SyncProcessContext context)
        {
            // An unset start time would make both spans meaningless, so the method logs an error
            // and returns.
            if (context.EntireProcessTimeLog.Start == DateTime.MinValue)
            {
                Debug.LogError("Start not set. Can't print metrics");
                return;
            }

            // Worked example: a process start at 0 s, a sync process start at 2 s and now at 10 s
            // give a total of 10 s, a 2 s lead-in, and 8 s for the portion after the sync process
            // started, reported as New Portion. The spans subtract the stored start ticks from
            // DateTime.UtcNow ticks, so they are correct only when the starts were stored in UTC.
            TimeSpan sync1TimeSpan = TimeSpan.FromTicks(DateTime.UtcNow.Ticks - context.EntireProcessTimeLog.Start.Ticks);
            TimeSpan sync2TimeSpan =
                TimeSpan.FromTicks(context.SyncProcessTimeLog.Start.Ticks - context.EntireProcessTimeLog.Start.Ticks);
            TimeSpan sync3TimeSpan = sync1TimeSpan - sync2TimeSpan;

            // Missing change lists print as empty because the counts go through the
            // null-conditional operator.
            Debug.Log($"LogSyncMetrics\r\n" +
                $"Local Changes:\r\n" +
                $"   Dive Logs Changed:   {context.SyncV3Result.LocalChangeReport.DiveLogsChanged?.Count}\r\n" +
                $"   Details Changed:     {context.SyncV3Result.LocalChangeReport.DetailsChanged?.Count}\r\n" +
                $"   Deletes Changed:     {context.SyncV3Result.LocalChangeReport.DeletesChanged?.Count}\r\n" +
                $"   LogData Changed:     {context.SyncV3Result.LocalChangeReport.LogDataChanged?.Length}\r\n" +
                $"   Dlog failure reason: [{context.SyncV3Result.LocalChangeReport.DiveLogFailureReason}]\r\n" +
                $"   Details failure reason:  [{context.SyncV3Result.LocalChangeReport.DetailsFailureReason}]\r\n" +
                $"Remote Changes:\r\n" +
                $"   Dive Logs Changed:   {context.SyncV3Result.RemoteChangeReport.DiveLogsChanged?.Count}\r\n" +
                $"   Details Changed:     {context.SyncV3Result.RemoteChangeReport.DetailsChanged?.Count}\r\n" +
                $"   Deletes Changed:     {context.SyncV3Result.RemoteChangeReport.DeletesChanged?.Count}\r\n" +
                $"   LogData Changed:     {context.SyncV3Result.RemoteChangeReport.LogDataChanged?.Length}\r\n" +
                $"   Dlog failure reason: [{context.SyncV3Result.RemoteChangeReport.DiveLogFailureReason}]\r\n" +
                $"   Details failure reason:  [{context.SyncV3Result.RemoteChangeReport.DetailsFailureReason}]\r\n" +
                $"   Deletes failure reason:  [{context.SyncV3Result.RemoteChangeReport.DeletesFailureReason}]\r\n" +
                $"Sync took {sync1TimeSpan}\r\n" +
                $"New Portion took {sync3TimeSpan}\r\n");
        }
    }
}
