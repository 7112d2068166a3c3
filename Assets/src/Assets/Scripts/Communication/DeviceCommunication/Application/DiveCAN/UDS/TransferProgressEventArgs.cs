/*
 * Progress report for a transfer: a direction code, the amount completed and the total, all set at
 * construction and read-only afterwards.
 */
using System;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    public class TransferProgressEventArgs : EventArgs
    {
        public TransferProgressEventArgs(int direction, int complete, int total)
        {
            Direction = direction;
            Complete = complete;
            Total = total;
        }

        public int Direction { get; private set; }
        public int Complete { get; private set; }
        public int Total { get; private set; }
    }
}
