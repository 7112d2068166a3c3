/*
 * Adapts the account manager to IMenuView. Open asks UserPanels to open the account manager frame
 * and keeps it, and Close and IsOpen act on that last opened frame.
 */
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using QuabeRix.Modules.UserProfile.View;
using QuabeRix.TELBETEC.Frames;
using RalbeVia;
using UnityEngine;

#nullable enable

namespace QuabeRix.Modules.UserProfile.Panels.AccountManagerFleet
{
    public class AccountManagerMenuView : IMenuView
    {
        UserAccounts _userAccounts;
        Frame? _frame;
        UserPanels _userPanels;

        public AccountManagerMenuView(UserPanels userPanels, UserAccounts userProfiles)
        {
            _userPanels = userPanels;
            _userAccounts = userProfiles;
        }

        public void Open()
        {
            _frame = _userPanels.OpenAccountManagerFleet(_userAccounts);
        }

        public void Close()
        {
            // Before the first Open there is no frame, so Close does nothing and IsOpen reports
            // false.
            if (_frame == null) return;
            _frame?.Close();
        }

        public bool IsOpen()
        {
            if (_frame == null) return false;
            return _frame.IsVisible();
        }
    }
}
