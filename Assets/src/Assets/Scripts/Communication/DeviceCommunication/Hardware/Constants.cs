/*
 * Integer codes for a transmitter's type (0 or 1) and status (0 to 4, plus 255), and a
 * TransmitterState that holds one of each in plain int properties, which nothing limits to these
 * codes.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Hardware
{
    public class TransmitterState
    {
        public int TransmitterType { get; set; }
        public int TransmitterStatus { get; set; }
    }

    public class Constants
    {
        #region TRANSMITTER TYPE
        public const int TRANSMITTER_TYPE_BLUETOOTH = 0;
        public const int TRANSMITTER_TYPE_IRDA = 1;
        #endregion

        #region TRANSMITTER STATUS
        public const int TRANSMITTER_STATUS_MISSING = 0;
        public const int TRANSMITTER_STATUS_ON = 1;
        public const int TRANSMITTER_STATUS_TURNING_ON = 2;
        public const int TRANSMITTER_STATUS_TURNING_OFF = 3;
        public const int TRANSMITTER_STATUS_OFF = 4;
        public const int TRANSMITTER_STATUS_ERROR = 255;
        #endregion

        /// <summary>
        /// The private constructor blocks instances, so the values are read as Constants members.
        /// </summary>
        private Constants()
        {
        }

    }

}
