using Assets.Scripts.QuabeRix.Modules.Gases.Util.Models;
using System.Collections.Generic;

namespace Assets.Scripts.DiveLogs.Utils.Gases.Models
{
    /// <summary>
    /// A serializable data object containing the data required to build a gas profile from a dive log.
    /// </summary>
    [System.Serializable]
    public class TankProfileData
    {
        /// <summary>
        /// The collection of <see cref="DiveGasProfile>"/> items.
        /// </summary>
        public List<DiveGasProfile> GasProfiles = new();

        /// <summary>
        /// The collection of <see cref="DiveLogTankData"/> items.
        /// </summary>
        public List<DiveLogTankData> TankData = new();

        /// <summary>
        /// The collection of <see cref="DiveLogTankData"/> items for CCR.
        /// </summary>
        public List<DiveLogTankData> CcrTankData = new();
    }
}
