using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace RalbeVia
{
    /// <summary>
    /// A factory class which produces user account models
    /// </summary>
    public class UserAccountModelFactory
    {
        // Exclude special folders, intended to avoid listing Unity special and system folders
        const string UNITY_FOLDER = "Unity";
        static readonly string[] _excludeFolders = new string[] { UNITY_FOLDER, "loadinguser", "firmware" };

        /// <summary>
        /// Creates existing profiles.
        /// </summary>
        public static Dictionary<string, UserAccount> CreateExistingProfiles()
        {
            // Add throws if two saved profiles share an AccountName.
            var configs = UserAccountsPersistence.LoadAllUserProfiles();
            Dictionary<string, UserAccount> toReturn = new Dictionary<string, UserAccount>();
            foreach (var config in configs)
            {
                UserAccount userAccount = CreateUser(config.AccountName);
                // Config is set here because the constructor leaves it null and most properties
                // read through it.
                userAccount.Config = config;
                toReturn.Add(config.AccountName, userAccount);
            }
            return toReturn;
        }

        /// <summary>
        /// Creates existing profiles that were searched from the provided root path
        /// </summary>
        public static Dictionary<string, UserAccount> CreateExistingProfilesLegacy(string folderPath)
        {
            Dictionary<string, UserAccount> toReturn = new Dictionary<string, UserAccount>();
            // Accounts built from folders get no Config, so properties that read Config fail until
            // one is assigned.
            foreach (string accountName in GetExistingFoldersInDirectory(folderPath))
            {
                UserAccount userAccount = CreateUser(accountName);
                toReturn.Add(accountName, userAccount);
            }
            return toReturn;
        }

        public static UserAccount CreateUser(string accountName)
        {
            return new UserAccount(accountName);
        }

        /// <summary>
        /// Returns a list of folders that exists in the provided directory
        /// </summary>
        static List<string> GetExistingFoldersInDirectory(string root)
        {
            // Throws if root does not exist.
            DirectoryInfo directory = new DirectoryInfo(root);
            return directory.GetDirectories().Select(info => info.Name)
                .Where(name => !string.IsNullOrEmpty(name))
                .Where(name => !_excludeFolders.Contains(name))
                .Where(name =>                 
                {
                    // Only folders that directly hold at least one .db file count as accounts;
                    // subfolders are not searched.
                    var files = Directory.GetFiles(Path.Combine(root, name), "*.db");
                    return files.Any();
                }).ToList();
        }
    }
}
