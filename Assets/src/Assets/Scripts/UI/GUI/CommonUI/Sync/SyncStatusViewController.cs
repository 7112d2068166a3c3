/*
 * Keeps a status line and a last-sync line current from SyncThreadController flow events,
 * SyncStatus change notifications and display-language changes; Init attaches every handler.
 * SyncStatusChange stores the latest online status and sync state, enters or leaves an error mode
 * that adds an extra click handler to the sync buttons, and redraws through UpdateWidgets. A flow
 * start shows an initializing text and disables the control buttons. Success or failure redraws
 * from the stored state and re-enables them. Failure also opens an error dialog.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using Assets.Scripts.Persistence;
using Assets.Scripts.Profile;
using Assets.Scripts.Sync;
using static Assets.Scripts.Sync.SyncStatus;
using Assets.Scripts.Sync.SyncV4;
using Assets.Scripts.UI.Helpers;
using I2.Loc;
using MaterialUI;
using Newtonsoft.Json;
using QuabeRix.TELBETEC.Widgets.Notification;
using RalbeVia;
using CalraTo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Assets.Scripts.UI.GUI.CommonUI.Sync
{
    public class SyncStatusViewController : MonoBehaviour
    {
        /// <summary>
        /// Either text field may be left unassigned; the two setters skip null fields.
        /// </summary>
        [SerializeField] Text _statusText;
        [SerializeField] Text _lastTimeText;
        [SerializeField] List<Button> _syncButtons;
        [SerializeField] List<Button> _controlButtons;
        [FormerlySerializedAs("_syncMaterialButtons")] [SerializeField] List<MaterialButton> _controlMaterialButtons;
        
        SyncThreadController _syncThreadController;
        /// <summary>
        /// These hold the values from the latest SyncStatusChange and are read by UpdateWidgets.
        /// Before the first status event they hold the enum defaults.
        /// </summary>
        SyncStatusState _syncStatusState;
        SyncOnlineStatus _syncOnlineStatus;
        private bool _isInErrorState;
        string _errorMessage = "";
        
        /// <summary>
        /// All event subscriptions for this view are made here, so Init must run before any update
        /// can reach the texts.
        /// </summary>
        public void Init(SyncThreadController syncThreadController, Assets.Scripts.Sync.SyncStatus syncStatus)
        {
            _syncThreadController = syncThreadController;
            _syncThreadController.OnCloudAndDataServiceProgress += OnSyncProgress;
            _syncThreadController.OnSyncFlowStart += SyncFlowStart;
            _syncThreadController.OnSyncFlowSuccess += OnSyncSuccess;
            _syncThreadController.OnSyncFlowError += OnSyncFail;

            syncStatus.OnSyncStatus += SyncStatusChange;
            
            Settings.displayLanguageChanged += UpdateWidgets;
        }

        /// <summary>
        /// The message is always the localized server-error text, whatever context is passed in.
        /// </summary>
        void EnterErrorState(SyncStatusContext status)
        {
            _isInErrorState = true;
            _errorMessage = ScriptLocalization.sync.server_error;
            
            // The added listener runs alongside any listeners the buttons already have.
            _syncButtons.ForEach(button => button.onClick.AddListener(OnClickSyncSubscriberError));
        }

        void ExitErrorState()
        {
            _isInErrorState = false;
            _syncButtons.ForEach(button => button.onClick.RemoveListener(OnClickSyncSubscriberError));
        }

        void OnClickSyncSubscriberError()
        {
            // Shows the stored error message under a fixed code.
            ProfileDialogues.ShowSyncError(6103, _errorMessage);
        }

        void SyncStatusChange(SyncStatusContext statusCtx)
        {
            // Only a change of error state acts here. Repeated error updates therefore do not add
            // the listener a second time, and repeated clear updates remove nothing.
            if (statusCtx.InErrorState && !_isInErrorState)
            {
                EnterErrorState(statusCtx);
            }
            else if (!statusCtx.InErrorState && _isInErrorState)
            {
                ExitErrorState();
            }
            
            _syncStatusState = statusCtx.StatusState;
            _syncOnlineStatus = statusCtx.SyncOnlineStatus;
            UpdateWidgets();
        }

        public void SetLastTimeSyncText(string txt)
        {
            if (_lastTimeText != null)
            {
                _lastTimeText.text = txt;
            }
        }

        public void SetStatusText(string txt)
        {
            if (_statusText != null)
            {
                _statusText.text = txt;
            }
        }

        void SyncFlowStart(SyncProcessContext context)
        {
            SetLastTimeSyncText(ScriptLocalization.dc_bt.initializing_sync_string);
            StartSync();
        }

        void OnSyncSuccess(SyncProcessContext context)
        {
            SetLastTimeSyncText(ProfileUiHelper.FormattedSettingsUserVisibleLastTimeSynced);
            StopSync();
        }

        void OnSyncFail(SyncProcessContext context)
        {
            SyncFailureReason syncFailureReason = context.SyncV3Result.SyncFailReason;
            // The failure line combines the active user's last modified sync time, converted to
            // local time, with the failure code.
            DateTime lastDateTime = UserAccountsPersistence.ActiveUserConfig.LastModifiedSyncDateTime.ToLocalTime();
            SetLastTimeSyncText(ProfileUiHelper.FormatSyncFailedString(lastDateTime, syncFailureReason.Code));
            
            // Codes missing from CloudErrorCodes fall back to the generic could-not-sync text.
            var errorMessage = CloudErrorCodes.ErrorCodeMessages.TryGetValueOrDefault(syncFailureReason.Code, ScriptLocalization.sync.could_not_sync);
            var jsonData = JsonConvert.SerializeObject(context.SyncV3Result.ToJson(Formatting.Indented));
            // The inner exception carries the code, the user and developer messages, and the
            // serialized result. The outer one shows "[code] message", e.g. "[42] " followed by
            // the looked-up text.
            var exception = new Exception($"{syncFailureReason.Code}\n{syncFailureReason.UserMessage}\n{syncFailureReason.DeveloperMessage}\n{jsonData}");
            CommonFileDialogues.ShowGenericErrorException(new Exception($"[{syncFailureReason.Code}] {errorMessage}", exception));
            StopSync();
        }
        
        void OnSyncProgress(ProgressEvent progressEvent)
        {
            // Each progress event replaces the last-sync line with the text interpreted from it.
            var flavourProgressMessage = SyncDisplayInformation.InterpretProgressTextToFlavourText(progressEvent);
            SetLastTimeSyncText(flavourProgressMessage);
        }

        /// <summary>
        /// The first switch picks both texts from the online status. Only LoggedInOnline lets the
        /// second switch override them by sync state. For example, LoggedInOnline with
        /// LocalPendingChanges shows the local-pending status above the formatted last-sync time.
        /// An online status not listed leaves both texts unchanged.
        /// </summary>
        public void UpdateWidgets()
        {
            switch (_syncOnlineStatus)
            {
                case SyncOnlineStatus.OfflineAccount:
                    SetStatusText(ScriptLocalization.sync.status_guest);
                    SetLastTimeSyncText(string.Empty);
                    break;
            
                case SyncOnlineStatus.LoggedInOffline:
                    SetStatusText(ScriptLocalization.sync.status_offline);
                    SetLastTimeSyncText(ProfileUiHelper.FormattedSettingsUserVisibleLastTimeSynced);
                    break;
            
                case SyncOnlineStatus.LoggedInOnline:
                    SetStatusText(ScriptLocalization.sync.status_update_to_date);
                    SetLastTimeSyncText(ProfileUiHelper.FormattedSettingsUserVisibleLastTimeSynced);
                    break;
            }
            
            if (_syncOnlineStatus == SyncOnlineStatus.LoggedInOnline)
            {
                switch (_syncStatusState)
                {
                    // Syncing changes only the last-sync line; the status text stays as the
                    // up-to-date text set by the first switch.
                    case SyncStatusState.Syncing:
                        SetLastTimeSyncText(ScriptLocalization.sync.syncing_in_progress_text);
                        break;
                    case SyncStatusState.LocalPendingChanges:
                        SetStatusText(ScriptLocalization.sync.status_local_pending);
                        break;
                    case SyncStatusState.RemotePendingChanges:
                        SetStatusText(ScriptLocalization.sync.status_remote_pending);
                        break;
                    case SyncStatusState.None:
                        SetStatusText(ScriptLocalization.sync.status_update_to_date);
                        SetLastTimeSyncText(ProfileUiHelper.FormattedSettingsUserVisibleLastTimeSynced);
                        break;
                    // Error keeps the texts chosen by the first switch.
                    case SyncStatusState.Error: break; // ignore
                }
            }
        }

        /// <summary>
        /// Covers both plain and MaterialUI control buttons; the sync buttons in _syncButtons are
        /// not affected.
        /// </summary>
        void SetButtonInteractable(bool state)
        {
            _controlButtons.ForEach(x => x.interactable = state);
            _controlMaterialButtons.ForEach(x => x.interactable = state);
        }

        void StartSync()
        {
            SetStatusText(ScriptLocalization.sync.syncing_in_progress_text);
            SetButtonInteractable(false);
        }

        void StopSync()
        {
            // Redraws from the stored status state before the control buttons are re-enabled.
            UpdateWidgets();
            SetButtonInteractable(true);
        }
    }
}
