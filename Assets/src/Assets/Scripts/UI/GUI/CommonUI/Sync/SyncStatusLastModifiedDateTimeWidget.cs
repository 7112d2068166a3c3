/*
 * Shows how long ago the last synced modification happened, updating on each SyncStatus event
 * except Error ones, which leave the previous text in place. The timestamp is treated as UTC,
 * converted to local time, and passed to UnitFormatter for a relative phrase. Nothing is written
 * until the first event arrives.
 */
using Assets.Scripts.Sync;
using Assets.Scripts.Utility;
using UnityEngine;
using UnityEngine.UI;


namespace Assets.Scripts.UI.GUI.CommonUI.Sync
{
    public class SyncStatusLastModifiedDateTimeWidget : MonoBehaviour
    {
        [SerializeField] private Text _text;

        public void Init(SyncStatus syncStatus)
        {
            syncStatus.OnSyncStatus += OnUserStatusUpdate;
        }

        private void OnUserStatusUpdate(SyncStatus.SyncStatusContext syncStatusContext)
        {
            if (syncStatusContext.StatusState == SyncStatus.SyncStatusState.Error)
            {
                return;
            }

            _text.text = UnitFormatter.ToRelativeFriendlyTime( syncStatusContext.LastSyncModifiedDateTimeAssumedUtc.ToLocalTime() );
        }


    }
}
