/*
 * Runs a name or coordinate lookup against up to two geolocation sources at the same time and
 * merges their results into one list. Each public method uses default options when none are given.
 * It then starts one task for each source that is both enabled in the options and non-null, and
 * passes those tasks to ProcessSearchTasks. ProcessSearchTasks awaits them all and joins their
 * lists in the order the tasks were added, with dive sites before geocoding.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations
{
	public class GeolocationSearchOptions
	{
		public bool   DiveShops    = false;
		/// <summary>
		/// Passed unchanged to each source as its language code.
		/// </summary>
		public string LanguageCode = "en";
		public bool   Geocoordinates = true;
		public bool   DiveSites = true;
	}

	public class GeolocationSearch
	{
		IWantAGeolocation _geocodingSearch;
		IWantAGeolocation _diveSiteSearch;
		
		public GeolocationSearch( IWantAGeolocation geocodingFramework, IWantAGeolocation diveSiteFramework )
		{
			_geocodingSearch = geocodingFramework;
			_diveSiteSearch = diveSiteFramework;
		}

		public async Task<List<GeolocationSite>> GetLocationsWithNameAsync( string name, GeolocationSearchOptions searchOptions = null )
		{
			// A null options argument means the defaults: dive sites and geocoding are on, and the
			// language is "en".
			if ( searchOptions == null )
				searchOptions = new GeolocationSearchOptions();   
				
			List<Task<List<GeolocationSite>>> searchTaskList = new List<Task<List<GeolocationSite>>>();
			// If both sources are off or null, the task list is empty; Task.WhenAll on an empty
			// list completes at once, so an empty list is returned.
			if( searchOptions.DiveSites && _diveSiteSearch != null )
				searchTaskList.Add( _diveSiteSearch.GetLocationsWithName( name, searchOptions.LanguageCode ) );

			if( searchOptions.Geocoordinates && _geocodingSearch != null )
				searchTaskList.Add( _geocodingSearch.GetLocationsWithName( name , searchOptions.LanguageCode) );
			
			return await ProcessSearchTasks( searchTaskList );
		}

		public async Task<List<GeolocationSite>> GetLocationsForCoordinatesAsync( GPSCoordinates coordinates, GeolocationSearchOptions searchOptions = null )
		{
			if ( searchOptions == null )
				searchOptions = new GeolocationSearchOptions();   
				
			List<Task<List<GeolocationSite>>> searchTaskList = new List<Task<List<GeolocationSite>>>();
			if( searchOptions.DiveSites && _diveSiteSearch != null )
				searchTaskList.Add( _diveSiteSearch.GetLocationsForCoordinates( coordinates, searchOptions.LanguageCode) );

			if( searchOptions.Geocoordinates && _geocodingSearch != null )
				searchTaskList.Add( _geocodingSearch.GetLocationsForCoordinates( coordinates, searchOptions.LanguageCode) );

			return await ProcessSearchTasks(searchTaskList);
		}

		async Task<List<GeolocationSite>> ProcessSearchTasks( List<Task<List<GeolocationSite>>> searchTaskList )
		{
			List<GeolocationSite> results = new List<GeolocationSite>();
			// If any source task faults, tasks.Result throws inside the continuation, so the
			// exception comes out of the await and no partial results are returned.
			await Task.WhenAll( searchTaskList ).ContinueWith( tasks =>
			{
				foreach ( List<GeolocationSite> geolocations in tasks.Result )
				{
					results.AddRange( geolocations );
				}
			} );
			return results;
		}
	}
}
