/*
 * Builds the localized last-synced and sync-failed status strings for the profile UI, reading the
 * active user's last sync time from UserAccountsPersistence.
 */
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Extensions;
using Assets.Scripts.Communication.Cloud.Users;

using Assets.Scripts.Utility;
using CalraTo;
using System;
using RalbeVia;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Sync;

namespace Assets.Scripts.Profile
{
	public static class ProfileUiHelper
	{
        #region UI helper properties 

        public static string FormatLastSyncedString(DateTime dateTime)
        {
            // DateTime.MinValue means no recorded sync and gives the never-synced text. Any other
            // value follows the last-synced label in default DateTime formatting.
            if (dateTime == DateTime.MinValue)

                return I2.Loc.ScriptLocalization.sync.never_synced_text;
            else
            {
                return string.Format("{0} {1}", 
                    I2.Loc.ScriptLocalization.sync.last_time_synced_text,
                    dateTime);
            }
        }
        public static string FormatSyncFailedString(DateTime dateTime, int errorCode)
        {
            // For error code 12, this gives the failed label, the time, then "(error 12)".
            return string.Format("{0} {1} (error {2})",
                I2.Loc.ScriptLocalization.sync.failed_text, dateTime, errorCode);
        }

        public static string FormattedSettingsUserVisibleLastTimeSynced
		{
			get
			{
				// Returns empty text when there is no active user. Otherwise the stored time is
				// converted to local time before formatting.
				if (!UserAccountsPersistence.HasActiveUser)
					return string.Empty;
                return FormatLastSyncedString(UserAccountsPersistence.ActiveUserConfig.LastModifiedSyncDateTime.ToLocalTime());
            }
		}
        #endregion
    }
}
