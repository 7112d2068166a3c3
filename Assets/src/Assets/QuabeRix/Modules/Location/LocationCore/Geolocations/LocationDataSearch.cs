/*
 * Gathers candidate sites for a place name or a coordinate pair from up to two sources, a
 * geocoding source and a dive-site source, each behind IWantAGeolocation. The options decide which
 * sources are asked and which language code they get. Every chosen source is called first, and the
 * returned tasks are then awaited together and merged into one list. If no source is chosen or
 * available, the result is an empty list.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations
{
    // this class holds the current Location Data sources and handles requests for Locations
    public class LocationDataSearch
    {
        /// <summary>
        /// Either source may be null; a null source is skipped rather than called.
        /// </summary>
        IWantAGeolocation _geocodingSearch;
        IWantAGeolocation _diveSiteSearch;

        public LocationDataSearch(IWantAGeolocation geocodingFramework, IWantAGeolocation diveSiteRepository)
        {
            _geocodingSearch = geocodingFramework;
            _diveSiteSearch = diveSiteRepository;
        }

        public async Task<List<GeolocationSite>> GetLocationsWithNameAsync(string name, LocationDataSearchOptions searchOptions = null)
        {
            // A null options object means the defaults: both sources searched, language "en".
            if(searchOptions == null)
            {
                searchOptions = new LocationDataSearchOptions();
            }

            // Every search is started before any is awaited, so the sources can work at the same
            // time.
            List<Task<List<GeolocationSite>>> searchTaskList = new List<Task<List<GeolocationSite>>>();
            // The dive-site task is added first, so its results come before the geocoding results
            // in the merged list.
            if (searchOptions.DiveSites && _diveSiteSearch != null)
            {
                searchTaskList.Add(_diveSiteSearch.GetLocationsWithName(name, searchOptions.LanguageCode));
            }
            if (searchOptions.Geocoding && _geocodingSearch != null)
            {
                searchTaskList.Add(_geocodingSearch.GetLocationsWithName(name, searchOptions.LanguageCode));
            }

            return await ProcessSearchTasks(searchTaskList);
        }


        /// <summary>
        /// Same flow as the name search, but asks each source for sites at the given coordinates.
        /// </summary>
        public async Task<List<GeolocationSite>> GetLocationsForCoordinatesAsync(GPSCoordinates coordinates, LocationDataSearchOptions searchOptions = null)
        {
            if (searchOptions == null)
            {
                searchOptions = new LocationDataSearchOptions();
            }

            List<Task<List<GeolocationSite>>> searchTaskList = new List<Task<List<GeolocationSite>>>();
            if (searchOptions.DiveSites && _diveSiteSearch != null)
            {
                searchTaskList.Add(_diveSiteSearch.GetLocationsForCoordinates(coordinates, searchOptions.LanguageCode));
            }
            if (searchOptions.Geocoding && _geocodingSearch != null)
            {
                searchTaskList.Add(_geocodingSearch.GetLocationsForCoordinates(coordinates, searchOptions.LanguageCode));
            }

            return await ProcessSearchTasks(searchTaskList);
        }

        /// <summary>
        /// Task.WhenAll yields its results in the order of the input list, so the merged list keeps
        /// source order. Nothing is removed or deduplicated. An empty task list completes at once
        /// with an empty result.
        /// </summary>
        async Task<List<GeolocationSite>> ProcessSearchTasks(List<Task<List<GeolocationSite>>> searchTaskList)
        {
            List<GeolocationSite> results = new List<GeolocationSite>();
            await Task.WhenAll(searchTaskList).ContinueWith(tasks =>
            {
                foreach (List<GeolocationSite> locationList in tasks.Result)
                {
                    results.AddRange(locationList);
                }
            });

            return results;
        }
    }

    /// <summary>
    /// Per-request switches for LocationDataSearch; a new instance carries the defaults shown
    /// below.
    /// </summary>
    public class LocationDataSearchOptions
    {
        public bool DiveShops = false;
        public string LanguageCode = "en";              //lowercase - example: "en", "de", "fr", "es", "it", "nl", "ru", "tr", "el", "he", "ja", "ko", "zh-CN" and "zh-TW"
        public bool Geocoding = true;
        public bool DiveSites = true;
    }
}
