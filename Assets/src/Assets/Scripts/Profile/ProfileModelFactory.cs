/*
 * Builds the starting set of local profiles from the app's persistent data folder. Every subfolder
 * except Unity becomes a profile keyed by its folder name, carrying any auth token saved in
 * PlayerPrefs under that name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Profile
{
	public class ProfileModelFactory
	{
		private const string UNITY_FOLDER = "Unity";

		public static Dictionary<string, ProfileModel> CreateExistingProfiles()
		{
			var profileModels = new Dictionary<string, ProfileModel>();
			var profilesFolders = GetExistingFoldersInDirectory(Application.persistentDataPath);
			foreach (var folder in profilesFolders)
			{
				if (!folder.Equals(UNITY_FOLDER))
				{
					// For folders Unity, diver1 and guest, the result holds diver1 and guest. The
					// key prefix matches UserProfiles.PLAYERPREFS_SAVED_TOKEN_PREFIX_STRING, and a
					// missing key gives a null token.
					profileModels.Add(folder, CreateProfile(folder, PlayerPrefs.GetString("savedAuthToken_" + folder, null)));
				}
			}

			return profileModels;
		}

		public static ProfileModel CreateProfile(string username, string token = null)
		{
			return new ProfileModel(username) { Token = token };
		}

		private static List<string> GetExistingFoldersInDirectory(string root)
		{
			List<string> profileFolders = new List<string>();
			DirectoryInfo appPersistentDataDirectory = new DirectoryInfo(root);
			var subDirectories = appPersistentDataDirectory.GetDirectories();
			// An empty directory gives an empty list, so CreateExistingProfiles returns an empty
			// dictionary.
			if (subDirectories.Length == 0)
			{
				return profileFolders;
			}
			profileFolders.AddRange(subDirectories.Select(info => info.Name));
			return profileFolders;
		}
	}
}
