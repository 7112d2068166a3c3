/*
 * Shows a tip panel only while no dives pass the current filter, and picks its prompt from the
 * cache and the user accounts. Initialize must run first: it stores the cache, accounts and
 * selection, subscribes to cache invalidation, filter changes and profile switches, then refreshes
 * once. Each of those events calls UpdateViewState, and OnDestroy removes the subscriptions.
 */
using System;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Profile;
using Assets.Scripts.UI.ViewState;
using RalbeVia;
using UnityEngine;
using UnityEngine.UI;

public class NoDivesTipsUI : MonoBehaviour
{
    public Text TipText;

    private ILocalCache _localCache;
    private UserAccounts _userProfiles;
    private SelectionState _selectionState;

    public void Initialize(
        ILocalCache localCache, 
        UserAccounts userProfiles, 
        SelectionState selectionState,
        ProfileController profileController)
    {
        _localCache = localCache;
        _userProfiles = userProfiles;
        _selectionState = selectionState;
        
        _localCache.Invalidated += OnLocalCacheInvalidated;

        _selectionState.OnFilterChanged += OnFilterChanged;

        // OnProfileSwitch is static on ProfileController, so the subscription goes through the
        // class and not through the profileController argument.
        ProfileController.OnProfileSwitch += OnProfileSwitch;
        
        UpdateViewState();
    }

    private void OnLocalCacheInvalidated(object sender, InvalidateEvent<string> e) => UpdateViewState();

    private void OnFilterChanged(Func<DiveLog, bool> filter) => UpdateViewState();

    private void OnProfileSwitch(object sender, ProfileController.ProfileSwitchEvent e) => UpdateViewState();

    private void OnDestroy()
    {
        // The cache, the selection and the profile switch outlive this object, so it leaves them.
        if (_localCache == null)
        {
            // A null cache means Initialize never ran, so there are no subscriptions to remove.
            return;
        }
        _localCache.Invalidated -= OnLocalCacheInvalidated;
        _selectionState.OnFilterChanged -= OnFilterChanged;
        ProfileController.OnProfileSwitch -= OnProfileSwitch;
    }

    /// <summary>
    /// Hiding the panel leaves its subscriptions in place, so a later event can show it again.
    /// </summary>
    private void UpdateViewState()
    {
        // Show if no filtered dives.
        gameObject.SetActive(_localCache.GetDiveLogList(_selectionState.CurrentFilter).Count == 0);
        
        // Update prompt.
        if (_localCache.GetDiveLogList(null).Count > 0)
        {
            // Dives exist, but none of them pass the current filter.
            TipText.text = "I can't see any\n dives...";
        }
        else if (_userProfiles.GetLastActiveUser() != null && _userProfiles.GetLastActiveUser().IsLocalAccount)
        {
            // There are no dives at all, and the last active user is a local account.
            TipText.text = "Try changing accounts\n to see your dives.";
        }
        else
        {
            TipText.text = "Press Connect\n to download\n dives.";
        }
    }
}
