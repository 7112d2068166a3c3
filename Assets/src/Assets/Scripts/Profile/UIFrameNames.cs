/*
 * Central list of UI frame names, one string constant per desktop account or profile screen, so
 * code can refer to each frame by constant instead of repeating its literal name.
 */
namespace Assets.Scripts.Profile
{
    public class UIFrameNames
    {
        /// <summary>
        /// Being const, these values are compiled into every referencing assembly, so changing one
        /// requires rebuilding the code that uses it.
        /// </summary>
        public const string AccountManagerFleet = "FAB_Frame_Desktop_AccountManagerFleet";
        public const string UserStatusCorrupt = "FAB_Frame_Desktop_ProfileStatusCorrupt";
        public const string EmptyLandingBackground = "FAB_Frame_Root_Desktop_Empty";
        public const string LandingPrompt = "FAB_Desktop_NoUser";
        public const string UserStatusHome = "FAB_Frame_Desktop_ProfileStatusHome";
        public const string UserStatusOptions = "FAB_Frame_Desktop_OptionsOverlay_ProfileStatus";
        public const string UserStatusPreview = "FAB_Frame_Desktop_ProfileStatusPreview";
        public const string UserStatusManage = "FAB_Frame_Desktop_ManageUserAccount";
        public const string ManageAccounts = "FAB_Frame_Desktop_ManageAccounts";
        public const string RegisterUserProfile = "FAB_Frame_Desktop_RegisterUserPanel";
        public const string LoginOnline = "FAB_Frame_Desktop_ProfileUserLogin";
        public const string SignInUser = "FAB_Frame_Desktop_ProfileUserSignIn";
        public const string UserProfileList = "FAB_Frame_Desktop_ProfileUserList";
        public const string RecoverPassword = "FAB_Frame_Desktop_UserPasswordRecover";
        public const string AdvancedOptions = "FAB_Frame_Desktop_AdvancedOptions";
        public const string SignInChoice = "FAB_Frame_Desktop_SignInChoice";
    }
}
