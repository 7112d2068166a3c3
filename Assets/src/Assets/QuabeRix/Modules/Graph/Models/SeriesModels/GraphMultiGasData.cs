/*
 * Holds separate O2, He and N2 point lists plus a MaxGas value that starts at zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.Models.SeriesModels
{
    public class GraphMultiGasData
    {
        public float MaxGas = 0;
        public List<Vector2> O2SeriesPoints = new List<Vector2>();
        public List<Vector2> HeSeriesPoints = new List<Vector2>();
        public List<Vector2> N2SeriesPoints = new List<Vector2>();
    }
}
