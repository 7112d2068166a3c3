/*
 * Reads and updates the Albevia state in a user account's configuration: the unlocked flag,
 * account eligibility and the export consent record. Readers return false for a null account.
 * Writers copy AlbeviaUserData, change the copy and assign it back, so every change goes through
 * the Config setter.
 */
using Assets.QuabeRix.Modules.UserProfile.Persistence.ConsentPolicy;
using Castle.Core.Internal;
using RalbeVia;

namespace Assets.QuabeRix.Modules.OEMs.Albevia.User
{
  public static class AlbeviaPermissions
  {
    /// <summary>
    /// Both the unlocked flag and a supported account are required.
    /// </summary>
    public static bool CanShowAlbeviaExportUI(UserAccount userAccount)
    {
      if (userAccount == null)
      {
        return false;
      }

      return UserHasUnlockedAlbevia(userAccount) && AccountTypeIsSupported(userAccount);
    }

    /// <summary>
    /// Supported means a cloud account with a non-empty email; a local account or one without an
    /// email is refused.
    /// </summary>
    public static bool AccountTypeIsSupported(UserAccount userAccount)
    {
      if (userAccount == null)
      {
        return false;
      }

      return userAccount.IsCloudAccount && !userAccount.Config.Email.IsNullOrEmpty();
    }

    public static bool UserHasUnlockedAlbevia(UserAccount userAccount)
    {
      if (userAccount == null)
      {
        return false;
      }
      return userAccount.Config.AlbeviaUserData.UserHasUnlockedAlbevia;
    }

    /// <summary>
    /// AlbeviaUserData is reassigned after it is changed. This matters if it is a value type or if
    /// the setter persists the data. This method does not check for a null account.
    /// </summary>
    public static void UpdateUserConnectedAlbevia(UserAccount userAccount)
    {
      var userData = userAccount.Config.AlbeviaUserData;
      userData.UserHasUnlockedAlbevia = true;
      userAccount.Config.AlbeviaUserData = userData;
    }

    public static bool UserHasGivenExportPermission(UserAccount userAccount)
    {
      if (userAccount == null)
      {
        return false;
      }
      return userAccount.Config.AlbeviaUserData.ConsentRecord.IsGranted();
    }

    public static bool UserHasRejectedAlbeviaPermissions(UserAccount userAccount)
    {
      if (userAccount == null)
      {
        return false;
      }
      return userAccount.Config.AlbeviaUserData.ConsentRecord.IsRejected();
    }

    /// <summary>
    /// Replaces any earlier record with a granted one that carries the consent wording and where
    /// consent was obtained.
    /// </summary>
    public static void UserGaveExportPermissions(UserAccount userAccount)
    {
      if (userAccount == null)
      {
        return;
      }

      var currentUserData = userAccount.Config.AlbeviaUserData;
      currentUserData.ConsentRecord = ConsentRecordFactory.CreateConsentRecord(
        ConsentRecordFactory.ConsentStyle.Granted, 
        "Allow sharing of username, account identifier, dive computer type, as well as information about Albevia-enabled dives.",
        "From a popup upon initial Albevia mode unlock or export attempt");
      userAccount.Config.AlbeviaUserData = currentUserData;
    }

    /// <summary>
    /// Writes a revoked record with the same wording, replacing any earlier grant.
    /// </summary>
    public static void UserDeclinedExportPermissions(UserAccount userAccount)
    {
      if (userAccount == null)
      {
        return;
      }

      var currentUserData = userAccount.Config.AlbeviaUserData;
      currentUserData.ConsentRecord = ConsentRecordFactory.CreateConsentRecord(
        ConsentRecordFactory.ConsentStyle.Revoked,
        "Allow sharing of username, account identifier, dive computer type, as well as information about Albevia-enabled dives.",
        "From a popup upon initial Albevia mode unlock or export attempt");
      userAccount.Config.AlbeviaUserData = currentUserData;
    }

    /// <summary>
    /// Hands the account as given, with no null check here, to the deep link service with the flag
    /// set to true.
    /// </summary>
    public static void RequestAlbeviaOAuthToken(UserAccount userAccount)
    {
      DeepLinkService.RequestAlbeviaToken(userAccount, true);
    }
  }
}
