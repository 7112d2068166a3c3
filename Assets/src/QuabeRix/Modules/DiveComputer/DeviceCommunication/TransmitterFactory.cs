/*
 * Supplies the ITransmitter used for dive computer communication.
 */
using Assets.Scripts.Communication.DeviceCommunication.Hardware;
using Assets.Scripts.Communication.DeviceCommunication.Hardware.Mock;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication
{
    public class TransmitterFactory
    {
        /// <summary>
        /// Each call builds and returns a new MockTransmitter.
        /// </summary>
        public static ITransmitter GetTransmitter(bool useMock)
        {
            return new MockTransmitter();
        }
    }
}
