/*
 * Lists the account-mode options a user can pick and reports the chosen one. Awake takes the first
 * Button under each of the five option objects and wires its click to raise OnOptionClicked with
 * the matching AccountStatusWidget key. SetMode then decides which options are visible for the
 * current mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.UserProfile.Panels.UserAccount
{    
    public class StatusWidgetOptions : MonoBehaviour
    {
        [SerializeField] GameObject _localAccount;
        [SerializeField] GameObject _cloudOffline;
        [SerializeField] GameObject _cloudOnline;
        [SerializeField] GameObject _cloudOnlineAutoSyncOff;
        [SerializeField] GameObject _cloudNoInternet;

        Button _localAccountButton;
        Button _cloudOfflineButton;
        Button _cloudOnlineButton;
        Button _cloudOnlineAutoSyncOffButton;
        Button _cloudNoInternetButton;

        /// <summary>
        /// This receives one of the AccountStatusWidget status keys, and it is null-checked at
        /// click time, so it may be assigned after Awake.
        /// </summary>
        public Action<string> OnOptionClicked;

        public void Awake()
        {

            _localAccountButton = _localAccount.GetComponentInChildren<Button>();
            _cloudOfflineButton = _cloudOffline.GetComponentInChildren<Button>();
            _cloudOnlineButton = _cloudOnline.GetComponentInChildren<Button>();
            _cloudNoInternetButton = _cloudNoInternet.GetComponentInChildren<Button>();
            _cloudOnlineAutoSyncOffButton = _cloudOnlineAutoSyncOff.GetComponentInChildren<Button>();

            _localAccountButton.onClick.AddListener(() => OnOptionClicked?.Invoke(AccountStatusWidget.LocalAccount));
            _cloudOfflineButton.onClick.AddListener(() => OnOptionClicked?.Invoke(AccountStatusWidget.CloudOffline));
            _cloudOnlineButton.onClick.AddListener(() => OnOptionClicked?.Invoke(AccountStatusWidget.CloudOnline));
            _cloudNoInternetButton.onClick.AddListener(() => OnOptionClicked?.Invoke(AccountStatusWidget.NoInternet));
            _cloudOnlineAutoSyncOffButton.onClick.AddListener(() => OnOptionClicked?.Invoke(AccountStatusWidget.CloudOnlineAutoSyncOff));
        }

        /// <summary>
        /// All five options are hidden first so nothing from an earlier mode stays visible, and
        /// then a subset is shown: "online" shows the offline, online and auto-sync-off options,
        /// while an unrecognised mode leaves all of them hidden.
        /// </summary>
        internal void SetMode(string currentMode)
        {


            _localAccount.SetActive(false);
            _cloudOffline.SetActive(false);
            _cloudOnline.SetActive(false);
            _cloudNoInternet.SetActive(false);
            _cloudOnlineAutoSyncOff.SetActive(false);

            // A local account offers only the local option, and no-internet mode offers only the
            // no-internet option.
            if (currentMode == AccountStatusWidget.LocalAccount)
            {
                _localAccount.SetActive(true);
            }
            else if (currentMode == AccountStatusWidget.CloudOffline ||
                     currentMode == AccountStatusWidget.CloudOnline ||
                     currentMode == AccountStatusWidget.CloudOnlineAutoSyncOff)
            {
                _cloudOffline.SetActive(true);
                _cloudOnline.SetActive(true);                
                _cloudOnlineAutoSyncOff.SetActive(true);
            }
            else if (currentMode == AccountStatusWidget.NoInternet)
            {
                _cloudNoInternet.SetActive(true);
            }
        }
    }
}
