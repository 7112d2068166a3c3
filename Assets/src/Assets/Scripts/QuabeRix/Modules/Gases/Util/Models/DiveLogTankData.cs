/*
 * Serializable tank record holding start and end pressures in PSI as text, the gas profile,
 * transmitter data, surface pressure in millibar and salinity.
 */
using Assets.Scripts.DiveLogs.Utils.Gases.Models;

namespace Assets.Scripts.QuabeRix.Modules.Gases.Util.Models
{
    [System.Serializable]
    public class DiveLogTankData
    {
        public string StartPressurePSI = "";
        public string EndPressurePSI = "";
        public DiveGasProfile GasProfile;
        public DiveTransmitterModel DiveTransmitter;
        public float SurfacePressureMBar = 0.0f;
        public int Salinity;
    }
}
