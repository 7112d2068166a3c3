/*
 * Holds the references shared by UserPanels: the frame controller, the optional mobile and desktop
 * navigators, the profile services, and the two desktop frames that panels are parented under.
 * GetTransformForPlatform picks the parent for new panels from whichever desktop frame is open,
 * preferring the right flyout.
 */
using Assets.Scripts.Profile;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using Assets.Scripts.UI.GUI.Mobile;
using QuabeRix.TELBETEC.Frames;
using RalbeVia;
using UnityEngine;

namespace QuabeRix.Modules.UserProfile.View
{
    public class UserPanelsContext
    {
        public FrameController FrameController;
        internal HomeNavigationController MobileNavigator;
        internal HeaderMenu DesktopHeaderMenu;
        internal RectTransform _screenBlockerTarget;
        public Frame RightDesktopFrame;
        public Frame SmallDesktopFrame;

        /// <summary>
        /// Each step is null-conditional, so a missing frame, display or container gives a null
        /// transform.
        /// </summary>
        public Transform RightDesktopTranform => RightDesktopFrame?.FrameDisplay?.ContainerObject?.transform;
        public Transform SmallDesktopTransform => SmallDesktopFrame?.FrameDisplay?.ContainerObject?.transform;

        /// <summary>
        /// Evaluated again on every read, so it follows whichever frame is open at that moment.
        /// </summary>
        public Transform TargetTransform => GetTransformForPlatform();
        public bool MobileHideHeaderFooter;
        public ProfileController ProfileController { get; private set; }
        public UserAccounts UserAccounts { get; private set; }

        public UserPanelsContext(ProfileController profileController, UserAccounts userProfiles, FrameController frameController, RectTransform screenBlockerTarget, HomeNavigationController mobileNavigator, HeaderMenu desktopHeaderMenu)
        {
            ProfileController = profileController;
            UserAccounts = userProfiles;
            FrameController = frameController;
            _screenBlockerTarget = screenBlockerTarget;
            MobileNavigator = mobileNavigator;
            DesktopHeaderMenu = desktopHeaderMenu;
        }

        /// <summary>
        /// With both frames open the right flyout wins. With only the small overlay open, its
        /// container is used. With neither open, null is returned.
        /// </summary>
        public Transform GetTransformForPlatform()
        {
            bool isRightOpen = FrameController.IsOpen(RightDesktopFrame);
            bool isSmallOpen = SmallDesktopFrame != null && FrameController.IsOpen(SmallDesktopFrame);

            if (isRightOpen)
            {
                return RightDesktopTranform;
            }
            else if (isSmallOpen)
            {
                return SmallDesktopTransform;
            }
            return null;

        }
    }
}
