/*
 * Builds per-dive-computer behaviour from the user's dive logs and uploads it as JSON.
 * UpdateDiverBehaviour returns unless the account is a cloud account and ShouldUpdateBehaviour
 * allows it. It then runs RunTask on the thread pool, which sorts the logs by serial, assembles
 * the models and uploads them when any exist. Both upload outcomes stamp the account's last
 * analytics update time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.Analytics.DiverBehaviour.DiveComputerBehaviour;
using DiveLogModels;
using RalbeVia;

namespace Assets.QuabeRix.Modules.Analytics.DiverBehaviour
{
    public static class DiverBehaviourAnalyticsTracker
    {
        private static readonly bool _preventEditorPushes;

        public static void UpdateDiverBehaviour(List<DiveLog> diveLogList, UserAccount userAccount)
        {
            if (userAccount == null || userAccount.IsCloudAccount == false)
            {
                return;
            }

            if (ShouldUpdateBehaviour(userAccount) == false)
            {
                return;
            }  

            // RunTask reads diveLogList and userAccount on a pool thread, so the caller must not
            // modify the list while it runs.
            Task.Run(() =>
            {
                return RunTask(diveLogList, userAccount);
            });
        }

        private static Task RunTask(List<DiveLog> diveLogList, UserAccount userAccount)
        {
            DiverBehaviourExportModel diverBehaviour = new DiverBehaviourExportModel();
            // Sorting keeps logs with equal header serials adjacent, because the assembler opens a
            // new model whenever the serial changes.
            var orderedDiveLogs = diveLogList
                .OrderBy(x => x.DiveLogHeader.ComputerSerialNumber)
                .ToList();

            if (orderedDiveLogs.Count > 0)
            {
                diverBehaviour.DCBehaviourList = DiveComputerBehaviourAssembler.AssembleDiverBehaviour(orderedDiveLogs);
            }

            // This check also covers logs that all fail the assembler's filters, so nothing is
            // uploaded in that case.
            if (diverBehaviour.DCBehaviourList == null || diverBehaviour.DCBehaviourList.Count <= 0)
            {
                return Task.CompletedTask;
            }

            PushDataToDatabase(userAccount, diverBehaviour);
 
            return Task.CompletedTask;
        }

        private static bool ShouldUpdateBehaviour(UserAccount userAccount)
        {
            return false;
        }


        private static void PushDataToDatabase(UserAccount userAccount, DiverBehaviourExportModel diverBehaviour)
        {
            string jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(diverBehaviour);
            AnalyticsAWSCloudUploader.UploadDiveComputerBehaviour(userAccount, jsonData, value =>
                {
                    ReportSuccess(value);
                    // Success and failure both record the sync time, stored as a string of whole
                    // seconds since the Unix epoch.
                    UpdateLastBehaviourSync(userAccount);
                }, 
                value =>
                {
                    ReportFailure(value);
                    UpdateLastBehaviourSync(userAccount);
                });
        }

        private static void UpdateLastBehaviourSync(UserAccount userAccount)
        {
            long currentUnixTimeInSec = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            userAccount.Config.LastAnalyticsUpdateInUnix = currentUnixTimeInSec.ToString();
        }

        private static void ReportSuccess(string report)
        {
            
        }

        private static void ReportFailure(string report)
        {
            
        }
    }
}
