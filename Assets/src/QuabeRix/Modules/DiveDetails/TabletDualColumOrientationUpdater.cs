/*
 * Switches the tablet dive details between stacked frames and two side-by-side columns. The
 * orientation setting event sets the frame stacking and escape flags, and it decides whether
 * left-frame open and close are mirrored onto the right. Separately, Update polls the screen size
 * each frame and either moves the frames into TabletDualColumn or detaches them. Init must run
 * before the first Update, since the layout code uses the frames it stores.
 */
using QuabeRix.TELBETEC.Frames;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveDetails
{
    public class TabletDualColumOrientationUpdater : MonoBehaviour
    {
        public ScreenOrientation KnownOrientation { get { return _knownOrientation; } }
        private ScreenOrientation _knownOrientation = ScreenOrientation.Portrait;
        /// <summary>
        /// Both portrait variants count as portrait, and every other orientation takes the
        /// landscape branches.
        /// </summary>
        private bool IsPortrait => _knownOrientation == ScreenOrientation.Portrait || _knownOrientation == ScreenOrientation.PortraitUpsideDown;


        /// <summary>
        /// Starts at zero so the first Update after Init always runs a layout pass.
        /// </summary>
        private Vector2 _lastResolution = Vector2.zero;
        private Vector2 _currentResolution = Vector2.zero;

        private Frame _leftFrame;
        private Frame _rightFrame;
        [SerializeField] private TabletDualColumn _tabletDualColumn;

        public void Start()
        {
            
        }

        public void Init(Frame leftFrame, Frame righFrame)
        {
            Settings.deviceOrientationChanged += DeviceOrientationChanged;

            _leftFrame = leftFrame;
            _rightFrame = righFrame;
            _leftFrame.OnHide += LeftOnClose;
            _leftFrame.OnShow += LeftOnOpen;

            // Applies the current setting at once instead of waiting for the next change event.
            DeviceOrientationChanged(Settings.MobileDeviceOrientation);
        }

        private void DeviceOrientationChanged(int unityScreenOrientation)
        {
            var unityOrientation = (ScreenOrientation)unityScreenOrientation;

            _knownOrientation = unityOrientation;

            _leftFrame.HideIfStacked = IsPortrait;
            _rightFrame.HideIfStacked = IsPortrait;
            _rightFrame.IsStackable = IsPortrait;
            _rightFrame.EscapeClosesFrame = IsPortrait;
        }

        /// <summary>
        /// In landscape the columns sit side by side, so opening or closing the left frame does the
        /// same to the right. In portrait the two frames stay independent.
        /// </summary>
        private void LeftOnOpen()
        {
            if (IsPortrait)
            {
                return;
            }
            _rightFrame.Open();
        }

        private void LeftOnClose()
        {
            if (IsPortrait)
            {
                return;
            }
            _rightFrame.Close();
        }

        public void Update()
        {
            _currentResolution.x = Screen.width;
            _currentResolution.y = Screen.height;

            if (_lastResolution == _currentResolution)
            {
                return;
            }

            _lastResolution.x = _currentResolution.x;
            _lastResolution.y = _currentResolution.y;

            LayoutUpdate();
        }

        private void LayoutUpdate()
        {
            // Chosen from pixel size, not the orientation setting: 1024x768 gives landscape, while
            // 768x1024 or a square screen gives portrait.
            if (_currentResolution.x > _currentResolution.y)
            {
                SetLandscapeLayout();
                return;
            }

            SetPortraitLayout();
        }

        private void SetPortraitLayout()
        {
            // Detaching from the columns returns both frames to the scene root for stacked
            // display.
            _leftFrame.transform.SetParent(null);
            _rightFrame.transform.SetParent(null);
            EnableBackButton(true);
        }

        private void SetLandscapeLayout()
        {
            _tabletDualColumn.SetLeftColumn(_leftFrame.GetComponent<RectTransform>());
            _tabletDualColumn.SetRightColumn(_rightFrame.GetComponent<RectTransform>());
            EnableBackButton(false);
        }

        private void EnableBackButton(bool enable)
        {
            _rightFrame.EnableBackButtons(enable, false);
        }
        /// <summary>
        /// Returns the updater component from the same dual-column root prefab that
        /// TabletDualColumn.Load uses.
        /// </summary>
        public static TabletDualColumOrientationUpdater Load()
        {
            Frame frameObj;
            TabletDualColumOrientationUpdater dualColumEvaluator;
            FrameInstantiator.Load("FAB_Frame_Mobile_Root_TabletDualColumn", out frameObj, out dualColumEvaluator);
            return dualColumEvaluator;
        }
    }
}
