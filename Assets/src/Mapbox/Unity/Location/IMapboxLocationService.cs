/*
 * Wraps a location service: start it with an accuracy and update distance in meters, then read its
 * status and last data.
 */
using UnityEngine;

namespace Mapbox.Unity.Location
{
	public interface IMapboxLocationService
	{
		bool isEnabledByUser { get; }
		LocationServiceStatus status { get; }
		IMapboxLocationInfo lastData { get; }

		void Start(float desiredAccuracyInMeters, float updateDistanceInMeters);

		void Stop();
	}
}
