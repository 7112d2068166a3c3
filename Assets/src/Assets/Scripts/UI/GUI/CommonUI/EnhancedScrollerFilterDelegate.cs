/*
 * Feeds an EnhancedScroller with rows built from a name list that can be narrowed by a
 * case-insensitive substring filter. The constructor keeps a copy of every name and starts with
 * all of them shown. SetFilter rebuilds the filtered array, which GetNumberOfCells and GetCellView
 * read the next time the scroller asks. Each row reuses a cell from the template, is filled by the
 * caller's setter, and gets a button click that reports that row's name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI
{
    public class EnhancedScrollerFilterDelegate : IEnhancedScrollerDelegate
    {
        private EnhancedScrollerCellView _templateGameObjectFab;

        public List<string> _sourceNames;
        public string[] _filteredNames;
        public Action<string> _clicked;
        
        private Action<EnhancedScrollerCellView, string> _viewSetterAction;
        
        public EnhancedScrollerFilterDelegate(
            EnhancedScrollerCellView gameObjectTemplate,
            string[] selectionNames,
            Action<EnhancedScrollerCellView, string> viewSetterAction,
            Action<string> onClickedAction
        )
        {
            _templateGameObjectFab = gameObjectTemplate;
            _sourceNames = selectionNames.ToList();
            // Shares the caller's array until the first SetFilter call replaces it.
            _filteredNames = selectionNames;
            _clicked = onClickedAction;
            _viewSetterAction = viewSetterAction;
        }

        public void SetFilter(string filter)
        {
            // Example: filter "ab" on {"Cab", "ABC", "Dive"} keeps "Cab" and "ABC"; an empty
            // filter keeps every name.
            _filteredNames = _sourceNames.Where(x => x.ToLower().Contains(filter.ToLower())).ToArray();
        }
        
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {

            var cellView = scroller.GetCellView(_templateGameObjectFab);

            var itemName = _filteredNames[dataIndex];
            _viewSetterAction(cellView, itemName);
            
            // Set callback with captured itemName
            var btn = cellView.GetComponent<Button>();
            // Reused cells still carry earlier listeners, so they are cleared first; without this,
            // one click would report several names.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(()=>
            {
                _clicked(itemName);
            });
            
            return cellView;
        }

        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // Every row has the same fixed height, whatever its dataIndex.
            return 35.0f;
        }

        public int GetNumberOfCells(EnhancedScroller scroller)
        {
            return _filteredNames.Length;
        }
    }
}
