/*
 * Converts a dive's UDDF waypoints into DiveLogSample records. UddfDiveWayPointsToDiveLogRecords
 * walks the waypoints in order and carries forward the last temperature, battery value, gas mix,
 * pO2 and circuit mode, so values a waypoint omits are filled from earlier ones. Each Set helper
 * fills one group of sample fields. Units are converted along the way: pascals to psi, kelvin to
 * Celsius, and seconds to minutes for stop time and NDL. Gas mixes are resolved by reference
 * through the ReferencedUDDFDiveData lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Extensions;
using Assets.QuabeRix.Modules.UDDF.UDDFImport.UDDFReferencedDiveData;
using Castle.Core.Internal;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using CalraTo;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils
{
    public static class UDDFWaypointsToRecords
    {
        public static DiveLogSample[] UddfDiveWayPointsToDiveLogRecords(waypointType[] wayPoints, ReferencedUDDFDiveData refData, float defaultTemp)
        {
            List<DiveLogSample> samples = new List<DiveLogSample>();
            // Null, empty or single-waypoint input gives an empty array rather than a one-sample
            // dive.
            if (wayPoints == null || wayPoints.Length <= 1)
            {
                return samples.ToArray();
            }

            // Carry-forward state for values a waypoint may omit. A temperature of 0 means none
            // has been seen yet.
            int lastSpecifiedWaterTemperature = 0;
            float lastTimeSinceStart = 0;
            float lastPO2 = 0;
            float lastBatteryCharge = 0;
            // The mix is chosen before the loop, so samples before the first gas switch still have
            // one.
            mixType lastMix = GetDefaultGasMix(refData, wayPoints); // prime the gas mix for any lead up line samples

            // These start at 1 and 0 and keep the most recent pair a waypoint specified.
            int currentCircuitMode = 1;
            int currentCircuitSwitchType = 0;

            foreach (var waypoint in wayPoints)
            {
                // Skip over duplicate samples
                if (Math.Abs(lastTimeSinceStart - waypoint.divetime) < 0.1)
                {
                    // Because lastTimeSinceStart starts at 0, a waypoint within 0.1 s of time 0 is
                    // also skipped. Example: times 0, 10, 10.05 and 20 give samples only at 10 and
                    // 20.
                    continue;
                }


                DiveLogSample sample = new DiveLogSample();

                // A dive mode counts only when its type is flagged as specified, and it then holds
                // for all later samples.
                if (waypoint.divemode != null && waypoint.divemode.typeSpecified)
                {
                    (currentCircuitMode, currentCircuitSwitchType) = Assets.QuabeRix.Modules.UDDF.UDDFExport.UDDFDiveModeExporter.GetDiveModeAsCircuitModeValues(waypoint.divemode);
                }
                sample.CircuitMode = currentCircuitMode;
                sample.CircuitSwitchType = currentCircuitSwitchType;

                sample.Depth = waypoint.depth;
                sample.TimeSinceStartInSeconds = waypoint.divetime;
                // Updated only for kept waypoints, so the duplicate check always compares against
                // the last emitted sample.
                lastTimeSinceStart = waypoint.divetime;

                SetTemperatureDetails(sample, waypoint, lastSpecifiedWaterTemperature, defaultTemp);
                // Whatever this sample received, including a converted default, becomes the
                // fallback for the next waypoint.
                lastSpecifiedWaterTemperature = sample.WaterTemperature;

                // Only sensor slots 0 to 3 are filled, and pressures at higher indexes are not
                // read.
                SetRecordTankPressures(sample, refData.Tanks, waypoint.tankpressure);

                SetToxicityIndicators(sample, waypoint);

                SetDecoValues(sample, waypoint);

                SetBatteryCharge(sample, waypoint, lastBatteryCharge);
                lastBatteryCharge = sample.BatteryVoltage;

                // A waypoint without a resolvable switchmix keeps the previous mix. pO2 likewise
                // keeps its last specified value, starting from 0.
                lastMix = GetWayPointGasMix(refData, waypoint) ?? lastMix;
                lastPO2 = waypoint.calculatedpo2Specified ? waypoint.calculatedpo2 : lastPO2;
                SetRecordGases(sample, lastMix, lastPO2);

                samples.Add(sample);
            }

            return samples.ToArray();
        }

        private static void SetRecordTankPressures(DiveLogSample sample, tankType[] refDataTanks, waypointTypeTankpressure[] tankPressures)
        {
            sample.WAISensor0Pressure = GetTankPressureFromWayPointPressure(0, tankPressures);
            sample.WAISensor1Pressure = GetTankPressureFromWayPointPressure(1, tankPressures);
            sample.WAISensor2Pressure = GetTankPressureFromWayPointPressure(2, tankPressures);
            sample.WAISensor3Pressure = GetTankPressureFromWayPointPressure(3, tankPressures);
        }

        public static int GetTankPressureFromWayPointPressure(int index, waypointTypeTankpressure[] tanks)
        {
            // An index that TryGetValue cannot find gives 0 rather than an error.
            if (!tanks.TryGetValue(index, out var pressure))
            {
                return 0;
            }

            return UnitConverter.PascalToPsi(pressure.Value);
        }

        private static void SetTemperatureDetails(DiveLogSample sample, waypointType wayPoint, int lastSpecifiedTemperature, float defaultTemp)
        {
            // A temperature of 0 is treated as missing. Example: 295.65 K gives 22 °C after the
            // int cast. A 0 with a previous 18 gives 18. A 0 with no previous value gives
            // defaultTemp converted, so defaultTemp must be in kelvin.
            sample.WaterTemperature = wayPoint.temperature != 0 ? (int)UnitConverter.KelvinToCelcius(wayPoint.temperature) : (int)UnitConverter.KelvinToCelcius(defaultTemp);
            if (wayPoint.temperature == 0 && lastSpecifiedTemperature != 0)
            {
                sample.WaterTemperature = lastSpecifiedTemperature;
            }
        }

        private static void SetDecoValues(DiveLogSample sample, waypointType wayPoint)
        {
            // Only the first mandatory stop is used. When there is none, the next stop is left
            // unset, but the no-deco limit is still read.
            if (wayPoint.decostop != null && wayPoint.decostop.Any())
            {
                var decoInfo = wayPoint.decostop.FirstOrDefault(stop => stop.kind == waypointTypeDecostopKind.mandatory);
                if (decoInfo != null)
                {
                    sample.NextStopDepth = (int)decoInfo.decodepth;
                    // The stop depth is truncated to an int, and the duration is converted to
                    // minutes and then truncated.
                    sample.NextStopTime = (int)UnitConverter.SecondsToMinutes(decoInfo.duration);
                }
            }

            // Example: 150 s gives 2 minutes, since the cast drops the fraction.
            sample.CurrentNoDecoLimit = (int)(wayPoint.nodecotime / 60); // NDL is passed in seconds in UDDF
        }

        private static void SetToxicityIndicators(DiveLogSample sample, waypointType wayPoint)
        {
            // CNS is truncated to an int. GF99 is only written when the waypoint has a gradient
            // factor; otherwise the sample keeps its default.
            sample.CentralNervousSystemPercentage = (int)wayPoint.cns;
            if (wayPoint.gradientfactor != null)
            {
                sample.Gf99 = (int)wayPoint.gradientfactor.Value;
            }
        }

        private static void SetBatteryCharge(DiveLogSample sample, waypointType wayPoint, float lastBatteryCharge)
        {
            // Only the first battery entry is used. Without one, the previous sample's value
            // carries forward, starting from 0.
            if (wayPoint.batterychargecondition != null)
            {
                var battCharge = wayPoint.batterychargecondition.FirstOrDefault();
                sample.BatteryVoltage = battCharge.Value;
            }
            else
            {
                sample.BatteryVoltage = lastBatteryCharge;
            }
        }

        private static mixType GetWayPointGasMix(ReferencedUDDFDiveData refData, waypointType wayPoint)
        {
            // Both a switchmix and a matching GasMixes entry are required. An unknown ref returns
            // null, just as no switch does.
            if (wayPoint.switchmix != null && refData.GasMixes.TryGetValue(wayPoint.switchmix.@ref, out var mix))
            {
                return mix;
            }
            return null;
        }

        private static void SetRecordGases(DiveLogSample sample, mixType lastMix, float lastPO2)
        {
            // The mix fractions, such as 0.21, are turned into whole percents by ToIntPercent.
            sample.CurrentGasO2Percent = lastMix.o2.ToIntPercent();
            sample.CurrentGasHePercent = lastMix.he.ToIntPercent();
            sample.AveragePPO2 = lastPO2;
        }

        private static mixType GetDefaultGasMix(ReferencedUDDFDiveData refData, waypointType[] wayPoints)
        {
            // The fallback has o2 at 0.21 and helium left at its default. It is used when there
            // are no mixes or no tank data.
            mixType defaultMix = new mixType { o2 = 0.21f };

            if (refData.GasMixes.IsNullOrEmpty())
            {
                return defaultMix;
            }
            if (refData.tankData.IsNullOrEmpty())
            {
                return defaultMix;
            }

            // Priority order: the first waypoint's switchmix, then the first tank link naming a
            // known mix, then the first value GasMixes enumerates.
            mixType mix = GetWayPointGasMix(refData, wayPoints[0]);
            if (mix != null)
            {
                return mix;
            }

            foreach (tankdataType tank in refData.tankData)
            {
                if (!tank.link.IsNullOrEmpty())
                {
                    for (int i = 0; i < tank.link.Length; i++)
                    {
                        if (refData.GasMixes.TryGetValue(tank.link[i].@ref, out var linkedMix))
                        {
                            return linkedMix;
                        }
                    }
                }
            }

            return refData.GasMixes.Values.ToList()[0];
        }
    }


}
