/*
 * Drives the dive feed window: a virtualized EnhancedScroller of dive, statistics, message and
 * news cards, the card-size and sort controls, and a loading progress bar. Initialize must run
 * first. It stores the cache and selection state, prepares the offscreen graph renderer, builds
 * the DiveAndStatsScrollerDelegate from the card templates, and then subscribes to cache and
 * filter events. Card-size, sort, filter and cache-invalidation changes each end in ReloadData,
 * which rebuilds the delegate's map and reloads the scroller at the saved offset. When a dive card
 * with a graph is bound, a render request goes to GraphDiveLogImageHelper and the result returns
 * to that card's DiveFeedGraphComponent. Card size persists in PlayerPrefs and the sort choice in
 * Settings, and both are pushed back onto the buttons when cache loading finishes.
 */
using Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.GraphOffscreenCameraRender;
using Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.Models;
using Assets.QuabeRix.Modules.Graphs.GraphCore.Style;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.UI.GUI.CommonUI;
using Assets.Scripts.UI.ViewState;
using DynamicPanels;
using I2.Loc;
using MaterialUI;
using QuabeRix.TELBETEC.Buttons;
using QuabeRix.TELBETEC.Buttons.Group;
using CalraTo;
using System;
using System.Collections.Generic;
using DiveLogModels;
using UnityEngine;
using static Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards.DiveAndStatsScrollerDelegate;
using Object = UnityEngine.Object;
using QuabeRix.Modules.DiveComputer.Persistence;
using UnityEngine.Assertions;
using CustomDiveComputerService = QuabeRix.Modules.DiveComputer.Persistence.CustomDiveComputerService;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.View
{
    public class DiveFeedWindowController : MonoBehaviour
    {
        [Header("UI References")]
        public GameObject _frame;

        public LinearProgressIndicator ProgressBar;

        [SerializeField]
        private ButtonGroupController
            _diveButtonTypeGroupController,
            _sortOderType;

        [Header("Total Dives Count")]
        public TotalDivesCount TotalDivesCount;
        [SerializeField]
        private CompositeButton _sortOrderDirectionToggle;

        [Header("Template Card Components")]
        public GameObject Template_DiveCard;

        public GameObject Tempalate_DiveCardSmall;
        public GameObject Tempalate_DiveCardMedium;
        public DiveCardPeriodStatsViewComponent TemplatePeriodStatsCardPeriod;
        public LifeTimeStatsCardViewComponent Template_LifetimeStatsCard;
        public MessageCardViewComponent Template_MessageCard;
        public NewsCardViewComponent Template_NewsCard;

        [Header("Scroller Components")]
        public EnhancedUI.EnhancedScroller.EnhancedScroller EnhancedScroller;

        private DiveAndStatsScrollerDelegate _enhancedScrollerDelegateOffscreen;

        [Header("OffScreen Rendering")]
        public VectrosityGraphInstructionRendererMonobehaviour RendererMonobehaviour;
        private GraphDiveLogImageHelper _graphDiveLogImageHelperFlow;

        [Header("Data Driving references")]
        public GraphStyleModelSO GraphStyleModel;

        public GraphSeriesEnabledModelSO GraphSeriesSettings;
        
        /// <summary>
        /// DiveListType holds a DiveCardType as an int. This array turns that value into a button
        /// position, and the next one turns a button position back into a type, so the two arrays
        /// must agree with each other and with the enum's numbers. A stored value outside 0..2
        /// makes the lookup throw.
        /// </summary>
        private readonly int[] DiveCardTypeToButtonIndexMap = { 2, 0, 1 };
        private readonly DiveCardType[] ButtonIndexToDiveCardTypeMap = { DiveCardType.Small, DiveCardType.Medium, DiveCardType.Graph };
        /// <summary>
        /// The progress text is written into this one reused model on each update instead of a new
        /// model each time.
        /// </summary>
        private readonly MessageCardViewModel _loadingMessageCardViewModel = new MessageCardViewModel();
        
        private SelectionState _selectionState;
        private ILocalCache _localCache;
        private int _sortingIndex;
        /// <summary>
        /// OpenDiveDetails sets this and every ReloadData passes it on, so the feed reopens near
        /// the card that was opened. It starts at 0.
        /// </summary>
        private float _lastScrollOffset;
        /// <summary>
        /// True selects the second member of each SORT_SETTINGS pair.
        /// </summary>
        private bool ReverseSort;
        public const string PREF_DiveListType = "DiveListType";
        /// <summary>
        /// Stored in PlayerPrefs so the chosen card size survives restarts; it reads 0 when it was
        /// never set.
        /// </summary>
        public static int DiveListType
        {
            get
            {
                return PlayerPrefs.GetInt(PREF_DiveListType, 0);
            }

            set
            {
                PlayerPrefs.SetInt(PREF_DiveListType, value);
            }
        }

        public void Initialize(
            ILocalCache localCache, 
            SelectionState selectionState, 
            DiveSiteRepository diveSiteRepository, 
            CustomDiveComputerService customDiveComputerService,
            Action openStatsCardAction)
        {
            _localCache = localCache;
            _selectionState = selectionState;

            TotalDivesCount.Init(localCache, selectionState);

            // The renderer is looked up in the scene, replacing any Inspector value, and it must
            // exist or the Init call throws.
            RendererMonobehaviour = FindObjectOfType<VectrosityGraphInstructionRendererMonobehaviour>();
            RendererMonobehaviour.Init();
            _graphDiveLogImageHelperFlow = new GraphDiveLogImageHelper();
            _graphDiveLogImageHelperFlow.Init(localCache, RendererMonobehaviour);

            // The scroller delegate must exist before ReloadData and EnsureTuneSettings call into
            // it.
            InitializeEnancedScroller(
                Template_DiveCard.GetComponent<DiveCardViewComponent>(),
                Tempalate_DiveCardSmall.GetComponent<DiveCardViewComponent>(),
                Tempalate_DiveCardMedium.GetComponent<DiveCardViewComponent>(),
                TemplatePeriodStatsCardPeriod,
                Template_LifetimeStatsCard,
                Template_MessageCard,
                Template_NewsCard,
                localCache,
                selectionState,
                diveSiteRepository,
                customDiveComputerService,
                openStatsCardAction);

            _localCache.Invalidated += OnLocalCacheOnInvalidated;

            // A failing first load is only logged, so the buttons and progress handlers below
            // still get bound.
            try
            {
                ReloadData();
            }
            catch (Exception exception)
            {
                LogManager.Trace($"{exception}", LogManager.LOGLEVEL.ERR);
            }

            BindButtonGroups();
            _localCache.OnLoadingProgressUpdate += OnLoadingProgress;
            
            // The saved card size and sort are reapplied only once loading finishes. The bar is
            // reset half a second later through Invoke, so the last progress stays visible until
            // then.
            _localCache.OnLoadingProgressFinished += (ids) =>
            {
                EnsureTuneSettings();
                Invoke(nameof(OnLoadComplete), 0.5f);
            };

            // Starts the progress bar at empty.
            OnLoadComplete();
        }

        private void EnsureTuneSettings()
        {
            EnsureDiveCardType();
            EnsureSortSettings();
            EnsureSortToggle();
        }

        private void EnsureDiveCardType()
        {

            _diveButtonTypeGroupController.SetOption(DiveCardTypeToButtonIndexMap[DiveListType]);
            // Calling the handler here stores the type, updates the delegate and reloads,
            // independent of whether SetOption raises the listener.
            OnCardSizeChanged(DiveCardTypeToButtonIndexMap[DiveListType]);
        }

        private void EnsureSortSettings()
        {
            var index = GetSortType(Settings.sortSetting);
            _sortOderType.SetOption(index);

            // Odd enum values count as the reversed direction. A setting that GetSortType does not
            // list gives index 0, so SetSortByIndex rewrites it as a date sort.
            ReverseSort = (int) Settings.sortSetting % 2 == 1;
            SetSortByIndex(index);
        }

        private void EnsureSortToggle()
        {
            var isReversed = (int) Settings.sortSetting % 2 == 1;
            _sortOrderDirectionToggle.Toggle.IsOn = isReversed;
        }

        private void BindButtonGroups()
        {
            _diveButtonTypeGroupController.SetListener(OnCardSizeChanged);
            _sortOderType.SetListener(SetSortByIndex);
            _sortOrderDirectionToggle.Toggle.OnToggle += SetSortReverse;
        }

        /// <summary>
        /// Maps each SORT_SETTINGS pair to its button index and ignores direction. Values that are
        /// not listed fall back to 0, the date sort.
        /// </summary>
        private static int GetSortType(CalraTo.SettingDefinitions.SORT_SETTINGS sortOrderType)
        {
            if (sortOrderType == CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_DATE1        ||
                sortOrderType == CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_DATE2
            )
            {
                return 0;
            }

            if (sortOrderType == CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_DEPTH1    ||
                sortOrderType == CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_DEPTH2
               )
            {
                return 1;
            }

            if (sortOrderType == CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_TIME1    ||
                sortOrderType == CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_TIME2
               )
            {
                return 2;
            }

            if (sortOrderType == CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_NUMBER1    ||
                sortOrderType == CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_NUMBER2
               )
            {
                return 3;
            }

            if (sortOrderType == CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_SITE1    ||
                sortOrderType == CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_SITE2
               )
            {
                return 4;
            }

            return 0;
        }

        private void OnCardSizeChanged(int index)
        {
            // Example: button 0 gives ButtonIndexToDiveCardTypeMap[0], which is Small, and that
            // type is then persisted as its int.
            OnCardSizeChanged(ButtonIndexToDiveCardTypeMap[index]);
        }

        private void OnCardSizeChanged(DiveCardType type)
        {
            DiveListType = (int)type;
            _enhancedScrollerDelegateOffscreen.SetDiveCardType(type);
            ReloadData();
        }

        private void OnLoadComplete()
        {
            ProgressBar.SetProgress(0f, false);
        }

        private void OnLoadingProgress(int current, int total)
        {
            // Without this guard the division below would give NaN or infinity.
            if (total == 0)
            {
                return;
            }

            // For example, 30 of 120 gives 0.25.
            var progress = (float)current / (float)total;
            ProgressBar.SetProgress(progress, true);

            // A progress of 0 marks a fresh load, so the existing cells are cleared instead of
            // showing a count.
            if (current == 0)
            {
                EnhancedScroller.ClearAll();
                return;
            }

            ShowCellLoadingHack(current, total);
        }

        private void ShowCellLoadingHack(int current, int total)
        {
            // Only the cell at data index 0 is updated, and only when it is a message card;
            // otherwise no count is shown.
            var cell = EnhancedScroller.GetCellViewAtDataIndex(0)?.GetComponent<MessageCardViewComponent>();

            if (cell == null)
            {
                return;
            }

            var newMessage = $"{ScriptLocalization.common.loading} {current}/{total}";
            _loadingMessageCardViewModel.Message = newMessage;

            cell?.SetData(_loadingMessageCardViewModel);
        }

        private async void OnLocalCacheOnInvalidated(object sender, InvalidateEvent<string> e)
        {
            // The reload is deferred until WaitForUpdate resumes instead of running inside the
            // event call.
            await new WaitForUpdate();
            ReloadData();
        }

        private void InitializeEnancedScroller(
            DiveCardViewComponent templateDiveCard,
            DiveCardViewComponent templateSmallDiveCard,
            DiveCardViewComponent templateMediumDiveCard,
            DiveCardPeriodStatsViewComponent templatePeriodStatsCardPeriod,
            LifeTimeStatsCardViewComponent templateLifetimeStatsCard,
            MessageCardViewComponent templateMessageCard,
            NewsCardViewComponent templateNewsCard,
            ILocalCache localCache,
            SelectionState selectionState,
            DiveSiteRepository diveSiteRepository,
            CustomDiveComputerService customDiveComputerService,
            Action openStatsCardAction)
        {
            _enhancedScrollerDelegateOffscreen = new DiveAndStatsScrollerDelegate(
                templateDiveCard,
                templateSmallDiveCard,
                templateMediumDiveCard,
                templatePeriodStatsCardPeriod,
                templateLifetimeStatsCard,
                templateMessageCard,
                templateNewsCard,
                new LifetimeStatsCardDecider(localCache, diveSiteRepository, customDiveComputerService),
                (diveId, diveCard) =>
                {
                    // Small cards have no GraphComponent, so only cards that show a graph trigger
                    // an offscreen render.
                    if (diveCard.GraphComponent != null)
                    {
                        GraphOffscreenRequest(diveCard, diveId);
                    }
                },
                OpenDiveDetails,
                openStatsCardAction);

            EnhancedScroller.Delegate = _enhancedScrollerDelegateOffscreen;
            // The delegate gets the current filter at once, so the first ReloadData already
            // applies it.
            _enhancedScrollerDelegateOffscreen.UpdateFilter(_selectionState.CurrentFilter, _selectionState.CurrentFilterText);

            EnhancedScroller.cellViewInstantiated = async (scroller, cell) =>
            {
                // Init measures the graph rect only after this wait, not during instantiation.
                await new WaitForUpdate();

                if (cell is DiveCardViewComponent diveCell)
                {
                    if (diveCell.GraphComponent != null) //skips small cells due to no graphs.
                    {
                        diveCell.GraphComponent.Init();
                    }
                }
            };

            // Every filter change updates the delegate and reloads the scroller.
            selectionState.OnFilterChanged += (filterFunc) =>
            {
                _enhancedScrollerDelegateOffscreen.UpdateFilter(filterFunc, selectionState.CurrentFilterText);
                ReloadData();
            };
        }

        private void GraphOffscreenRequest(DiveCardViewComponent diveCard, string diveId)
        {
            // Dimensions are re-read on each request because the cell may have been resized or
            // recycled since Init.
            diveCard.GraphComponent.UpdateDimensionCheck();
            var width = diveCard.GraphComponent.GraphDimensions.x;
            var height = diveCard.GraphComponent.GraphDimensions.y;

            // A zero size is only logged, together with the parent mask's size, and the render
            // request still goes ahead.
            if ((int)width <= 0 || (int)height <= 0)
            {
                var parentRect = transform.parent.GetComponent<RectTransform>();
                LogManager.Trace($"Rect is not reporting correct size. Dimension Rect w[{width}], h[{height}]", LogManager.LOGLEVEL.ERR);
                LogManager.Trace($"Parent Mask [{parentRect.rect.width}] [{parentRect.rect.height}]", LogManager.LOGLEVEL.ERR);
            }

            diveCard.GraphComponent.SetIsPendingUpdate();
            // The three-argument SetPendingDone is the completion callback; it drops results for
            // dives that the card no longer shows.
            _graphDiveLogImageHelperFlow.RenderGraphToCardTask(diveId, diveCard.GraphComponent, GraphSeriesSettings, GraphStyleModel, width, height, diveCard.GraphComponent.SetPendingDone);
        }

        public void OpenDiveDetails(string diveId)
        {
            _selectionState.SelectedDives = new List<string>() { diveId };
            // verticalNormalizedPosition is 1 at the top, so a position of 0.75 stores an offset
            // of 0.25, which ReloadData later restores.
            _lastScrollOffset = (1f - EnhancedScroller.ScrollRect.verticalNormalizedPosition);
        }

        public void SetSortReverse(bool reverse)
        {
            ReverseSort = reverse;
            // Reapplies the current sort column so that Settings.sortSetting switches to the other
            // member of its pair.
            SetSortByIndex(_sortingIndex);
        }

        public void SetSortByIndex(int selectedIndex)
        {
            _sortingIndex = selectedIndex;
            Settings.LastDiveTableSortColumnIdxSet = _sortingIndex; 

            // An index outside 0..4 leaves sortSetting unchanged, but the data still reloads.
            switch (selectedIndex)
            {
                case 0: //SORT_DATE_TYPE
                    {
                        Settings.sortSetting = ReverseSort ? CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_DATE2 : CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_DATE1;
                        break;
                    }
                case 1: //SORT_DEPTH_TYPE
                    {
                        Settings.sortSetting = ReverseSort ? CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_DEPTH2 : CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_DEPTH1;
                        break;
                    }
                case 2: //SORT_TIME_TYPE
                    {
                        Settings.sortSetting = ReverseSort ? CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_TIME2 : CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_TIME1;
                        break;
                    }
                case 3: //SORT_NUMBER_TYPE
                    {
                        Settings.sortSetting = ReverseSort ? CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_NUMBER2 : CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_NUMBER1;
                        break;
                    }
                case 4:
                    {
                        Settings.sortSetting = ReverseSort ? CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_SITE2 : CalraTo.SettingDefinitions.SORT_SETTINGS.SORT_SITE1;
                        break;
                    }
            }

            ReloadData();
        }

        public void ReloadData()
        {
            // Unity reports a destroyed component as null. The cache and filter handlers stay
            // subscribed, so this check stops them from touching a destroyed scroller.
            if (this == null)
            {
                return;
            }

            // The map is rebuilt first so that the scroller reloads from the delegate's current
            // data.
            _enhancedScrollerDelegateOffscreen?.RebuildMap();
            EnhancedScroller?.ReloadData(_lastScrollOffset);
        }

        public void Refresh()
        {
            // Unlike ReloadData, this keeps the current scroll position and does not rebuild the
            // delegate's map.
            EnhancedScroller?.ReloadData(EnhancedScroller.NormalizedScrollPosition);
        }
    }
}
