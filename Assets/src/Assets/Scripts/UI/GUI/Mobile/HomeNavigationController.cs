/*
 * Runs bottom-bar navigation between panels, where widget i, panel i and analytics id i belong
 * together. Any index used must therefore be valid in all three arrays, and the fixed id list has
 * five entries. Initialize stores the panels, binds each widget's button to its index and opens
 * the first panel. Opening a panel that is already open does nothing. Otherwise every widget is
 * deselected, the chosen one selected, all panels closed, the target opened, and the window
 * reported to the analytics tracker.
 */
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using Assets.Scripts.UI.GUI.Desktop.HeaderMenu;
using QuabeRix.TELBETEC.Buttons.Group;
using Assets.Scripts.Utility;
using IngameDebugConsole;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

namespace Assets.Scripts.UI.GUI.Mobile
{
    public class HomeNavigationController : MonoBehaviour
    {
        [Header("Navigation Widgets")]
        public NavigationButtonWidget[] NavigationWidgets;
        /// <summary>
        /// Analytics ids by navigation index; the entry at position i is reported when panel i
        /// opens.
        /// </summary>
        private readonly TrackableWindows[] _trackableWindows = new TrackableWindows[]
        {
            TrackableWindows.DiveList,
            TrackableWindows.Stats,
            TrackableWindows.ConnectPanel,
            TrackableWindows.Profile,
            TrackableWindows.More
        };

        private IMenuView[] _panels;
        private int _activePanelIndex;

        public int ActivePanelIndex => _activePanelIndex;

        public void Initialize(IMenuView[] panels)
        {
            _panels = panels;
            SetupNavigationWidgets();

            OpenPanelIndex(0);
        }

        private void SetupNavigationWidgets()
        {
            for (int i = 0; i < NavigationWidgets.Length; i++)
            {
                // A per-iteration copy, because a for loop's variable is shared and every listener
                // would otherwise see its final value.
                int closureIndex = i;
                NavigationWidgets[i].Button.onClick.AddListener(() => OpenPanelIndex(closureIndex));
            }
        }

        public void OpenPanelIndex(int index)
        {
            IMenuView panel = _panels[index];
            NavigationButtonWidget widget = NavigationWidgets[index];
            TrackableWindows window = _trackableWindows[index];
            OpenPanel(panel, widget, window);
            
            // Recorded even when the panel was already open and OpenPanel returned early.
            _activePanelIndex = index;
        }

        private void OpenPanel(IMenuView panel, NavigationButtonWidget widget, TrackableWindows window)
        {
            if (panel.IsOpen())
            {
                return;
            }
            ResetFooter();
            widget.SetSelected();
            // Closing every panel before opening the target leaves exactly one panel visible.
            HideAllWindows();
            panel.Open();
            AppBehaviourAnalyticsTracker.TrackActiveWindow(window);
        }

        private void HideAllWindows()
        {
            for (int i = 0; i < _panels.Length; i++)
            {
                _panels[i].Close();
            }
        }

        private void ResetFooter()
        {
            foreach (var navWidget in NavigationWidgets)
            {
                navWidget.SetDeselect();
            }
        }
    }
}
