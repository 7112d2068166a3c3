using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using QuabeRix.Modules.DiveComputer.Persistence;

namespace Assets.Scripts.UI.ViewState
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>
    /// The dives the user has selected and the text filter over the dive list, shared by every view.
    /// Setting SelectedDives or the filter notifies the listeners.
    /// </summary>
    public class SelectionState
    {
        public static SelectionState Instance { get; } = new SelectionState();

        public event Action<List<string>> OnDivesSelected;
        public event Action<Func<DiveLog, bool>> OnFilterChanged;

        /// <summary>The dive the last click or key landed on; the table scrolls to it.</summary>
        public string LastSelectedUid { get; set; }

        /// <summary>The fixed end of a shift-range selection.</summary>
        public string SelectionAnchorUid { get; set; }

        /// <summary>Null while no filter is set, so every dive shows.</summary>
        public Func<DiveLog, bool> CurrentFilter { get; private set; }

        public string CurrentFilterText { get; private set; } = "";

        private List<string> _selectedDives = new List<string>();
        private Func<string, string, Task<List<GeolocationSite>>> _getLocationsWithName;
        private Func<IEnumerable<CustomDiveComputer>> _getComputers;

        public List<string> SelectedDives
        {
            get => _selectedDives;
            set
            {
                _selectedDives = value ?? new List<string>();
                OnDivesSelected?.Invoke(_selectedDives);
            }
        }

        public void ClearSelectedDives()
        {
            SelectedDives = new List<string>();
        }

        /// <summary>
        /// The filter also finds dives by the names of known dive sites and of the user's named
        /// computers.
        /// </summary>
        public void SetFilterActions(Func<string, string, Task<List<GeolocationSite>>> getLocationsWithName,
            Func<IEnumerable<CustomDiveComputer>> getComputers)
        {
            _getLocationsWithName = getLocationsWithName;
            _getComputers = getComputers;
        }

        /// <summary>
        /// A dive passes when every space-separated word of the text is found, ignoring case, in
        /// its number, date, site, location, buddy, notes or computer. Empty text clears the filter.
        /// Matching dive-site names, found afterwards, widen the filter while the text is unchanged.
        /// </summary>
        public void SetCurrentFilter(string filterText)
        {
            CurrentFilterText = filterText ?? "";
            var words = CurrentFilterText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => w.ToLowerInvariant()).ToArray();
            if (words.Length == 0)
            {
                CurrentFilter = null;
                OnFilterChanged?.Invoke(CurrentFilter);
                return;
            }

            var computerNames = (_getComputers?.Invoke() ?? Enumerable.Empty<CustomDiveComputer>())
                .Where(dc => !string.IsNullOrEmpty(dc.Data?.CustomerComputerName))
                .ToDictionary(dc => dc.SerialNumber.ToString("X"), dc => dc.Data.CustomerComputerName);
            CurrentFilter = log => Matches(log, words, computerNames, null);
            OnFilterChanged?.Invoke(CurrentFilter);
            AddSiteMatchesAsync(CurrentFilterText, words, computerNames);
        }

        private async void AddSiteMatchesAsync(string filterText, string[] words, Dictionary<string, string> computerNames)
        {
            if (_getLocationsWithName == null) return;
            List<GeolocationSite> sites;
            try
            {
                sites = await _getLocationsWithName(filterText, "en");
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
                return;
            }

            var siteNames = sites?.Where(s => !string.IsNullOrEmpty(s.Name)).Select(s => s.Name.ToLowerInvariant()).ToList();
            if (siteNames == null || siteNames.Count == 0 || filterText != CurrentFilterText) return;
            CurrentFilter = log => Matches(log, words, computerNames, siteNames);
            OnFilterChanged?.Invoke(CurrentFilter);
        }

        private static bool Matches(DiveLog log, string[] words, Dictionary<string, string> computerNames, List<string> siteNames)
        {
            var details = log.DiveLogDetails;
            if (details == null) return false;
            var serial = details.SerialNumber ?? "";
            computerNames.TryGetValue(serial, out var computerName);
            var text = string.Join(" ", details.DiveNumber?.Value, details.DiveDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                details.Site?.Value, details.Location?.Value, details.Buddy?.Value, details.Notes?.Value, serial, computerName).ToLowerInvariant();
            if (words.All(text.Contains)) return true;

            var site = (details.Site?.Value ?? "").ToLowerInvariant();
            return siteNames != null && site.Length > 0 && siteNames.Any(name => name == site);
        }
    }
}
