/*
 * Has no access modifier, so it is internal. It holds three O2 millivolt point lists and a flag
 * for whether the dive has sensor readings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.Models.SeriesModels
{
    class GraphO2MvData
    {
        public bool DiveContainsO2SensorReadings;
        public List<Vector2> O2mv1Series = new List<Vector2>();
        public List<Vector2> O2mv2Series = new List<Vector2>();
        public List<Vector2> O2mv3Series = new List<Vector2>();
    }
}
