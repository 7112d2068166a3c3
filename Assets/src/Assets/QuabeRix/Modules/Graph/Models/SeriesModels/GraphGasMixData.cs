/*
 * Holds gas mix annotations, gas switch tooltip overlay objects, and the previous gas, deco and
 * circuit values used to compare successive samples.
 */
using System.Collections.Generic;
using OxyPlot.Annotations;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.Models.SeriesModels
{
    public class GraphGasMixData
    {
        public List<Annotation> Annotations = new List<Annotation>();

        public float PreviousGasTime;
        public float PreviousDeco;
        public bool DiveContainsO2SensorReadings;

        /// <summary>
        /// A value of -1 lies outside the 0 to 100 percentage range, so it cannot match any real
        /// gas reading.
        /// </summary>
        public int PreviousCurrentGasO2Percent = -1;
        public int PreviousCurrentGasHePercent = -1;
        public int PreviousCircuitMode = -1;

        public List<Scripts.Graph.AnnotationGraphOverlayDO> GasSwitchTooltipGraphNodeDo =
            new List<Scripts.Graph.AnnotationGraphOverlayDO>();
    }
}
