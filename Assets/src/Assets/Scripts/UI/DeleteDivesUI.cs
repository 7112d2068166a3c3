/*
 * Shows a delete confirmation for the dives currently selected and, on confirmation, removes them
 * from the local cache. With no selection it only shows an error alert. With several dives the
 * message states the count, and with one dive it looks up the log to show its dive number.
 */
using MaterialUI;
using Assets.Scripts.DataModels.Extensions;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;
using I2.Loc;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    public class DeleteDivesUI : MonoBehaviour
    {
        private ILocalCache _localCache;

        // This should be called before 'ShowDeleteDialog', for some reason the Awake and OnEnable calls from other component would not be available yet.
        public void Initialize(ILocalCache localCache)
        {
            _localCache = localCache;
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
                // The message is formatted with the count, so three selected dives give 3; the
                // cancel action does nothing.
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
                // Only this single-dive branch needs the cache before confirmation, to read the
                // dive number.
                var dive = _localCache.GetDiveLog(divesList[0]);
                DialogManager.ShowAlert(
                    ScriptLocalization.common.are_you_sure,
                    deleteCurrentSelection,
                    ScriptLocalization.common.yes,
                    string.Format(ScriptLocalization.file.f_delete_dive_0, dive.GetDiveNumber()),
                    MaterialIconHelper.GetIcon(MaterialIconEnum.DELETE),
                    () => {  },
                    ScriptLocalization.common.cancel);
            }
        }

        private void deleteCurrentSelection()
        {
            // The selection is read again at confirmation time and copied to an array, so the IDs
            // survive the clearing on the next line.
            var diveIdsToDelete = SelectionState.Instance.SelectedDives.ToArray();
            SelectionState.Instance.ClearSelectedDives();
            _localCache.Delete(diveIdsToDelete.ToList());
        }
    }
}
