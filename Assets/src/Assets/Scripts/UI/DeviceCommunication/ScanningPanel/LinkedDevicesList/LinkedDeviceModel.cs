/*
 * Mutable data for one linked device row, read by LinkedDeviceComponent when it initializes.
 */
using MaterialUI;
using System;

namespace Assets.Scripts.UI.DeviceCommunication.ScanningPanel.LinkedDevicesList
{
    public class LinkedDeviceModel
    {
        public string deviceId { get; set; }
        public string diveComputerText { get; set; }
        public ImageData imageData { get; set; }
        public DateTime LastSeen { get; set; }
        /// <summary>
        /// New models start with the progress bar hidden.
        /// </summary>
        public ProgressStatus ProgressStatus { get; set; } = ProgressStatus.DISABLED;
        public int ConnectionType { get; set; }
        public string FirmwareInfo { get; set; }
        public bool Connected { get; set; }
        /// <summary>
        /// Holds done and total; the row divides the first by the second.
        /// </summary>
        public Tuple<float, float> Progress { get; set; }
    }
}
