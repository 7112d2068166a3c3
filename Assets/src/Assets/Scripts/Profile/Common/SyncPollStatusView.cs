/*
 * Shows the server sync status: a date widget with the last known modification time, and a text
 * with the outcome of the last status request. It listens to static events (the sync service's
 * status success and failure, and the profile controller's profile switch), registering in Init
 * and unregistering in OnDestroy. A success updates both the time and the text, a failure only the
 * text, and a profile switch only the time, taken from the new profile.
 */
using Assets.Scripts.Communication.Cloud;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.GUI.CommonWidgets;
using System;

namespace Assets.Scripts.Profile.Common
{
    public class SyncPollStatusView : MonoBehaviour
    {
        [SerializeField] private DateTimeWidget _dateTimeWidget;
        [SerializeField] private Text _status;
        /// <summary>
        /// _prefix is serialized, so a value stored on the component replaces this localized
        /// default; _statusErrorFormat is not serialized and is read from localization when the
        /// component is created.
        /// </summary>
        [SerializeField] private string _prefix = ScriptLocalization.sync.known_modified_server_time;
        private string _statusErrorFormat = ScriptLocalization.common.f_error_code_0_1;

        void Start()
        {
            // Start registers the handlers; Init can be called again later without duplicating
            // them.
            Init();
        }

        void OnDestroy()
        {
            CloudServiceSync.OnGetServerSyncStatusSuccess -= GetServerSyncStatusSuccess;
            CloudServiceSync.OnGetServerSyncStatusFail -= GetServerSyncStatusFail;
            ProfileController.OnProfileSwitch -= ProfileControllerOnOnProfileSwitch;
        }

        public void Init()
        {
            _dateTimeWidget.Prefix = _prefix;
            // These are static events; handlers are removed first so each Init call keeps a single
            // handler, and they are removed again in OnDestroy.
            CloudServiceSync.OnGetServerSyncStatusSuccess -= GetServerSyncStatusSuccess;
            CloudServiceSync.OnGetServerSyncStatusFail -= GetServerSyncStatusFail;
            ProfileController.OnProfileSwitch -= ProfileControllerOnOnProfileSwitch;
            CloudServiceSync.OnGetServerSyncStatusSuccess += GetServerSyncStatusSuccess;
            CloudServiceSync.OnGetServerSyncStatusFail += GetServerSyncStatusFail;
            ProfileController.OnProfileSwitch += ProfileControllerOnOnProfileSwitch;
        }

        private void ProfileControllerOnOnProfileSwitch(object sender, ProfileController.ProfileSwitchEvent switchEvent)
        {
            // ToLocalTime treats a value of Unspecified kind as UTC and leaves a Local one
            // unchanged.
            var utc = switchEvent.NewProfileModel.SyncLastKnownModifiedDateTimeAssumeUtc;
            SetStatusTime(utc.ToLocalTime());
        }

        private void GetServerSyncStatusFail(int code, string msg)
        {
            // The code and the message are arguments 0 and 1 of the format; the displayed time is
            // left as it was.
            _status.text = string.Format(_statusErrorFormat, code, msg);
        }

        private void GetServerSyncStatusSuccess(CloudServiceSync.SyncStatusDto dto)
        {
            SetStatusTime(dto.LastModifiedDateTimeUTC.ToLocalTime());
            _status.text = ScriptLocalization.common.ok;
        }

        private void SetStatusTime(DateTime dateTime)
        {
            _dateTimeWidget.SetDateTime(dateTime);
        }
    }
}
