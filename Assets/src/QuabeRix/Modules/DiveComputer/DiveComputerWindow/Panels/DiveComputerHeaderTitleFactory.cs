/*
 * Builds the header title for the dive computer window from the frame currently shown. It searches
 * the frame's game object name for a panel resource id from the table, localizes the matching
 * term, and appends it to the given name, except on the add-computer panel, where the term
 * replaces the name.
 */
using QuabeRix.TELBETEC.Frames;
using System.Collections.Generic;
using System.Linq;
using System;

using Assets.Scripts.UI.GUI.LanguageSource;
namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels
{
    public static class DiveComputerHeaderTitleFactory
    {
        /// <summary>
        /// Keys are matched as substrings of the game object name. A name containing
        /// FAB_Desktop_Panel_DiveComputerList therefore also matches the DC_PANEL_VIEW key.
        /// </summary>
        private static Dictionary<string, string> _panelResNameToTitle = new Dictionary<string, string>()
        {
            {PanelsResourceId.DC_LOGLIST_PANEL, "dive_list/dives"},
            {PanelsResourceId.DC_PANEL_VIEW, "dive_details/dive_computer"},
            {PanelsResourceId.DC_OPTIONS_PANEL ,"common/options"},
            {PanelsResourceId.DC_CUSTOMIZE_PANEL, "common/customize"},
            {PanelsResourceId.DC_ABOUT_PANEL, "common/about" },
            {PanelsResourceId.DC_ADD_DIVE_COMPUTER, "dc_bt/add_dc"},
            {PanelsResourceId.DC_UPDATE_FIRMWARE, "update_firmware"},
            {PanelsResourceId.DC_MORE_PANEL, "settings/more"},
            {PanelsResourceId.DC_QUEUE_PANEL, "common/pending"},
        };

        public static string GetTitle(Frame frame, string name)
        {
            var frameResToTitle = _panelResNameToTitle.FirstOrDefault((x => frame.gameObject.name.Contains(x.Key)));
            // When no key matches, FirstOrDefault yields the default pair, whose Value is null, so
            // the name is returned unchanged.
            if (frameResToTitle.Value == null) return name;
            var localizedTerm = LocalizeHelper.Get(frameResToTitle.Value);
            if (string.Equals(frameResToTitle.Key, PanelsResourceId.DC_ADD_DIVE_COMPUTER))
            {
                return localizedTerm;
            }
            // For example, a name "X" on the options panel gives "X - " followed by the localized
            // "common/options" term.
            return name + " - " + localizedTerm;
        }
    }

}
