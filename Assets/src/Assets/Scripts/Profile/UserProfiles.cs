/*
 * Keeps the in-memory map of local profiles, keyed by username, along with the PlayerPrefs keys
 * that record the last active and last signed-in user. Initialize must run before any lookup.
 * Until then LocalProfiles is null, and every getter falls back to indexing the guest entry in it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Profile
{
	/// <summary>
	/// A simple wrapper which stores local user profiles, and the last used user. 
	/// </summary>
	public class UserProfiles
	{
		public const string LOADING_USERNAME = "loadinguser";
		public const string GUEST_USERNAME = "guest";

		public Dictionary<string, ProfileModel> LocalProfiles { get; set; }
		private string _lastActiveEmail;
		public string LastActiveEmail { get { return _lastActiveEmail; } }
		public static string PersistentLastActiveEmail { get { return PlayerPrefs.GetString("savedEmail", string.Empty).ToLower(); } }

		public const string PLAYERPREFS_SAVED_TOKEN_PREFIX_STRING = "savedAuthToken_";

		public void Initialize()
		{
			LocalProfiles = ProfileModelFactory.CreateExistingProfiles();

			if (LocalProfiles.ContainsKey(GUEST_USERNAME))
				return;

			// manually add the guest profile; meaning that the guest profile can never have an external token
			var guestProfileModel = ProfileModelFactory.CreateProfile(GUEST_USERNAME);
			LocalProfiles.Add(guestProfileModel.Username, guestProfileModel);
		}

		/// <summary>
		/// Replaces any profile with the same username, so the dictionary holds one model per name.
		/// </summary>
		public void AddOrUpdateProfile(ProfileModel profileModel)
		{
			if (!LocalProfiles.ContainsKey(profileModel.Username))
			{
				LocalProfiles.Add(profileModel.Username, profileModel);
			}
			else
			{
				LocalProfiles[profileModel.Username] = profileModel;
			}
		}

		public ProfileModel GetGuestProfile()
		{
			return LocalProfiles[GUEST_USERNAME];
		}

		public ProfileModel GetLastActiveUser()
		{
			// The stored name is lowercased before the lookup, so it matches only profiles whose
			// key is lowercase. When no entry matches, the guest profile is returned.
			_lastActiveEmail = PlayerPrefs.GetString("savedEmail", string.Empty).ToLower();
			if (LocalProfiles.ContainsKey(_lastActiveEmail))
			{
				return LocalProfiles[_lastActiveEmail];
			}
			return GetGuestProfile();
		}
		public ProfileModel GetLastSignedInUser()
		{
			// This also overwrites _lastActiveEmail, so LastActiveEmail reflects whichever of the
			// two getters ran last.
			_lastActiveEmail = PlayerPrefs.GetString("LastSignedInEmail", string.Empty).ToLower();
			if (LocalProfiles != null )
			{
				if (LocalProfiles.ContainsKey(_lastActiveEmail))
				{
					return LocalProfiles[_lastActiveEmail];
				}
			}
			return GetGuestProfile();
		}
		public ProfileModel GetLocalProfile(string email)
		{
			// Returns null for unknown names. Unlike the two getters above, this lookup does not
			// lowercase its input.
			if (!LocalProfiles.ContainsKey(email))
				return null;

			return LocalProfiles[email];
		}

		public void SetActiveProfile(ProfileModel profileModel)
		{
			// The name is stored as given; GetLastActiveUser lowercases it when reading it back.
			PlayerPrefs.SetString("savedEmail", profileModel.Username);
		}

        public void SetLastLoggedInProfile(ProfileModel loggedUser)
        {
        	PlayerPrefs.SetString("LastSignedInEmail", loggedUser.Username);
        }
	}
}
