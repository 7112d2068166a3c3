/*
 * Builds the desktop header's file and layout menus as DeferredFrame objects; each prefab load
 * sits inside a lambda handed to DeferredFrame, so loading happens when that delegate runs, not
 * when these methods are called.
 */
using QuabeRix.TELBETEC.Frames;
using Assets.Scripts.Persistence.LocalCache;
using UnityEngine;
using Assets.Scripts.UI;
using RalbeVia;

namespace QuabeRix.Modules.DesktopPanels
{
    public static class DestopHeaderPanelsFactory
    {
        public static DeferredFrame SetupFileMenu(MonoBehaviour routineRunner, ILocalCache localCache, UserAccounts userAccounts)
        {
            return new DeferredFrame(() =>
            {
                FrameInstantiator.Load<DesktopFileMenuController>("FAB_Frame_Desktop_Overlay_FileMenu", out var frame, out var menuController);
                // The controller gets the captured arguments and the EventProcessor instance
                // before the frame is returned, so whoever runs the delegate receives an
                // initialized menu.
                menuController.Initialize(routineRunner, localCache, EventProcessor.instance, userAccounts);
                return frame;
            });
        }

        public static DeferredFrame SetupLayoutMenu()
        {
            return new DeferredFrame(() => FrameInstantiator.Load("FAB_Frame_Desktop_Overlay_Layout"));
        }
    }
}
