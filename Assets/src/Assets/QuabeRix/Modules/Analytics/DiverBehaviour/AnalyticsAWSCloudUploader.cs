/*
 * Sends analytics JSON through LambdAuthLogin.InvokeLambda using the account's user name,
 * temporary credentials and token. The two methods differ only in the function name they pass: one
 * for dive computer behaviour, one for dive details.
 */
using System;
using Assets.Scripts.Communication.Cloud;
using RalbeVia;

namespace Assets.QuabeRix.Modules.Analytics.DiverBehaviour
{
    internal static class AnalyticsAWSCloudUploader
    {
        private const string DiverAnalyticsLambdaName = "UpdateDCBehaviourAnalytics";
        private const string DiveDetailsAnalyticsLambdaName = "UpdateAnalyticsDiveDetails";


        public static void UploadDiveComputerBehaviour(UserAccount userAccount, string jsonData, Action<string> successAction, Action<string> failureAction)
        {
            // The callbacks are passed through unchanged, so the caller handles both outcomes.
            LambdAuthLogin.InvokeLambda(userAccount.Username, DiverAnalyticsLambdaName, userAccount.TemporaryCredentials, userAccount.Token,
                jsonData, successAction, failureAction);
        }

        public static void UpdateDiveDetailsAnalysis(UserAccount userAccount, string jsonData, Action<string> successAction, Action<string> failureAction)
        {
            LambdAuthLogin.InvokeLambda(userAccount.Username, DiveDetailsAnalyticsLambdaName, userAccount.TemporaryCredentials, userAccount.Token,
                jsonData, successAction, failureAction);
        }
    }
}
