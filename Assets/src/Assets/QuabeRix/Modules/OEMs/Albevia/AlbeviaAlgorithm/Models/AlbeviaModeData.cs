using System.Collections.Generic;
using Assets.QuabeRix.Modules.OEMs.Albevia.DiveLogSamples.Models;

namespace Assets.QuabeRix.Modules.OEMs.Albevia.AlbeviaAlgorithm.Models
{
    /// <summary>
    /// The running state of AlbeviaMode over a dive's samples: the bladder's gas (pressure,
    /// volume, temperature, moles), the air used and the buoyancy terms.
    /// </summary>
    public class AlbeviaModeData
    {
        public int Interval;
        public double InitialBladderVolume;
        public double InitialWetsuitBuoyancy;
        public double NetBuoyancy;
        public double WaterDensity;
        public AlbeviaDataWindowModel SacRateDataWindow = new AlbeviaDataWindowModel();
        public AlbeviaDataWindowModel PressureDataWindow = new AlbeviaDataWindowModel();
        public double BladderVolume;
        public double WetsuitBuoyancy;
        public AlbeviaPumpStatus PumpStatus;
        public bool PressureInit;
        public double NeutralByoyancyBookmark;
        public double InitialPressure;
        public double Temp;
        public bool Predive;
        public double N;
        public double InitialN;
        public bool HasPreviousAir;
        public double CurrentAir;
        public double PreviousAir;
    }

    /// <summary>
    /// A moving window over the last values of a series, newest first, with their sum and mean.
    /// </summary>
    public class AlbeviaDataWindowModel
    {
        public List<double> DataWindow = new List<double>();
        public double DefaultData;
        public double Sum;
        public double Average;
    }
}
