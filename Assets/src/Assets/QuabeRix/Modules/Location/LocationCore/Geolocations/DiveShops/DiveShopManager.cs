/*
 * Supplies a geolocation source whose name and coordinate lookups both complete at once with an
 * empty list. Any search that includes it gets no results from it.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using UnityEngine;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.ExceptionServices;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveShops
{
	class DiveShopManager : IWantAGeolocation
	{
		public Task<List<GeolocationSite>> GetLocationsWithName( string targetName, string languageCode = "en" )
		{
			// Task.FromResult returns a task that has already completed, so awaiting callers do
			// not wait.
			return Task.FromResult( new List<GeolocationSite>() );
		}

		public Task<List<GeolocationSite>> GetLocationsForCoordinates( GPSCoordinates coordinates, string languageCode = "en" )
		{
			return Task.FromResult( new List<GeolocationSite>() );
		}
	}
}
