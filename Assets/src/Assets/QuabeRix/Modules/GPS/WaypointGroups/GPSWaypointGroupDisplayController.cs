/*
 * Keeps the list of waypoint groups behind a scroller and reacts to row clicks, option-menu
 * choices, edits and the add button. The list is rebuilt with dive-computer groups first, followed
 * by the non-null entries of the editor's PretendPersistence list. _cellRowSelected is the shared
 * selection. Selecting a valid row hides the location-disabled overlay, highlights the row, and
 * passes the group to the group editor and the waypoint controller. The edit menu reports renames
 * and deletions back through WaypointGroupEdited, which rebuilds the list and reselects the stored
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.ViewState;
using Assets.QuabeRix.Modules.GPS.ControlBar;
using Assets.QuabeRix.Modules.GPS.Mapping;
using Assets.QuabeRix.Modules.GPS.Models;
using Assets.QuabeRix.Modules.GPS.Persistence.DiveLogs;
using Assets.QuabeRix.Modules.GPS.Persistence.WaypointGroups;
using Assets.QuabeRix.Modules.GPS.Utils;
using Assets.QuabeRix.Modules.GPS.WaypointGroups.Views;
using Assets.QuabeRix.Modules.GPS.WaypointGroups.Views.Menus;
using Castle.Core.Internal;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.GPS.WaypointGroups
{
    internal class GPSWaypointGroupDisplayController : MonoBehaviour
    {
        [Header("WaypointGroup Menus")]
        [SerializeField]
        private WaypointGroupOptionsMenus _waypointGroupOptionsMenus;
        [SerializeField]
        private GPSWaypointGroupEditMenu _waypointGroupEditMenu;

        [Header("Scroll Area")]
        [SerializeField]
        private Button _addGroupButton;
        [SerializeField]
        private EnhancedScrollerCellView _cellPrefab;
        [SerializeField]
        private EnhancedScroller _waypointGroupScroller;

        [Header("Waypoint Controller Prefab")]
        [SerializeField]
        private GPSWaypointController _waypointController;

        [SerializeField]
        private GPSMenuController _GPSControlBar;

        [SerializeField]
        private GameObject _locationDisabledOverlay;

		/// <summary>
		/// The scroller delegate holds this same list instance, so clearing and refilling it here
		/// changes what the scroller shows on the next ReloadData. Indices in this list are the
		/// scroller's data indices.
		/// </summary>
		private List<GPSWaypointGroup> _waypointGroups = new List<GPSWaypointGroup>();
        private GPSWaypointGroupsEnhancedScrollerDelegate _enhancedScrollerWaypointGroupDelegate;

        /// <summary>
        /// A value of -1 means no row is selected. After a rebuild, the index is reused as-is to
        /// reselect a row.
        /// </summary>
        private int _cellRowSelected = -1;

        private GPSDiveComputerWaypointGroupAmbassador _diveComputerAmbassador;
        private GPSDiveLogWaypointGroupAmbassador _diveLogAmbassador;

        private GPSWaypointGroupEditor _selectedWaypointGroupEditor;

		/// <summary>
		/// Counter that supplies PersistenceID strings to new groups: the first added group gets
		/// "1", the next "2", and so on.
		/// </summary>
		private int fakePersistenceIndex = 1;

        /// <summary>
        /// The order matters. The editors and the scroller delegate must exist before
        /// UpdateAvailableWaypointGroups, which reads the ambassador and the editor and fills the
        /// delegate.
        /// </summary>
        public void Init(ILocalCache localCache, SelectionState selectionState)
        {
            InitWaypointEditors(localCache, selectionState);

            InitScrollViewArea();

            InitWaypointGroupMenus();

            UpdateAvailableWaypointGroups();
        }

        private void InitWaypointEditors(ILocalCache localCache, SelectionState selectionState)
        {
            _selectedWaypointGroupEditor = new GPSWaypointGroupEditor(localCache);
            _diveLogAmbassador = new GPSDiveLogWaypointGroupAmbassador(localCache, selectionState);
            // The dive-computer ambassador receives the refresh method as a callback, so it can
            // rebuild the list itself.
            _diveComputerAmbassador = new GPSDiveComputerWaypointGroupAmbassador(UpdateAvailableWaypointGroups);
        }

        private void InitScrollViewArea()
        {
            _addGroupButton.onClick.AddListener(WaypointGroupAdded);
            _enhancedScrollerWaypointGroupDelegate = new GPSWaypointGroupsEnhancedScrollerDelegate(_cellPrefab,
                WaypointGroupSelected, WaypointGroupOptionsClicked);
            _waypointGroupScroller.Delegate = _enhancedScrollerWaypointGroupDelegate;           
        }

        private void InitWaypointGroupMenus()
        {
            // Searches the scene for the fetcher. If none exists, the returned null is
            // dereferenced and the call throws.
            var waypointsFramework = FindObjectOfType<GPSMappingFrameworksFetcher>().GetWaypointGroupsMappingFramework();

            _waypointController.Init(waypointsFramework);

            _waypointGroupOptionsMenus.Init(WaypointGroupOptionSelected);

            _waypointGroupEditMenu.Init(WaypointGroupEdited,WaypointMenuRequested);
        }

        private void WaypointMenuRequested()
        {
            _GPSControlBar.ForceChangeStateOfOverlayByIndex(0,true);
        }

        /// <summary>
        /// The location-disabled overlay is shown on every rebuild and stays up until
        /// WaypointGroupSelected accepts an index in range.
        /// </summary>
        private void UpdateAvailableWaypointGroups()
        {
            _locationDisabledOverlay.gameObject.SetActive(true);

            _waypointGroups.Clear();

            var dcGroups = _diveComputerAmbassador.GetComputerWaypointGroups();
            _waypointGroups.AddRange(dcGroups);

            // This is a deferred LINQ query over PretendPersistence, so the IsNullOrEmpty check
            // below enumerates it again. Null entries are skipped, which shifts the row indices of
            // later groups.
            var persistedGroups = _selectedWaypointGroupEditor.PretendPersistence.Where(x=> x != null);

            _waypointGroups.AddRange(persistedGroups);

            _enhancedScrollerWaypointGroupDelegate.PopulateListWithGroups(_waypointGroups);
            _waypointGroupScroller.ReloadData();

            // Reselects the stored row only when persisted groups exist. Example: with 2
            // dive-computer groups, 1 persisted group and _cellRowSelected 2, row 2 is reselected.
            // With -1, or an index beyond the count, selection returns early and the overlay stays
            // shown.
            if (!persistedGroups.IsNullOrEmpty())
            {
                WaypointGroupSelected(_cellRowSelected);
            }
        }

        /// <summary>
        /// Rejects out-of-range indices before touching any state. The scroller reloads before the
        /// editor is updated so that the highlight moves with the selection. The edit menu is
        /// refreshed only when it is already visible.
        /// </summary>
        private void WaypointGroupSelected(int index)
        {
            if(index >= _waypointGroups.Count || index < 0){ return; }

            _locationDisabledOverlay.gameObject.SetActive(false);
            _cellRowSelected = index;
            UpdateWaypointGroupScroller();
            var selectedGroup = _waypointGroups[_cellRowSelected];

            _selectedWaypointGroupEditor.UpdateSelectedWaypointGroup(selectedGroup);
            _waypointController.UpdateCurrentWaypointEditor(_selectedWaypointGroupEditor);

            if (_waypointGroupEditMenu.gameObject.activeInHierarchy)
            {
                _waypointGroupEditMenu.DisplayWaypointGroup(selectedGroup);
            }
        }

        private void UpdateWaypointGroupScroller()
        {
            _enhancedScrollerWaypointGroupDelegate.SetCellSelected(_cellRowSelected);
            _waypointGroupScroller.ReloadData();
        }

        /// <summary>
        /// Selects the row first so that _cellRowSelected matches the row whose options run later.
        /// RunGroupOptions reads that field for buttons 1 and 2.
        /// </summary>
        private void WaypointGroupOptionsClicked(int index)
        {
            WaypointGroupSelected(index);
            
            if(index >= _waypointGroups.Count){ return; }

            _waypointGroupOptionsMenus.ShowMenuAtWaypointGroup(_waypointGroups[index],index);
        }

        /// <summary>
        /// Called by the edit menu after a rename or a deletion flag. The same group object is
        /// pushed into the editor, then the whole list is rebuilt.
        /// </summary>
        private void WaypointGroupEdited(GPSWaypointGroup waypointGroup)
        {
            _selectedWaypointGroupEditor.UpdateSelectedWaypointGroup(waypointGroup);
            UpdateAvailableWaypointGroups();
        }

        /// <summary>
        /// cellRowIndex is the row index that ShowMenuAtWaypointGroup passed to the popup menu, so
        /// it indexes the current _waypointGroups.
        /// </summary>
        private void WaypointGroupOptionSelected(int cellRowIndex, int buttonIndex)
        {
            var waypointGroupRow = _waypointGroups[cellRowIndex];
            RunGroupOptions(waypointGroupRow,buttonIndex);
        }

        /// <summary>
        /// Button indices depend on which popup was shown. The dive-computer menu has only button
        /// 0, which saves the group as new. In the editable-group menu, 0 opens the edit menu, 1
        /// assigns the selected row's group to the selected dives, and 2 assigns it to the
        /// connected dive computer and then rebuilds the list.
        /// </summary>
        private void RunGroupOptions(GPSWaypointGroup waypointGroup, int buttonIndex)
        {
            switch (buttonIndex)
            {
                case 0:
                    if(waypointGroup.IsDiveComputer){ SaveGroupAsNew(waypointGroup); return; }
                    ShowOptions(waypointGroup);
                    break;
                case 1:
                    _diveLogAmbassador.AssignWaypointsToSelectedDives(_waypointGroups[_cellRowSelected]);
                    break;
                case 2:
                    _diveComputerAmbassador.AssignWaypointsToConnectedDiveComputer(_waypointGroups[_cellRowSelected]);
                    UpdateAvailableWaypointGroups();
                    break;
            }
        }

        /// <summary>
        /// Closes the control-bar overlays before showing the edit menu.
        /// </summary>
        private void ShowOptions(GPSWaypointGroup waypointGroup)
        {
            _GPSControlBar.CloseAllOverlays();
            _waypointGroupEditMenu.DisplayWaypointGroup(waypointGroup);
        }

    
        private void SaveGroupAsNew(GPSWaypointGroup waypointGroup)
        {
            Debug.Log("Saved the DC data as a new waypoint group.");
		}

        /// <summary>
        /// Appends the new group to PretendPersistence and sets _cellRowSelected to the current row
        /// count before rebuilding, because the new group lands last. Example: 3 existing rows
        /// means the new group becomes row 3 and is selected by the rebuild. The edit menu is then
        /// opened on it.
        /// </summary>
        private void WaypointGroupAdded()
        {
            var newWaypointGroup = GPSWaypointFabricator.CreateNewGPSWaypointGroup();
            newWaypointGroup.PersistenceID = fakePersistenceIndex.ToString();
			fakePersistenceIndex++;

			_selectedWaypointGroupEditor.PretendPersistence.Add(newWaypointGroup);
			_cellRowSelected = _waypointGroups.Count;
			UpdateAvailableWaypointGroups();
			_GPSControlBar.CloseAllOverlays();
			_waypointGroupEditMenu.DisplayWaypointGroup(newWaypointGroup);
		}
    }
}
