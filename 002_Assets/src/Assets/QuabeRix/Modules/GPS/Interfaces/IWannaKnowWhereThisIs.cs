using Assets.QuabeRix.Modules.GPS.Models;
using System;
using UnityEngine;

namespace Assets.QuabeRix.Modules.GPS.Interfaces {
    public interface IWannaKnowWhereThisIs
    {
        /// <summary>
        /// Matches for targetName arrive through the callback as an array.
        /// </summary>
        void GetAvailableLocationsWithName(string targetName, Action<GPSSearchResult[]> geoLocationsUpdated);
    }
}
