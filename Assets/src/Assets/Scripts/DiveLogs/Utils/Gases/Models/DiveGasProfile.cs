namespace Assets.Scripts.DiveLogs.Utils.Gases.Models
{
    /// <summary>
    /// Contains the gas data for the dive.
    /// </summary>
    [System.Serializable]
    public class DiveGasProfile
    {
        /// <summary>
        /// A parameterless constructor lets serializers create the object and fill the public
        /// fields.
        /// </summary>
        public DiveGasProfile()
        { }

        /// <summary>
        /// The gas index in the gas profile.
        /// </summary>
        public int profileIndex = 0;

        /// <summary>
        /// The Oxygen percent in the gas.
        /// </summary>
        public int O2Percent = 0;

        /// <summary>
        /// The Helium percent in the gas.
        /// </summary>
        public int HePercent = 0;

        /// <summary>
        /// The circuit mode, indicating open circuit (0), forced diluent(1), sCCR(2) or CCR(3) mode
        /// </summary>
        public int CircuitMode = 0;

        /// <summary>
        /// If set to 0xFF (255) this is a setpoint gas 
        /// Otherwise switchtype is 2 to use this gas as deco (2) or travel (1) 
        /// OC gases only support type 2 - deco
        /// </summary>
        public int CircuitSwitchType = 0;

        /// <summary>
        /// The start time in seconds for this gas.
        /// </summary>
        public float StartTimeInSeconds = 0f;

        /// <summary>
        /// The end time in seconds for this gas.
        /// </summary>
        public float EndTimeInSeconds = 0f;

        /// <summary>
        /// The average depth for this gas.
        /// </summary>
        public float AverageDepthInMeters = 0f;
    }
}
