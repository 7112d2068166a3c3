/*
 * When this UI element is selected through the event system, asks the nearest ScrollViewToPosition
 * among its parents to scroll to this element's RectTransform. That component is looked up once in
 * Awake, and if none is found an error is logged.
 */
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.UI.GUI.CommonWidgets;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts.UI.GUI.Mobile.Details
{
    public class ScrollToSelection : MonoBehaviour, ISelectHandler
    {
        private ScrollViewToPosition _scrollViewToPosition;

        private void Awake()
        {
            _scrollViewToPosition = GetComponentInParent<ScrollViewToPosition>();
            if (_scrollViewToPosition != null)
            {
                return;
            }

            LogManager.Trace("ScrollToSelection.Awake: Did not find InputField for " + name + " MobileInput", LogManager.LOGLEVEL.ERROR);
        }
          
        public void OnSelect(BaseEventData eventData)
        {
            _scrollViewToPosition.ScrollTo(GetComponent<RectTransform>());
        }
    }
}
