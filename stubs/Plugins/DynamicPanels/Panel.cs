// Stand-in for the DynamicPanels asset (Panel, PanelTab, PanelHeader, DynamicPanelsCanvas): tabbed panels built from the scene's objects.
using UnityEngine;

namespace DynamicPanels
{
    public class DynamicPanelsCanvas : MonoBehaviour
    {
        internal Panel[] Panels => GetComponentsInChildren<Panel>(true);
    }

    public class PanelHeader : MonoBehaviour
    {
    }

    /// <summary>A tab: its label and the content it shows while it is the panel's active tab.</summary>
    public class PanelTab : MonoBehaviour
    {
        public string Label;
        public RectTransform Content;
    }

    public class Panel : MonoBehaviour
    {
        private int _activeTab;

        internal PanelTab[] Tabs => GetComponentsInChildren<PanelTab>(true);
        public int NumberOfTabs => Tabs.Length;

        public PanelTab this[int tabIndex]
        {
            get
            {
                var tabs = Tabs;
                return tabIndex >= 0 && tabIndex < tabs.Length ? tabs[tabIndex] : null;
            }
        }

        /// <summary>Shows the chosen tab's content and hides the others' content.</summary>
        public int ActiveTab
        {
            get => _activeTab;
            set
            {
                var tabs = Tabs;
                if (value < 0 || value >= tabs.Length) return;
                _activeTab = value;
                for (int i = 0; i < tabs.Length; i++)
                    if (tabs[i].Content != null) tabs[i].Content.gameObject.SetActive(i == value);
            }
        }
    }
}
