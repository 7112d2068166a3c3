/*
 * Connects an input field to a filterable EnhancedScroller. Init creates the delegate and attaches
 * it, and each edit of the field refilters and reloads the list. Clicking an item records its id
 * and its index in the current filtered list, and when closeOnPick is set the click also passes
 * the id to the caller's confirm action.
 */
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Widgets.ScrollerWithFilter
{
    public class ScrollerFilter : MonoBehaviour
    {
        [SerializeField] private GameObject _filterBox;
        [SerializeField] private InputField FilterInputField;
        [SerializeField] private EnhancedScroller Scroller;
        
        public string SelectedOptionName { get; private set; }
        public int SelectedOptionIndex { get; private set; }
        
        private EnhancedScrollerFilterDelegate _enhancedScrollerFilterDelegate;
        
        public void Init(string[] optionIds, 
            Func<string, GameObject> getPrefabFunc, 
            Action<EnhancedScrollerCellView, string> viewSetter,
            Action<string> selectedConfirmAction, 
            bool closeOnPick = false, 
            Func<string, string[]> filterFunction = null)
        {
            // Each Init call adds another listener to the field.
            FilterInputField.onValueChanged.AddListener(OnSearchInputFieldChange);
            _enhancedScrollerFilterDelegate = new EnhancedScrollerFilterDelegate(getPrefabFunc, optionIds, viewSetter,
                selectionName =>
                {
                    OnOptionClicked(selectionName);
                    if (closeOnPick)
                    {
                        selectedConfirmAction.Invoke(SelectedOptionName);
                    }
                }, filterFunction);
            Scroller.Delegate = _enhancedScrollerFilterDelegate;
        }

        public void EnabledFilter(bool enabled)
        {
            _filterBox.SetActive(enabled);
        }
        
        public float GetCurrentNormalizedPosition()
        {
            return Scroller.NormalizedScrollPosition;
        }
    
        public void SetCurrentPosition(float position)
        {
            // Reloads the list and scrolls to the given normalized position.
            Scroller.ReloadData(position);
        }
        
        private void OnSearchInputFieldChange(string filterString)
        {
            _enhancedScrollerFilterDelegate.SetFilter(filterString);
            // Reload is needed because the delegate only swaps its id array.
            Scroller.ReloadData();
        }
        
        private void OnOptionClicked(string fontName)
        {
            SelectedOptionName = fontName;
            // Example: with the filtered ids ["b", "c"], clicking "c" stores index 1;
            // Array.IndexOf returns -1 when the id is absent.
            SelectedOptionIndex = Array.IndexOf(_enhancedScrollerFilterDelegate._filteredIds, fontName);
        }
    }
}
