namespace Assets.Scripts.Communication.DeviceCommunication.Hardware
{
    /// <summary>
    /// The transmitter types that TransmitterState.TransmitterType takes, under the names the transmitters use.
    /// </summary>
    public static class TransmitterType
    {
        public const int InternalAntennaClassicBT = Constants.TRANSMITTER_TYPE_BLUETOOTH;
    }

    /// <summary>
    /// The transmitter states that TransmitterState.TransmitterStatus takes, under the names the transmitters use.
    /// </summary>
    public static class TransmitterStatus
    {
        public const int TransmitterNotFound = Constants.TRANSMITTER_STATUS_MISSING;
        public const int CommunicationFunctional = Constants.TRANSMITTER_STATUS_ON;
    }
}
