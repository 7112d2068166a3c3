/*
 * Supplies an EnhancedScroller with cells for a filterable list of string ids. The cell count, the
 * cell sizes and the cells themselves are all read from _filteredIds, so after SetFilter the
 * scroller has to reload to show the new set. Each id picks its prefab through the supplied
 * function, and the view setter fills the cell for that id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Widgets.ScrollerWithFilter
{
    public class EnhancedScrollerFilterDelegate: IEnhancedScrollerDelegate
    {
        private Func<string, GameObject> _getPrefabFunc;

        /// <summary>
        /// _sourceIds keeps the full list, while _filteredIds starts as the very array passed to
        /// the constructor.
        /// </summary>
        public List<string> _sourceIds;
        public string[] _filteredIds;
        public string[] _moreSearchableOptions;
        public Action<string> _clicked;
        private Func<string, string[]> _filterFunction;
        private Action<EnhancedScrollerCellView, string> _viewSetterAction;

        public EnhancedScrollerFilterDelegate(
            Func<string, GameObject> gameObjectTemplate, 
            string[] optionIds, 
            Action<EnhancedScrollerCellView, string> viewSetterAction,
            Action<string> onClickedAction, 
            Func<string, string[]> filterFunction = null
            )
        {
            _getPrefabFunc = gameObjectTemplate;
            _filterFunction = filterFunction;
            _sourceIds = optionIds.ToList();
            _filteredIds = optionIds;
            _clicked = onClickedAction;
            _viewSetterAction = viewSetterAction;
        }

        public void SetFilter(string filter)
        {
            // Without a filter function, every filter string restores a copy of the full list; a
            // filter function that returns null falls back to the same copy.
            _filteredIds = _filterFunction?.Invoke(filter) ?? _sourceIds.ToArray();
        }

        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            string itemId = _filteredIds[dataIndex];

            // Asks the scroller for a cell of the prefab chosen for this id, then lets the caller
            // fill it.
            var cellView = scroller.GetCellView(_getPrefabFunc.Invoke(itemId).GetComponent<EnhancedScrollerCellView>());
            _viewSetterAction.Invoke(cellView, itemId);

            var button = cellView.GetComponent<Button>();
            if (button != null)
            {
                // A reused cell keeps the listeners from its earlier id, so they are cleared
                // before this id is bound.
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => _clicked.Invoke(itemId));
            }
            
            return cellView;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            string itemId = _filteredIds[dataIndex];
            LayoutElement layoutElement = _getPrefabFunc.Invoke(itemId).GetComponent<LayoutElement>();
            if (layoutElement != null)
            {
                return layoutElement.preferredHeight;
            }

            // Fallback height of 35 when the id's prefab has no LayoutElement.
            return 35f;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _filteredIds.Length;
        }
    }
}
