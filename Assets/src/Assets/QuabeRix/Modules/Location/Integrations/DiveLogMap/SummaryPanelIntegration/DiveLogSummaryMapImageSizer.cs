/*
 * Keeps the summary map image's preferred height at half the width of this object's rect. Start
 * caches the rects, fixes this object's preferred width at 700 and sizes the image once. Update
 * then recomputes the height whenever the watchdog reports a size change, and enables the
 * ContentSizeFitter only while the parent is wider than 700.
 */
using Assets.QuabeRix.TELBETEC.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.SummaryPanelIntegration
{
    internal class DiveLogSummaryMapImageSizer : MonoBehaviour
    {
        [SerializeField] LayoutElement _mapImageLayoutElement;
        [SerializeField] LayoutElement _waypointContainerLayoutElement;

        ContentSizeFitter _contentSizeFitter;
        RectTransform _targetRect;
        RectTransform _parentRect;
        RectDimensionsWatchDog _rectDimensionsWatchDog;

        int _thresholdHeight = 300;
        int _maxThreshold = 700;

        void Start()
        {
            _targetRect = GetComponent<RectTransform>();

            _parentRect = _targetRect.transform.parent.GetComponent<RectTransform>();
            _rectDimensionsWatchDog = new RectDimensionsWatchDog(_targetRect);
            _contentSizeFitter = GetComponent<ContentSizeFitter>();

            var myLayoutElement = GetComponent<LayoutElement>();
            myLayoutElement.preferredWidth = _maxThreshold;

            UpdateMapImageDimensions();

            // The fitter is switched on after the first sizing; from then on Update sets it each
            // frame from the parent's width.
            GetComponent<ContentSizeFitter>().enabled = true;
        }

        void UpdateMapImageDimensions()
        {
            // Example: a rect 600 wide gives the map image a preferred height of 300.
            float height = _targetRect.rect.width * .5f;
            _mapImageLayoutElement.preferredHeight = height;
        }

        void Update()
        {
            if(_rectDimensionsWatchDog == null || _targetRect == null)
            {
                return;
            }

            // Uses the parent's width, not this rect's: a parent 650 wide turns the fitter off,
            // and one 701 wide turns it on.
            _contentSizeFitter.enabled = _parentRect.rect.width > 700;

            if(_rectDimensionsWatchDog.DimensionsChanged())
            {
                _rectDimensionsWatchDog.UpdateRectDimensions();
                UpdateMapImageDimensions();
            }
        }
    }
}
