/*
 * Builds four tank transmitter models from a dive log header, one per AI slot, in tank order. Each
 * model copies that slot's on flag, raw serial number and user name, plus a fixed localization
 * term used when no name is set.
 */
using Assets.Scripts.DiveLogs.Utils.Gases.Models;
using DiveLogModels;
using System.Collections.Generic;

namespace Assets.Scripts.DiveLogs.Utils.Gases
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public static class TankTransmitterProfileRetriever
    {
        /// <summary>
        /// Retrieves the transmitter profiles for tank transmitters.
        /// </summary>
        public static List<DiveTransmitterModel> GetTransmitterProfileForDive(DiveLog diveLog)
        {
            // All four slots are added whether or not their transmitter is on, so the list always
            // has four entries and callers filter on IsOn.
            var transmitterData = new List<DiveTransmitterModel>();

            // ai 1, tank 1, t1
            var tank1Transmitter = new DiveTransmitterModel(
                0,
                diveLog.DiveLogHeader.AI_T1_On, 
                diveLog.DiveLogHeader.AI_T1_SerialNumber, 
                diveLog.DiveLogHeader.AI_T1_Name,
                "dive_details/tank_1"
            );
            // Header slot names are one-based (AI_T1) while TankIndex is zero-based, so T1 maps to
            // index 0.
            transmitterData.Add(tank1Transmitter);

            // ai 2, tank 2, t2
            var tank2Transmitter = new DiveTransmitterModel(
                1,
                diveLog.DiveLogHeader.AI_T2_On,
                diveLog.DiveLogHeader.AI_T2_SerialNumber,
                diveLog.DiveLogHeader.AI_T2_Name,
                "dive_details/tank_2"
            );
            transmitterData.Add(tank2Transmitter);

            // ai 3, tank 3, t3
            var tank3Transmitter = new DiveTransmitterModel(
                2,
                diveLog.DiveLogHeader.AI_T3_On,
                diveLog.DiveLogHeader.AI_T3_SerialNumber,
                diveLog.DiveLogHeader.AI_T3_Name,
                "dive_details/tank_3"
            );
            transmitterData.Add(tank3Transmitter);

            // ai 4, tank 4, t4
            var tank4Transmitter = new DiveTransmitterModel(
                3,
                diveLog.DiveLogHeader.AI_T4_On,
                diveLog.DiveLogHeader.AI_T4_SerialNumber,
                diveLog.DiveLogHeader.AI_T4_Name,
                "dive_details/tank_4"
            );
            // The order of the additions makes each model's list position equal its TankIndex.
            transmitterData.Add(tank4Transmitter);

            return transmitterData;
        }
    }
}
