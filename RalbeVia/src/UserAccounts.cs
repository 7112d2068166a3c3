/*
 * Keeps two in-memory maps, accounts by username and loaded configs by account name, which are
 * rebuilt from disk on construction and on ReloadProfileAccounts. Creating and deleting accounts
 * goes through UserAccountsPersistence for the JSON files and per-account folders. Only some
 * operations also update KnownAccounts. The active account is not held here but read from the
 * persisted active_account file on each request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RalbeVia
{
    public class UserAccounts
    {
        public Dictionary<string, UserAccount> KnownAccounts { get; set; } = null;
        public Dictionary<string, UserAccountConfigModel> ProfileConfigs { get; set; } 
        public const string LOADING_USERNAME = "loadinguser";
        public static string ActiveProfileName => UserAccountsPersistence.ActiveUser;
        public UserAccounts()
        {
            ReloadProfileAccounts();
        }

        /// <summary>
        /// The two maps are filled from separate sources. Add cannot hit a duplicate key because
        /// LoadAllUserProfiles already keeps one config per AccountName.
        /// </summary>
        public void ReloadProfileAccounts()
        {
            KnownAccounts = UserAccountModelFactory.CreateExistingProfiles();
            var configs = UserAccountsPersistence.LoadAllUserProfiles();
            ProfileConfigs = new Dictionary<string, UserAccountConfigModel>();
            foreach(var cfg in configs)
            {
                ProfileConfigs.Add(cfg.AccountName, cfg); 
            }
        }

        public void UpsertUserAccount(UserAccount account)
        {
            KnownAccounts[account.Username] = account;
        }
        /// <summary>
        /// The active name is re-read from disk each call. An empty or unknown name gives null.
        /// </summary>
        public UserAccount GetLastActiveUser()
        {
            var activeUserName = UserAccountsPersistence.ActiveUser;
            if (KnownAccounts.TryGetValue(activeUserName, out var activeUser))
            {
                return activeUser;
            }
            return null;
        }

        public UserAccount GetLastSignedInUser()
        {
            return GetLastActiveUser();
        }

        public UserAccount GetLocalAccount(string accountName)
        {
            if (!KnownAccounts.ContainsKey(accountName))
            {
                return null;
            }
            return KnownAccounts[accountName];
        }

        /// <summary>
        /// Linear scan with an exact, case-sensitive comparison. It returns the first match in
        /// dictionary enumeration order.
        /// </summary>
        public UserAccount GetProfileByEmail(string email)
        {
            foreach (var account in KnownAccounts.Values)
            {
                if (account.Config.Email == email)
                {
                    return account;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the in-memory entry, then deletes the account folder and JSON file. The result
        /// is an error message, or null on success.
        /// </summary>
        public string DeleteLocalAccount(string accountName)
        {
            if (KnownAccounts.ContainsKey(accountName))
                KnownAccounts.Remove(accountName);
            return DeleteAccount(accountName);
        }

        /// <summary>
        /// Deletes only the user_&lt;name&gt;.json file and leaves the account folder in place.
        /// Exceptions from the delete are not caught here.
        /// </summary>
        public string RemoveUserAccount(string accountName)
        {
            KnownAccounts.Remove(accountName);
            UserAccountsPersistence.DeleteUser(accountName);
            return null;
        }

        /// <summary>
        /// The recursive folder delete runs first. If it throws, for example with
        /// DirectoryNotFoundException for a missing folder, the JSON file is left and the message
        /// is returned.
        /// </summary>
        public static string DeleteAccount(string accountName)
        {
            try
            {
                Directory.Delete(
                    Path.Combine(UserAccountsPersistence.DefaultUsersPath, accountName),
                    true
                );
                UserAccountsPersistence.DeleteUser(accountName);
            }
            catch (Exception ex)
            {
                Debug.LogError("Failed to delete user " + accountName + " with error " + ex.Message);
                return ex.Message;
            }
            return null;
        }

        /// <summary>
        /// Writing uses the lowercased name, so creating an existing name overwrites its JSON file.
        /// The account is then registered in KnownAccounts under its Username.
        /// </summary>
        public UserAccount CreateAccount(string accountName, string displayName, string email)
        {
            var profileConfig = UserAccountsPersistence.CreateNewUser(accountName, displayName, email);
            var account = UserAccountModelFactory.CreateUser(accountName);
            account.Config = profileConfig;
            UpsertUserAccount(account);
            return account;
        }
        internal static UserAccount CreateNewUserFromEmail(string email)
        {
            var username = email.Split('@')[0];
            return CreateNewUserAccount(email, username, email);
        }

        /// <summary>
        /// Unlike CreateAccount, the new account is not added to any UserAccounts map.
        /// </summary>
        public static UserAccount CreateNewUserAccount(string accountName, string displayName, string email)
        {
            var profileConfig = UserAccountsPersistence.CreateNewUser(accountName, displayName, email);
            var account = UserAccountModelFactory.CreateUser(profileConfig.AccountName);
            account.Config = profileConfig;
            return account; 

        }
        /// <summary>
        /// Each of the three assignments triggers the config's Save callback, so the file is
        /// written up to three times. The returned config is a separate object, and account.Config
        /// is not replaced.
        /// </summary>
        public static UserAccountConfigModel UpdateAccountConfigFile(UserAccount account)
        {
            UserAccountConfigModel config;
            if (UserAccountsPersistence.DoesUserAccountExist(account.Username))
            {
                config = UserAccountsPersistence.LoadUserProfile(account.Username);
            }
            else
            {
                config = UserAccountsPersistence.CreateNewUser(account.Config.AccountName, account.Config.DisplayName, account.Config.Email);
            }
            config.AuthWebToken = account.Config.AuthWebToken;
            config.IdentityId = account.Config.IdentityId;
            config.LastSignInTimeStamp = account.Config.LastSignInTimeStamp;
            return config;
            
        }
    }
}
