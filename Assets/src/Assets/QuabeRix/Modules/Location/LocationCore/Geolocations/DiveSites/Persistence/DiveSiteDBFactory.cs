/*
 * Builds the dive-site store for the active user profile, with divesites.db in that profile's data
 * folder, and gives a separate Location folder under Unity's persistent data path.
 */
using System.IO;
using RalbeVia;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence
{
    internal static class DiveSiteDBFactory
    {
        public static string DiveSiteDatabaseName = "divesites.db";
        public static IStoreDiveSites CreateUserDiveSiteDB()
        {
            return new DiveSiteDB(GetUserDiveSiteDBPath());
        }

        public static string GetUserDiveSiteDBPath()
        {
            // The profile is read on each call, so after a profile switch the next store uses the
            // new profile's file.
            return Path.Combine(ProfileDirectory.GetDataPath
                (UserAccounts.ActiveProfileName), DiveSiteDatabaseName);
        }

        public static string GetLocationDataPath()
        {
            return Path.Combine(Application.persistentDataPath, "Location");
        }
    }
}
