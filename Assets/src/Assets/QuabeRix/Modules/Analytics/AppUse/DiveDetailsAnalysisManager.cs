/*
 * Uses the dive list only as a gate: nothing is sent for a missing or local account, or for a null
 * or empty list. Otherwise the assembled settings snapshot is serialized to JSON and passed to the
 * uploader with two empty callbacks, so the outcome is ignored.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Analytics.DiverBehaviour;
using DiveLogModels;
using RalbeVia;

namespace Assets.QuabeRix.Modules.Analytics.AppUse
{
    /// <summary>
    /// Uploads a cloud account's dive-details view settings once its dives have loaded.
    /// </summary>
    public static class DiveDetailsAnalysisManager
    {
        public static void UpdateDetailsAnalytics(List<DiveLog> diveLogs, UserAccount userAccount)
        {
            if (userAccount == null || userAccount.IsCloudAccount == false || diveLogs == null || diveLogs.Count == 0)
            {
                return;
            }

            string jsonData = Newtonsoft.Json.JsonConvert.SerializeObject(SettingsAnalysisAssembler.AssembleAnalysis(userAccount));
            AnalyticsAWSCloudUploader.UpdateDiveDetailsAnalysis(userAccount, jsonData, value => { }, value => { });
        }
    }
}
