using System.Collections.Generic;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Castle.Core.Internal;
using CoreParserUtilities;
using DiveLogModels;

namespace Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>
    /// Calculates the average temperature during a dive based on sample temperature readings.
    /// </summary>
    public static class DiveLogSampleAverageTemperatureCalculator
    {

        /// <summary>
        /// Calculates and sets the average temperature for the dive using log samples.
        /// Sets avg min max temperature fields.
        /// </summary>
        /// <param name="diveLog">The dive log to update.</param>
        /// <param name="diveLogSamples">The collection of dive log samples.</param>
        public static void SetDiveTemperaturesOnLog( DiveLog diveLog, List<DiveLogSample> diveLogSamples )
        {
            var (averageTemp, minTemp, maxTemp) = GetDiveTemperatures( diveLog, diveLogSamples );

            diveLog.InterpretedLogData.AverageTemp = averageTemp;
            diveLog.InterpretedLogData.MinTemp = minTemp;
            diveLog.InterpretedLogData.MaxTemp = maxTemp;
        }

        /// <summary>
        /// Calculates the average temperature during a dive by analyzing sample temperature readings.
        /// Filters out readings with temperature values of max byte (255) at shallow depths and negative values
        /// to ensure accurate average calculation.
        /// </summary>
        /// <param name="diveLog">The dive log containing dive metadata.</param>
        /// <param name="diveLogSamples">Collection of dive log samples to analyze.</param>
        /// <returns>The average, minimum and maximum temperature in the dive's measurement units (Celsius or Fahrenheit).</returns>
        public static (float averageTemp, float minTemp, float maxTemp) GetDiveTemperatures( DiveLog diveLog, List<DiveLogSample> diveLogSamples )
        {
            float temperatureSum = 0;
            float acceptedReadings = 0;
            float minTemp = float.MaxValue;
            float maxTemp = float.MinValue;
            
            // With no samples the average comes back as float.MinValue, the minimum as
            // float.MaxValue and the maximum as float.MinValue, so callers have to treat these
            // values as meaning "no data".
            if (diveLogSamples.IsNullOrEmpty())
            {
                return (float.MinValue, minTemp, maxTemp);
            }

            foreach (DiveLogSample r in diveLogSamples)
            {
                //Don't track info samples (these are no longer being passed in but we'll leave leave this here for legacy reasons)
                if (r.RawBytes != null)
                {
                    continue;
                }


                //At shallow depths around 3 feet, SC and Teric return max byte variable as a possible temp value
                //lets avoid these
                var isWithinThresholdRequirements = DiveLogDepthUtil.DepthIsWithinThresholdRequirements(r.Depth, DiveLogDepthUtil.DepthUnitsAreMetric(diveLog));
                // Samples outside the depth threshold are dropped before the temperature is read
                // at all.
                if (!isWithinThresholdRequirements)
                {
                    continue;
                }

                // The raw byte is corrected for negative temperatures before the range check, so a
                // reading below zero is not counted as a large positive value.
                int temp = ParsingUtil.CorrectByteForNegativeTemperature(r.WaterTemperature);
                if (DiveLogEnvironmentUtils.TemperatureIsWithinSensorRange(temp, (DiveLogDepthUtil.DepthUnitsAreMetric(diveLog))))
                {
                    temperatureSum += temp;
                    acceptedReadings++;

                    if (temp < minTemp)
                    {
                        minTemp = temp;
                    }
                    if (temp > maxTemp)
                    {
                        maxTemp = temp;
                    }
                }
            }
            // If every sample is filtered out, the average is float.MinValue and the minimum and
            // maximum keep their sentinel values.
            return (acceptedReadings > 0 ? temperatureSum / acceptedReadings : float.MinValue, minTemp, maxTemp);
        }
    }
}
