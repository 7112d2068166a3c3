/*
 * Sorts graph series types into fixed groups of data series and annotation series, and maps each
 * series type to the subtypes it is split into. The groups are public static lists shared by all
 * callers. GetSeriesSubtypeForSeries returns those same list instances, so changing a returned
 * list changes it for every later lookup.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly.SeriesDictionaries
{
    static class GraphSeriesCategoryResolver
    {
        #region Data Series Types
        /// <summary>
        /// No series type appears in more than one of the four data lists (generic, multi,
        /// pressure, valid), so each type belongs to at most one data group.
        /// </summary>
        public static readonly List<GraphSeriesType> GenericDataSeries = new List<GraphSeriesType>()
        {
            GraphSeriesType.Cns,
            GraphSeriesType.CO2,
            GraphSeriesType.Depth,
            GraphSeriesType.GasDensity,
            GraphSeriesType.NDL,
            GraphSeriesType.Temperature,
        };
        public static readonly List<GraphSeriesType> MultiDataSeries = new List<GraphSeriesType>()
        {
            GraphSeriesType.O2H2N2,
            GraphSeriesType.O2Sensor,
            GraphSeriesType.PressureRate,
        };
        public static readonly List<GraphSeriesType> PressureDataSeries = new List<GraphSeriesType>()
        {
            GraphSeriesType.Pressure,
            GraphSeriesType.CCR,
        };
        public static readonly List<GraphSeriesType> ValidDataSeries = new List<GraphSeriesType>()
        {
            GraphSeriesType.Sac,
            GraphSeriesType.GF99,
            GraphSeriesType.AlbeviaRMV,
            GraphSeriesType.AlbeviaBuoyancy,
            GraphSeriesType.AlbeviaPercentAir,
        };
        #endregion
        #region Annotation Series Types
        public static readonly List<GraphSeriesType> StandardAnnotationSeries = new List<GraphSeriesType>()
        {
            GraphSeriesType.GasSwitches,
            GraphSeriesType.Events,
            GraphSeriesType.AlbeviaPumpingStatus,
        };
        /// <summary>
        /// Depth, Pressure and CCR also appear in the data lists, so a type can belong to both a
        /// data group and an annotation group.
        /// </summary>
        public static readonly List<GraphSeriesType> MilestoneAnnotationSeries = new List<GraphSeriesType>()
        {
            GraphSeriesType.Depth,
            GraphSeriesType.Pressure,
            GraphSeriesType.CCR,
        };
        #endregion
        #region Data Series Subtypes
        public static readonly List<GraphSeriesSubtype> GasMixSeriesSubtypes = new List<GraphSeriesSubtype>()
        {
            GraphSeriesSubtype.O2,
            GraphSeriesSubtype.He,
            GraphSeriesSubtype.N2,
        };
        public static readonly List<GraphSeriesSubtype> O2SensorSeriesSubtypes = new List<GraphSeriesSubtype>()
        {
            GraphSeriesSubtype.O2_Sensor1,
            GraphSeriesSubtype.O2_Sensor2,
            GraphSeriesSubtype.O2_Sensor3,
        };
        public static readonly List<GraphSeriesSubtype> PressureSeriesTankSubtypes = new List<GraphSeriesSubtype>() 
        {
            GraphSeriesSubtype.Tank_1,
            GraphSeriesSubtype.Tank_2,
            GraphSeriesSubtype.Tank_3,
            GraphSeriesSubtype.Tank_4,
        };
        /// <summary>
        /// The checks run in order and return at the first match. A type that matches none of them
        /// falls through to a one-item list instead of an empty one.
        /// </summary>
        public static List<GraphSeriesSubtype> GetSeriesSubtypeForSeries(GraphSeriesType seriesType)
        {
            if (seriesType == GraphSeriesType.O2H2N2)
            {
                return GasMixSeriesSubtypes;
            }
            if (seriesType == GraphSeriesType.O2Sensor)
            {
                return O2SensorSeriesSubtypes;
            }
            // PressureRate is in MultiDataSeries rather than PressureDataSeries, but it still gets
            // the same tank subtypes as Pressure and CCR.
            if (seriesType == GraphSeriesType.Pressure ||
                seriesType == GraphSeriesType.CCR ||
                seriesType == GraphSeriesType.PressureRate)
            {
                return PressureSeriesTankSubtypes;
            }
            // A new list is built on each call. For example, Depth gives [None], so callers always
            // get at least one subtype.
            return new List<GraphSeriesSubtype> { GraphSeriesSubtype.None };
        }
        #endregion
    }
}
