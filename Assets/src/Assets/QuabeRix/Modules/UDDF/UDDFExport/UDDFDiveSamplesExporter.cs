using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Extensions;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using Assets.Scripts.DiveLogs.Utils.Gases;
using Assets.Scripts.DiveLogs.Utils.Gases.Models;
using DiveLogModels;
using CalraTo;
using uddf_3_2_3;
using DiveLog = Assets.Scripts.DiveLog.DataModel.DiveLog;

namespace Assets.QuabeRix.Modules.UDDF.UDDFExport
{
    /// <summary>
    /// Turns a dive's samples into UDDF waypoints in SI units (metres, kelvin, pascal, seconds):
    /// the reverse of UDDFWaypointsToRecords. Dive mode and gas are written only where they change.
    /// </summary>
    public static class UDDFDiveSamplesExporter
    {
        private static readonly string[] TankRefs = { "T1", "T2", "T3", "T4" };

        public static waypointType[] GetSamplesFromDiveLog(DiveLog diveLog, DiveLogSample[] samples)
        {
            if (samples == null) return Array.Empty<waypointType>();
            // The samples the app shows (info records out, trimmed to the dive time), as the older export wrote.
            samples = DiveLogSampleTrimmer.GetDisplayableSamples(diveLog, samples.ToList()).ToArray();

            var gasDefinitions = UDDFDiveGasesExporter.GetGasDefinitionsForSingleDive(diveLog);
            bool metric = DiveLogDepthUtil.DepthUnitsAreMetric(diveLog);
            bool fahrenheit = diveLog.DiveLogHeader.TempUnitSystem == (int)UnitSystem.Fahrenheit;
            var waypoints = new List<waypointType>();
            (int, int) lastCircuit = (-1, -1);
            (int, int) lastGas = (-1, -1);
            var transmitters = TankTransmitterProfileRetriever.GetTransmitterProfileForDive(diveLog);
            // Samples timed from 0 (a computer's log, one a sample interval) are written at the end of their interval, as
            // the older export did (the import takes a waypoint at divetime 0 for the surface start point); samples that
            // carry their own time (an imported UDDF's waypoints) keep it.
            float offset = samples.Length > 0 && samples[0].TimeSinceStartInSeconds == 0 ? UnitConverter.MsToSeconds(diveLog.DiveLogHeader.SampleRateMs) : 0;

            for (int i = 0; i < samples.Length; i++)
            {
                var sample = samples[i];
                float celsius = fahrenheit ? (sample.WaterTemperature - 32f) * 5f / 9f : sample.WaterTemperature;
                var waypoint = new waypointType
                {
                    depth = metric ? sample.Depth : UnitConverter.FeetToMeters(sample.Depth),
                    depthSpecified = true,
                    divetime = sample.TimeSinceStartInSeconds + offset,
                    divetimeSpecified = true,
                    temperature = UnitConverter.CelsiusToKelvin(celsius),
                    temperatureSpecified = true,
                    cns = sample.CentralNervousSystemPercentage,
                    cnsSpecified = true,
                    gradientfactor = new waypointTypeGradientfactor { Value = sample.Gf99 },
                    nodecotime = sample.CurrentNoDecoLimit * 60,
                    nodecotimeSpecified = true,
                    calculatedpo2 = sample.AveragePPO2,
                    calculatedpo2Specified = sample.AveragePPO2 > 0,
                    batterychargecondition = new[] { new waypointTypeBatterychargecondition { Value = sample.BatteryVoltage } },
                    tankpressure = GetTankPressures(sample, transmitters),
                };

                if (sample.NextStopTime > 0 && sample.NextStopDepth > 0)
                {
                    waypoint.decostop = new[]
                    {
                        new waypointTypeDecostop
                        {
                            kind = waypointTypeDecostopKind.mandatory,
                            decodepth = metric ? sample.NextStopDepth : UnitConverter.FeetToMeters(sample.NextStopDepth),
                            duration = sample.NextStopTime * 60,
                        }
                    };
                }

                var circuit = (sample.CircuitMode, sample.CircuitSwitchType);
                if (circuit != lastCircuit)
                {
                    lastCircuit = circuit;
                    waypoint.divemode = new waypointTypeDivemode { type = GetDiveModeType(circuit), typeSpecified = true };
                }

                var gas = (sample.CurrentGasO2Percent, sample.CurrentGasHePercent);
                if (gas != lastGas)
                {
                    lastGas = gas;
                    var mix = FindMix(gasDefinitions, gas, circuit.Item1 == 0);
                    if (mix != null) waypoint.switchmix = new linkType { @ref = mix.id };
                }

                waypoints.Add(waypoint);
            }

            return waypoints.ToArray();
        }

        private static divemodeType GetDiveModeType((int circuitMode, int circuitSwitchType) circuit)
        {
            if (circuit.circuitMode != 0) return divemodeType.opencircuit;
            return circuit.circuitSwitchType == 1 ? divemodeType.semiclosedcircuit : divemodeType.closedcircuit;
        }

        /// <summary>
        /// Prefers the mix of the sample's circuit (CC mixes on a closed loop, OC mixes otherwise).
        /// </summary>
        private static mixType FindMix(mixType[] mixes, (int o2, int he) gas, bool closedCircuit)
        {
            var matching = mixes.Where(mix => mix.o2.ToIntPercent() == gas.o2 && mix.he.ToIntPercent() == gas.he).ToList();
            string prefix = closedCircuit ? "CC" : "OC";
            return matching.FirstOrDefault(mix => mix.name != null && mix.name.StartsWith(prefix)) ?? matching.FirstOrDefault();
        }

        /// <summary>
        /// A transmitter that is off sent no pressures, as the tank assembler reads it.
        /// </summary>
        private static waypointTypeTankpressure[] GetTankPressures(DiveLogSample sample, List<DiveTransmitterModel> transmitters)
        {
            int[] pressures = { sample.WAISensor0Pressure, sample.WAISensor1Pressure, sample.WAISensor2Pressure, sample.WAISensor3Pressure };
            var result = new List<waypointTypeTankpressure>();
            for (int i = 0; i < pressures.Length; i++)
            {
                if (pressures[i] <= 0 || !transmitters[i].IsOn) continue;
                result.Add(new waypointTypeTankpressure { @ref = TankRefs[i], Value = UnitConverter.PsiToPascal(pressures[i]) });
            }
            return result.Count > 0 ? result.ToArray() : null;
        }
    }
}
