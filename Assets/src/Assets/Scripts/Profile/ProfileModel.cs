/*
 * Holds one local profile's name, online flags and cloud credentials, and keeps a per-user sync
 * timestamp in PlayerPrefs.
 */
using System;
using Assets.Scripts.Communication.Cloud;
using RalbeVia;
using UnityEngine;
using Amazon.SecurityToken.Model;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using System.Globalization;

namespace Assets.Scripts.Profile
{
	public class ProfileModel
	{
		public string Username;
		public bool IsWorkingOnline;
		public bool RequiresLoggingInAgain;
		/// <summary>
		/// Guest status comes only from the username matching the same value as
		/// UserProfiles.GUEST_USERNAME.
		/// </summary>
		public bool IsGuest { get { return Username == "guest"; } }
		public string Token;
		public string IdentityId;
		public Credentials TemporaryCredentials;
		/// <summary>
		/// Joins the device identifier and the username, so each user on the same device gets a
		/// distinct id.
		/// </summary>
		public string DeviceId { get { return Settings.DeviceUniqueIdentifier + Username; } }

		public ServiceCredentials Credentials
		{
			get
			{
				// A new object is built on every read, so changes made to it are not written back
				// to this model.
				return new ServiceCredentials()
				{
					UserName = Username,
					IdentityId = IdentityId,
					Token = Token,
					TemporaryCredentials = TemporaryCredentials
				};
			}
		}

		public ProfileModel(string userName)
		{
			Username = userName;
			LogManager.Trace("ProfileModel(): Created Profile Model [" + Username + "]");
		}

        public DateTime SyncLastKnownModifiedDateTimeAssumeUtc
        {
            get
            {
                // Stored per user under the username plus a fixed suffix. When nothing is stored
                // yet, a fixed default timestamp is parsed instead.
                return DateTime.Parse(PlayerPrefs.GetString(Username + "SyncLastKnownModifiedDateTime", "1970-01-1 00:00:00"), CultureInfo.InvariantCulture);
            }
            set 
            {
                // Invariant-culture general formatting keeps whole seconds only, so a value read
                // back has lost any fractional seconds.
                string dtF = value.ToString(CultureInfo.InvariantCulture);
                PlayerPrefs.SetString(Username + "SyncLastKnownModifiedDateTime", dtF);
            }
        }
	}
}
