/*
 * Drives the header bar's menus so that opening one through this class closes the rest. Initialize
 * stores the menu views, wires each navigation button to toggle its view, and wires an overlay
 * button that closes everything when clicked. Opening a view first closes and deselects all
 * others, then shows the overlay; closing hides views and overlay together. Initialize must be
 * called before any button or OpenMenuView is used, because the close routine calls every stored
 * view.
 */
using QuabeRix.TELBETEC.Buttons.Group;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Desktop.HeaderMenu
{
    public class HeaderMenu : MonoBehaviour
    {
        public NavigationButtonWidget FileButton;
        public NavigationButtonWidget LayoutButton;
        public NavigationButtonWidget ConnectButton;
        public NavigationButtonWidget SettingsButton;
        public NavigationButtonWidget AboutButton;
        public NavigationButtonWidget ProfileButton;
        public NavigationButtonWidget AccountManager;
        public NavigationButtonWidget WaypointGroupButton;

        private IMenuView _fileMenuView;
        private IMenuView _layoutMenuView;
        private IMenuView _connectMenuView;
        private IMenuView _settingsMenuView;
        private IMenuView _accountManagerView;
        private IMenuView _userProfileStatusView;
        private IMenuView _aboutMenuView;

        public Button OverlayClosePanel;

        /// <summary>
        /// Ends by closing everything, so all views start closed and every button deselected
        /// whatever their scene state.
        /// </summary>
        public void Initialize(IMenuView fileMenuView, IMenuView profileMenuView, IMenuView connectMenuView, IMenuView accountManagegerView, IMenuView layoutMenuView, IMenuView settingsMenuView, IMenuView aboutMenuView)
        {
            _fileMenuView = fileMenuView;
            _layoutMenuView = layoutMenuView;
            _connectMenuView = connectMenuView;
            _settingsMenuView = settingsMenuView;
            _accountManagerView = accountManagegerView;
            _userProfileStatusView = profileMenuView;
            _aboutMenuView = aboutMenuView;

            AddListenerToMenuView(FileButton, _fileMenuView);
            AddListenerToMenuView(LayoutButton, _layoutMenuView);
            AddListenerToMenuView(ConnectButton, _connectMenuView);
            AddListenerToMenuView(SettingsButton, _settingsMenuView);
            AddListenerToMenuView(AboutButton, _aboutMenuView);
            AddListenerToMenuView(AccountManager, _accountManagerView);
            AddListenerToMenuView(ProfileButton, _userProfileStatusView);

            OverlayClosePanel.onClick.AddListener(CloseMenuViewsAndOverlay);
            CloseMenuViewsAndOverlay();
        }

        /// <summary>
        /// Clicking a button whose view is open closes all menus, so the same button acts as a
        /// toggle; clicking while a different view is open switches straight to this one. The
        /// button is marked selected after OpenMenuView because that call deselects every button.
        /// </summary>
        private void AddListenerToMenuView(NavigationButtonWidget button, IMenuView menuView)
        {
            button.Button.onClick.AddListener(() =>
            {
                if (menuView.IsOpen())
                {
                    CloseMenuViewsAndOverlay();
                }
                else
                {
                    OpenMenuView(menuView);
                    button.SetSelected();
                }
            });
        }

        public void OpenOverlay()
        {
            OverlayClosePanel.gameObject.SetActive(true);
        }

        public void CloseOverlay()
        {
            OverlayClosePanel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Public so other code can open a view under the same rule; unlike the button path, it
        /// marks no header button selected.
        /// </summary>
        public void OpenMenuView(IMenuView menuView)
        {
            CloseAllMenuViews();
            menuView.Open();
            OpenOverlay();
        }

        private void CloseMenuViewsAndOverlay()
        {
            CloseAllMenuViews();
            CloseOverlay();
        }

        /// <summary>
        /// Closes each stored view and deselects all eight header buttons, including
        /// WaypointGroupButton, which has no view of its own here.
        /// </summary>
        private void CloseAllMenuViews()
        {
            _fileMenuView.Close();
            _layoutMenuView.Close();
            _connectMenuView.Close();
            _settingsMenuView.Close();
            _accountManagerView.Close();
            _aboutMenuView.Close();
            _userProfileStatusView.Close();

            FileButton.SetDeselect();
            LayoutButton.SetDeselect();
            ConnectButton.SetDeselect();
            WaypointGroupButton.SetDeselect();
            SettingsButton.SetDeselect();
            AboutButton.SetDeselect();
            ProfileButton.SetDeselect();
            AccountManager.SetDeselect();
        }
    }
}
