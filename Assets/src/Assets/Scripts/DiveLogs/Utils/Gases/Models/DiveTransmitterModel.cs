using DiveLogModels;

namespace Assets.Scripts.DiveLogs.Utils.Gases.Models
{
    /// <summary>
    /// The data used to construct a transmitter profile for a log.
    /// </summary>
    [System.Serializable]
    public class DiveTransmitterModel
    {
        /// <summary>
        /// The constructor of a <see cref="DiveTransmitterModel>"/>.
        /// </summary>
        public DiveTransmitterModel(int tankIndex, bool isOn, string unformattedSerialNumber, string name, string defaultScriptTerm)
        {
            // Properties have private setters, so a model cannot be changed after it is built.
            TankIndex = tankIndex;
            IsOn = isOn;
            UnformattedSerialNumber = unformattedSerialNumber;
            Name = name;
            // The term is a localization key such as "dive_details/tank_1", not display text.
            DefaultScriptTerm = defaultScriptTerm;
        }

        /// <summary>
        /// The tank index.
        /// </summary>
        public int TankIndex { get; private set; } = -1;

        /// <summary>
        /// Indicator of whether the transmitter is on.
        /// </summary>
        public bool IsOn { get; private set; } = false;

        /// <summary>
        /// The unformatted serial number of the transmitter.
        /// </summary>
        public string UnformattedSerialNumber { get; private set; } = "";

        /// <summary>
        /// The name of the transmitter.
        /// </summary>
        public string Name { get; private set; } = "";

        /// <summary>
        /// The default script term to display if no <see cref="Name"/> is assigned.
        /// Example: "dive_details/tank_1"
        /// </summary>
        public string DefaultScriptTerm { get; private set; } = "";
    }
}
