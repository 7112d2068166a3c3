/*
 * Splits the dive feed screen between the list and the dive details, depending on device
 * orientation. In portrait, both containers stretch to full width and the details back button is
 * shown. In landscape, the list takes _listWidth of the usable width and the details take the
 * rest. Orientation changes from Settings and OnEnable trigger a deferred layout pass. Update
 * keeps checking in landscape and lays out again when the list's right inset drifts from the
 * computed anchor. Open and close events from the nested window wrapper open or close the details
 * panel in landscape.
 */
using Assets.Scripts.DeviceCommand;
using Assets.Scripts.UI.DiveDetails;
using Assets.Scripts.UI.GUI.Mobile.DeviceOrientation;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using System;
using UnityEngine;
using Assets.Scripts.UI.GUI.Mobile;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.View
{
    public class DiveFeedListOrientationController : MonoBehaviour, IOrientationListener
    {
        [Header("Root Reference")]
        [Tooltip("Use the root rect that defines the size")]
        [SerializeField] private RectTransform _rootParentCanvas;
        [SerializeField] private RectTransform _rootContainer;

        [Header("Reference for adjusted objects")]
        [SerializeField] private RectTransform _diveFeedListRootContainer;
        [SerializeField] private RectTransform _diveDetailsRootContainer;
        [SerializeField] private MobileDetailsController _detailsController;

        /// <summary>
        /// This rect is reparented between the details frame (portrait) and GraphFullScreenTarget
        /// (landscape).
        /// </summary>
        [SerializeField] private RectTransform GraphFullScreenLayout;
        [SerializeField] private RectTransform GraphFullScreenTarget;
        [SerializeField] private GameObject _diveDetailsBackButton;
        [SerializeField] private NavigationNestedWindowWrapper _navigationNestedWindowWrapper;

        /// <summary>
        /// List width, will adjust the details width
        /// </summary>
        [Header("Dimension Control")]
        [Tooltip("List width, will adjust the details width")]
        [Range(0, 1)]
        [SerializeField] private float _listWidth = 0.33f;

        [Header("Debug")] 
        [SerializeField] private bool _editUpdate;

        /// <summary>
        /// The fields below are recomputed in Update and serialized so they can be inspected.
        /// SetLandscapeLayout reads the two anchors as last computed.
        /// </summary>
        [SerializeField] private float _width;
        [SerializeField] private float _aspectWidth;

        [SerializeField] private float _listRightAnchor;
        [SerializeField] private float _detailsLeftAnchor;
        [SerializeField] private float _diveFeedListRootX;

        public void Start()
        {
            Settings.deviceOrientationChanged += DeviceOrientationChanged;
            // Applies the current orientation at once instead of waiting for the first change
            // event.
            DeviceOrientationChanged(Settings.MobileDeviceOrientation);

            //Activation/deactivation after a change in orientation has happened
            _navigationNestedWindowWrapper.OnClose += ListOnClose;
            _navigationNestedWindowWrapper.OnOpen += ListOnOpen;
        }

        public void OnEnable()
        {
            DeviceOrientationChanged(Settings.MobileDeviceOrientation);
        }

        public void OnDestroy()
        {
            Settings.deviceOrientationChanged -= DeviceOrientationChanged;
            // The null check lets teardown skip the wrapper when that reference is already gone.
            if (_navigationNestedWindowWrapper != null)
            {
                _navigationNestedWindowWrapper.OnClose -= ListOnClose;
                _navigationNestedWindowWrapper.OnOpen -= ListOnOpen;
            }
        }

        private void ListOnOpen()
        {
            // Details open only if a nested window is open and the screen or the setting is
            // LandscapeLeft, or whenever the setting is LandscapeRight.
            if ((_navigationNestedWindowWrapper.AnyOpen && (Screen.orientation == ScreenOrientation.LandscapeLeft || Settings.MobileDeviceOrientation == (int)ScreenOrientation.LandscapeLeft))
                || Settings.MobileDeviceOrientation == (int)ScreenOrientation.LandscapeRight)
            {
                _detailsController.Open();
            }
        }

        private void ListOnClose()
        {
            if ((_navigationNestedWindowWrapper.AnyOpen && (Screen.orientation == ScreenOrientation.LandscapeLeft || Settings.MobileDeviceOrientation == (int)ScreenOrientation.LandscapeLeft))
                || Settings.MobileDeviceOrientation == (int)ScreenOrientation.LandscapeRight)
            {
                _detailsController.Close();
            }
        }

        public void Update()
        {
            //Screen perspective
            if (Settings.MobileDeviceOrientation == (int)ScreenOrientation.Portrait
                || Settings.MobileDeviceOrientation == (int)ScreenOrientation.PortraitUpsideDown)
            {
                return;
            }

            _width = _rootParentCanvas.sizeDelta.x;

            //For root control, if there is a mismatch in canvas to safe, then adjust these to ensure there is not cut off
            _aspectWidth = _rootContainer.rect.width;

            var uiDiff = _width - _aspectWidth;
            // This makes _width equal the container width. For example, canvas 2400 and container
            // 2200 give a difference of 200, so _width becomes 2200.
            _width -= uiDiff;

            // With 2200 and 0.33, the list's right inset is 1474 and the details' left inset is
            // 726.
            _listRightAnchor = _width * (1 - _listWidth);
            _detailsLeftAnchor = _width * _listWidth;
            // SetRight stores the inset as a negative offsetMax.x, so the absolute value is
            // compared with the anchor.
            _diveFeedListRootX = Math.Abs(_diveFeedListRootContainer.offsetMax.x);

            // Comparing integer parts stops fractional differences from triggering a layout every
            // frame. After a layout pass the values match and this stops firing.
            if ((int) _listRightAnchor != (int) _diveFeedListRootX)
            {
                LayoutUpdate();
            }
        }

        private void LayoutUpdate()
        {
            // After a size change, details are reopened while a nested window is open, so both
            // panes show.
            if (_navigationNestedWindowWrapper.AnyOpen)
            {
                _detailsController.Open();
            }

            SetLandscapeLayout();
        }

        private void DeviceOrientationChanged(int unityScreenOrientation)
        {
            OrientationChanged((ScreenOrientation)unityScreenOrientation);
        }

        /// <summary>
        /// Custom OrientationChanged. As the canvas for this panel is not full screen2.
        /// </summary>
        public void OrientationChanged(ScreenOrientation orientation)
        {
            LogManager.Trace($"DiveFeedListOrientationController.OrientationChanged: Orientation changed to {orientation}");
            LayoutFromOrientation(orientation);
        }

        /// <summary>
        /// For each device orientation change apply a layout
        /// </summary>
        /// <param name="orientation"></param>
        private async void LayoutFromOrientation(ScreenOrientation orientation)
        {
            await new WaitForUpdate();
            switch (orientation)
            {
                case ScreenOrientation.Portrait:
                case ScreenOrientation.PortraitUpsideDown:
                    SetPortraitLayout();
                    break;
                case ScreenOrientation.LandscapeLeft:
                case ScreenOrientation.LandscapeRight:
                    SetLandscapeLayout();
                    break;
                case ScreenOrientation.AutoRotation:
                    break;
            }
        }

        private void SetPortraitLayout()
        {
            _width = _rootParentCanvas.sizeDelta.x;
            _diveDetailsBackButton.gameObject.SetActive(true);
            _diveFeedListRootContainer.SetLeft(0);
            _diveFeedListRootContainer.SetRight(0);

            _diveDetailsRootContainer.SetLeft(0);
            _diveDetailsRootContainer.SetRight(0);

            // In portrait the full-screen graph lives inside the details frame.
            GraphFullScreenLayout.transform.SetParent(_detailsController.Frame.transform);
            GraphFullScreenLayout.SetLeft(0);
        }

        private void SetLandscapeLayout()
        {
            // Uses the anchors from the most recent Update. If Update has not run in landscape,
            // the earlier or serialized values apply.
            _diveDetailsBackButton.gameObject.SetActive(false);
            _diveFeedListRootContainer.SetRight(_listRightAnchor);
            _diveDetailsRootContainer.SetLeft(_detailsLeftAnchor);
            GraphFullScreenLayout.SetParent(GraphFullScreenTarget);
            GraphFullScreenLayout.SetLeft(0);

            _diveDetailsRootContainer.SetBottom(0);
        }
    }
}
