/*
 * Per-serial totals built by DiveComputerBehaviourAssembler: counters for dive modes and gradient
 * factor presets, plus maxima paired with sums over the same dives.
 */
using System.Collections.Generic;

namespace Assets.QuabeRix.Modules.Analytics.DiverBehaviour.DiveComputerBehaviour
{
    internal class DiverComputerBehaviour
    {
        public string DCSerialNumber;
        public string ComputerModel;
        public int DiveCount;

        #region DiveStyle
        public float MaxDepthInMeters;
        public float MaxDepthInMetersSum;
        public int MaxLengthInSec;
        public int MaxLengthInSecSum;
        #endregion
        #region GTR
        public int GTRNot0;
        public int SideMount;
        public int SideMountGasSwitch;
        public int MaxTransmitterCount;
        public int TransmitterCountSum;
        #endregion

        #region DecoConfigs
        public int LowConserv;
        public int MedConserv;
        public int HighConserv;
        public int CustomConserv;
        /// <summary>
        /// Initialized here so the assembler can call Contains and Add without a null check. It
        /// holds each distinct custom pair once, written as low/high.
        /// </summary>
        public List<string> CustomGFList = new List<string>();
        #endregion
        #region DiveType
        public int Air;
        public int Nitrox;
        public int ThreeGasNx;
        public int OcRec;
        public int OCTec;
        public int Gauge;
        public int PPO2_Display;
        public int SCBO;
        public int CCBO;
        public int Freedive;
        #endregion

        //Other
        public int DivesInMetric;
        /// <summary>
        /// Unix seconds. A value of 0 marks FirstDiveInUnix as not yet set.
        /// </summary>
        public uint FirstDiveInUnix;
        public uint LastDiveInUnix;

        //Deco Utilization
        public float MaxDecoInMin;
        /// <summary>
        /// Summed only over dives with deco, so it pairs with DivesWithDeco rather than DiveCount.
        /// </summary>
        public float MaxDecoSum;
        public int DivesWithDeco;
        public float LowestNDL;
        public float LowestNDLSum;
    }
}
