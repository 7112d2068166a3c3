/*
 * Gives the same delete confirmation flow as DeleteDivesUI, but takes its cache from the syncable
 * adaptor singleton instead of a parameter. After a confirmed delete it also runs the callback
 * supplied to Initialize. The dialog branches match: an error alert for no selection, a count for
 * several dives and the dive number for one.
 */
using MaterialUI;
using Assets.Scripts.DataModels.Extensions;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.LocalCache.SyncV2;
using Assets.Scripts.UI.ViewState;
using I2.Loc;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class DeleteDivesUIMobile : MonoBehaviour
    {
        private ILocalCache _localCache;
        /// <summary>
        /// Runs only from the confirm path, after the selection is cleared and the delete call
        /// returns; cancelling never reaches it.
        /// </summary>
        private Action _onConfirmDelete;

        // This should be called before 'ShowDeleteDialog', for some reason the Awake and OnEnable calls from other component would not be available yet.
        public void Initialize(Action onConfirmDelete)
        {
            _localCache = LocalCacheToSyncableAdaptor.Instance;
            _onConfirmDelete = onConfirmDelete;
        }

        public void ShowDeleteDialog()
        {
            var divesList = SelectionState.Instance.SelectedDives;
            if (divesList.Count == 0)
            {
                DialogManager.ShowAlert(
                    ScriptLocalization.file.please_select_before_delete,
                    ScriptLocalization.file.no_dives_selected,
                    MaterialIconHelper.GetIcon(MaterialIconEnum.ERROR)
                );
            }
            else if (divesList.Count > 1)
            {
                // With several dives the message carries the count, so five selected dives format
                // as 5.
                DialogManager.ShowAlert(
                    ScriptLocalization.common.are_you_sure,
                    deleteCurrentSelection,
                    ScriptLocalization.common.yes,
                    string.Format(ScriptLocalization.file.f_delete_dives_0, divesList.Count),
                    MaterialIconHelper.GetIcon(MaterialIconEnum.DELETE),
                    () => { },
                    ScriptLocalization.common.cancel);
            }
            else
            {
                var dive = _localCache.GetDiveLog(divesList[0]);
                DialogManager.ShowAlert(
                    ScriptLocalization.common.are_you_sure,
                    deleteCurrentSelection,
                    ScriptLocalization.common.yes,
                    string.Format(ScriptLocalization.file.f_delete_dive_0, dive.GetDiveNumber()),
                    MaterialIconHelper.GetIcon(MaterialIconEnum.DELETE),
                    () => { },
                    ScriptLocalization.common.cancel);
            }
        }

        private void deleteCurrentSelection()
        {
            // The selection is re-read when Yes is pressed and copied to an array before it is
            // cleared, so the delete receives those IDs.
            var diveIdsToDelete = SelectionState.Instance.SelectedDives.ToArray();
            SelectionState.Instance.ClearSelectedDives();
            _localCache.Delete(diveIdsToDelete.ToList());
            _onConfirmDelete.InvokeIfNotNull();
        }
    }
}
