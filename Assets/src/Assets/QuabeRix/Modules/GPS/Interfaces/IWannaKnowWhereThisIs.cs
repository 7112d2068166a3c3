/*
 * Declares a place-name lookup that hands back the matching geolocation sites through a callback
 * instead of a return value.
 */
using GPSSearchResult = Assets.QuabeRix.Modules.Location.LocationCore.Models.GeolocationSite;
using System;
using UnityEngine;

namespace Assets.QuabeRix.Modules.GPS.Interfaces {
    public interface IWannaKnowWhereThisIs
    {
        void GetAvailableLocationsWithName(string targetName, Action<GPSSearchResult[]> geoLocationsUpdated);
    }
}
