using RalbeVia;

namespace Assets.Scripts.Communication.Cloud.Users
{
    /// <summary>
    /// The signed-in user's account as the app's data code sees it.
    /// </summary>
    public class AccountManager
    {
        public static AccountManager Instance { get; } = new AccountManager();

        /// <summary>
        /// The folder holding the active user's data (the shared users folder when none is active).
        /// </summary>
        public string GetCurrentDataPath()
        {
            return ProfileDirectory.GetDataPath(UserAccountsPersistence.ActiveUser);
        }

        /// <summary>
        /// The folder where the former desktop app kept its dive database, ending with a separator.
        /// </summary>
        public string GetLegacyTordefenDesktopDirectory()
        {
            return System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "LegacyDesktop") + System.IO.Path.DirectorySeparatorChar;
        }
    }
}
