/*
 * Drives a small badge beside the full sync icon. The badge (_vectorImage) is shown only for a
 * logged-in online account whose state is local pending, remote pending or error. The linked
 * SyncStatusIcon is shown or hidden according to the AutoSyncMiniStatusVisible setting. UpdateIcon
 * runs once in Init, on each SyncStatus event after the state is copied in, and on every Settings
 * change.
 */
using Assets.Scripts.Profile;
using Assets.Scripts.Sync;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.UI.GUI.CommonUI.Sync
{
    public class SyncStatusMiniIcon : MonoBehaviour
    {
        [SerializeField] private SyncStatusIcon _syncStatusIcon;
        [SerializeField] private MaterialUI.VectorImage _vectorImage;

        private SyncStatus.SyncStatusState _syncStatusState;
        private SyncStatus.SyncOnlineStatus _syncOnlineStatus;

        public void Init(SyncStatus status)
        {
            UpdateIcon();
            Settings.SettingsChanged += UpdateIcon;

            status.OnSyncStatus += SyncStatusChange;
        }

        private void OnDestroy()
        {
            // Removes the Settings handler added in Init, so it no longer calls UpdateIcon after
            // this component is destroyed.
            Settings.SettingsChanged -= UpdateIcon;
        }

        private void SyncStatusChange(SyncStatus.SyncStatusContext syncStatusContext)
        {
            _syncStatusState = syncStatusContext.StatusState;
            _syncOnlineStatus = syncStatusContext.SyncOnlineStatus;
            UpdateIcon();
        }

        private void UpdateIcon()
        {
            // The badge is hidden first, so every state not matched below, including all offline
            // statuses, ends with the badge off.
            _vectorImage.enabled = false;
            
            // This runs before the online check, so the setting applies while offline too; any
            // value of 1 or more shows the icon.
            _syncStatusIcon.gameObject.SetActive(Settings.AutoSyncMiniStatusVisible >= 1);
            
            if (_syncOnlineStatus != SyncStatus.SyncOnlineStatus.LoggedInOnline) return;
            
            switch (_syncStatusState)
            {
                case SyncStatus.SyncStatusState.LocalPendingChanges:
                case SyncStatus.SyncStatusState.RemotePendingChanges:
                case SyncStatus.SyncStatusState.Error:
                    _vectorImage.enabled = true;
                    break;
            }
        }
    }
}
