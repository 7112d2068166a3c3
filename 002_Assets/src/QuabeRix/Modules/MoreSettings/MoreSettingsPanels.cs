using QuabeRix.TELBETEC.Frames;

namespace QuabeRix.Modules.MoreSettings
{
    /// <summary>
    /// Builds the desktop header's Settings and About menus lazily, as DestopHeaderPanelsFactory
    /// builds the File and Layout menus: the frame's prefab loads only when the menu first opens.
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
    }
}
