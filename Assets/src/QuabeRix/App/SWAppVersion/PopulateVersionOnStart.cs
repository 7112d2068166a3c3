/*
 * Shows the build version on this object's Text component and can open a dialog with fuller build
 * details. Start fills the text and wires the optional popup button. It also subscribes
 * SetVersionText to display-language changes, so the text is rebuilt in the new language.
 * OnDestroy removes that subscription, so the static event keeps no reference to a destroyed
 * component. Both paths format through FormatBuildVersion, each with its own template.
 */
using I2.Loc;
using MaterialUI;
using CalraTo;
using Assets.Scripts.UI.GUI.LanguageSource;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.App.SWAppVersion
{
    public class PopulateVersionOnStart : MonoBehaviour
    {
        [SerializeField]
        private Assets.Scripts.Build.BuildSettingsSO _buildSettings;

        [SerializeField]
        private Button _openVersionPopupButton;

        /// <summary>
        /// string.Format ignores surplus arguments, so this shows only the localized label and the
        /// version, separated by a space.
        /// </summary>
        public const string ProdFormat = "{0} {1}";
        public const string DesktopDevelopementFormat = "{0} {1} ({2})";
        /// <summary>
        /// Uses all six arguments, one per line: label, version, build number, commit, build time
        /// and code name.
        /// </summary>
        public const string MobileDevelopementFormat = "{0}: {1} \nBuild: {2} \nCommit: {3} \nTime:{4} \nCodeName: {5}";

        // Start is called before the first frame update
        void Start()
        {
            Settings.displayLanguageChanged += SetVersionText;
            this.SetVersionText();

            if (_openVersionPopupButton != null)
            {
                _openVersionPopupButton.onClick.AddListener(this.OpenVersionPopup);
            }
        }

        private void OnDestroy()
        {
            Settings.displayLanguageChanged -= SetVersionText;
        }

        public void SetVersionText()
        {
            string buildVersion = FormatBuildVersion(this._buildSettings, ProdFormat);

            // The GameObject must carry a Text component, otherwise this throws.
            this.gameObject.GetComponent<Text>().text = buildVersion;
        }

        public void OpenVersionPopup()
        {
            string buildVersion = FormatBuildVersion(this._buildSettings, MobileDevelopementFormat);
            string popupTitle = ScriptLocalization.common.version;
            DialogManager.ShowAlert(buildVersion, popupTitle, MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
        }

        private static string FormatBuildVersion(
            Assets.Scripts.Build.BuildSettingsSO _buildSettings, 
            string textFormat)
        {
            var localizedVersionText = LocalizeHelper.Get(ScriptLocalization.common.version);
            var buildTime = new DateTime();
            // The stored BuildTime is passed to EpochMsToDateTime; the default DateTime only
            // serves as the receiver.
            buildTime = buildTime.EpochMsToDateTime(_buildSettings.BuildTime);
            String localizedTime = buildTime.ToString("yyyy-MM-dd HH:mm");

            // Every argument is evaluated for every template, so a null CodeName throws even for
            // ProdFormat; underscores become spaces, so "A_B" shows as "A B".
            string buildVersion = string.Format(
                textFormat,
                localizedVersionText,
                _buildSettings.Version,
                _buildSettings.BuildNumber,
                _buildSettings.CommitNumber,
                localizedTime,
                _buildSettings.CodeName.Replace("_", " "));

            return buildVersion;
        }
    }
}
