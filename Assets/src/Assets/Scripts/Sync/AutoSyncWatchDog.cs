/*
 * Decides when to run an automatic cloud sync for the active profile and holds back quitting while
 * changes are still unsynced. Local dive-list edits raise the profile's persisted change count and
 * re-arm an AutoSyncTimer with the delay chosen in settings, and AppSync push messages from other
 * devices re-arm it too. When the timer fires, a sync is queued on the EventProcessor after checks
 * for internet, credential expiry and any sync already running. Sync-flow events clear the change
 * count at start, restore it on error, and on success report the latest modification time and log
 * count to the server. Profile switch, online login and mobile pause events open, subscribe or
 * close the AppSync socket. Most handlers read _currentProfile, which only the profile-switch
 * handler sets, and they expect it to be non-null.
 */
using System;
using Amazon.SecurityToken.Model;
using Assets.Scripts.UI.GUI.CommonUI.SettingsSelection;
using QuabeRix.Modules.DiveComputer.Bluetooth;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.Profile;
using QuabeRix.Neptune.Sync;
using Assets.Scripts.Sync.SyncV4;
using Assets.Scripts.UI;
using Assets.Scripts.Utility;
using System.Linq;
using RalbeVia;
using CalraTo;
using DiveLogModels;
using UnityEngine;

namespace Assets.Scripts.Sync
{
    public class AutoSyncWatchDog
    {
        private readonly SyncController _syncController;
        private readonly AutoSyncTimer _autoSyncTimer;
        private readonly ProfileController _profileController;
        private readonly SyncThreadController _syncThreadController;

        private readonly AutoAppSync _autoAppSync;
       
        private UserAccount _currentProfile;
        /// <summary>
        /// Login start delay, passed to the same StartAutoSyncTimer that receives the
        /// settings-derived millisecond delay in TriggerAutoSyncTimer.
        /// </summary>
        private readonly float _syncStartDelayOnLogin;
        /// <summary>
        /// Continuation for a quit or logout on which the user chose to sync first. It runs after a
        /// successful sync with a real timestamp and is dropped on a sync error.
        /// </summary>
        private Action _promptSyncContinueAction;
        /// <summary>
        /// Set by the quit confirmation, so that the re-entrant Application.Quit passes straight
        /// through ApplicationOnWantsToQuit.
        /// </summary>
        private bool _userHasConfirmedQuit;
        /// <summary>
        /// Change count saved at sync start, so OnSyncFlowError can add it back.
        /// </summary>
        private int _syncChangeCountAtStart;

        public Sre.AppSyncLite.AppSyncSubscriber Subscriber
        {
            get
            {
                return _autoAppSync.Subscriber;
            }
        }

        public AutoSyncWatchDog(ProfileController profileController, SyncController syncControllerController,
            SyncThreadController syncThreadController, SWCNeptuneSync neptuneSWCSync, UserAccounts userProfiles,
            ILocalCache localCache, float syncStartDelayOnLogin = 3000f)
        {
            _syncController = syncControllerController;
            _syncStartDelayOnLogin = syncStartDelayOnLogin;

            _profileController = profileController;
            _syncThreadController = syncThreadController;

            // Local cache invalidations are what feed the pending change count (see
            // OnInvalidatedDiveList).
            localCache.Invalidated += OnInvalidatedDiveList;
            // Site data that a sync brought in is the server's change: counted as local, every sync with a dive selected scheduled another.
            AutoSyncWatchDogNeptuneEvents.BindNeptuneSync(neptuneSWCSync, x => localCache.InvalidateDiveIds(x, InvalidateEvent<string>.ChangeSources.Remote), () => _currentProfile, TriggerAutoSyncTimer);

            ProfileController.OnProfileSwitch += ProfileControllerOnOnProfileSwitch;
            // The lambda captures localCache.IsLoading, so the login sequence can wait until the
            // database has finished loading.
            _profileController.OnProfileLoggedInOnline += (account) => ProfileLoggedInOnline(account, localCache.IsLoading);
            _profileController.OnLoginOnlineFail += OnLoginOnlineFail;
            
            syncThreadController.OnSyncFlowStart += OnSyncFlowStart;
            syncThreadController.OnSyncFlowSuccess += OnSyncFlowSuccessUpdate;
            syncThreadController.OnSyncFlowError += OnSyncFlowError;

            // The timer gets the delay from settings once at this point. TriggerAutoSyncTimer
            // reads the setting again on every call, so later changes to the setting still take
            // effect.
            _autoSyncTimer = new AutoSyncTimer(AutoSyncTimeElapsedCallback, SettingsSelectionDisplayInformation.AutoSyncLocalChangeDelayData.TimeMsFromIndex(Settings.AutoSyncLocalChangeDelayIndex));

            Settings.SettingsChanged += OnSettingChange;

            _autoAppSync = new AutoAppSync(); 
            
            // The Subscriber handlers below are attached only after InitAppSync has run.
            _autoAppSync.InitAppSync();

            _autoAppSync.Subscriber.onData += OnSubscriptionData;
            _autoAppSync.Subscriber.onKeepAlive += OnKeepAlive;
            
            SetupQuitAndLogoutResponseAndDisplay();
        }

        private void SetupQuitAndLogoutResponseAndDisplay()
        {
            Application.wantsToQuit += ApplicationOnWantsToQuit;

            // While the pending-change prompt is open, the timer is disabled and stopped so that
            // no auto sync starts while the user decides.
            Profile.ProfileDialogues.displayProceedWithPendingChangeShown += () =>
            {
                _autoSyncTimer.Enabled = false;
                _autoSyncTimer.Stop();
            };

            // Holds the quit or logout continuation. _promptSyncContinueAction calls it through
            // this captured variable.
            Action doMeOnContinueHackAction = () => { };
            MaterialUI.DialogAlert alert = null;

            // When a sync that the user asked for fails, the continuation is dropped. The quit or
            // logout then does not go ahead, and the user stays in the app.
            _syncThreadController.OnSyncFlowError += (ctx) =>
            {
                if (_promptSyncContinueAction == null)
                    return;

                _promptSyncContinueAction = null;

                if (alert != null)
                    alert.Hide();
            };

            // If the user declines to sync, the continuation runs at once. Otherwise it is stored
            // for OnSyncFlowSuccessUpdate, and a sync starts right away through the elapsed
            // callback instead of waiting for the timer.
            Profile.ProfileDialogues.displayQuitWithPendingChangeClosed += (bool syncAndContinue, Action actionToContinueNoMatterWhat) =>
            {
                if (!syncAndContinue)
                {
                    actionToContinueNoMatterWhat();
                    return;
                }

                doMeOnContinueHackAction = actionToContinueNoMatterWhat;
                _promptSyncContinueAction = () =>
                {
                    doMeOnContinueHackAction?.Invoke();

                    if (alert != null)
                        alert.Hide();

                    _promptSyncContinueAction = null;
                };
                _userHasConfirmedQuit = false;
                AutoSyncTimeElapsedCallback();

            };
        }

        /// <summary>
        /// Returning true lets Unity quit. Each check below allows the quit when there is nothing
        /// to lose: a confirmed quit, no active user, no profile, a non-cloud account, or a change
        /// count of zero or less.
        /// </summary>
        public bool ApplicationOnWantsToQuit()
        {
            if (_userHasConfirmedQuit)
                return true;

            if (!UserAccountsPersistence.HasActiveUser)
                return true;

            if (_currentProfile == null)
                return true;

            if (!_currentProfile.Config.IsCloudAccount)
                return true;

            //no changes to worry about
            if ((_currentProfile?.Config?.SyncChangeCount ?? 0) <= 0)
                return true;

            // Returning false cancels this quit attempt. The confirm callback sets
            // _userHasConfirmedQuit before calling Application.Quit, so the second pass returns
            // true at the first check.
            Profile.ProfileDialogues.DisplayProceedWithPendingChange(I2.Loc.ScriptLocalization.common.exit,
                () =>
                {
                    _userHasConfirmedQuit = true;
                    Application.Quit();
                });

            return false;
        }

        /// <summary>
        /// Settings.SettingsChanged fires for any setting, so this remembered value limits
        /// OnSettingChange to real changes of the auto-sync toggle. ProfileLoggedInOnline seeds it.
        /// </summary>
        private bool lastObservedAutoSyncEnabledValue;

        /// <summary>
        /// When auto sync is turned off, the timer stops. When it is turned on for a cloud account,
        /// pending changes are scheduled and the remote status is refreshed. The early return for
        /// local accounts leaves the remembered value unchanged, so the next settings change enters
        /// this branch again.
        /// </summary>
        private void OnSettingChange()
        {
            if (lastObservedAutoSyncEnabledValue == Settings.IsAutoSyncEnabled)
                return;

            if (!Settings.IsAutoSyncEnabled)
            {
                _autoSyncTimer.Stop();
            }
            else
            {
                //this is a cloud only option so no point in doing syncronization for local accounts with this enabling
                if (_currentProfile.IsLocalAccount)
                    return;

                if (_currentProfile.Config.SyncChangeCount > 0)
                    TriggerAutoSyncTimer();

                // The callback is empty, but GetAppSyncStatus still updates KnownRemoteDiveCount
                // as a side effect.
                GetAppSyncStatus((dto) => { });
            }

            lastObservedAutoSyncEnabledValue = Settings.IsAutoSyncEnabled;
        }

        /// <summary>
        /// Does nothing, and never calls the callback, for a missing or non-cloud profile. If the
        /// status is greater than zero, an error dialog is shown and both the callback and the
        /// count update are skipped. Otherwise the callback runs first, and then
        /// KnownRemoteDiveCount takes StoredOnlineDiveLogs, or 0 when that is missing.
        /// </summary>
        private void GetAppSyncStatus(Action<ResponseDto<UserStatusModel>> callback)
        {
            if (_currentProfile == null || !_currentProfile.IsCloudAccount)
                return;

            AppSyncServiceSync.AppSyncGetStatus(
                _currentProfile.IdentityId,
                _currentProfile.Credentials,
                statusDto =>
                {
                    if (statusDto.status > 0)
                    {
                        Profile.ProfileDialogues.ShowSyncError(statusDto.status, statusDto.message);
                        return;
                    }

                    callback(statusDto);
                    _currentProfile.Config.KnownRemoteDiveCount = statusDto?.data?.StoredOnlineDiveLogs ?? 0;

                });
        }

        /// <summary>
        /// Only targeted local edits count. Remote-sourced events, invalidate-all events and empty
        /// id lists are ignored, while a null Ids list still counts. Each event that qualifies adds
        /// one to the change count and restarts the timer; two separate edits give a count of 2.
        /// </summary>
        private void OnInvalidatedDiveList(object sender, InvalidateEvent<string> diveIds)
        {
            if (_currentProfile == null || _currentProfile.IsLocalAccount)
                return;

            if (diveIds.ChangeSource == InvalidateEvent<string>.ChangeSources.Remote)
                return;

            if (diveIds.InvalidateAll)
                return;

            if (diveIds.Ids != null && !diveIds.Ids.Any())
                return;

            UserSyncPersistentState.IncrementSyncChangeCount(_currentProfile);
            TriggerAutoSyncTimer();
        }

        private void OnSyncFlowStart(SyncProcessContext context)
        {
            // Screen dimming is blocked for the length of the sync. It is allowed again on error,
            // or on success only when a modification timestamp was produced.
            Settings.RestrictScreenDim();
            _autoSyncTimer.Stop();
            // The pending change count is reset when the sync starts, so edits made during the
            // sync count again and re-arm the timer. The count is kept so that a failed sync can
            // restore it.
            _syncChangeCountAtStart = _currentProfile.Config.SyncChangeCount;
            UserSyncPersistentState.SetSyncChangeCount(_currentProfile, 0);
        }

        /// <summary>
        /// The new profile becomes current, and the timer is enabled only if it works online. For
        /// cloud accounts, the old subscription, any active sync, the timer and the socket are all
        /// torn down. A new subscription is made through StartAppSyncHandShake.
        /// </summary>
        private void ProfileControllerOnOnProfileSwitch(object sender, ProfileController.ProfileSwitchEvent profileSwitchEvent)
        {
            _currentProfile = profileSwitchEvent.NewProfileModel;
            _autoSyncTimer.Enabled = profileSwitchEvent.NewProfileModel.IsWorkingOnline;

            var isLoggedIn = _currentProfile.IsCloudAccount;
            if (!isLoggedIn)
                return;

            _autoAppSync.Unsubscribe();

            if (_syncController.ActiveSyncContextCount > 0)
                _syncController.Stop(0);

            _autoSyncTimer.Stop();

            try
            {
                _autoAppSync.AppSyncCloseConnection();
            }
            catch (Exception e)
            {
                // A failure to close the socket is only traced, so the switch still completes.
                LogManager.Trace(string.Format("AutoSyncWatchdog.ProfileControllerOnOnProfileSwitch: Tried to close the socket connection but there was a problem\n{0}", e), default(LogManager.LOGLEVEL));
            }
        }

        private void OnLoginOnlineFail()
        {
            _autoSyncTimer.Enabled = false;
        }

        /// <summary>
        /// async void awaiting Unity yield instructions, so the caller neither waits for it nor
        /// sees its exceptions. The handshake starts first, then the timer is enabled and the
        /// toggle is seeded, and the start check runs only after the cache has stopped loading.
        /// </summary>
        private async void ProfileLoggedInOnline(UserAccount account, Func<bool> isLoading)
        {
            await new WaitForEndOfFrame(); //that we don't delay here the expected set of the profile

            StartAppSyncHandShake();

            await new WaitForEndOfFrame(); //that we don't delay here the expected set of the profile

            _autoSyncTimer.Enabled = account.IsWorkingOnline;
            lastObservedAutoSyncEnabledValue = Settings.IsAutoSyncEnabled;

            // Polls isLoading with an interval argument of 25 until the database load has
            // finished.
            await TaskEx.WaitWhile(() => isLoading(), 25); //waiting for app to load database

            await new WaitForEndOfFrame(); //that we don't delay here the expected set of the profile

            LoggedInAutoSyncStartAndDoCheck();

            LogManager.Trace(string.Format("AutoSyncWatchDog.ProfileLoggedInOnline: profile.UserName[{0}], WorkOnline[{1}]", account.Username, account.IsWorkingOnline), default(LogManager.LOGLEVEL));
        }

        /// <summary>
        /// Handles three cases. With auto sync off, only the remote status is refreshed. With
        /// pending local changes, a sync is scheduled after the login delay. With none, a sync is
        /// scheduled only if the server's LastModifiedDateTime is later than the last one this
        /// profile synced; for example, a server time of 10:05 against a stored 10:00 starts the
        /// timer.
        /// </summary>
        private void LoggedInAutoSyncStartAndDoCheck()
        {
            if (!Settings.IsAutoSyncEnabled)
            {
                GetAppSyncStatus(response => { });
                return;
            }

            if (_currentProfile.Config.SyncChangeCount > 0)
            {
                EventProcessor.instance.QueueEvent(() =>
                {
                    _autoSyncTimer.StartAutoSyncTimer(_syncStartDelayOnLogin);
                    GetAppSyncStatus(response => { });
                });

                return;
            }

            GetAppSyncStatus((response) =>
            {
                if (response == null || response.data == null)
                    return;
               
                if (response.data.LastModifiedDateTime <= _currentProfile.SyncLastKnownModifiedDateTimeAssumeUtc)
                    return;

                EventProcessor.instance.QueueEvent(() =>
                {
                    _autoSyncTimer.StartAutoSyncTimer(_syncStartDelayOnLogin);
                });

            });
        }

        /// <summary>
        /// Runs when the timer elapses, and is also called directly for a sync-before-quit. The
        /// work is queued on the EventProcessor and then leaves quietly when there is no internet
        /// or the credentials have expired.
        /// </summary>
        private void AutoSyncTimeElapsedCallback()
        { 
            LogManager.Trace("AutoSynWatchDog.AutoSyncTimeElapsedCallback", default(LogManager.LOGLEVEL));

            EventProcessor.instance.QueueEvent(() =>
            {
                if (!InternetVerifier.IsInternetAvailable)
                    return;

                // With no temporary credentials, the expiration becomes DateTime.MinValue, so the
                // check below always skips the sync.
                var temporaryCredentials = _currentProfile?.TemporaryCredentials?.Expiration.ToUniversalTime();
                var expiration = temporaryCredentials ?? DateTime.MinValue;

                if (DateTime.UtcNow > expiration)
                    return;

                LogManager.Trace("AutoSynWatchDog.Checking if already syncing", default(LogManager.LOGLEVEL));

                // If a sync is already running for this user, the timer is restarted with its
                // default delay to try again later, rather than starting a second sync.
                if (_syncController.GetUserContext(_currentProfile.Username) != null)
                {
                    _autoSyncTimer.StartAutoSyncTimer();
                    return;
                }

                LogManager.Trace("AutoSynWatchDog.Starting sync process", default(LogManager.LOGLEVEL));
                
                _profileController.PerformSync(_currentProfile);
            });
        }

        //safe to call if nothing has changed since last TriggerAutoSyncTimer
        public void TriggerAutoSyncTimer()
        {
            // With auto sync disabled, nothing is scheduled, although OnInvalidatedDiveList still
            // raises the change count.
            if (!Settings.IsAutoSyncEnabled)
                return;

            var autoSyncDelayTimeMs = SettingsSelectionDisplayInformation.AutoSyncLocalChangeDelayData.TimeMsFromIndex(Settings.AutoSyncLocalChangeDelayIndex);
            _autoSyncTimer.StartAutoSyncTimer(autoSyncDelayTimeMs);
        }

        /// <summary>
        /// Tells the server about the new state when the sync brought remote changes or the server
        /// may hold fewer logs than this device. For example, with a known remote count of 10 and
        /// 12 syncable local logs, it sends 12 and records 12. Only a real timestamp closes the
        /// sync: it is stored, then any quit continuation runs and screen dim is allowed again.
        /// </summary>
        private void OnSyncFlowSuccessUpdate(SyncProcessContext context)
        {
            var latestModifiedDateTime = context.GetLatestModifiedDateTime();
            latestModifiedDateTime = DateTime.SpecifyKind(latestModifiedDateTime, DateTimeKind.Utc);

            // Only logs whose mode LogDataUtil treats as syncable are counted.
            var localStoredLogCount = context.LocalCache.GetDiveLogList(logModel => LogDataUtil.IsLogSyncable(logModel.DiveLogHeader.Mode)).Count;

            int knownRemoteDiveCount = _currentProfile?.Config?.KnownRemoteDiveCount ?? 0;
            
            var remoteChanges = context.SyncV3Result.GetRemoteChanges().Count > 0;
            var localChanges = context.SyncV3Result.GetLocalChanges().Count > 0;

            //databases sync to the same state?
            var onlineContainsAllLocalLogs = knownRemoteDiveCount >= localStoredLogCount;

            if (remoteChanges || !onlineContainsAllLocalLogs)
            {
                //application is telling us to update latest change
                var lastModifiedDateTime = latestModifiedDateTime <= DateTime.MinValue.ToUniversalTime()
                    ? _currentProfile.SyncLastKnownModifiedDateTimeAssumeUtc
                    : latestModifiedDateTime;
                
                AppSyncServiceSync.AppSyncLastTimeUpdate(
                   _currentProfile.IdentityId,
                   _currentProfile.DeviceId,
                   _currentProfile.Credentials,
                   lastModifiedDateTime,
                   localStoredLogCount,
                   (resultJson) =>
                   {
                   });

                _currentProfile.Config.KnownRemoteDiveCount = localStoredLogCount;
            }

            // Without a timestamp, the method returns before the continuation and AllowScreenDim.
            if (latestModifiedDateTime <= DateTime.MinValue.ToUniversalTime())
                return;

            //only update sync changes when time to say we can stop sync
            _currentProfile.SyncLastKnownModifiedDateTimeAssumeUtc = latestModifiedDateTime;
            _promptSyncContinueAction?.Invoke();
            Settings.AllowScreenDim();
        }

        /// <summary>
        /// Edits made during the failed sync are kept and the count saved at the start is added
        /// back; for example, 3 at the start plus 2 made during the sync gives 5. The saved value
        /// is then cleared, so a second error does not add it again.
        /// </summary>
        private void OnSyncFlowError(SyncProcessContext obj)
        {
            if (_syncChangeCountAtStart > 0)
            {
                UserSyncPersistentState.SetSyncChangeCount(_currentProfile, _currentProfile.Config.SyncChangeCount + _syncChangeCountAtStart);
                _syncChangeCountAtStart = 0;
            }

            Settings.AllowScreenDim();
        }

        //will start an app sync hand shake to establish a connection to when faced with an new record
        public async void StartAppSyncHandShake()
        {
            // Waits one second, then starts the handshake. On success it subscribes using
            // _currentProfile.Credentials, read again at that moment. On failure it shows a sync
            // error with code 6003 and the exception text.
            await new WaitForSeconds(1); //that we don't delay here the expected set of the profile

            _autoAppSync.StartConnectionHandShake(_currentProfile.Credentials, async () =>
            {
                await new WaitForEndOfFrame(); //this is just to give time for scene loader to finish processing

                _autoAppSync.Subscribe(_currentProfile.Credentials);
            },
            async ex =>
            {
                await new WaitForEndOfFrame();

                Profile.ProfileDialogues.ShowSyncError(6003, ex.ToString());
            });
        }

        /// <summary>
        /// Only awaits an update; a keep-alive has no other effect.
        /// </summary>
        private async void OnKeepAlive(string json)
        {
            await new WaitForUpdate();
        }

        /// <summary>
        /// Pushes whose device id matches this profile's device are ignored. Changes from other
        /// devices schedule a sync.
        /// </summary>
        private async void OnSubscriptionData(string json)
        {
            await new WaitForEndOfFrame();

            if (AutoAppSync.SubscriptionValueJsonExtractor.DeviceId(json).Equals(_currentProfile.DeviceId))
            {
                LogManager.Trace("AutoSyncWatchDog.OnSubscriptionData: Update came from the same device. Ignore", default(LogManager.LOGLEVEL));
                return;
            }

            TriggerAutoSyncTimer();
        }

        /// <summary>
        /// Disposes only the AppSync connection; the event subscriptions made in the constructor
        /// stay attached.
        /// </summary>
        public void Dispose()
        {
            _autoAppSync.Dispose();
        }
        
        /// <summary>
        /// Socket control on pause applies only on mobile platforms.
        /// </summary>
        public void OnPause(bool isPaused)
        {
            if (!Application.isMobilePlatform)
                return;

            MobilePauseProcessSocketControl(isPaused);
        }
        
        /// <summary>
        /// Pausing closes the socket for online cloud profiles. On resume, invalid session
        /// credentials trigger a token login with empty callbacks and no handshake. Otherwise the
        /// handshake and subscription are started again.
        /// </summary>
        private void MobilePauseProcessSocketControl(bool isPaused)
        {
            if (_currentProfile == null)
                return;

            if (_currentProfile.IsLocalAccount)
                return;

            if (!_currentProfile.IsWorkingOnline)
                return;

            if (isPaused)
            {
                LogManager.Trace("AutoSyncWatchDog.MobilePauseProcessSocketControl: Close socket", default(LogManager.LOGLEVEL));
                _autoAppSync.AppSyncCloseConnection();
                return;
            }
            
            if (!UserAccountUtils.IsSessionCredentialValid(_currentProfile))
            {
                _profileController.LoginWithToken(_currentProfile, model => { }, (int code, string msg) => { });
                return;
            }

            LogManager.Trace("AutoSyncWatchDog.MobilePauseProcessSocketControl: Open socket", default(LogManager.LOGLEVEL));
            StartAppSyncHandShake();
        }
    }
}
