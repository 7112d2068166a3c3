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
    }
}
