/*
 * Shows or hides this game object according to the dives currently selected. The object is active
 * only when at least one selected log has header mode 12 and the last active user passes the
 * export permission check. Init must run first: it stores the cache and accounts, subscribes to
 * selection and language changes, hides the object and fills the label. OnDestroy drops both
 * subscriptions. Each selection event loads the chosen logs from the cache and hands them to
 * UpdateDisplayState.
 */
using UnityEngine;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.DiveLog.DataModel;
using Assets.QuabeRix.Modules.OEMs.Albevia;
using Assets.QuabeRix.Modules.OEMs.Albevia.User;
using Assets.Scripts.Profile;
using RalbeVia;
using System.Collections.Generic;
using Assets.Scripts.Persistence.LocalCache;
using Castle.Core.Internal;
using I2.Loc;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.AlbeviaTemp
{
    internal class HideIfNotAlbeviaTemp : MonoBehaviour
    {
        private ILocalCache _localCache;
        private UserAccounts _userProfiles;

        private Text _textComp;
        private TextMeshProUGUI _tmpComp;

        public void Init(ILocalCache localCache, UserAccounts userProfiles)
        {
            _localCache = localCache;
            _userProfiles = userProfiles;

            SelectionState.Instance.OnDivesSelected += OnDivesSelected;
            ToggleVisibility(false);

            // Looks for a legacy Text on this object and a TextMeshPro label on it or on a child;
            // either may be missing, and the text update then skips it.
            SetTextComp();
            UpdateLocalizedText();
            Settings.displayLanguageChanged += UpdateLocalizedText;
        }

        private void SetTextComp()
        {
            _textComp = GetComponent<Text>();
            _tmpComp = GetComponentInChildren<TextMeshProUGUI>();
        }

        private void UpdateLocalizedText()
        {
            if (_textComp != null)
            {
                _textComp.text = string.Format(ScriptLocalization.file.f_export_to_0, AlbeviaController.DISPLAYABLE_ALBEVIA_URL);
            }
            if (_tmpComp != null)
            {
                _tmpComp.text = string.Format(ScriptLocalization.file.f_export_to_0, AlbeviaController.DISPLAYABLE_ALBEVIA_URL);
            }
        }

        private void OnDivesSelected(List<string> diveIds)
        {
            // A null or empty selection returns early and leaves the current visibility unchanged,
            // unlike UpdateDisplayState, which hides the object on an empty list.
            if (diveIds.IsNullOrEmpty())
            {
                return;
            }
            var diveLogs = _localCache.GetDiveLogsByIds(diveIds);
            UpdateDisplayState(diveLogs);
        }

        public void UpdateDisplayState(List<DiveLog.DataModel.DiveLog> diveLogs)
        {
            if (diveLogs.IsNullOrEmpty())
            {
                ToggleVisibility(false);
                return;
            }

            if (!AlbeviaPermissions.CanShowAlbeviaExportUI(_userProfiles?.GetLastActiveUser()))
            {
                ToggleVisibility(false);
                return;
            }
            // One qualifying log is enough: with three logs where only the second has mode 12, the
            // loop shows the object at i = 1 and stops.
            for (int i = 0; i < diveLogs.Count; i++)
            {
                if (AlbeviaDiveLogUtil.IsAlbeviaDive(diveLogs[i]))
                {
                    ToggleVisibility(true);
                    return;
                }
            }
            ToggleVisibility(false);
        }
        private void ToggleVisibility(bool toOn)
        {
            gameObject.SetActive(toOn);
        }

        private void OnDestroy()
        {
            SelectionState.Instance.OnDivesSelected -= OnDivesSelected;
            Settings.displayLanguageChanged -= UpdateLocalizedText;
        }
    }
}
