/*
 * Asks the AppSync status call for the user's last sync record. The answer is passed on through
 * two static callbacks rather than returned, so listeners must subscribe before
 * GetServerSyncStatus is called.
 */
using System;
using Assets.Scripts.Sync;
using RalbeVia;

namespace Assets.Scripts.Communication.Cloud
{
    /// <summary>
    /// The server's record of the user's last sync; its answer is raised to the status views.
    /// </summary>
    public static class CloudServiceSync
    {
        /// <summary>
        /// When nobody has subscribed, the answer is silently dropped.
        /// </summary>
        public static Action<SyncStatusDto> OnGetServerSyncStatusSuccess;
        public static Action<int, string> OnGetServerSyncStatusFail;

        public class SyncStatusDto
        {
            public string DeviceId;
            public DateTime LastModifiedDateTimeUTC;
            public int StoredOnlineDiveLogs;
        }

        public static void GetServerSyncStatus(ServiceCredentials credentials)
        {
            AppSyncServiceSync.AppSyncGetStatus(credentials.IdentityId, credentials, response =>
            {
                // Missing data counts as a failure even when the status is 0.
                if (response.data == null || response.status != 0)
                {
                    OnGetServerSyncStatusFail?.Invoke(response.status, response.message);
                    return;
                }
                OnGetServerSyncStatusSuccess?.Invoke(new SyncStatusDto
                {
                    DeviceId = response.data.DeviceId,
                    LastModifiedDateTimeUTC = (response.data.LastModifiedDateTime ?? DateTime.MinValue).ToUniversalTime(),
                    StoredOnlineDiveLogs = response.data.StoredOnlineDiveLogs ?? 0,
                });
            });
        }
    }
}
