/*
 * Copies the calculated sample statistics in both directions between a DiveLog's
 * InterpretedLogData and a flat LogDataCalculatedSamplesModel. This lets the statistics be stored
 * and restored without recomputing them. Two values change names on the way: PeakEndGF99 becomes
 * EndGF99 and LowestNDL becomes MinNDL. A value added on one side must be added to both methods
 * and to the model for it to round-trip.
 */
using DiveLogModels;

namespace Assets.Scripts.Persistence.LocalCache.LogData.CalculatedSamples {
    using DiveLog = DiveLog.DataModel.DiveLog;
    public static class LogDataCalculatedSamplesMapper {
        /// <summary>
        /// Builds a new model from the log's interpreted data each time it is called; the log
        /// itself is not changed.
        /// </summary>
        public static LogDataCalculatedSamplesModel CreateCalculatedSamplesModel(DiveLog diveLog) {
            return new LogDataCalculatedSamplesModel {
                AverageDepth = diveLog.InterpretedLogData.AverageDepth,
                AverageTemp = diveLog.InterpretedLogData.AverageTemp,
                MaxTemp = diveLog.InterpretedLogData.MaxTemp,
                MinTemp = diveLog.InterpretedLogData.MinTemp,
                EndGF99 = diveLog.InterpretedLogData.PeakEndGF99,
                MinNDL = diveLog.InterpretedLogData.LowestNDL,
                MaxDecoObligation = diveLog.InterpretedLogData.MaxDecoObligation,
                AlbeviaMaxPressure = diveLog.InterpretedLogData.AlbeviaMaxPressure,
                AlbeviaMinBuoyancy = diveLog.InterpretedLogData.AlbeviaMinBuoyancy,
                AlbeviaMaxBuoyancy = diveLog.InterpretedLogData.AlbeviaMaxBuoyancy,
                AlbeviaAverageBuoyancy = diveLog.InterpretedLogData.AlbeviaAverageBuoyancy,
                AlbeviaMinRMV = diveLog.InterpretedLogData.AlbeviaMinRMV,
                AlbeviaMaxRMV = diveLog.InterpretedLogData.AlbeviaMaxRMV,
            };
        }
        
        /// <summary>
        /// Overwrites all thirteen calculated values on the log, including zeros, and reads every
        /// field of calculatedData, so it needs a non-null model.
        /// </summary>
        public static void SetCalculatedValuesOnDiveLog(DiveLog diveLog, LogDataCalculatedSamplesModel calculatedData) {
            diveLog.InterpretedLogData.AverageDepth = calculatedData.AverageDepth;
            diveLog.InterpretedLogData.AverageTemp = calculatedData.AverageTemp;
            diveLog.InterpretedLogData.MaxTemp = calculatedData.MaxTemp;
            diveLog.InterpretedLogData.MinTemp = calculatedData.MinTemp;
            diveLog.InterpretedLogData.PeakEndGF99 = calculatedData.EndGF99;
            diveLog.InterpretedLogData.LowestNDL = calculatedData.MinNDL;
            diveLog.InterpretedLogData.MaxDecoObligation = calculatedData.MaxDecoObligation;

            diveLog.InterpretedLogData.AlbeviaMaxPressure = calculatedData.AlbeviaMaxPressure;
            diveLog.InterpretedLogData.AlbeviaMinBuoyancy = calculatedData.AlbeviaMinBuoyancy;
            diveLog.InterpretedLogData.AlbeviaMaxBuoyancy = calculatedData.AlbeviaMaxBuoyancy;
            diveLog.InterpretedLogData.AlbeviaAverageBuoyancy = calculatedData.AlbeviaAverageBuoyancy;
            diveLog.InterpretedLogData.AlbeviaMinRMV = calculatedData.AlbeviaMinRMV;
            diveLog.InterpretedLogData.AlbeviaMaxRMV = calculatedData.AlbeviaMaxRMV;
        }
    }
    
    // Define the structure of the data you want to serialize
    public class LogDataCalculatedSamplesModel {
        /// <summary>
        /// These public fields are what Json.NET writes, and their names become the JSON keys, so
        /// renaming one stops older stored values from loading into it.
        /// </summary>
        public float AverageDepth;
        public float AverageTemp;
        public float MinTemp;
        public float MaxTemp;
        /// <summary>
        /// Holds the log's PeakEndGF99 value.
        /// </summary>
        public float EndGF99;
        /// <summary>
        /// Holds the log's LowestNDL value.
        /// </summary>
        public float MinNDL;
        public float MaxDecoObligation;
        
        /// <summary>
        /// The Albevia pressure and buoyancy values are stored as int while the RMV values stay
        /// float.
        /// </summary>
        public int AlbeviaMaxPressure;
        public int AlbeviaMinBuoyancy;
        public int AlbeviaMaxBuoyancy;
        public int AlbeviaAverageBuoyancy;
        public float AlbeviaMinRMV;
        public float AlbeviaMaxRMV;
    }
}
