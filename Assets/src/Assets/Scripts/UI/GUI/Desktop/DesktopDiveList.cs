/*
 * Shows the dive logs held in a local cache as a sortable table, and keeps the table's highlighted
 * rows in step with a shared selection state. Initialize must run first: it stores the cache and
 * services, builds the columns, and subscribes to cache invalidation, settings, language, filter
 * and dive-site events, all of which lead into RefreshList. A full invalidation rebuilds every row
 * on the main thread. A partial one computes rows on a worker task and then applies batched
 * updates, inserts and removals. Mouse clicks (plain, shift, control) and arrow, Home and End keys
 * write the anchor, the last selected uid and the selected list into SelectionState, and
 * OnDivesSelected pushes that selection back into the table and scrolls to the last selected dive.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.GUI.CommonUI;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.Utility;
using DiveLogModels;
using MaterialUI;
using CalraTo;
using static CalraTo.SettingDefinitions;
using SLS.Widgets.Table;
using UnityEngine;
using UnityEngine.EventSystems;
using Castle.Core.Internal;
using ExtendedCoreParserUtilities;
using CoreParserUtilities;
using QuabeRix.Modules.DiveComputer.Persistence;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using CustomDiveComputerService = QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputerService;

namespace Assets.Scripts.UI.GUI.Desktop
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class DesktopDiveList : MonoBehaviour
    {
        /// <summary>
        /// Caret strings stored in a column's headerIcon; OnHeaderClick flips the clicked column
        /// between these two values.
        /// </summary>
        private const string ASC_ORDER = "UP";
        private const string DESC_ORDER = "DOWN";

        [SerializeField] private GameObject _frame;
        [SerializeField] private TotalDivesCount _totalDivesCountWidget;
        [SerializeField] private LinearProgressIndicator ProgressBar;
        public Table Table;
        public SelectableCallbackComponent TableSelectableCallbackComponent;
        /// <summary>
        /// Assigned in Initialize from ColumnComponentGameObject; it sets up the columns, turns
        /// each DiveListTableData into a table Datum and sorts on header clicks, so no refresh can
        /// compose rows before Initialize has set it.
        /// </summary>
        private static IColumnComponent _columnComponent;
        public GameObject ColumnComponentGameObject;
        private ILocalCache _localCache;
        private CustomDiveComputerService _customDiveComputerService;
        private SelectionState _selectionState;
        private DiveSiteRepository _diveSiteRepository;
        /// <summary>
        /// Passed by reference to KeyboardUtilities.IsKeystrokeDelayPassed while an arrow key is
        /// held, and cleared when the tracked key is released.
        /// </summary>
        private bool _isRepeatingNavigationKeyPress;
        private bool _isUserNavigating;
        /// <summary>
        /// The navigation key whose hold may repeat; KeyCode.None when no key is being tracked, so
        /// a held key only repeats if it was the last one pressed.
        /// </summary>
        private KeyCode _lastPressedKeyCode;

        /// <summary>
        /// This dictionary is a map of specific KeyCodes and the delegate invoked that will change SelectionState
        /// It is a way to apply the actions of pressing Arrow keys to change and update the selection state
        ///
        /// The design intent is that the only difference between the way the keys update the UI is difference in
        /// which SelectionState value is updated.
        /// </summary>
        private static readonly Dictionary<KeyCode, Action<SelectionState, Table>> OnKeyCodeDownActionMap =
            new Dictionary<KeyCode, Action<SelectionState, Table>>
            {
                { KeyCode.DownArrow, (selectionState, table) => { DoKeyboardSelectionUpdateByDelta(selectionState, table, 1); } },
                { KeyCode.UpArrow, (selectionState, table) => { DoKeyboardSelectionUpdateByDelta(selectionState, table, -1); }  },
                { KeyCode.Home, (selectionState, table) => { DoKeyboardSelectionUpdateToIndex(selectionState, table, 0); }  },
                { KeyCode.End, (selectionState, table) =>
                    {
                        // On an empty table this index is -1, but DoKeyboardSelectionUpdateToIndex
                        // returns before using it when there are no rows.
                        DoKeyboardSelectionUpdateToIndex(selectionState, table, table.data.Count - 1);
                    }
                }
            };

        /// <summary>
        /// Time of the last navigation step; a held key only steps again once the keystroke delay
        /// has passed since this value.
        /// </summary>
        private DateTime _lastNavigationTime { get; set; }

        /// <summary>
        /// Does nothing until Initialize has stored the cache, so an enable before Initialize
        /// leaves the table alone.
        /// </summary>
        public async void OnEnable()
        {
            if (_localCache == null)
            {
                return;
            }
            RefreshList();

            // Redraw runs on the next update instead of inside the enable call.
            await new WaitForUpdate();


            Table.Redraw();
        }

        /// <summary>
        /// Must be called once before the list can show data; each subscription below calls back
        /// into this instance, and the steps are ordered so the column component and table are
        /// ready before the first refresh composes rows.
        /// </summary>
        public void Initialize(ILocalCache localCache, CustomDiveComputerService customDiveComputerService, SelectionState selectionState, DiveSiteRepository diveSiteRepository)
        {
            _localCache = localCache;
            _customDiveComputerService = customDiveComputerService;
            _selectionState = selectionState;
            _diveSiteRepository = diveSiteRepository;

            // DiveSitesUpdated is a static event on the repository type, so site changes there
            // trigger a full rebuild, since locations in the rows come from dive sites.
            DiveSiteRepository.DiveSitesUpdated += RefreshList;
            // Must be set before the first RefreshList below, because every refresh composes rows
            // through this component.
            _columnComponent = ColumnComponentGameObject.GetComponent<IColumnComponent>();

            // The sender-and-event signature selects the two-argument RefreshList overload, which
            // picks a full or partial refresh from the event.
            _localCache.Invalidated += RefreshList;

            Settings.SettingsChanged += RefreshList;
            // On a language change the column captions are reset before the rows are rebuilt.
            Settings.displayLanguageChanged += () =>
            {
                DiveListColumnComponent.ResetColumnNames(Table);
                RefreshList();
            };

            _selectionState.OnFilterChanged += RefreshList;
            _selectionState.OnDivesSelected += OnDivesSelected;

            // The table is reset, given columns with the ascending caret, wired to the row-click
            // and header-click handlers, and its render engine started, all before any data is
            // added.
            Table.ResetTable();
            _columnComponent.SetColumns(Table, ASC_ORDER);
            Table.Initialize(OnTableSelected,null,false,OnHeaderClick);
            Table.StartRenderEngine();

            // Set the initial data table
            RefreshList();

            // Keyboard navigation reaches this list through the selectable callback, not through
            // Unity's key events directly.
            TableSelectableCallbackComponent.OnUpdateSelectedActionCallback += TableOnUpdateSelected;

            // Applies any selection that already exists to the freshly filled table.
            OnDivesSelected(Assets.Scripts.UI.ViewState.SelectionState.Instance.SelectedDives.ToList());

            // Assimilated widget initialization
            _totalDivesCountWidget.Init(_localCache, Assets.Scripts.UI.ViewState.SelectionState.Instance);

            // Restores the caret of the column that was last sorted, taken from saved settings.
            SetDefaultColumnSortDirection();

            // A load reports progress through OnLoadingProgress; when it finishes, Invoke resets
            // the bar half a second later by method name.
            _localCache.OnLoadingProgressUpdate += OnLoadingProgress;
            _localCache.OnLoadingProgressFinished += _ => Invoke(nameof(OnLoadComplete), 0.5f);

            // Starts with the bar reset to zero.
            OnLoadComplete();
        }

        private void OnLoadComplete()
        {
            ProgressBar.SetProgress(0, animated:false);
        }

        /// <summary>
        /// A report with current equal to zero marks the start of a load: the table is emptied and
        /// rebuilt before rows come back through refreshes. Example: current 25 of total 100 sets
        /// the bar to 0.25, animated.
        /// </summary>
        private void OnLoadingProgress(int current, int total)
        {
            if (current == 0)
            {
                Table.data.Clear();
                Table.data.FinishAndRebuild();
            }
            
            float progress = (float)current / total;
            ProgressBar.SetProgress(progress, true);
        }


        /// <summary>
        /// Only the column whose idx matches the saved index gets a caret, with the saved
        /// direction; the other columns keep what SetColumns gave them.
        /// </summary>
        private void SetDefaultColumnSortDirection()
        {
            var setIdx = Settings.LastDiveTableSortColumnIdxSet;
            foreach (Column column in Table.columns)
            {
                if (column.idx != setIdx)
                {
                    continue;
                }

                DiveListColumnComponent.SetHeaderCaretForColumn(
                    Table,
                    column,
                    Settings.LastDiveTableSortColumnDirectionWasAscending);
            }
        }

        /// <summary>
        /// Updates the dive list selection based on specific key presses
        /// </summary>
        public void TableOnUpdateSelected(BaseEventData eventData)
        {
            // Keys do nothing when there are no rows or nothing is selected, so a first selection
            // has to come from a click.
            if (Table.data.Count == 0)
            {
                return;
            }
            
            if (Assets.Scripts.UI.ViewState.SelectionState.Instance.SelectedDives == null
                || Assets.Scripts.UI.ViewState.SelectionState.Instance.SelectedDives.Count == 0)
            {
                return;
            }

            foreach (var keyActionPair in OnKeyCodeDownActionMap)
            {
                // A fresh press acts at once, records the time and remembers the key so a later
                // hold can repeat it.
                if (Input.GetKeyDown(keyActionPair.Key))
                {
                    _lastNavigationTime = DateTime.Now;
                    _isUserNavigating = true;
                    _lastPressedKeyCode = keyActionPair.Key;
                    keyActionPair.Value(Assets.Scripts.UI.ViewState.SelectionState.Instance, Table);
                }

                // A held key repeats only if it is the tracked key, and then only when the helper
                // says the delay has passed; each repeat resets the timer.
                if (Input.GetKey(keyActionPair.Key) && keyActionPair.Key == _lastPressedKeyCode)
                {
                    if (KeyboardUtilities.IsKeystrokeDelayPassed(DateTime.Now, _lastNavigationTime,
                            ref _isRepeatingNavigationKeyPress))
                    {
                        _lastNavigationTime = DateTime.Now;
                        keyActionPair.Value(Assets.Scripts.UI.ViewState.SelectionState.Instance, Table);
                    }
                }

                // Checked for every map entry, so releasing the tracked key ends the hold and
                // stops further repeats.
                if (Input.GetKeyUp(_lastPressedKeyCode))
                {
                    _isUserNavigating = false;
                    _isRepeatingNavigationKeyPress = false;
                    _lastPressedKeyCode = KeyCode.None;
                }
            }
        }

        public void UpdateDiveListItem(DiveListTableData diveLogTableData)
        {
            // Composes the row with the same column component as a full refresh and hands it to
            // Table.data.Update; no rebuild call follows here.
            var updateRow = _columnComponent.ComposeTableRow(diveLogTableData);
            Table.data.Update(updateRow);
        }

        private void RefreshList(object sender, InvalidateEvent<string> invalidateEvent)
        {
            // InvalidateAll rebuilds the whole list; otherwise only the listed ids are reconciled
            // with the table.
            if (invalidateEvent.InvalidateAll)
            {
                RefreshList(this, invalidateEvent, _selectionState.CurrentFilter);
            }
            else
            {
                RefreshListAsync(invalidateEvent);
            }
        }

        private async void RefreshListAsync(InvalidateEvent<string> invalidateEvent)
        {
            // A partial event with no ids has nothing to reconcile.
            if (invalidateEvent.Ids == null || !invalidateEvent.Ids.Any())
            {
                return;
            }

            List<DiveListTableData> diveListDataTable = null;
            var sortSettings = Settings.sortSetting; // we need to access unity resources on main thread
            var watch = Stopwatch.StartNew();


            // The whole filtered list is built and sorted on a worker task, using the settings
            // read just above and the current filter.
            var computeTableRowTask = Task.Run(() =>
            {
                diveListDataTable = DiveListUtil.ProcessRefreshListProc(_localCache, _customDiveComputerService, _diveSiteRepository, sortSettings, _selectionState.CurrentFilter);
            });

            await Task.WhenAll(computeTableRowTask);

            watch.Restart();
            // Rows are composed after the await, back on the calling context, from the full list
            // produced by the worker.
            var allDiveList = diveListDataTable
                .Select(_columnComponent.ComposeTableRow)
                .ToList();
            var datumUpdateList = new List<Datum>();
            var datumInsertList = new List<Datum>();
            var datumRemoveList = new List<string>();
            var tableDatumList = Table.data;

            watch.Restart();
            // The difference is worked out on a worker task. For each dirty id: a log missing from
            // the cache is queued for removal, a row already in the table is queued for update,
            // and a new row is queued for insert unless it is already queued. Example: ids A, B,
            // C, where A was deleted, B is shown and C is new, gives remove A, update B, insert C.
            var computeListDifferenceTask = Task.Run(() =>
            {
                var dirtyIds = invalidateEvent.Ids.ToList();
                // Only the dirty ids are kept in the map, keyed by uid; ToDictionary needs these
                // uids to be distinct.
                var rowMap = allDiveList.Where(x => dirtyIds.Contains(x.uid)).ToList()
                    .ToDictionary(key => key.uid, key => key);
                foreach (var diveLogId in invalidateEvent.Ids)
                {
                    var uid = diveLogId.ToString();

                    var diveLog = _localCache.GetDiveLog(diveLogId);
                    if (diveLog == null)
                    {
                        datumRemoveList.Add(uid);
                        continue;
                    }

                    // IndexOf gives -1 when the uid is not yet a table row.
                    var indexInTable = tableDatumList.IndexOf(uid);

                    // A log still in the cache but missing from the filtered list is only logged
                    // and skipped, so an existing row for it is neither updated nor removed here.
                    if (!rowMap.ContainsKey(uid))
                    {
                        LogManager.Trace($"DesktopDiveList.RefreshListAsync: Dive {uid} is not in datum",
                            LogManager.LOGLEVEL.INFO);
                        continue;
                    }

                    var datum = rowMap[uid];

                    // it has peen loaded. check if it's already in table
                    if (indexInTable != -1)
                    {
                        datumUpdateList.Add(datum);
                    }
                    else if (!datumUpdateList.Contains(datum) && !datumInsertList.Contains(datum))
                    {
                        datumInsertList.Add(datum);
                    }
                    else
                    {
                        LogManager.Trace($"DesktopDiveList.RefreshListAsync: Duplicate datum",
                            LogManager.LOGLEVEL.ERROR);
                    }
                }
            });
            await Task.WhenAll(computeListDifferenceTask);
            var changes = 0;
            watch.Restart();
            // The NoFinish calls each return how many rows they changed, so the table is rebuilt
            // once at the end, and only if the sum is above zero.
            changes += Table.data.UpdateAllNoFinish(datumUpdateList);
            watch.Restart();
            // A refresh that ran while this one computed (an import invalidates the same dives
            // twice) may have inserted these rows already.
            datumInsertList.RemoveAll(datum => Table.data.Contains(datum.uid));
            changes += Table.data.AddAllNoFinish(datumInsertList);
            watch.Restart();
            // Removals are applied after updates and inserts, using uid strings, not Datum
            // objects.
            changes += Table.data.RemoveAllNoFinish(datumRemoveList);
            watch.Restart();

            if (changes > 0)
            {
                Table.data.FinishAndRebuild();
            }
  
            // Selection and scroll are applied again a frame later, since rows may have moved.
            GotoLastSelectedDive();
        }

        /// <summary>
        /// Full rebuild with a filter supplied by the caller in place of the current one.
        /// </summary>
        private void RefreshList(Func<DiveLog, bool> filterFunc)
        {
            RefreshList(this, new InvalidateEvent<string> { InvalidateAll = true }, filterFunc);
        }

        private void RefreshList()
        {
            RefreshList(this, new InvalidateEvent<string> { InvalidateAll = true }, _selectionState.CurrentFilter);
        }

        /// <summary>
        /// Full rebuild. With no matching logs the table is just cleared and the selection is not
        /// reapplied. Otherwise each log is packaged, sorted by the saved sort setting, composed
        /// into rows, and the table is cleared and refilled.
        /// </summary>
        private void RefreshList(object sender, InvalidateEvent<string> eventArgs, Func<DiveLog, bool> filterFunc)
        {
            var diveLogs =  _localCache.GetDiveLogList(filterFunc);
            if (diveLogs.Count <= 0)
            {
                Table.data.Clear();
                return;
            }

            var diveListTableDataList = DiveListUtil.SortBySettings(Settings.sortSetting, 
                    diveLogs.Select(log => PackageDiveLogAsTableRow(log, _customDiveComputerService, _diveSiteRepository)).ToList());
            var readyTableList = diveListTableDataList
                .Select(_columnComponent.ComposeTableRow).ToList();
            Table.data.Clear();
            Table.data.AddAll(readyTableList);
            GotoLastSelectedDive();
        }

        private void OnHeaderClick(Column column, PointerEventData eventData)
        {
            // The column component sorts first, then the carets and rows are brought in line with
            // it.
            _columnComponent.SortBySelectedColumn(Table, column);

            // reset carets on the other columns
            foreach (var col in Table.columns)
            {
                if (ReferenceEquals(column, col))
                {
                    // The clicked column flips its caret: UP becomes DOWN, and DOWN or a never-set
                    // null becomes UP.
                    column.headerIcon = column.headerIcon == ASC_ORDER ? DESC_ORDER : ASC_ORDER;
                }
                else
                {
                    col.headerIcon = null;
                }
            }

            // rebuild the table because there's no easy way to update the datum in our list
            // and SLS doesn't offer a public way to call their dirty method
            RefreshList();
            // Selection and scroll are reapplied before SelectionState is reordered to match the
            // new table order.
            OnDivesSelected(Assets.Scripts.UI.ViewState.SelectionState.Instance.SelectedDives.ToList());
            UpdateSelectionStateOrder(); // this needs to happen after the column is sorted
        }

        private void OnDivesSelected(List<string> tableDiveIds)
        {
            var selectedTableDives = tableDiveIds.Count > 0
                ? tableDiveIds.Select(x => x.ToString()).ToList()
                : new List<string>();

            // Marks the given uids as selected in the table and scrolls so the last selected dive
            // is visible.
            Table.SetSelected(selectedTableDives);
            Table.VerticalScrollTo(Assets.Scripts.UI.ViewState.SelectionState.Instance.LastSelectedUid);
        }

        /// <summary>
        /// Scrolling to the last selected dive after a frame
        /// </summary>
        private async void GotoLastSelectedDive()
        {
            // we need to wait a frame before we can to scroll to the selected dive
            // otherwise, the scrollbar layout will not have been updated
            await new WaitForUpdate();
            OnDivesSelected(Assets.Scripts.UI.ViewState.SelectionState.Instance.SelectedDives.ToList());
        }

        /// <summary>
        /// Keeps the same selected uids but in table order, so range and index operations on
        /// SelectionState follow the rows on screen. Example: rows C, A, B with selection A, C
        /// gives C, A.
        /// </summary>
        private void UpdateSelectionStateOrder()
        {
            var selectedDivesSet = Assets.Scripts.UI.ViewState.SelectionState.Instance.SelectedDives;
            // Update the SelectionState to the current dive list ordering so that indexed operations are correct
            var newSelectedOrderedByTable = Table.data
                .Where(x => selectedDivesSet.Contains(x.uid)).Select(x => x.uid).ToList();

            Assets.Scripts.UI.ViewState.SelectionState.Instance.SelectedDives = newSelectedOrderedByTable;
        }

        /// <summary>
        /// Build a range of values based on from and to index. If the indices are not set return empty.
        /// </summary>
        /// <param name="sortedDiveList"> Table list in order to get defined range of UIDs</param>
        /// <param name="fromIndex"> the current index of the dive list</param>
        /// <param name="toIndex"> the destination index</param>
        /// <returns></returns>
        private static List<string> SelectRangeFromSortedList(IReadOnlyList<Datum> sortedDiveList, int fromIndex, int toIndex)
        {
            // An index of -1 means a uid was not found in the table, so no range is built.
            if (fromIndex == -1 || toIndex == -1)
            {
                return new List<string>();
            }

            var rangeSelected = new List<string>();
            var startIndex = fromIndex;
            var toItemIndex = toIndex;

            // The ends are swapped when needed so the loop always walks upward.
            if (fromIndex > toIndex)
            {
                startIndex = toIndex;
                toItemIndex = fromIndex;
            }

            // Both ends are included: from 5 to 2 selects the rows at 2, 3, 4 and 5.
            for (var index = startIndex; index <= toItemIndex; index++)
            {
                rangeSelected.Add(sortedDiveList[index].uid);
            }

            return rangeSelected;
        }

        /// <summary>
        /// Builds the display data for one log: location from dive sites, a computer label, dive
        /// number, type, length, depth in meters and a formatted summary.
        /// </summary>
        public static DiveListTableData PackageDiveLogAsTableRow(DiveLog diveLog, CustomDiveComputerService customDiveComputerService, DiveSiteRepository diveSiteRepository)
        {
            string location = DiveLogWaypointUtils.GetApplicableLocationForDiveFeed(diveLog, diveSiteRepository);
            var maxDepth = diveLog.DiveLogFooter.MaxDiveDepth;
            var productName = DiveLogProductUtil.FriendlyProductName(diveLog.FinalLog);
            // A registered computer matches when its serial number written as uppercase hex equals
            // the serial string stored in the log; its custom name, if set, replaces the product
            // name.
            var computer = customDiveComputerService.GetComputers().FirstOrDefault(dc => dc.SerialNumber.ToString("X") == diveLog.DiveLogDetails.SerialNumber)?.Data;
            if (computer != null && !string.IsNullOrEmpty(computer.CustomerComputerName))
            {
                productName = computer.CustomerComputerName;
            }
            var diveTimeSeconds = diveLog.DiveLogFooter.DiveTimeInSeconds;
            // A dive number that does not parse as an integer is left at 0.
            int.TryParse(diveLog.GetDiveNumber(), out int diveNumber);

            var computerInfo = productName;
            // With a serial number the label reads like "Product (serial)"; without one it is the
            // product name alone.
            if (!diveLog.DiveLogDetails.SerialNumber.IsNullOrEmpty())
            {
                computerInfo = $"{productName} ({diveLog.DiveLogDetails.SerialNumber})";
            }
            // Depth is stored in meters converted from the log's own unit system, while the
            // summary formats date and depth with the user's settings, so sorting does not depend
            // on display units.
            var diveListTableData = new DiveListTableData()
            {
                Id = diveLog.GetDiveID(),
                DiveNumber = diveNumber,
                ComputerInfo = computerInfo,
                Location = location,
                Date = diveLog.DiveLogDetails.DiveDate,
                DiveType =  DiveLogModeUtils.GetModeName(diveLog.DiveLogHeader.Mode, diveLog.DiveLogHeader.OCRecSubMode, diveLog.GetLogVersion()),
                DiveLengthSeconds = diveTimeSeconds,
                Depth = CalraTo.UnitConverter.ToMeters(maxDepth, (LengthUnits)diveLog.DiveLogHeader.DepthUnitSystem),
                DiveSummary = $"{UnitFormatter.FormatDateString(diveLog.DiveLogDetails.DiveDate, Settings.DateFormat)}\n" + 
                              $"{UnitFormatter.FormatDepth(maxDepth, diveLog.DiveLogHeader.DepthUnitSystem, (int)(Settings.LengthUnit), "#.0")} " + 
                              $"{UnitFormatter.FriendlyTimeFromSeconds(diveTimeSeconds)}"
            };

            return diveListTableData;
        }

        private static void DoKeyboardSelectionUpdateByDelta(SelectionState selectionState, Table table, int indexAdjustment)
        {
            if (table.data.Count == 0)
            {
                return;
            }

            // With no selection, any arrow key selects the first row and makes it the anchor.
            if (selectionState.SelectedDives.Count == 0)
            {
                // just select the first one in the table
                var datum = table.data[0];
                selectionState.SelectionAnchorUid = datum.uid;
                selectionState.LastSelectedUid = selectionState.SelectionAnchorUid;
                selectionState.SelectedDives = new List<string>() { datum.uid };
                return;
            }

            // if there is a selection, get the next or previous and select that instead
            var indexOfSelection = table.data.IndexOf(selectionState.LastSelectedUid) + indexAdjustment;
            DoKeyboardSelectionUpdateToIndex(selectionState, table, indexOfSelection);
        }

        private static void DoKeyboardSelectionUpdateToIndex(SelectionState selectionState, Table table, int destinationIndex)
        {
            if (table.data.Count == 0)
            {
                return;
            }

            // Read before the shift check; used as one end of a shift range.
            var indexOfAnchor = table.data.IndexOf(selectionState.SelectionAnchorUid);

            // clamp the destination index to the table limits
            var actualDestinationIndex = Mathf.Clamp(destinationIndex, 0, table.data.Count - 1);
            var destinationUid = table.data[actualDestinationIndex].uid;

            // With shift held, the anchor stays put and the selection grows or shrinks between the
            // anchor and the target row.
            if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
            {
                // without a valid anchor, select the first dive in the table
                if (string.IsNullOrEmpty(selectionState.SelectionAnchorUid) 
                    || !table.data.Contains(selectionState.SelectionAnchorUid))
                {
                    var datum = table.data[0];
                    selectionState.SelectionAnchorUid = datum.uid;
                    selectionState.LastSelectedUid = datum.uid;
                    selectionState.SelectedDives = new List<string>() { datum.uid };
                    return;
                }

                // shift-select from the anchor position
                selectionState.LastSelectedUid = destinationUid;
                selectionState.SelectedDives = SelectRangeFromSortedList(table.data.ToList(), indexOfAnchor, actualDestinationIndex);
            }
            else
            {
                // Without shift, the target becomes a single selection and the new anchor.
                selectionState.SelectionAnchorUid = destinationUid;
                selectionState.LastSelectedUid = destinationUid;
                selectionState.SelectedDives = new List<string>() { destinationUid };
            }
        }

        private void OnTableSelected(PointerEventData data, Datum datum, Column column)
        {
            // A call without a row changes nothing.
            if (datum == null)
            {
                return;
            }

            var uid = datum.uid;

            // Shift-click selects the range from the anchor to the clicked row; with no usable
            // anchor the clicked row becomes the anchor and the only selection.
            if (Input.GetKey(KeyCode.LeftShift) ||
                Input.GetKey(KeyCode.RightShift))
            {
                //if no anchor set the uid as anchor
                if (string.IsNullOrEmpty(SelectionState.Instance.SelectionAnchorUid) ||
                    !Table.data.Contains(SelectionState.Instance.SelectionAnchorUid))
                {
                    SelectionState.Instance.SelectionAnchorUid = datum.uid;
                    SelectionState.Instance.LastSelectedUid = SelectionState.Instance.SelectionAnchorUid;
                    SelectionState.Instance.SelectedDives = new List<string>() { uid };
                    return;
                }

                // update last selected
                SelectionState.Instance.LastSelectedUid =  uid.ToString();

                // shift-select from the anchor position
                var indexOfAnchor = Table.data.IndexOf(SelectionState.Instance.SelectionAnchorUid);
                var indexOfSelected = Table.data.IndexOf(datum);
                var rangeSelected = SelectRangeFromSortedList(Table.data.ToList(), indexOfAnchor, indexOfSelected);
                SelectionState.Instance.SelectedDives = rangeSelected;
            }
            else
            {
                // update the anchor
                SelectionState.Instance.SelectionAnchorUid = datum.uid;
                SelectionState.Instance.LastSelectedUid = SelectionState.Instance.SelectionAnchorUid;

                // Control-click toggles the clicked row in a copy of the selection, then assigns
                // the copy back to SelectionState.
                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
                {
                    // control selection. toggle the state
                    var tempSelectedDives = new List<string>();
                    tempSelectedDives.AddRange(SelectionState.Instance.SelectedDives);

                    if (tempSelectedDives.Contains(uid))
                    {
                        tempSelectedDives.Remove(uid);
                    }
                    else
                    {
                        tempSelectedDives.Add(uid);
                    }

                    SelectionState.Instance.SelectedDives = tempSelectedDives;
                    return;
                }

                // A plain click replaces the selection with the clicked row alone.
                SelectionState.Instance.SelectedDives = new List<string>() { uid };
            }
        }

        /// <summary>
        /// Contract for the column component: SetColumns runs during Initialize, ComposeTableRow
        /// turns each packaged row into a Datum, and SortBySelectedColumn runs on header clicks
        /// before the list is rebuilt.
        /// </summary>
        public interface IColumnComponent
        {
            void SetColumns(Table table, string headerIconStr);
            Datum ComposeTableRow(DiveListTableData data);
            void SortBySelectedColumn(Table table, Column sortColumn);
        }
    }
}
