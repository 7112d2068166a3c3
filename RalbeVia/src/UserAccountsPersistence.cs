/*
 * Stores account data under Application.persistentDataPath/users. Each account has a
 * user_<name>.json file and its own folder, and an active_account text file names the current
 * account. Nothing is cached: ActiveUser, ActiveUserConfig, Get and Set all go back to disk on
 * each call. Load and CreateNewUser wire each model's Save callback to rewrite the same
 * name-derived file, which is how property setters on a model persist.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace RalbeVia
{
    public class UserAccountsPersistence
    {
        public const string FILE_ACTIVE_USER = "active_account";
        /// <summary>
        /// Invoked with the new account name after SetActiveAccount writes the file, unless notify
        /// is false.
        /// </summary>
        public static Action<string> OnActiveUserChanged;


        public const string USER_FILE_NAME_PREFIX = "user";
        public const string USER_FILE_NAME_EXTENSION = "json";
        /// <summary>
        /// Expands to "user_{0}.json", so "ann" maps to "user_ann.json".
        /// </summary>
        public const string DEFAULT_FILE_NAME = USER_FILE_NAME_PREFIX + "_{0}." + USER_FILE_NAME_EXTENSION;
        public const string PATH_USERS = "users";
        public const string USER_ACCOUNT_FILE_CORRUPT_SUFFIX = "_corrupt";
        public const string USER_ACCOUNT_DISPLAYNAME_CORRUPT_SUFFIX = " (corrupt)";

        public static string ActiveUser => ReadActiveUser();
        public static UserAccountConfigModel ActiveUserConfig => LoadUserProfile(ActiveUser);

        public static bool HasActiveUser => !string.IsNullOrEmpty(ActiveUser);
        /// <summary>
        /// The file is written before listeners run, so handlers reading ActiveUser see the new
        /// name.
        /// </summary>
        public static void SetActiveAccount(string accountName, bool notify = true)
        {
            WriteActiveUser(accountName);

            if (notify)
            {
                OnActiveUserChanged?.Invoke(accountName);
            }
        }
        public static string ActiveUserFilePath => Path.Combine(DefaultUsersPath, FILE_ACTIVE_USER);
        public static bool ActiveUserFileExists => File.Exists(ActiveUserFilePath);
        /// <summary>
        /// Returns the file text as-is, without trimming, and an empty string when the file is
        /// absent.
        /// </summary>
        static string ReadActiveUser()
        {
            if (ActiveUserFileExists)
            {
                return File.ReadAllText(ActiveUserFilePath);
            }
            return string.Empty;
        }
        static void WriteActiveUser(string accountName) => File.WriteAllText(Path.Combine(DefaultUsersPath, FILE_ACTIVE_USER), accountName);

        /// <summary>
        /// Removes only the active-account marker and swallows any failure.
        /// </summary>
        public static void Clear()
        {
            try
            {
                File.Delete(Path.Combine(DefaultUsersPath, FILE_ACTIVE_USER));
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Recursively deletes the whole users folder, including every profile and account folder,
        /// and swallows any failure.
        /// </summary>
        public static void CleanSweep()
        {
            try
            {
                Directory.Delete(DefaultUsersPath, true);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// defaultValue is returned only when the key is absent. A present key is converted through
        /// the model's Get&lt;T&gt;.
        /// </summary>
        public static T Get<T>(string accountName, string valueName, T defaultValue)
        {
            var config = LoadUserProfile(accountName);
            if (!config.HasKey(valueName))
                return defaultValue;
            return config.Get<T>(valueName);
        }
        /// <summary>
        /// Persists because the loaded model's Set invokes the Save callback that Load wired.
        /// </summary>
        public static void Set<T>(string accountName, string valueName, T value)
        {
            var config = LoadUserProfile(accountName);
            config.Set(valueName, value);
        }


        public static string DefaultUsersPath => Path.Combine(Application.persistentDataPath, PATH_USERS);
        /// <summary>
        /// A failed read logs a warning and falls through with "{}". That JSON has no account name,
        /// so constructing the model fails, the second catch logs it, and null is returned.
        /// </summary>
        private static UserAccountConfigModel Load(string path)
        {
            string jsonString = "{}";
            try
            {
                jsonString = File.ReadAllText(path);
            }
            catch (Exception ex)
            {
                Debug.LogWarning("Failed to load user persistence at path[" + path + "]\nError: " + ex.Message);
            }

            try
            {
                var config = JsonConvert.DeserializeObject<UserAccountConfigModel>(jsonString);
                // The callback captures this instance and writes it to the path derived from its
                // AccountName, not necessarily the path it was read from.
                config.Save = () => Save(config);

                var pathToUse = !string.IsNullOrEmpty(config.DataPath)
                    ? config.DataPath
                    : Path.Combine(DefaultUsersPath, config.AccountName);
                config.DataPath = pathToUse;
                return config;
            }
            catch (Exception innerEx)
            {
                Debug.LogWarning("Failed to deserialize user persistence at path[" + path + "]\nError: " + innerEx.Message + "\n:Stacktrace: " + innerEx.StackTrace);
            }

            return null;
        }
        /// <summary>
        /// Properties marked JsonIgnore are left out, and their values reach the file only through
        /// OnlineData.
        /// </summary>
        public static void Save(UserAccountConfigModel config, string path)
        {
            var jsonString = JsonConvert.SerializeObject(config, Formatting.Indented);
            File.WriteAllText(path, jsonString);
        }

        /// <summary>
        /// AutoSync and WorkOnline are set while Save is still unassigned, so they are stored only
        /// in memory until the explicit Save writes the file once. The callback is wired after
        /// that, and the account folder is created last.
        /// </summary>
        public static UserAccountConfigModel CreateNewUser(string accountName, string displayName, string email)
        {
            var config = new UserAccountConfigModel(accountName);
            config.DisplayName = displayName;
            config.Email = email;
            config.DataPath = Path.Combine(DefaultUsersPath, config.AccountName);
            config.DatabaseFileName = ProfileDirectory.DATABASE_FILE_NAME;
            config.AutoSync = !string.IsNullOrEmpty(config.Email);
            config.WorkOnline = !string.IsNullOrEmpty(config.Email);
            Save(config);
            config.Save = () => { Save(config); };
            ProfileDirectory.CreateDirectoryIfDoesNotExist(config.DataPath);
            return config;

        }

        internal static void DeleteUser(string accountName)
        {
            File.Delete(GetFilePath(accountName));
        }

        public static bool DoesUserAccountExist(string accountName)
        {
            return File.Exists(GetFilePath(accountName));
        }
        /// <summary>
        /// Null or empty names give "user_.json". Otherwise the name is lowercased, so "Ann" maps
        /// to "user_ann.json".
        /// </summary>
        public static string GetFileName(string accountName)
        {
            if (string.IsNullOrEmpty(accountName))
            {
                return string.Format(DEFAULT_FILE_NAME, string.Empty);
            }
            return string.Format(DEFAULT_FILE_NAME, accountName?.ToLower());
        }
        public static string GetFilePath(string accountName)
        {
            var fileName = GetFileName(accountName);
            return Path.Combine(DefaultUsersPath, fileName);
        }
        public static void Save(UserAccountConfigModel config)
        {
            var path = GetFilePath(config.AccountName);
            Save(config, path);
        }
        public static UserAccountConfigModel LoadUserProfile(string accountName)
        {
            var path = GetFilePath(accountName);
            return Load(path);
        }

        public static List<UserAccountConfigModel> LoadAllUserProfiles()
        {

            // Returns an empty list if the users folder does not exist yet, and picks up every .json file,
            // including any marked with the _corrupt suffix.
            if (!Directory.Exists(DefaultUsersPath))
                return new List<UserAccountConfigModel>();
            // Matches every .json file in the users root. Files that fail to load are skipped.
            var profiles = Directory.GetFiles(DefaultUsersPath, $"*.{USER_FILE_NAME_EXTENSION}");
            var modelsList = new List<UserAccountConfigModel>();
            foreach (var profile in profiles)
            {
                var res = Load(profile);
                if (res != null)
                {
                    modelsList.Add(res);
                }
            }

            // Profiles with the same AccountName are collapsed to the first one in GetFiles order.
            return modelsList.GroupBy(p => p.AccountName).Select(g => g.First()).ToList();
        }
        public static int GetNumberOfUserAccountFiles(bool filterCorruptAccounts = false)
        {
            if (!Directory.Exists(DefaultUsersPath))
                return 0;
            var usersFiles = Directory.GetFiles(DefaultUsersPath, $"*.{USER_FILE_NAME_EXTENSION}");
            if (filterCorruptAccounts)
            {
                // A substring test on the full path, so any path containing "_corrupt" is
                // excluded.
                usersFiles = usersFiles.Where(f => !f.Contains(USER_ACCOUNT_FILE_CORRUPT_SUFFIX)).ToArray();
            }
            return usersFiles.Length;
        }
    }
}
