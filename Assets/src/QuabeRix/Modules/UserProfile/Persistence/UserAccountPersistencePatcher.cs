using Assets.Scripts.Profile;
using Assets.Scripts.UI;
using Assets.Scripts.Utility;
using RalbeVia;
using CalraTo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace QuabeRix.Modules.UserProfile.Persistence
{
    /// <summary>
    /// Moves pre-account per-user prefs and data folders into the per-account layout under
    /// DefaultUsersPath.
    /// </summary>
    public static class UserAccountPersistencePatcher
    {
        public const string PREF_SAVED_TOKEN_PREFIX_LEGACY = "savedAuthToken_";
        public const string PREF_IsAutoSyncEnabled = "IsAutoSyncEnabledIndex";

        public static void StartPatch()
        {
            // The users folder existing is the only marker that migration already ran; creating it
            // elsewhere would skip the legacy import.
            var versionConfigs = Directory.Exists(UserAccountsPersistence.DefaultUsersPath)
                ? UserAccountsPersistence.LoadAllUserProfiles()
                : PatchOldPreAccountUpdate();
            PatchUserProfileVersions(versionConfigs);
        }

        // This handles the transition from pre UserAccount
        // to post, From 0 to 1
        private static List<UserAccountConfigModel> PatchOldPreAccountUpdate()
        {
            // Created first so the config saves and folder copies below have a destination.
            Directory.CreateDirectory(UserAccountsPersistence.DefaultUsersPath);

            // Global legacy prefs are dropped before per-profile ones; per-profile values are read
            // inside the loop below before they are deleted.
            ClearOldPlayerPrefs();
            return CreateProfileConfigsFromLegacyProfiles();
        }

        internal static void FixUpOldPlayerPrefs()
        {
            //Ensure previous iOS keys are removed
            PlayerPrefs.DeleteKey("savedEmail");
            PlayerPrefs.DeleteKey("LastSignedInEmail");
        }

        private const string SYNC_TIME_KEY = "LastTimeSynced";
        private const string PLAYER_SAVED_PASSWORD_HASH = "savedpasswordHash_";

        /// <summary>User profile data version. Incremented each time the profile save data that we are switching to a user-profile model.</summary>
        private const string PLAYERPREFS_USER_PROFILE_DATA_VERSION = "userProfileDataVersion";

        /// <summary>Key for storing the "sync in progress" state.</summary>
        private const string SYNC_IN_PROGRESS_KEY = "SYNC_IN_PROGRESS_";

        private static void ClearOldPlayerPrefs()
        {
            PlayerPrefs.DeleteKey(PREF_IsAutoSyncEnabled);
            PlayerPrefs.DeleteKey(PLAYERPREFS_USER_PROFILE_DATA_VERSION);
            PlayerPrefs.DeleteKey("savedAuthToken");
        }

        public static List<UserAccountConfigModel> CreateProfileConfigsFromLegacyProfiles()
        {
            var oldProfileLogs = UserAccountModelFactory.CreateExistingProfilesLegacy(Application.persistentDataPath);
            var profileConfigs = new List<UserAccountConfigModel>();

            foreach (var profile in oldProfileLogs.Values)
            {
                var config = CreateProfileFromOld(profile);
                // Runs after CreateProfileFromOld has read these prefs; swapping the two calls
                // would migrate default values.
                ClearOldUserProfilePlayerPrefs(profile);
                profileConfigs.Add(config);
                
                config.Save();
            }
            return profileConfigs;
        }

        private static UserAccountConfigModel CreateProfileFromOld(UserAccount profile)
        {
            var username = profile.Username;
            var oldPath = Path.Combine(Application.persistentDataPath, username);
            // The legacy token key is built from the full data path, not just the username.
            var authToken = PlayerPrefs.GetString(PREF_SAVED_TOKEN_PREFIX_LEGACY + oldPath, null);
            // An "@" in the username is the only sign that the profile was online; otherwise email
            // stays empty.
            var onlineProfile = profile.Username.Contains("@");
            var email = onlineProfile ? profile.Username : string.Empty;
            
            // we still keep track of the file change even for the local account.
            var fileChgCount = PlayerPrefs.GetInt("SYNC_USER_CHANGE_COUNT_" + username);
 
            var displayName = EmailUtil.GenerateDisplayNameFromEmail(profile.Username);
            var config = UserAccountsPersistence.CreateNewUser(username, displayName, email);
            config.AuthWebToken = authToken; // Only applicable to online profiles
            config.WorkOnline = onlineProfile;
            // Auto-sync starts on for every online profile and off for local ones.
            config.AutoSync = onlineProfile; // even for online profile, user could disable because it exceeds quota.

            // Missing values fall back to the Unix epoch, parsed invariantly so the result does
            // not depend on the machine locale.
            var lastKnownModifiedDateTime = DateTime.Parse(PlayerPrefs.GetString(profile.Username + "SyncLastKnownModifiedDateTime", "1970-01-1 00:00:00"), CultureInfo.InvariantCulture);
            config.LastModifiedSyncTimeStamp = lastKnownModifiedDateTime.ToUnixTimeStamp();
            config.SyncChangeCount = fileChgCount;
            // 0 is used when no sync-in-progress value was stored.
            config.SyncState = PlayerPrefs.GetInt(SYNC_IN_PROGRESS_KEY + profile.Username, 0);

            // Files are copied, not moved, so the old folder still exists after this call.
            MigrateFileData(username);
            return config;
        }

        private static void MigrateFileData(string accountName)
        {
            var oldPath = Path.Combine(Application.persistentDataPath, accountName);
            var destination = Path.Combine(UserAccountsPersistence.DefaultUsersPath, accountName);
            // Each file name passes through RenameOldDbToNewDBName on the way; other files keep
            // their names.
            CommonFileController.CopyDirectory(oldPath, destination, RenameOldDbToNewDBName, false);
        }

        private static string RenameOldDbToNewDBName(string fileName)
        {
            // Only .db files containing the old name are renamed, e.g. "TordefenDesktop.db"
            // becomes "dive_data.db".
            if (fileName.Contains("TordefenDesktop") && Path.GetExtension(fileName) == ".db")
            {
                fileName = fileName.Replace("TordefenDesktop", "dive_data");
            }

            return fileName;
        }

        private static void ClearOldUserProfilePlayerPrefs(UserAccount profile)
        {
            PlayerPrefs.DeleteKey(PLAYER_SAVED_PASSWORD_HASH + profile.Username);
            PlayerPrefs.DeleteKey(PREF_SAVED_TOKEN_PREFIX_LEGACY + profile.Username);
            PlayerPrefs.DeleteKey("SYNC_USER_CHANGE_COUNT_" + profile.Username);
            PlayerPrefs.DeleteKey("PERFORMED_METADATA_REPAIR_" + profile.Username);
            PlayerPrefs.DeleteKey(SYNC_IN_PROGRESS_KEY + profile.Username);
            // This key is built from the data path plus the suffix, matching how it was stored.
            PlayerPrefs.DeleteKey(Path.Combine(Application.persistentDataPath, profile.Username) + SYNC_TIME_KEY);
        }

        internal static void DeleteLocalProfileFiles()
        {
            var path = UserAccountsPersistence.DefaultUsersPath;
            var files = Directory.GetFiles(path, "*.json");
            // The active-account marker is removed together with the account JSON files.
            File.Delete(Path.Combine(path, "active_account"));
            foreach (var file in files)
            {
                File.Delete(file);
            }
        }

        // if there is exactly a guest account and one account, then we merge guest
        // into the one account and remove the guest account. This is a one time operation
        // so it should not automatically happen
        private static void AutoMergeGuest(List<UserAccountConfigModel> configList)
        {
            // Any other count, including zero or three accounts, leaves every account unmerged.
            if (configList.Count != 2) return;
            var guest = configList.FirstOrDefault(x => x.AccountName == "guest");
            var other = configList.FirstOrDefault(x => x.AccountName != "guest");

            if (guest == null || other == null) return;

            var guestDataPath = guest.DatabaseFilePath;
            var otherDataPath = other.DatabaseFilePath;

            var count = UserAccountFunctions.GetLocalDiveCount(guest.AccountName); // in legacy profile manager, it handled getting count from file system incase of .db doesn't exist
            var otherCount = UserAccountFunctions.GetLocalDiveCount(other.AccountName); // in legacy profile manager, it handled getting count from file system incase of .db doesn't exist

            // GetLocalDiveCount results above zero and exactly zero both start the import.
            if (count >= 0)
            {
                // The folder cleanup happens only in the completion callback, after the import
                // reports back.
                UserAccountUtils.ImportAccountToFromLogic(null, guestDataPath, otherDataPath, (ids, msg, errors) =>
                {
                    CompleteGuestMerge(guestDataPath, otherDataPath);
                });
            }
        }

        private static void CompleteGuestMerge(string guestPath, string targetPath)
        {
            foreach (var f in Directory.GetFiles(guestPath, "*..db"))
            {
                File.Delete(f);
            }

            CommonFileController.CopyDirectory(guestPath, targetPath, null, false);
            // Non-recursive delete, so it only succeeds when the guest folder is empty.
            Directory.Delete(guestPath);
        } 

        private static void PatchUserProfileVersions(List<UserAccountConfigModel> configs)
        {
            foreach (var config in configs)
            {
                var version = config.Version;
            }
        }

        private static void PatchUserFromV1ToV2(UserAccountConfigModel config)
        {
            // We no longer need this persistence dir as we're now merging both guest and cloud user account.
            // We'll bump the version then perform the dir delete.
            config.Version = 2;

            var userDataDir = Path.Combine(Application.persistentDataPath, config.AccountName);
            // Recursive delete of the legacy per-user folder; the version is already raised at
            // this point, so the config says v2 even if this fails.
            Directory.Delete(userDataDir, true);

            config.Save();
        }
    }
}
