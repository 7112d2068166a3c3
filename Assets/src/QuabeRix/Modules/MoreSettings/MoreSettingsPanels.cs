using Assets.Scripts.UI.GUI.Mobile;
using QuabeRix.TELBETEC.Frames;

namespace QuabeRix.Modules.MoreSettings
{
    /// <summary>
    /// Builds the desktop header's Settings and About menus and the mobile More tab lazily, as
    /// DestopHeaderPanelsFactory builds the File and Layout menus: a frame's prefab loads only when
    /// the menu first opens.
    /// </summary>
    public static class MoreSettingsPanels
    {
        public static DeferredFrame SetupSettingsMenu()
        {
            return new DeferredFrame(() => FrameInstantiator.Load("FAB_Frame_Desktop_Overlay_Settings"));
        }

        public static DeferredFrame SetupAboutMenu()
        {
            return new DeferredFrame(() => FrameInstantiator.Load("FAB_Frame_Desktop_Overlay_About"));
        }

        /// <summary>
        /// The More tab; its settings button opens the mobile settings window.
        /// </summary>
        public static DeferredFrame SetupMorePanel()
        {
            var settingsWindow = new DeferredFrame(() => FrameInstantiator.Load("FAB_Frame_Mobile_Root_Settings"));
            return new DeferredFrame(() =>
            {
                FrameInstantiator.Load("FAB_Frame_Mobile_Root_More", out Frame frame, out MoreWindowController moreWindow);
                moreWindow.Initialize(settingsWindow);
                return frame;
            });
        }
    }
}
