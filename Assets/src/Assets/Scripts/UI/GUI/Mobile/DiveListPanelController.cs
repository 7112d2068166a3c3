/*
 * Keeps the mobile dive list in step with the local cache, filter, settings and sort choice, and
 * opens the details view for a tapped dive. Initialize must run first: it stores the cache and
 * selection state, wires the details controller and the dive count, and subscribes to settings,
 * filter and loading events. Every refresh takes the same path: the cache is queried with the
 * current filter, each dive log becomes a MobileDiveListItemModel with formatted text, and
 * MobileDiveList sorts and displays them. Cache loading progress drives the progress bar, which is
 * reset half a second after loading finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Channels;
using Assets.Scripts.Channels.Media;
using Assets.Scripts.DataModels;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.DiveDetails;
using Assets.Scripts.UI.GUI.Backups;
using Assets.Scripts.UI.GUI.CommonUI;
using Assets.Scripts.UI.ViewState;
using Assets.Scripts.Utility;
using I2.Loc;
using MaterialUI;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.Mobile
{
    public class DiveListPanelController : MonoBehaviour, IMobileWindow
    {
        public GameObject Frame;
        public MobileDiveList MobileDiveList;
        public GameObject NoDivesImage;
        public TotalDivesCount TotalDivesCount;
        public MobileDetailsController DetailsController;
        public LinearProgressIndicator ProgressBar;
        private int _sortingIndex;
        private ILocalCache _localCache;
        private SelectionState _selectionState;

        public void Initialize(ILocalCache localCache, SelectionState selectionState)
        {
            _localCache = localCache;
            _selectionState = selectionState;

            // Settings, filter and list-type changes all lead back to RefreshList, so the list is
            // rebuilt whenever any of them changes.
            DetailsController.Initialize(_localCache, _selectionState);
            Settings.SettingsChanged += () => { RefreshList(); };
            _selectionState.OnFilterChanged += func => { RefreshList(); };
            TotalDivesCount.Init(localCache, selectionState);
            Settings.diveListTypeChanged += DiveListTypeChanged;

            // Applies the current list type at once, which shows or hides the panel and, for type
            // 1, subscribes to cache invalidation and fills the list.
            DiveListTypeChanged(Settings.DiveListType);
            
            _localCache.OnLoadingProgressUpdate += OnLoadingProgress;
            // Invoke calls OnLoadComplete by name after 0.5 seconds, so the bar is reset shortly
            // after the last progress update rather than at the same moment.
            _localCache.OnLoadingProgressFinished += (ids) => { Invoke("OnLoadComplete", 0.5f); };

            // Starts with an empty progress bar before any loading reports arrive.
            OnLoadComplete();
        }

        private void OnLoadComplete()
        {
            ProgressBar.SetProgress(0, false);
        }

        /// <summary>
        /// Turns the cache's loading count into a bar fraction. For example, current 3 of total 12
        /// gives 0.25. A total of 0 is skipped so there is no division by zero.
        /// </summary>
        private void OnLoadingProgress(int current, int total)
        {
            if (total == 0)
            {
                return;
            }

            float progress = (float)current/(float)total;

            ProgressBar.SetProgress(progress, true);

            // The first progress report empties the displayed list before logs arrive.
            if (current == 0)
            {
                MobileDiveList?.Initialize(new List<MobileDiveListItemModel>(), OpenDiveDetails, ScriptLocalization.dive_list.all_dives_title_string, null);
            }
        }

        /// <summary>
        /// Type 0 hides the whole panel. Only type 1 keeps the list refreshed on cache
        /// invalidation. Any other type removes that handler, and removing a handler that was never
        /// added has no effect on a C# event.
        /// </summary>
        private void DiveListTypeChanged(int type)
        {
            gameObject.SetActive(type != 0); // not none

            if (type == 1)
            {
                _localCache.Invalidated += LocalCacheOnInvalidated;
                RefreshList();
            }
            else
            {
                _localCache.Invalidated -= LocalCacheOnInvalidated;
            }
        }

        private void LocalCacheOnInvalidated(object sender, InvalidateEvent<string> e)
        {
            RefreshList();
        }

        private void RefreshList()
        {
            RefreshList(_selectionState.CurrentFilter);
        }

        public void RefreshList(Func<DiveLog.DataModel.DiveLog, bool> filterFunc)
        {
            PopulateList(filterFunc);
        }

        /// <summary>
        /// The "no dives" image is shown exactly when the filtered cache returns no logs. The list
        /// itself is always re-initialized, with an empty model list in that case.
        /// </summary>
        private void PopulateList(Func<DiveLog.DataModel.DiveLog, bool> filterFunc)
        {
            var diveComputerList = PairedDiveComputers.instance.List();
            var fullDiveLogList = _localCache.GetDiveLogList(filterFunc);
            if (fullDiveLogList.Count > 0)
            {
                if (NoDivesImage != null)
                {
                    NoDivesImage.SetActive(false);
                }
            }
            else
            {
                if (NoDivesImage != null)
                {
                    NoDivesImage.SetActive(true);
                }
            }
            
            var mobileDiveList = PopulateCustomOptionDataList(fullDiveLogList, diveComputerList);
            MobileDiveList?.Initialize(mobileDiveList, OpenDiveDetails, ScriptLocalization.dive_list.all_dives_title_string, null);
        }

        private static List<MobileDiveListItemModel> PopulateCustomOptionDataList(IEnumerable<DiveLog.DataModel.DiveLog> diveList, IEnumerable<DiveComputer> diveComputerList)
        {
            return diveList.Select(diveLog => PopulateCustomOptionData(diveComputerList, diveLog)).ToList();
        }

        /// <summary>
        /// Builds one row model. The numeric fields feed sorting and the text fields feed display.
        /// </summary>
        private static MobileDiveListItemModel PopulateCustomOptionData(IEnumerable<DiveComputer> diveComputerList, DiveLog.DataModel.DiveLog diveLog)
        {
            if (diveLog == null)
            {
                Debug.Log("Some dive is null");
            }

            var diveLogDetails = diveLog.DiveLogDetails;
            var locationString = diveLogDetails.Location?.Value;
            // The site, when present, is placed before the location. For example, site "Reef" and
            // location "Bay" give "Reef, Bay". Without a site, only the location value is used,
            // which may be null.
            if (!string.IsNullOrEmpty(diveLogDetails.Site?.Value))
            {
                locationString = diveLogDetails.Site?.Value + ", " + diveLogDetails.Location?.Value;
            }
            var date = UnitFormatter.FormatDateTimeString(diveLogDetails.DiveDate, Settings.TimeFormat, Settings.DateFormat);
            // The depth text is converted into the user's chosen length unit. The model's Depth
            // below uses the two-argument conversion and serves only as a sort key.
            var depth = UnitFormatter.FriendlyDepthWithUIStandardsFrom(UnitConverter.ConvertDepth(diveLog.DiveLogFooter.MaxDiveDepth, diveLog.DiveLogHeader.DepthUnitSystem, (int)Settings.LengthUnit)) ?? "";
            var duration  =UnitFormatter.FriendlyTimeFromSecondsWithUIStandards(diveLog.DiveLogFooter.DiveTimeInSeconds) ?? "";
            int number;
            // A dive number that is not numeric leaves number at 0 for sorting, while
            // DiveNumberText still shows the raw value.
            Int32.TryParse(diveLogDetails.DiveNumber.Value, out number);

            var model = new MobileDiveListItemModel
            {
                DiveId = diveLog.DiveID, Depth = UnitConverter.ConvertDepth(diveLog.DiveLogFooter.MaxDiveDepth, diveLog.DiveLogHeader.DepthUnitSystem), 
                DiveTime = TimeSpan.FromSeconds(diveLog.DiveLogFooter.DiveTimeInSeconds),
                Date = diveLogDetails.DiveDate,
                DiveNumber = number,
                DiveNumberText = $"#{diveLogDetails.DiveNumber.Value}",
                TopLeftText = date,
                TopRightText = duration,
                BottomLeftText = UIStandards.ApplyTitleColour(locationString),
                BottomRightText = depth,
                DiveComputerNameText = diveLog.FinalLog.ProductName
            };

            return model;
        }

        /// <summary>
        /// Shows the sort options as a radio list. Indexes 0 to 3 map to descending sorts by
        /// number, date, length and depth. _sortingIndex is remembered so the dialog preselects the
        /// last choice. Any other index leaves the sort setting as it was but still refreshes.
        /// Cancel does nothing.
        /// </summary>
        public void OnFilterButtonClicked()
        {
            DialogManager.ShowRadioList(FilterDives.FilterOptionTexts, (int selectedIndex) =>
                {
                    _sortingIndex = selectedIndex;
                    switch (selectedIndex)
                    {
                        case 0:
                            Settings.sortSetting = Settings.SORT_SETTINGS.Number_DESC;
                            break;
                        case 1:
                            Settings.sortSetting = Settings.SORT_SETTINGS.Date_DESC;
                            break;
                        case 2:
                            Settings.sortSetting = Settings.SORT_SETTINGS.DiveLength_DESC;
                            break;
                        case 3:
                            Settings.sortSetting = Settings.SORT_SETTINGS.Depth_DESC;
                            break;
                    }
                    RefreshList();
                },
                ScriptLocalization.common.ok, ScriptLocalization.dive_list.sort_dives_string,
                MaterialIconHelper.GetIcon(MaterialIconEnum.SORT), () => { }, ScriptLocalization.common.cancel,
                _sortingIndex);
        }

        /// <summary>
        /// The selection is narrowed to this single dive before the details open. In portrait
        /// orientation (value 1) the list closes so the details have the screen.
        /// </summary>
        public void OpenDiveDetails(string diveId)
        {
            _selectionState.SelectedDives = new List<string> { diveId };

            DetailsController.OpenDetails(diveId);

            // if orientation is portrait
            if (Settings.MobileDeviceOrientation == 1)
            {
                Close();
            }
        }

        /// <summary>
        /// While this panel's object is active, opening the list closes the details view first.
        /// </summary>
        public void Open()
        {
             if (gameObject.activeSelf)
             {
                 DetailsController.Close();
             }
            Frame.SetActive(true);
        }

        public void Close()
        {
            Frame.SetActive(false);
        }

        public bool IsOpen()
        {
            // activeInHierarchy is false when any parent is inactive, even if Frame itself is
            // active.
            return Frame.activeInHierarchy;
        }
    }
}
