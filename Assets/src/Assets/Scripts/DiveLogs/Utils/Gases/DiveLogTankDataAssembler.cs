using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.Scripts.DiveLogs.Utils.Gases.Models;
using Assets.Scripts.QuabeRix.Modules.Gases.Util.Models;

namespace Assets.Scripts.DiveLogs.Utils.Gases
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// The tanks of a dive: each of the computer's transmitters, with the first and last
    /// pressure it sent and the gas breathed from it.
    /// </summary>
    public static class DiveLogTankDataAssembler
    {
        public const int TanksToSupport = 4;

        /// <summary>
        /// Open-circuit tanks, paired with the open-circuit gases in the order they were used.
        /// </summary>
        public static List<DiveLogTankData> AssembleTankData(DiveLog diveLog, List<DiveLogSample> samples, List<DiveGasProfile> gasProfiles)
        {
            return Assemble(diveLog, samples, gasProfiles.Where(profile => CoreParserUtilities.DiveLogModeUtils.IsOpenCircuit(profile.CircuitMode, profile.CircuitSwitchType)).ToList());
        }

        /// <summary>
        /// Closed-circuit tanks (diluent and oxygen), paired with the closed-circuit gases.
        /// </summary>
        public static List<DiveLogTankData> AssembleCcrTankData(DiveLog diveLog, List<DiveLogSample> samples, List<DiveGasProfile> gasProfiles)
        {
            return Assemble(diveLog, samples, gasProfiles.Where(profile => !CoreParserUtilities.DiveLogModeUtils.IsOpenCircuit(profile.CircuitMode, profile.CircuitSwitchType)).ToList());
        }

        private static List<DiveLogTankData> Assemble(DiveLog diveLog, List<DiveLogSample> samples, List<DiveGasProfile> gasProfiles)
        {
            var tanks = new List<DiveLogTankData>();
            // One entry for each of the four transmitters, in transmitter order: callers index the
            // list by tank number (the GTR tanks, the printed sheet's four tank rows). The gases go
            // to the transmitters that are on, in order.
            var onCount = 0;
            var transmitters = TankTransmitterProfileRetriever.GetTransmitterProfileForDive(diveLog)
                .Take(TanksToSupport)
                .ToList();

            for (int i = 0; i < transmitters.Count; i++)
            {
                var transmitter = transmitters[i];
                // A transmitter that is off sent no pressures: its tank has none to show.
                int start = samples == null || !transmitter.IsOn ? -1 : DiveLogGasUtil.GetTankPressurePsi(diveLog, samples, transmitter.TankIndex);
                int end = samples == null || !transmitter.IsOn ? -1 : DiveLogGasUtil.GetTankPressurePsi(diveLog, Enumerable.Reverse(samples).ToList(), transmitter.TankIndex);
                tanks.Add(new DiveLogTankData
                {
                    DiveTransmitter = transmitter,
                    StartPressurePSI = start < 0 ? "" : start.ToString(),
                    EndPressurePSI = end < 0 ? "" : end.ToString(),
                    GasProfile = transmitter.IsOn && onCount < gasProfiles.Count ? gasProfiles[onCount++] : null,
                    SurfacePressureMBar = diveLog.DiveLogHeader.SurfacePressure,
                    Salinity = diveLog.DiveLogHeader.Salinity
                });
            }
            return tanks;
        }
    }
}
