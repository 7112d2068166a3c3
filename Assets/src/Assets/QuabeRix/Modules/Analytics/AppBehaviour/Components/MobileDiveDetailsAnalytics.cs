/*
 * Reports which expandable panel of a scrolling dive details view lies under the viewport's center
 * as the active analytics window. Init gathers the PanelToggle children and listens to the
 * vertical scrollbar. Each change is throttled first. Above 0.98, panel 0 is taken directly when
 * it is active and open; otherwise UpdatePanelInFocus hit-tests the panels.
 * UpdateTrackerActiveWindow then reports the window only if it differs from the last one.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.GUI.Mobile.Details;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Components
{
    internal class MobileDiveDetailsAnalytics : MonoBehaviour 
    {
        [SerializeField] 
        private ScrollRect _scrollRect;
        [SerializeField]
        private GameObject _panelTogglesContentParent;

        private List<PanelToggle> _panelToggles;

        private TrackableWindows _lastWindowReported;
        /// <summary>
        /// Starts at -1, so the first scroll event always differs by at least the 0.06 step and
        /// gets assessed. It only moves when a new window is reported.
        /// </summary>
        private float _lastAnalyticsScrollOffsetAssessed = -1;
        
        public void Init()
        {
            GetPanelToggles();
            // Panels are gathered before the listener is added, because the listener reads
            // _panelToggles.
            _scrollRect.verticalScrollbar.onValueChanged.AddListener(UpdateAnalyticsWithPanelInFocus);
        }

        private void GetPanelToggles()
        {
            _panelToggles = new List<PanelToggle>();

            // Only direct children are checked, in sibling order. Children without a PanelToggle
            // are skipped, so list indexes need not match child indexes.
            for (int i = 0; i < _panelTogglesContentParent.transform.childCount; i++)
            {
                PanelToggle trailingPanel = _panelTogglesContentParent.transform.GetChild(i).GetComponent<PanelToggle>();
                if(trailingPanel == null)
                {
                    continue;
                }

                _panelToggles.Add(trailingPanel);
            }
        }

        private void UpdateAnalyticsWithPanelInFocus(float scrollOffset)
        {
            // Below 0.98, an event within 0.06 of the last reported offset is ignored. For
            // example, with a last offset of 0.50, a new 0.53 is dropped while 0.57 is assessed.
            if (_scrollRect.verticalScrollbar.value < 0.98f && 
                Mathf.Abs(scrollOffset - _lastAnalyticsScrollOffsetAssessed) < 0.06f)
            {
                return;
            }

            if (_scrollRect.verticalScrollbar.value > 0.98f &&
                _panelToggles[0].gameObject.activeInHierarchy && 
                _panelToggles[0].IsExpandedOpen())
            {
                UpdateTrackerActiveWindow(0, scrollOffset);
                return;
            }
            
            UpdatePanelInFocus(scrollOffset);
        }

        private void UpdatePanelInFocus(float scrollOffset)
        {
            float viewportHeight = _scrollRect.viewport.rect.height; 
            // Content anchored y plus half the viewport height gives the viewport center measured
            // down the content, e.g. 1200 + 800 / 2 = 1600.
            float offsetCenterYAxis = _scrollRect.content.anchoredPosition.y + viewportHeight / 2;

            for (int i = 0; i < _panelToggles.Count; i++)
            {
                if (!_panelToggles[i].gameObject.activeInHierarchy)
                {
                    continue;
                }
                
                float panelYpos = Mathf.Abs(_panelToggles[i].gameObject.transform.localPosition.y);
                float height = _panelToggles[i].GetToggleHeight();

                float rangeMin = panelYpos - (height / 2);

                // A panel matches when the center falls in (y - h/2, y + h/2]. It also matches
                // unconditionally once the offset reaches 0.95, which picks the first active
                // panel. For example, y 1500 and h 400 give (1300, 1700], which contains 1600.
                if (!(rangeMin < offsetCenterYAxis && offsetCenterYAxis <= rangeMin + height) && 
                    !(scrollOffset >= 0.95f))
                {
                    continue;
                }
                
                if (!_panelToggles[i].IsExpandedOpen())
                {
                    // The first matching panel ends the search even when it is collapsed, so a
                    // closed panel reports nothing.
                    return;
                }
                    
                UpdateTrackerActiveWindow(i, scrollOffset);
                return;
            }
        }

        private void UpdateTrackerActiveWindow(int index, float scrollOffset)
        {
            TrackableWindows trackableWindowDetected = _panelToggles[index].GetComponent<MobileDiveDetailsAnlyticsPanelTracker>().GetTrackableWindow();
            // Repeats of the same window are dropped and leave the stored offset unchanged.
            if (_lastWindowReported == trackableWindowDetected)
            {
                return;
            }
            
            AppBehaviourAnalyticsTracker.TrackActiveWindow(trackableWindowDetected);

            _lastAnalyticsScrollOffsetAssessed = scrollOffset;
            _lastWindowReported = trackableWindowDetected;
        }
    }
}
