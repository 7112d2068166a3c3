/*
 * Exposes the current location and an event that carries each new location.
 */
using System;

namespace Mapbox.Unity.Location
{
	public interface ILocationProvider
	{
		Location CurrentLocation {
			get;
		}

		event Action<Location> OnLocationUpdated;
	}
}
