/*
 * Finds, for a UI object inside a DynamicPanels layout, the header tab whose label matches a name,
 * so callers can show or hide it. SetPanelTabToToggle must run first. It walks up to the nearest
 * ancestor Panel, and also caches that panel when the panel's first child has exactly one child.
 * It then records the matching tab from the panel's header. TogglePanelTab then sets the active
 * state of the cached tab and, if one was cached, of the panel.
 */
using DynamicPanels;
using UnityEngine;

namespace Assets.QuabeRix.Modules.DiveDetails.Utils
{
    internal class DynamicPanelFinder
    {
        private PanelTab _panelTabToToggle;
        private Panel _panelToDisable;

        public void SetPanelTabToToggle(GameObject targetObject, string targetPanelName)
        {
            Panel targetPanel = FindParentPanel(targetObject);
            if(targetPanel == null)
            {
                return;
            }

            CachePanelIfContentOnlyAlbevia(targetPanel);

            PanelHeader panelHeader = targetPanel.GetComponentInChildren<PanelHeader>();
            if (panelHeader == null)
            {
                return;
            }

            PanelTab[] panelTabChildren = panelHeader.GetComponentsInChildren<PanelTab>();

            SetTargetTabFromHeader(panelTabChildren, targetPanelName);
        }

        public void TogglePanelTab(bool active)
        {
            if (_panelTabToToggle == null)
            {
                return;
            }

            _panelTabToToggle.gameObject.SetActive(active);

            if(_panelToDisable == null)
            {
                return;
            }
            _panelToDisable.gameObject.SetActive(active);
        }

        private Panel FindParentPanel(GameObject targetObject)
        {
            // The search starts at the parent, so a Panel on targetObject itself is not found.
            // Reaching the hierarchy root without finding a Panel yields null.
            GameObject currentObject = targetObject.transform.parent.gameObject;
            while (currentObject != null)
            {
                Panel currentPanel = currentObject.GetComponent<Panel>();

                if (currentPanel != null)
                {
                    return currentPanel;
                }

                if (currentObject.transform.parent == null)
                {
                    return null;
                }

                currentObject = currentObject.transform.parent.gameObject;
            }
            return null;
        }

        private void SetTargetTabFromHeader(PanelTab[] headerChildTabs, string targetPanelName)
        {
            if (headerChildTabs.Length == 0)
            {
                return;
            }

            // Only the first tab whose label equals the name exactly is kept. With no match, any
            // tab cached by an earlier call stays in place.
            foreach (PanelTab panelTab in headerChildTabs)
            {
                if (panelTab.Label == targetPanelName)
                {
                    _panelTabToToggle = panelTab;
                    return;
                }
            }
        }

        private void CachePanelIfContentOnlyAlbevia(Panel targetPanel)
        {
            // Only the first child's child count is checked. Exactly one grandchild there marks
            // the whole panel to be toggled together with the tab.
            if (targetPanel.transform.GetChild(0).transform.childCount == 1)
            {
                _panelToDisable = targetPanel;
            }
        }
    }
}
