/*
 * Creates the full-screen location panel and map used by the dive log summary.
 * LoadFullScreenLocationPanel always takes the desktop path: it initialises the panel swapper with
 * the close callback and returns the DiveLogLocationPanelController found beneath it.
 * InstantiateLocationMapAndReturn instantiates the desktop map prefab from Resources and returns
 * its LocationMap. OpenFullScreenMap opens the frame and shows the swapper, each only if set.
 */
using Assets.QuabeRix.Modules.Location.Map;
using System;
using UnityEngine;
using QuabeRix.TELBETEC.Frames;

namespace Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.SummaryPanelIntegration
{
    internal class DiveLogFullScreenLocationInitializer : MonoBehaviour
    {
        [Header("Desktop only - Fullscreen Hack")]
        [SerializeField] DesktopDynamicPanelLocationSwapper _desktopPanelLocationSwapper;

        Frame _mapFrame;
        GameObject _mobileLandscapeObjectToDisable;

        public DiveLogLocationPanelController LoadFullScreenLocationPanel(Action frameClosed)
        {
            return LoadDesktopFullscreenLocation(frameClosed);
        }

        DiveLogLocationPanelController LoadMobileFullscreenLocation(Action frameClosed)
        {
            // Loads the mobile frame prefab along with its controller, hides the frame and routes
            // its close event to frameClosed.
            FrameInstantiator.Load("FAB_Frame_Mobile_DiveLogLocationPanel", out _mapFrame, out DiveLogLocationPanelController alreadyDisplayedLocationController);
            _mapFrame.Hide();
            _mapFrame.OnClosed = frameClosed;

            return alreadyDisplayedLocationController;
        }

        DiveLogLocationPanelController LoadDesktopFullscreenLocation(Action frameClosed)
        {
            _desktopPanelLocationSwapper.Init(frameClosed);
            // Init has hidden the swapper, so its panel is looked up among inactive objects too.
            return _desktopPanelLocationSwapper.GetComponentInChildren<DiveLogLocationPanelController>(true);
        }

        public LocationMap InstantiateLocationMapAndReturn()
        {
            // If the resource path is not found, Resources.Load returns null and Instantiate
            // throws.
            GameObject mapPrefab = Instantiate(Resources.Load<GameObject>(GetLocationMapResourceForPlatform()));
            return mapPrefab.GetComponent<LocationMap>();
        }

        string GetLocationMapResourceForPlatform()
        {
            return "LocationMap_DesktopDiveLog";
        }

        public void OpenFullScreenMap()
        {
            // _mapFrame is assigned only in LoadMobileFullscreenLocation; when it is null, this
            // call is skipped.
            _mapFrame?.Open();
            _desktopPanelLocationSwapper?.SwapToLocationPanel();
        }

        public void FrameClosed()
        {

        }
    }
}
