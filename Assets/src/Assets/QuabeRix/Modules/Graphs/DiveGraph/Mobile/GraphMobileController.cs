/*
 * Drives the mobile dive graph, which is a small summary graph plus a full-screen landscape graph
 * loaded into its own frame. DisplayDives hands dives to the landscape graph first, and the
 * summary is drawn from what that graph reports, so both show the same data and greyed series. The
 * buttons open full screen, forcing landscape when Settings.MobileDeviceOrientation equals 1.
 * Returning restores the orientation captured on entry, and while full screen is open, Update
 * follows the device between the two landscape sides. InitDisplayPanel must run before
 * DisplayDives or any button press.
 */
using Assets.Scripts.PanelInterfaces;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender;
using DiveLogModels;
using QuabeRix.TELBETEC.Frames;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Mobile
{
    public class GraphMobileController : MonoBehaviour, IWannaDisplayTheseDivesWithSamples
    {
        #region Data
        //Summary Screen
        [SerializeField] private DiveGraphDisplayController _summaryDisplayController;
        [SerializeField] private OxyplotRenderInterface _summaryOxyplotRenderInterface;
        [SerializeField] private Button _fullScreenButton;
        [SerializeField] private Button _settingsButton;

        //Full screen
        private GraphMobileLandscape _mobileLandscapeGraph;
        private Frame _mobileLandscapeFrame;
        /// <summary>
        /// Captured on every entry to full screen and put back on return.
        /// </summary>
        private ScreenOrientation _entranceOrientation;
        /// <summary>
        /// True only between MoveToFullScreenGraph and ReturnToDiveSummaryGraph; it gates the
        /// per-frame orientation check.
        /// </summary>
        private bool _landscapeActive;
        #endregion

        #region Init
        public void InitDisplayPanel()
        {
            FrameInstantiator.Load<GraphMobileLandscape>("FAB_Frame_Mobile_Root_GraphMobileLandscape", out var frame, out GraphMobileLandscape graphMobileLandscape);
            _mobileLandscapeFrame = frame;
            // The frame and graph start closed and hidden, and the landscape graph receives
            // ReturnToDiveSummaryGraph as its exit action.
            _mobileLandscapeFrame.Close();
            _mobileLandscapeGraph = graphMobileLandscape;
            _mobileLandscapeGraph.Init(ReturnToDiveSummaryGraph);
            _mobileLandscapeGraph.gameObject.SetActive(false);
            SetRotationListeners();
            _summaryDisplayController.Initialize(null);
        }

        public void DisplayDives(List<DiveLog> diveLogList, List<List<DiveLogSample>> diveLogSampleList)
        {
            _mobileLandscapeGraph.SetDataToGraph(diveLogList, diveLogSampleList);
            // The summary shows the landscape graph's current output instead of drawing the raw
            // lists itself.
            var (graphedData, greyedSeries) = _mobileLandscapeGraph.ReturnGraphedData();
            _summaryDisplayController.DisplayGraphableData(graphedData, greyedSeries);
        }

        private void SetRotationListeners()
        {
            // If the full-screen button is unassigned, neither listener is added, even when the
            // settings button exists.
            if (!_fullScreenButton)
                return;
            _fullScreenButton.onClick.AddListener(MoveToFullScreenGraph);
            if (!_settingsButton)
                return;
            _settingsButton.onClick.AddListener(MoveToFullScreenGraphAndOpenMenu);
        }
        #endregion

        #region Data Display
        public void HideDisplay()
        {
            //Let's not.
        }

        public void SetLoadingDives()
        {
            //Noper.
        }
        #endregion

        #region Rotation
        private void MoveToFullScreenGraph()
        {
            _mobileLandscapeFrame.Open();
            _mobileLandscapeGraph.gameObject.SetActive(true);
            _entranceOrientation = Screen.orientation;
            // Any other setting value keeps the current orientation, which is still recorded above
            // so that return restores it.
            if (Settings.MobileDeviceOrientation == 1)
                Screen.orientation = ScreenOrientation.LandscapeLeft;

            _landscapeActive = true;
            AppBehaviourAnalyticsTracker.TrackActiveWindow(TrackableWindows.GraphPanel);
        }

        private void MoveToFullScreenGraphAndOpenMenu()
        {
            MoveToFullScreenGraph();
            _mobileLandscapeGraph.OpenControlBarSettings();
        }

        private void ReturnToDiveSummaryGraph()
        {
            _landscapeActive = false;
            // The summary is refreshed on exit, so the data and greyed series from full screen
            // carry back to it.
            var (graphedData, greyedSeries) = _mobileLandscapeGraph.ReturnGraphedData();
            _summaryDisplayController.DisplayGraphableData(graphedData, greyedSeries);
            Screen.orientation = _entranceOrientation;
            _mobileLandscapeFrame.Close();
            _mobileLandscapeGraph.gameObject.SetActive(false);
            AppBehaviourAnalyticsTracker.TrackActiveWindow(TrackableWindows.DiveDetailsTop);
        }

        void Update()
        {
            if (!_landscapeActive)
                return;

            AdaptToUserLandscapePreference();
        }

        private void AdaptToUserLandscapePreference()
        {
            var currentOrientation = Input.deviceOrientation;
            // Only switches between the two landscape sides: to right when the device is held
            // landscape-right while the screen is left, and to left when the device is
            // landscape-left; portrait or flat device orientations leave the screen as it is.
            if (currentOrientation == DeviceOrientation.LandscapeRight && Screen.orientation == ScreenOrientation.LandscapeLeft)
                Screen.orientation = ScreenOrientation.LandscapeRight;
            else if (currentOrientation == DeviceOrientation.LandscapeLeft && Screen.orientation != ScreenOrientation.LandscapeLeft)
                Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        #endregion

    }
}
