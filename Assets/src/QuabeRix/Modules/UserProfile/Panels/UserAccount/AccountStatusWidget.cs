/*
 * Shows one account status in a single select-view row and reports clicks on it. Awake builds a
 * table from each status key to its row content: a localisation label, a circle icon tinted for
 * that status, a right chevron and a click action. SetStatus later looks a key up and hands the
 * stored content to the row. Each row's action raises OnStatusClicked with its own key, so a
 * listener learns which status was showing when it was clicked.
 */
using Assets.Scripts.Graph.Styles.Scriptables;
using MaterialUI;
using QuabeRix.TELBETEC.Widgets;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuabeRix.Modules.UserProfile.Panels.UserAccount
{
    public class AccountStatusWidget : MonoBehaviour
    {
        [SerializeField] private SelectViewLabelValue _statusWidget;
        [SerializeField] ColourItem _cloudOnlineColour;
        [SerializeField] ColourItem _cloudOfflineColour;
        [SerializeField] ColourItem _localAccountColour;
        [SerializeField] ColourItem _noInternetColour;

        /// <summary>
        /// These are the status keys shared with StatusWidgetOptions, and SetStatus accepts only
        /// these five values.
        /// </summary>
        public const string LocalAccount = "localaccount";
        public const string CloudOnline = "online";
        public const string CloudOffline = "offline";
        public const string NoInternet = "nointernet";
        public const string CloudOnlineAutoSyncOff = "onlineautosyncoff";

        /// <summary>
        /// The click lambdas read this field when the row is clicked, not when the content is
        /// built, so listeners added after Awake still receive the key.
        /// </summary>
        public Action<string> OnStatusClicked;

        /// <summary>
        /// The table is filled once in Awake, and until then every SetStatus call finds nothing and
        /// only logs a warning.
        /// </summary>
        Dictionary<string, SelectViewContent> StatusContent = new();

        public void Awake()
        {
            CreateStatusContent();
        }

        /// <summary>
        /// An unknown key leaves the row unchanged, and a null key makes ContainsKey throw.
        /// </summary>
        public void SetStatus(string status)
        {
            if (StatusContent.ContainsKey(status))
            {
                var content = StatusContent[status];
                _statusWidget.SetContent(content);
                return;
            }

            Debug.LogWarning("Status not found: " + status);
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so this must run only once per instance.
        /// </summary>
        private void CreateStatusContent()
        {
            var circleIcon = MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.BRIGHTNESS_1);
            var rightChevron = MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.CHEVRON_RIGHT);

            StatusContent.Add(CloudOnline, new SelectViewContent
            {
                Label = "profile/online",
                Icon = circleIcon,
                LeftIconColour = _cloudOnlineColour.Colour,
                SubIcon = rightChevron,
                Action = () => OnStatusClicked?.Invoke(CloudOnline),
            });

            StatusContent.Add(CloudOffline, new SelectViewContent
            {
                Label = "sync/status_offline",
                Icon = circleIcon,
                LeftIconColour = _cloudOfflineColour.Colour,
                SubIcon = rightChevron,
                Action = () => OnStatusClicked?.Invoke(CloudOffline),
            });

            // This entry shares the online label with CloudOnline and differs only in using the
            // local-account colour.
            StatusContent.Add(CloudOnlineAutoSyncOff, new SelectViewContent
            {
                Label = "profile/online",
                Icon = circleIcon,
                LeftIconColour = _localAccountColour.Colour,
                SubIcon = rightChevron,
                Action = () => OnStatusClicked?.Invoke(CloudOnlineAutoSyncOff),
            });

            StatusContent.Add(LocalAccount, new SelectViewContent
            {
                Label = "profile/local_account",
                Icon = circleIcon,
                LeftIconColour = _localAccountColour.Colour,
                SubIcon = rightChevron,
                Action = () => OnStatusClicked?.Invoke(LocalAccount),
            });

            StatusContent.Add(NoInternet, new SelectViewContent
            {
                Label = "profile/internet_not_available",
                Icon = circleIcon,
                LeftIconColour = _noInternetColour.Colour,
                SubIcon = rightChevron,
                Action = () => OnStatusClicked?.Invoke(NoInternet),
            });
        }

        
    }
}
