/*
 * Holds the TrackableWindows value for one dive details panel, which MobileDiveDetailsAnalytics
 * reads through GetTrackableWindow.
 */
using UnityEngine;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Components
{
    internal class MobileDiveDetailsAnlyticsPanelTracker : MonoBehaviour
    {
        [SerializeField]
        private TrackableWindows _trackableWindow;

        public TrackableWindows GetTrackableWindow()
        {
            return _trackableWindow;
        }
    }
}
