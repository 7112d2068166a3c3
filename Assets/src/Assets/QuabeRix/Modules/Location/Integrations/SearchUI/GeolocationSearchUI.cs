/*
 * Drives the location search bar. Typing in the field or pressing on it starts a search. Text of
 * at least three characters made only of digits, punctuation and separators is parsed as
 * coordinates; anything else becomes a name lookup through the shared LocationDataSearch. Each
 * search bumps a version counter, and results are stored and shown only if no newer search started
 * during the await. Results are kept in a list whose indexes match the displayed rows, so a row
 * click maps back to its site, which goes to the callback from Init. An options panel selects the
 * geocoding and dive-site sources and keeps at least one of them on.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Assets.QuabeRix.Modules.Location.Map.Common;
using QuabeRix.TELBETEC.Buttons;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.QuabeRix.TELBETEC.Helpers;
using I2.Loc;

namespace Assets.QuabeRix.Modules.Location.Integrations.SearchUI
{
    class GeolocationSearchUI : MonoBehaviour
    {
        [SerializeField] private GPSSearchColumnResults     _searchColumnResults;
        [SerializeField] private InputField                 _searchTextField;
        [SerializeField] private Sprite                     _locationSprite;

        [Header("Search Options")]
        [SerializeField] private Button                     _searchOptionsButton;
        [SerializeField] private GameObject                 _searchOptionsPanel;
        [SerializeField] private RowSwitchButton            _geocoordinatesSwitch;
        [SerializeField] private RowSwitchButton            _diveSiteSwitch;
        [SerializeField] private Button                     _resetTileCache;

        /// <summary>
        /// Static event raised by the reset tile cache button for any subscriber.
        /// </summary>
        public static event Action                  DebugResetTileCache;

        private LocationDataSearch                  _locationDataSearch;
        private Action<GeolocationSite>             _searchOptionSelected;
        private Action<float>                       _setZoom;

        /// <summary>
        /// Index-aligned with the displayed rows; SearchResultClicked reads it by row index.
        /// </summary>
        private List<GeolocationSite>               _lastCombinedResults            = new();
        private LocationDataSearchOptions           _searchOptions                  = new();
        /// <summary>
        /// Incremented when each search starts. An awaiting search compares its captured value with
        /// this one and drops its results if they differ.
        /// </summary>
        private int                                 _searchVersion;

        public void Init(LocationDataSearch locationDataSearch, Action<GeolocationSite> searchOptionSelected)
        {
            _locationDataSearch     = locationDataSearch;
            _searchOptionSelected   = searchOptionSelected;

            InitializeComponents();
            AddListenerForInputSelect();
            AddListenersForSearchOptions();
            SetCloseOnClickComponents();
            SetLocalization();
        }

        private void InitializeComponents()
        {
            _searchColumnResults.Init(SearchResultClicked);
            // Every text change starts a search.
            _searchTextField.onValueChanged.AddListener(_ => RunNewSearchOnInput());
            _searchOptionsButton.onClick.AddListener(ToggleSearchOptions);

            _searchOptionsPanel.SetActive(false);
            _geocoordinatesSwitch.SetInitialState(true);
            _diveSiteSwitch.SetInitialState(true);
            
            _resetTileCache.onClick.AddListener(() => DebugResetTileCache?.Invoke());
        }

        private void AddListenerForInputSelect()
        {
            var matchScoreCallback      = new EventTrigger.Entry { eventID  = EventTriggerType.PointerDown };
            // Pressing on the field also re-runs the search, so tapping it again brings back the
            // results for the current text.
            matchScoreCallback.callback.AddListener(_ => RunNewSearchOnInput());
            _searchTextField.GetComponent<EventTrigger>().triggers.Add(matchScoreCallback);
        }

        private void AddListenersForSearchOptions()
        {
            // Switching one source off while the other is already off forces the other back on and
            // sets its switch to match. For example, with dive sites off, turning geocoding off
            // re-enables dive sites.
            _geocoordinatesSwitch.OnValueChanged += (bool isOn) => 
            {
                _searchOptions.Geocoding = isOn;
                if (!isOn && !_searchOptions.DiveSites)
                {
                    _searchOptions.DiveSites = true;
                    _diveSiteSwitch.SetInitialState(true);
                }
            };
            _diveSiteSwitch.OnValueChanged += (bool isOn) => 
            {
                _searchOptions.DiveSites = isOn;
                if (!isOn && !_searchOptions.Geocoding)
                {
                    _searchOptions.Geocoding = true;
                    _geocoordinatesSwitch.SetInitialState(true);
                }   
            };
        }

        private void SetCloseOnClickComponents()
        {
            // A click outside the panel calls ToggleSearchOptions, which closes it when open.
            _searchOptionsPanel.GetComponent<CloseOnOutsideClick>().Init
                (_searchOptionsPanel.GetComponent<RectTransform>(), ToggleSearchOptions);
        }

        private void SetLocalization()
        {
            _searchOptions.LanguageCode = LocalizationManager.CurrentLanguageCode;
            // Keeps the search language in step with later display-language changes.
            Settings.displayLanguageChanged += () => _searchOptions.LanguageCode = LocalizationManager.CurrentLanguageCode;
        }

        public bool HasMenuOpen()
                {
            return _searchOptionsPanel.gameObject.activeInHierarchy || _searchColumnResults.IsDisplayingRows();
        }

        #region Searching

        /// <summary>
        /// Listens for changes to string input. If the text consists only of numbers, punctuation
        /// and separators, runs a coordinates search, else, runs a name search for the string.
        /// </summary>
        private async void RunNewSearchOnInput()
        {
            // Claims a new version, hides the options panel and empties the previous results
            // before any await.
            int searchVersion = ++_searchVersion;
            _searchOptionsPanel.gameObject.SetActive(false);
            _lastCombinedResults.Clear();

            string _textBarInput = this._searchTextField.text.ToLower();
            // Text under three characters clears the rows and sends no request.
            if (_textBarInput.Length < 3)
            {
                _searchColumnResults.ClearColumnRows();
                return;
            }
            
            // For example, "-33.8, 151.2" contains only digits, punctuation and spaces, so it
            // takes the coordinates path.
            if (_textBarInput.All(value => Char.IsNumber(value) || Char.IsPunctuation(value) || char.IsSeparator(value)))
            {
                await RunCoordinatesSearch(_textBarInput);
                // A newer search started while awaiting, so these results are discarded.
                if (searchVersion != _searchVersion) return;
                DisplaySearchResults();
                return;
            }

            var nameResults = await _locationDataSearch.GetLocationsWithNameAsync(_textBarInput, _searchOptions);
            if (searchVersion != _searchVersion) return;
            _lastCombinedResults = nameResults;
            DisplaySearchResults();
        }

        private async Task RunCoordinatesSearch(string searchString)
        {
            // Text that parses to the zero coordinate clears the rows and leaves the results
            // empty, so the caller then displays nothing.
            GPSCoordinates searchCoordinates = GeocoordinateHelperUtil.GetCoordinatesFromString(searchString);
            if (GeocoordinateHelperUtil.IsNullIsland(searchCoordinates))
            {
                _searchColumnResults.ClearColumnRows();
                return;
            }

            // Captures the version the caller already incremented, so a newer keystroke during the
            // request discards these results.
            int searchVersion = _searchVersion;
            var coordinateResults = await _locationDataSearch.GetLocationsForCoordinatesAsync(searchCoordinates, _searchOptions);
            if (searchVersion != _searchVersion) return;
            _lastCombinedResults = coordinateResults;

            GeolocationSite coordinatesAsGeoLocation = GeolocationSiteUtil.ConvertCoordinatesIntoBlankSite(searchCoordinates);
            // The typed point itself is inserted as the first row, ahead of the found locations.
            _lastCombinedResults.Insert(0, coordinatesAsGeoLocation);
        }

        #endregion

        public void PopulateSearchBarWithInfo(string targetString, bool forceSearch)
        {
            // Setting the text without notification avoids the value-changed search, so a search
            // runs only when forceSearch is true.
            _searchTextField.SetTextWithoutNotify(targetString);
            if (forceSearch)
                RunNewSearchOnInput();
        }

        public void ClearCurrentSearch()
        {
            // Empties the field without triggering a search.
            _searchTextField.SetTextWithoutNotify("");
        }

        private void DisplaySearchResults()
        {
            List<string> mainStrings    = new List<string>();
            List<Sprite> sprites        = new List<Sprite>();

            foreach (var result in _lastCombinedResults)
            {
                var displaySprite = _locationSprite;

                // Dive-site results show their flag sprite; all other results show the generic
                // location sprite.
                if (GeoSiteMetaTagUtil.MetaContainsDiveSite(result))
                    displaySprite = WaypointSpriteUtil.GetDiveSiteFlag(result);

                sprites.Add(displaySprite);
                mainStrings.Add(GeolocationSiteUtil.GetAssembledNameForSiteType(result));
            }

            // Both arrays follow the order of _lastCombinedResults, which keeps row indexes valid
            // for SearchResultClicked.
            _searchColumnResults.PopulateColumnRows(mainStrings.ToArray(), sprites.ToArray());
        }

        private void SearchResultClicked(int index)
        {
            // Ignores indexes outside the current results, for example a click on a row from a
            // list that has since been cleared.
            if (index < 0 || index >= _lastCombinedResults.Count) return;

            GeolocationSite siteClicked  = _lastCombinedResults[index];
            _searchColumnResults.ClearColumnRows();

            string assembledName = GeolocationSiteUtil.GetAssembledNameForSiteType(siteClicked);
            
            // Setting the text without notification stops the selection from starting a new
            // search; a null name becomes empty text.
            _searchTextField.SetTextWithoutNotify(assembledName ?? "");
            _searchOptionSelected?.Invoke(siteClicked);
        }

        private void ToggleSearchOptions()
        {
            // Clears the result rows so they and the options panel are not shown together.
            _searchColumnResults.ClearColumnRows();

            _searchOptionsPanel.SetActive(!_searchOptionsPanel.activeInHierarchy);
        }

        public bool SearchTakesPriority()
        {
            return _searchColumnResults.IsDisplayingRows() || _searchOptionsPanel.gameObject.activeInHierarchy;
        }
    }
}
