/*
 * Keeps the start and end pressure nodes of tanks 0 to 3 in DiveLogDetails consistent with the
 * serialized tank profile. The two update methods write one node and stamp it only when its value
 * changes. The sync method then compares each node's timestamp with the profile's timestamp and
 * copies the newer value across in whichever direction is needed. It re-serializes the profile
 * only when one of its pressures actually changed.
 */
using System;

namespace Assets.Scripts.DiveLogs.Utils.Gases
{
    /// <summary>
    /// Keeps the old Tank1..4 pressure fields of DiveLogDetails in step with TankProfileData; the newer side wins.
    /// </summary>
    public static class OldDiveLogDetailsGasTemporaryLifetimeSupport
    {
        public static void UpdateOldStartPressureForTankIndex(DiveLogDetails details, string pressurePsi, int tankIndex)
        {
            // An index outside 0..3 yields null nodes, which SetNode ignores, so the call does
            // nothing.
            SetNode(OldPressureNodes(details, tankIndex).start, pressurePsi);
        }

        public static void UpdateOldEndPressureForTankIndex(DiveLogDetails details, string pressurePsi, int tankIndex)
        {
            SetNode(OldPressureNodes(details, tankIndex).end, pressurePsi);
        }

        public static DiveLogDetails SyncOldPressureDataWithNewGasData(DiveLogDetails remote, DiveLogDetails local, DiveLogDetails merged)
        {
            // When the converted profile or its tank list is null, the merged details are returned
            // unchanged.
            var profile = TankProfileSerializer.ConvertStringToTankProfileData(merged.TankProfileData?.Value);
            if (profile?.TankData == null) return merged;

            bool profileChanged = false;
            // A profile without a timestamp counts as the oldest possible, so any stamped old node
            // wins over it.
            DateTime profileTime = merged.TankProfileData.Timestamp ?? DateTime.MinValue;
            // Only the first four tanks have old fields; any further tanks in the profile are left
            // as they are.
            for (int i = 0; i < profile.TankData.Count && i < 4; i++)
            {
                var tank = profile.TankData[i];
                var (start, end) = OldPressureNodes(merged, i);
                // A node stamped after the profile pushes its value into the tank. Otherwise the
                // node takes the tank's value by direct assignment, without SetNode, so its
                // timestamp is not bumped.
                if (start.Timestamp > profileTime) { profileChanged |= tank.StartPressurePSI != start.Value; tank.StartPressurePSI = start.Value; }
                else start.Value = tank.StartPressurePSI;
                if (end.Timestamp > profileTime) { profileChanged |= tank.EndPressurePSI != end.Value; tank.EndPressurePSI = end.Value; }
                else end.Value = tank.EndPressurePSI;
            }

            // The profile string is rewritten only when a value really differed, so an already
            // consistent profile keeps its original text.
            if (profileChanged) merged.TankProfileData.Value = TankProfileSerializer.ConvertTankProfileToString(profile);
            return merged;
        }

        private static void SetNode(XMLNode node, string value)
        {
            // An equal value leaves the timestamp alone, so rewriting the same pressure does not
            // make the old field look newer than the profile.
            if (node == null || node.Value == value) return;
            node.Value = value;
            node.UpdateTimestamp();
        }

        private static (XMLNode start, XMLNode end) OldPressureNodes(DiveLogDetails details, int tankIndex)
        {
            switch (tankIndex)
            {
                case 0: return (details.Tank1PressureStart, details.Tank1PressureEnd);
                case 1: return (details.Tank2PressureStart, details.Tank2PressureEnd);
                case 2: return (details.Tank3PressureStart, details.Tank3PressureEnd);
                case 3: return (details.Tank4PressureStart, details.Tank4PressureEnd);
                default: return (null, null);
            }
        }
    }
}
