/*
 * Derives a single sync status for the current profile and pushes it to OnSyncStatus subscribers.
 * Profile switches, the sync thread's start, success and error events, local change-count updates,
 * user status responses and AppSync subscription data or errors each update shared state and then
 * call CalculateSyncStatus. That state is one reused SyncStatusContext plus the syncing flag, the
 * pending change count and two server timestamps whose comparison tells whether the server is
 * ahead. A profile switch must arrive before subscription data or user status updates, because
 * those handlers read the current profile.
 */
using Assets.Scripts.Extensions;
using Assets.Scripts.Persistence;
using System;
using Assets.Scripts.Sync.SyncV4;
using UnityEngine;
using Assets.Scripts.Profile;
using Assets.Scripts.Sync.SyncV3;
using RalbeVia;
using Sre.AppSyncLite;
using CalraTo;
using Newtonsoft.Json;
using System.Globalization;
using Assets.Scripts.Communication.Cloud;
using System.Linq;

namespace Assets.Scripts.Sync
{
    public class SyncStatus
    {

        /// <summary>
        /// Subscribers receive the same SyncStatusContext instance on every call, so later handler
        /// runs change what they hold.
        /// </summary>
        public System.Action<SyncStatusContext> OnSyncStatus;

        public enum SyncStatusState
        {
            None,
            Error,
            Syncing,
            LocalPendingChanges,
            RemotePendingChanges,
        }

        public enum SyncOnlineStatus
        {
            None,
            OfflineAccount,
            LoggedInOffline,
            LoggedInOnline
        }

        /// <summary>
        /// Filled partly by SetChangeContext, which overwrites its event fields on every call, and
        /// partly by CalculateSyncStatus and profile switches, which set the derived state, the
        /// error flag and the online status.
        /// </summary>
        public class SyncStatusContext
        {
            public SyncStatusState StatusState { get; set; }
            public SyncStatusState PreviousStatusState { get; set; }
            public string DeviceId { get; set; }
            public DateTime LastSyncModifiedDateTimeAssumedUtc { get; set; }
            public string SubscriptionJson { get; set; }
            public string UserErrorMsg { get; set; }
            public int LocalChangeCount { get; set; }
            public bool TriggeredRemoteChange { get; set; }
            public bool InErrorState { get; set; }
            public SyncOnlineStatus SyncOnlineStatus;
        }

        private readonly UserAccounts _profiles;
        private readonly SyncStatusContext _statusContext;

        private bool _isSyncing;
        private int _changeCount;
        /// <summary>
        /// The server's reported last-modified time; the next field holds this profile's own last
        /// known server time when that report arrived, and the server counts as ahead while the
        /// first is later than the second.
        /// </summary>
        private DateTime _knownLastModifiedServerTime;
        private DateTime _knownLastLocalTimeServerTimeAtTimeOfReceived;
        private UserAccount _currentProfile;
       
        public SyncStatus(SyncThreadController threadController, AppSyncSubscriber subscriber, UserAccounts userProfiles)
        {
            _statusContext = new SyncStatusContext();

            ProfileController.OnProfileSwitch += ProfileControllerOnOnProfileSwitch;

            threadController.OnSyncFlowStart += SyncFlowStart;
            threadController.OnSyncFlowSuccess += SyncFlowSuccess;
            threadController.OnSyncFlowError += SyncFlowError;

            UserSyncPersistentState.OnSyncChangeCountChange += SyncChangeCountChange;
            AppSyncServiceSync.onUserStatusUpdate += OnUserStatusUpdate;
            subscriber.onData += OnSubscriptionData;
            subscriber.onError += OnAppSyncError;
            _profiles = userProfiles;
        }


        /// <summary>
        /// Every field it sets is overwritten on each call, so omitted arguments reset them to
        /// empty strings or false rather than keeping old values. A null dateTime falls back to the
        /// last active user's stored time, and the local change count is always copied from that
        /// user's config, so a last active user must exist.
        /// </summary>
        private void SetChangeContext(SyncStatusState state = SyncStatusState.None,
            string deviceId = "", string appSyncJson = "", DateTime? dateTime = null, string userErrorMessage = "", bool remoteChange = false)
        {
            UserAccount lastActiveUser = _profiles.GetLastActiveUser();

            _statusContext.StatusState = state;
            _statusContext.DeviceId = deviceId;
            _statusContext.SubscriptionJson = appSyncJson;
            _statusContext.LastSyncModifiedDateTimeAssumedUtc =
                dateTime ?? lastActiveUser.SyncLastKnownModifiedDateTimeAssumeUtc;
            _statusContext.UserErrorMsg = userErrorMessage;
            _statusContext.TriggeredRemoteChange = remoteChange;
            _statusContext.LocalChangeCount = lastActiveUser.Config.SyncChangeCount;
        }

        private void InvokeSyncChangeContext(Action<SyncStatusContext> actions)
        {
            if (actions == null) return;

            // Subscribers are called last-added first; one that throws is logged as a warning and
            // the rest still run, so a single failing listener cannot block the others.
            foreach (Delegate invocationTarget in actions.GetInvocationList().Reverse())
            {
                try
                {
                    invocationTarget?.DynamicInvoke(_statusContext);
                }
                catch (Exception e)
                {
                    LogManager.Trace($"SyncStatus.InvokeError: [{e}]", LogManager.LOGLEVEL.WARN);
                }
            }
        }

        private async void OnSubscriptionData(string json)
        {
            // Processing waits for the end of the current frame before the payload is read.
            await new UnityEngine.WaitForEndOfFrame();

            var lastModified = AutoAppSync.SubscriptionValueJsonExtractor.LastModifiedDateTime(json);
            bool receivedFromAnotherDevice = AutoAppSync.SubscriptionValueJsonExtractor.DeviceId(json) != _profiles.GetLastActiveUser().DeviceId; 

            // A timestamp without an offset is taken as UTC and then normalised to a UTC DateTime.
            DateTime parsedLastModified = DateTime.Parse(lastModified , CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
            _knownLastModifiedServerTime = parsedLastModified.ToUniversalTime();
            _knownLastLocalTimeServerTimeAtTimeOfReceived = _currentProfile.SyncLastKnownModifiedDateTimeAssumeUtc;

            var newerFromAppSync = _knownLastModifiedServerTime > _knownLastLocalTimeServerTimeAtTimeOfReceived;

            // A remote change is flagged only when the update came from a different device and is
            // newer than what this profile last knew; the single & still evaluates both operands.
            SetChangeContext(SyncStatusState.None, AutoAppSync.SubscriptionValueJsonExtractor.DeviceId(json), json, parsedLastModified, "", receivedFromAnotherDevice & newerFromAppSync);
            CalculateSyncStatus();
        }

        private void OnAppSyncError(string json)
        {
            var subscriptionMessage = JsonConvert.DeserializeObject<AppSyncService.SubscriptionMessage>(json);
            // Only the first error in the payload is reported, so the payload must carry at least
            // one.
            AppSyncService.Error error = subscriptionMessage.payload.errors[0];
            string errorMessage = "Error[" + error.path + "]: " + error.message;

            SetChangeContext(SyncStatusState.Error, "","", null, errorMessage, false);
            CalculateSyncStatus();
        }

        private void OnUserStatusUpdate(Communication.Cloud.ResponseDto<UserStatusModel> serviceResponse)
        {
            // Status 0 counts as success. When the response has no data the server time becomes
            // DateTime.MinValue, which is never later than the local time, so the server is not
            // treated as ahead.
            if (serviceResponse.status == 0)
            {
                SetChangeContext(SyncStatusState.None, serviceResponse.data?.DeviceId, "", serviceResponse.data?.LastModifiedDateTime);
                DateTime now = serviceResponse.data?.LastModifiedDateTime ?? DateTime.MinValue;
                _knownLastModifiedServerTime = now;
                _knownLastLocalTimeServerTimeAtTimeOfReceived = _currentProfile.SyncLastKnownModifiedDateTimeAssumeUtc;
            }
            else
            {
                var errorMsg = $"Error[{serviceResponse.status}]: {serviceResponse.message}";
                SetChangeContext(SyncStatusState.Error, "","", null, errorMsg, false);
            }

            CalculateSyncStatus();
        }

        private void SyncChangeCountChange(int count)
        {
            _changeCount = count;

            // A count of zero is only recorded; the status is not recalculated until another event
            // arrives.
            if (count > 0)
            {
                SetChangeContext(SyncStatusState.LocalPendingChanges, _profiles.GetLastActiveUser().DeviceId);
                CalculateSyncStatus();
            }
        }

        private void SyncFlowError(SyncProcessContext ctx)
        {
            _isSyncing = false;

            // With no failure reasons the context keeps its earlier state, normally Syncing from
            // the flow start, and the recalculation below then derives the state from the flags
            // instead of reporting an error. Only the first reason is shown, with its message
            // passed through SmartSubString(0, 400).
            if (ctx.SyncV3Result.GetSyncFailureReasons().Any())
            {
                SyncFailureReason SyncFailReason = ctx.SyncV3Result.GetSyncFailureReasons().First();
                var errorMsg = $"Error[{SyncFailReason.Code}]: {SyncFailReason.UserMessage.SmartSubString(0, 400)}";
                SetChangeContext(SyncStatusState.Error,"", "",  null, errorMsg, false);
            }

            CalculateSyncStatus();
        }

        private void SyncFlowSuccess(SyncProcessContext ctx)
        {
            _isSyncing = false;
            
            _knownLastModifiedServerTime = ctx.GetLatestModifiedDateTime();
            // Setting both timestamps to the same value clears the server-ahead condition until
            // newer server data arrives.
            _knownLastLocalTimeServerTimeAtTimeOfReceived = _knownLastModifiedServerTime;
            SetChangeContext(SyncStatusState.None, "", "", null, "", false);

            CalculateSyncStatus();
        }

        private void SyncFlowStart(SyncProcessContext ctx)
        {
            _isSyncing = true;
            // Resetting the count here means LocalPendingChanges is not reported after the run
            // unless a new change-count event arrives.
            _changeCount = 0;
            SetChangeContext(SyncStatusState.Syncing);

            CalculateSyncStatus();
        }

        private void ProfileControllerOnOnProfileSwitch(object sender, ProfileController.ProfileSwitchEvent e)
        {
            _isSyncing = false;
            _currentProfile = e.NewProfileModel;

            _changeCount = _currentProfile.Config.SyncChangeCount;
            // Local accounts never show pending local changes, whatever count their config holds.
            if (_currentProfile.IsLocalAccount)
            {
                _changeCount = 0;
            }
                

            // A profile that fits none of the cases keeps None; the error flag is cleared for
            // local and offline accounts but not for online ones.
            SyncOnlineStatus onlineStatus = SyncOnlineStatus.None;
            if (_currentProfile.IsLocalAccount)
            {
                onlineStatus = SyncOnlineStatus.OfflineAccount;
                _statusContext.InErrorState = false;
            }
            if (_currentProfile.IsCloudAccount && !_currentProfile.IsWorkingOnline)
            {
                onlineStatus = SyncOnlineStatus.LoggedInOffline;
                _statusContext.InErrorState = false;
            }
            if (_currentProfile.IsCloudAccount && _currentProfile.IsWorkingOnline)
            {
                onlineStatus = SyncOnlineStatus.LoggedInOnline;
            }

            _statusContext.SyncOnlineStatus = onlineStatus;

            CalculateSyncStatus();
        }

        /// <summary>
        /// An Error state short-circuits: InErrorState is set, subscribers are notified and
        /// PreviousStatusState is left as it was. Otherwise the precedence is Syncing, then
        /// LocalPendingChanges, then RemotePendingChanges, then None, because later checks
        /// overwrite earlier ones.
        /// </summary>
        public void CalculateSyncStatus()
        {
            SyncStatusState currentStatus = SyncStatusState.None;
            bool isServerAhead = _knownLastModifiedServerTime > _knownLastLocalTimeServerTimeAtTimeOfReceived;

            if (_statusContext.StatusState == SyncStatusState.Error)
            {
                // InErrorState is set here but cleared only by a profile switch to a local or
                // offline account.
                _statusContext.InErrorState = true;
                InvokeSyncChangeContext(OnSyncStatus);
                return;
            }

            // Without a profile nothing is computed or sent.
            if (_currentProfile == null)
                return;

            // && binds tighter than ||, so TriggeredRemoteChange alone yields
            // RemotePendingChanges, even for a local or offline account. Example: an online cloud
            // account whose server time is later than its local one, with no pending changes and
            // no run in progress, is reported as RemotePendingChanges.
            if (_currentProfile.IsCloudAccount && _currentProfile.IsWorkingOnline && isServerAhead || _statusContext.TriggeredRemoteChange)
            {
                currentStatus = SyncStatusState.RemotePendingChanges;
            }

            if (_currentProfile.IsCloudAccount && _currentProfile.IsWorkingOnline && _changeCount > 0)
            {
                currentStatus = SyncStatusState.LocalPendingChanges;
            }

            if (_isSyncing)
            {
                currentStatus = SyncStatusState.Syncing;
            }


            _statusContext.StatusState = currentStatus;
            InvokeSyncChangeContext(OnSyncStatus);
            // PreviousStatusState is updated only after the subscribers run, so during
            // notification it still holds the state from the prior non-error calculation.
            _statusContext.PreviousStatusState = _statusContext.StatusState;
        }
    }
}
