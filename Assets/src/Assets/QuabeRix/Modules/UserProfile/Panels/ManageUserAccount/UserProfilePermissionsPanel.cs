/*
 * Init must run before the switches are used. It stores the account, attaches one change listener
 * per switch, then sets each switch from the stored consent without notifying, so showing the
 * panel creates no records. Each later change writes a fresh record into the account config.
 * Calling Init again adds further listeners, and each change then writes once per listener.
 */
using Assets.QuabeRix.Modules.OEMs.Albevia.User;
using Assets.QuabeRix.Modules.UserProfile.Persistence.ConsentPolicy;
using MaterialUI;
using RalbeVia;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.UserProfile.Panels.ManageUserAccount
{
    /// <summary>
    /// Shows the analytics and Albevia consent switches for an account and writes a new consent
    /// record on each change.
    /// </summary>
    internal class UserProfilePermissionsPanel : MonoBehaviour
    {
        [Header("Analytics Toggle")]
        [SerializeField] private MaterialSwitch _analyticsToggle;
        [SerializeField] private GameObject _analyticsToggleContainer;

        [Header("Albevia")]
        [SerializeField] private MaterialSwitch _albeviaPermissionsToggle;
        [SerializeField] private GameObject _albeviaToggleContainer;

        private UserAccount _account;

        public void Init(UserAccount account)
        {
            // Assigned before the listeners are added, because they read _account when they fire
            // rather than when they are added.
            _account = account;
            SetAnalyticsToggle();
            SetAlbeviaToggle();
            UpdateAnalyticsToggle();
            UpdateAlbeviaToggle();
        }

        private void SetAnalyticsToggle()
        {
            _analyticsToggle.toggle.onValueChanged.AddListener(value =>
            {
                // true maps to Granted and false to Revoked, and the new record replaces the whole
                // previous AnalyticsAgreement.
                var consentRecord = ConsentRecordFactory
                    .CreateConsentRecord(value
                            ? ConsentRecordFactory.ConsentStyle.Granted
                            : ConsentRecordFactory.ConsentStyle.Revoked,
                        ConsentRecordFactory.AnaltyicsAgreementString, 
                        "Options Toggle/Switch in the account options");
                _account.Config.AnalyticsAgreement = consentRecord;
            });
        }

        private void SetAlbeviaToggle()
        {
            _albeviaPermissionsToggle.toggle.onValueChanged.AddListener(value =>
            {
                // Copies the Albevia data out, sets its record, and assigns it back, so the Config
                // setter is invoked with the updated value.
                var albeviaData = _account.Config.AlbeviaUserData;
                var consentRecord = ConsentRecordFactory
                    .CreateConsentRecord(value
                            ? ConsentRecordFactory.ConsentStyle.Granted
                            : ConsentRecordFactory.ConsentStyle.Revoked,
                        ConsentRecordFactory.AlbeviaAgreementString, 
                        "Options Toggle/Switch in the account options");
                albeviaData.ConsentRecord = consentRecord;
                _account.Config.AlbeviaUserData = albeviaData;
            });
        }

        private void UpdateAnalyticsToggle()
        {
            // _account must be non-null here. This branch only hides the container; nothing in
            // this panel sets it active again, so a hidden container stays hidden.
            if (!_account.IsCloudAccount)
            {
                _analyticsToggleContainer.SetActive(false);
            }

            // A missing Config or agreement shows the switch as off.
            var result = _account?.Config?.AnalyticsAgreement?.IsGranted() ?? false;
            _analyticsToggle.toggle.SetIsOnWithoutNotify(result);
            _analyticsToggle.ToggleInstant();
        }

        private void UpdateAlbeviaToggle()
        {
            // Unlike the analytics container, this one is set active or inactive on each call. It
            // is shown only for cloud accounts that AlbeviaPermissions reports as unlocked.
            var shouldShow = _account.IsCloudAccount && AlbeviaPermissions.UserHasUnlockedAlbevia(_account);
            _albeviaToggleContainer.SetActive(shouldShow);
            // Set without notify, so the initial state writes no consent record; any null along
            // the chain shows the switch as off.
            _albeviaPermissionsToggle.toggle.SetIsOnWithoutNotify(_account?.Config?.AlbeviaUserData?.ConsentRecord?.IsGranted() ?? false);
            _albeviaPermissionsToggle.ToggleInstant();
        }
    }
}
