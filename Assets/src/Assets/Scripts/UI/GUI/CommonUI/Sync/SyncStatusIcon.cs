/*
 * Draws a cloud-style sync indicator that follows SyncStatus events. It picks the icon, its offset
 * and a warning overlay from the online status and the sync state, and spins the icon while a sync
 * runs. Init draws once from the field defaults and then subscribes, so each later
 * SyncStatusContext is copied into the three state fields before UpdateIcon redraws. UpdateIcon
 * first ends any running spin through StopSync, which itself redraws. It then applies the online
 * status, and only for a logged-in online account goes on to the sync state and the error overlay.
 * The spin is a coroutine held in _spinnerRoutine; StartSync replaces it and StopSync clears it.
 */
using System.Net.WebSockets;
using System.Collections;
using Assets.Scripts.Sync;
using UnityEngine;


namespace Assets.Scripts.UI.GUI.CommonUI.Sync
{
    public class SyncStatusIcon : MonoBehaviour
    {
        [SerializeField] private GameObject _icon;
        [SerializeField] private MaterialUI.VectorImage _vectorImage;
        [SerializeField] private MaterialUI.VectorImage _vectorImageWarning;

        private SyncStatus.SyncStatusState _syncStatusState;
        private SyncStatus.SyncOnlineStatus _syncOnlineStatus;

        [SerializeField] private Vector3 _materialIconOffset = new Vector3(1f, 2f, 0f);
        [SerializeField] private Vector3 _materialSyncIconOffset = new Vector3(0f, 0f, 0f);

        /// <summary>
        /// Holds the error flag from the latest context. UpdateIcon clears it for both offline
        /// statuses, sets it for the Error state, and uses it to decide the final overlay pass.
        /// </summary>
        private bool _isInErrorState;

        private Coroutine _spinnerRoutine;

        public void Init(SyncStatus syncStatus)
        {
            UpdateIcon();
            syncStatus.OnSyncStatus += SyncStatusChange;

            // This runs after the first UpdateIcon, so the warning overlay always starts hidden,
            // whatever that first draw chose.
            _vectorImageWarning.enabled = false;
        }

        private void SyncStatusChange(SyncStatus.SyncStatusContext syncStatusContext)
        {
            _syncStatusState = syncStatusContext.StatusState;
            _isInErrorState = syncStatusContext.InErrorState;
            _syncOnlineStatus = syncStatusContext.SyncOnlineStatus;
            UpdateIcon();
        }

        private void SetIconPosition(Vector3 adjustPosition)
        {
            _icon.transform.localPosition = adjustPosition;
        }

        private void UpdateIcon()
        {
            // StopSync clears _spinnerRoutine before calling back into UpdateIcon. The nested call
            // therefore skips this branch, so the recursion goes only one level deep, and the
            // outer call redraws again once the rotation has been reset.
            if (_spinnerRoutine != null)
            {
                StopSync();
            }
            
            switch (_syncOnlineStatus)
            {
                case SyncStatus.SyncOnlineStatus.OfflineAccount:
                    _vectorImageWarning.enabled = false;
                    _isInErrorState = false;
                    _vectorImage.SetImage(MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.CLOUD_OFF));
                    _icon.transform.localPosition = _materialIconOffset;
                    break;
                case SyncStatus.SyncOnlineStatus.LoggedInOffline:
                    _vectorImageWarning.enabled = false;
                    _isInErrorState = false;
                    _vectorImage.SetImage(MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.CLOUD_QUEUE));
                    SetIconPosition(_materialIconOffset);
                    break;
                case SyncStatus.SyncOnlineStatus.LoggedInOnline:
                    _vectorImage.SetImage(MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.CLOUD_DONE));
                    SetIconPosition(_materialIconOffset);
                    break;
            }

            // Offline statuses stop here, so a sync state or error reported while offline never
            // changes the icon beyond the cloud chosen above.
            if (_syncOnlineStatus != SyncStatus.SyncOnlineStatus.LoggedInOnline)
            {
                return;
            }
            
            switch (_syncStatusState)
            {
                // Error only raises the flag and shows the overlay; the image for this case is set
                // by the error pass below.
                case SyncStatus.SyncStatusState.Error:
                    _vectorImageWarning.enabled = true;
                    _isInErrorState = true;
                    break;
                case SyncStatus.SyncStatusState.Syncing:
                    _vectorImage.SetImage(MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.SYNC));
                    SetIconPosition(_materialSyncIconOffset);
                    _vectorImageWarning.enabled = false;
                    // Only Syncing starts the spinner. The spinner is stopped at the start of the
                    // next UpdateIcon, whatever the new state is.
                    StartSync();
                    break;
                case SyncStatus.SyncStatusState.LocalPendingChanges:
                    _vectorImage.SetImage(MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.CLOUD_UPLOAD));
                    SetIconPosition(_materialIconOffset);
                    break;
                case SyncStatus.SyncStatusState.RemotePendingChanges:
                    _vectorImage.SetImage(MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.CLOUD_DOWNLOAD));
                    SetIconPosition(_materialIconOffset);
                    break;
                case SyncStatus.SyncStatusState.None:
                    _vectorImage.SetImage(MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.CLOUD_DONE));
                    SetIconPosition(_materialIconOffset);
                    break;
            }

            
            // The error pass gives any non-syncing state with the error flag the download cloud
            // plus the warning overlay. For example, take online, LocalPendingChanges and
            // InErrorState true: the first switch sets CLOUD_DONE, the second sets CLOUD_UPLOAD,
            // and this block replaces it with CLOUD_DOWNLOAD and shows the warning.
            if (_isInErrorState && _syncStatusState != SyncStatus.SyncStatusState.Syncing)
            {
                _vectorImage.SetImage(MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.CLOUD_DOWNLOAD));
                SetIconPosition(_materialIconOffset);
                _vectorImageWarning.enabled = _isInErrorState;
            }

        }

        private void StartSync()
        {
            _icon.SetActive(true);
            if (_spinnerRoutine != null)
            {
                StopCoroutine(_spinnerRoutine);
            }
            _spinnerRoutine = StartCoroutine(StartSpin());
        }

        private void StopSync()
        {
            if (_spinnerRoutine != null)
            {
                StopCoroutine(_spinnerRoutine);
                _spinnerRoutine = null;
            }
            // The redraw happens before the rotation reset. If the redraw starts a new spin, the
            // reset puts the icon upright under it and the spin carries on from there.
            UpdateIcon();
            _icon.transform.rotation = Quaternion.identity;
        }

        private IEnumerator StartSpin()
        {
            while (true)
            {
                // Rotates a fixed 5 degrees per frame around Z, so the speed follows the frame
                // rate: 60 fps gives 300 degrees per second. The loop never ends on its own; only
                // StopCoroutine ends it.
                _icon.transform.Rotate(0f, 0f, 5f);
                yield return null;
            }
        }
    }
}
