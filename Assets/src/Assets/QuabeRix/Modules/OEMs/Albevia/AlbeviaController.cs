/*
 * Connects the active user to the Albevia feature. Once the mode is unlocked it shows the brand's
 * panel tab, asks for sharing consent, and passes export requests to the AlbeviaDiveLogExport on
 * the same GameObject. Init must run first, because every other member reads the accounts and
 * exporter it stores. Init also subscribes to the unlock event and to profile switches, and both
 * refresh the tab. Each check looks up the last active user again, so a consent answer changes
 * what later export calls do.
 */
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Profile;
using Assets.Scripts.UI.ViewState;
using Assets.QuabeRix.Modules.DiveDetails.Panels;
using Assets.QuabeRix.Modules.DiveDetails.Utils;
using Assets.QuabeRix.Modules.OEMs.Albevia.Export;
using Assets.QuabeRix.Modules.OEMs.Albevia.User;
using Assets.QuabeRix.Modules.UserProfile.Persistence.ConsentPolicy;
using I2.Loc;
using MaterialUI;
using QuabeRix.Modules.DiveComputer.Controllers.Customize;
using RalbeVia;
using System;
using System.Linq;
using UnityEngine;

namespace Assets.QuabeRix.Modules.OEMs.Albevia
{
  /// <summary>
  /// Wires the Albevia unlock, panel visibility and export consent flow to the active user.
  /// </summary>
  public class AlbeviaController : MonoBehaviour
  {
    public static string DISPLAYABLE_ALBEVIA_URL { get; } = "diveavelo.com";
    public static String DISPLAYABLE_ALBEVIA_BRAND = "Albevia";
    private AlbeviaDiveLogExport _albeviaExporter;
    private UserAccounts _userProfiles;
    private DynamicPanelFinder _dynamicPanelFinder;

    /// <summary>
    /// Requires an AlbeviaDiveLogExport component on this GameObject. The tab state is set once
    /// here so that a user who unlocked the mode earlier sees the tab without a new unlock event.
    /// </summary>
    public void Init(ILocalCache localCache, SelectionState selectionState, UserAccounts userProfiles)
    {
      _userProfiles = userProfiles;
      _albeviaExporter = GetComponent<AlbeviaDiveLogExport>();
      _albeviaExporter.Init(localCache, selectionState, userProfiles);

      DiveComputerCustomize.DCAlbeviaModeUnlockedSuccessfully += SetAlbeviaToUnlocked;
      SetDynamicPanelTabState();
      ProfileController.OnProfileSwitch += UpdateAlbeviaPanelVisibility;
    }

    /// <summary>
    /// Other methods here treat the returned account as possibly null.
    /// </summary>
    public UserAccount GetAccountFromThisBecauseItsEasyAndTheCloudIsDead()
    {
      return _userProfiles.GetLastActiveUser();
    }

    /// <summary>
    /// Runs on the unlock event. The unlocked flag is stored before the tab is refreshed, because
    /// the tab reads that flag. Consent is asked only for a supported account that has neither
    /// granted nor rejected it, and no follow-up action is passed.
    /// </summary>
    private void SetAlbeviaToUnlocked()
    {
      var userAccount = _userProfiles.GetLastActiveUser();
      if (userAccount == null)
      {
        return;
      }

      AlbeviaPermissions.UpdateUserConnectedAlbevia(userAccount);
      SetDynamicPanelTabState();
      ForceLayoutForAlbeviaPanelAppearance();
      if (!AlbeviaPermissions.AccountTypeIsSupported(userAccount))
      {
        return;
      }

      if (!AlbeviaPermissions.UserHasGivenExportPermission(userAccount) && !AlbeviaPermissions.UserHasRejectedAlbeviaPermissions(userAccount))
      {
        ShowPermissionsPopup();
      }
    }

    /// <summary>
    /// Returns true only for a present, supported account whose consent record is granted and not
    /// rejected.
    /// </summary>
    public bool CanShowExportOptions()
    {
      var userAccount = _userProfiles.GetLastActiveUser();
      if (userAccount == null)
      {
        return false;
      }

      if (!AlbeviaPermissions.AccountTypeIsSupported(userAccount))
      {
        return false;
      }

      return AlbeviaPermissions.UserHasGivenExportPermission(userAccount) && !AlbeviaPermissions.UserHasRejectedAlbeviaPermissions(userAccount);
    }

    private void UpdateAlbeviaPanelVisibility(object sender, ProfileController.ProfileSwitchEvent profileSwitchEvent)
    {
      SetDynamicPanelTabState();
    }

    /// <summary>
    /// The finder is created lazily from the first AlbeviaPanel found, inactive ones included. When
    /// there is none yet, the method returns and tries again on the next call. With no user, the
    /// tab is left as it is.
    /// </summary>
    private void SetDynamicPanelTabState()
    {
      if (_dynamicPanelFinder == null)
      {
        var panelToToggle = Resources.FindObjectsOfTypeAll<AlbeviaPanel>().FirstOrDefault();
        if (panelToToggle == null)
        {
          return;
        }
        _dynamicPanelFinder = new DynamicPanelFinder();
        _dynamicPanelFinder.SetPanelTabToToggle(panelToToggle.gameObject, DISPLAYABLE_ALBEVIA_BRAND);
      }

      var userAccount = _userProfiles.GetLastActiveUser();
      if (userAccount == null)
      {
        return;
      }
      _dynamicPanelFinder.TogglePanelTab(userAccount.Config.AlbeviaUserData.UserHasUnlockedAlbevia);
    }

    /// <summary>
    /// Unsupported accounts return silently. Without granted consent, the popup is shown with this
    /// method as its success action, so answering yes reruns the export and it passes the check.
    /// Unlike the unlock path, this also prompts a user who rejected before.
    /// </summary>
    public void SendSelectedDivesToAlbevia()
    {
      if (!AlbeviaPermissions.AccountTypeIsSupported(_userProfiles.GetLastActiveUser()))
      {
        return;
      }
      if (!AlbeviaPermissions.UserHasGivenExportPermission(_userProfiles.GetLastActiveUser()))
      {
        ShowPermissionsPopup(SendSelectedDivesToAlbevia);
        return;
      }
      _albeviaExporter.SendSelectedDivesToAlbevia();
    }

    /// <summary>
    /// Same gate as SendSelectedDivesToAlbevia, and it reruns itself once consent is given.
    /// </summary>
    public void SendAllDivesToAlbevia()
    {
      if (!AlbeviaPermissions.AccountTypeIsSupported(_userProfiles.GetLastActiveUser()))
      {
        return;
      }
      if (!AlbeviaPermissions.UserHasGivenExportPermission(_userProfiles.GetLastActiveUser()))
      {
        ShowPermissionsPopup(SendAllDivesToAlbevia);
        return;
      }

      _albeviaExporter.SendAllDivesToAlbevia();
    }

    public void ConnectToAlbevia()
    {
      AlbeviaPermissions.RequestAlbeviaOAuthToken(_userProfiles.GetLastActiveUser());
    }

    /// <summary>
    /// The account is captured when the popup opens, so the answer is recorded on that account even
    /// if the profile changes first. Yes stores a granted record and then runs successAction; no
    /// stores a revoked record only.
    /// </summary>
    private void ShowPermissionsPopup(Action successAction = null)
    {
      var userAccount = _userProfiles.GetLastActiveUser();
      if (userAccount == null)
      {
        return;
      }
      
      Action yesAction = () =>
      {
        AlbeviaPermissions.UserGaveExportPermissions(userAccount);
        successAction?.Invoke();
      };
      Action noAction = () =>
      {
        AlbeviaPermissions.UserDeclinedExportPermissions(userAccount);
      };
      // The brand URL is formatted into the localized sharing line shown with the alert.
      var appendableLink = string.Format(ScriptLocalization.profile.f_allow_sharing_with_0, DISPLAYABLE_ALBEVIA_URL);
      DialogManager.ShowAlert(
        ScriptLocalization.profile.albevia_permissions_agreement,
        yesAction,
        ScriptLocalization.common.yes,
        appendableLink,
        MaterialIconHelper.GetIcon(MaterialIconEnum.SHARE),
        noAction,
        ScriptLocalization.common.no
      );
    }

    // Force the layout so we don't need to reload the app for this to show up
    private void ForceLayoutForAlbeviaPanelAppearance()
    {
      // Only an active DynamicPanelView is found; with none, the layout reload is skipped.
      var panelParent = FindObjectOfType<DynamicPanelView>();
      if (panelParent == null)
      {
        return;
      }
      panelParent.LoadTordefenDesktopLayout();
    }
  }
}
