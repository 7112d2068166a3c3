/*
 * Holds the resource names of the dive computer window's panel prefabs as shared constants. The
 * header title factory matches them as substrings of frame game object names.
 */
namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels
{
    public class PanelsResourceId
    {
        public const string DC_LIST_VIEW = "FAB_Desktop_Panel_DiveComputerList";
        /// <summary>
        /// This id is a prefix of DC_LIST_VIEW, so a substring match on it also hits list frames.
        /// </summary>
        public const string DC_PANEL_VIEW = "FAB_Desktop_Panel_DiveComputer";
        public const string DC_DUAL_PANEL_VIEW = "FAB_Desktop_DiveComputer_DualView";
        public const string DC_LOGLIST_PANEL = "FAB_Frame_Desktop_DC_ManifestList";
        public const string DC_OPTIONS_PANEL = "FAB_Desktop_Panel_DCOptions";
        public const string DC_CUSTOMIZE_PANEL = "FAB_Desktop_Panel_DCCustomize";
        public const string DC_ABOUT_PANEL = "FAB_Desktop_Panel_DCAbout";
        public const string DC_ADD_DIVE_COMPUTER = "FAB_Desktop_Panel_AddComputer";
        public const string DC_UPDATE_FIRMWARE = "FAB_Desktop_Panel_DCFirmwareUpdate";
        public const string DC_MORE_PANEL = "FAB_Desktop_Panel_DCMore";
        public const string DC_QUEUE_PANEL = "FAB_Desktop_Panel_DCQueue";
    }
}
