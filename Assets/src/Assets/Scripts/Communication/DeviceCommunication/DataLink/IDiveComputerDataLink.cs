using Assets.Scripts.Communication.DeviceCommunication.Discovery;
using System;
using System.Threading.Tasks;

namespace Assets.Scripts.Communication.DeviceCommunication.DataLink
{
    public interface IDiveComputerDataLink
    {
        event EventHandler<string> OnDeviceDisconnected;
        // This is the event that sends when new data arrives, should avoid passing data
        event EventHandler OnFrameReady;

        Task<DataLinkSendResult> SendAsync(byte[] bytes);
        /// <summary>
        /// Read and send each come in async and blocking forms; this timeout is in milliseconds.
        /// </summary>
        Task<DataLinkReadResult<byte[]>> readFrameAsync(int timeoutMs);
        Task<DisconnectFromDiveComputerResult> Disconnect();

        int ConnectionType { get; }
        int ConnectionProtocol { get; }
        /// <summary>
        /// Frames received and not yet read, counted without a round trip.
        /// </summary>
        int FramesReady { get; }
        /// <summary>
        /// Lets a caller see how many frames are waiting before it reads.
        /// </summary>
        Task<int> GetFramesAvailable();
        DataLinkReadResult<byte[]> ReadFrame(int timeout);
        DataLinkSendResult Send(byte[] bytes);



    }
}
