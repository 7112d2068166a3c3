/*
 * Seeds and guards a fixed-name account in beta builds, with IsBeta taken from SWCApp. If that
 * account is missing, it is created, given bundled dive-data and dive-site database files, and
 * made active. Expiry is checked against a fixed local date, and a completion scene can be loaded.
 * Outside beta, the checks return false and the force methods return at once.
 */
using System;
using Assets.Scripts.Profile;
using QuabeRix.App;
using RalbeVia;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.QuabeRix.Modules.UserProfile.Panels.UserAccountMainController
{
    internal static class BetaAccountOverride
    {
        private const string BetaName = "locationbeta";
        private const string BetaResourceFolder = "LocationBeta";
        private const string BetaCompleteScene = "BetaComplete";
        private static DateTime ExpirationDate = new DateTime(2025, 9, 15);

        private const bool ShouldForceNewAccount = true;
        private const bool PreventSignout = true;

        public static bool IsBeta => SWCApp.IsBeta;

        public static bool ShouldPreventSignout()
        {
            return IsBeta;
        }

        public static void ForceBetaAccountIfApplicable()
        {
            // Early exit if not beta
            if (!IsBeta) return;

            // A fresh UserAccounts instance supplies the known accounts to check.
            ForceBetaAccountIfApplicable(new UserAccounts());
        }

        public static void ForceBetaAccountIfApplicable(UserAccounts userAccounts)
        {
            // Early exit if not beta
            if (!IsBeta) return;

            try
            {
                // If beta account already exists, leave it as is
                if (userAccounts.KnownAccounts.ContainsKey(BetaName))
                {
                    return;
                }

                // Otherwise, recreate beta account
                CreateBetaAccount(userAccounts);

                UserAccountsPersistence.SetActiveAccount(BetaName, true);
            }
            catch
            {
                Debug.Log("Failed do create beta account");
            }
        }

        private static void CreateBetaAccount(UserAccounts userAccounts)
        {
            UserAccount newAccount = UserAccountFunctions.ConfirmCreateAccount(userAccounts, BetaName, string.Empty, false);
            // Resource paths carry no extension, and the copies land as .db files in the new
            // account's DataPath.
            string diveDataResourceFile = System.IO.Path.Combine(BetaResourceFolder, "dive_data");
            string divesiteResourceFile = System.IO.Path.Combine(BetaResourceFolder, "divesites");
            string divesiteSource = System.IO.Path.Combine(newAccount.Config.DataPath, "divesites.db");
            string diveDataSource = System.IO.Path.Combine(newAccount.Config.DataPath, "dive_data.db");

            try
            {
                // If the first copy throws, the second is skipped, and the caller still activates
                // the account.
                UserAccountFunctions.CopyResourceFile(diveDataResourceFile, diveDataSource);
                UserAccountFunctions.CopyResourceFile(divesiteResourceFile, divesiteSource);
            }
            catch (Exception ex)
            {
                Debug.Log("Create beta account file copy error " + ex);
            }
        }

        public static bool BetaHasExpired()
        {
            // Early exit if not beta
            if (!IsBeta) return false;

            // Compares local time with a midnight date, so expiry starts as that day begins.
            return DateTime.Now > ExpirationDate;
        }

        public static void LoadBetaCompleteScene()
        {
            SceneManager.LoadScene(BetaCompleteScene);
        }
    }
}
