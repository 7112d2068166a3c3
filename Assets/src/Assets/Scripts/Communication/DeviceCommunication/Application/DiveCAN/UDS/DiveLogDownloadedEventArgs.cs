/*
 * Event data for a downloaded dive log, holding one string that ToString and filename both return,
 * plus an integer that tags it with one of four format constants.
 */
using System;

namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    public class DiveLogDownloadedEventArgs : EventArgs
    {
        public const int LEGACY_LOG_FORMAT = 0;
        public const int SELECTIVE_LOG_FORMAT = 1;
        public const int PETRELNATIVE_LOG_FORMAT = 2;
        public const int DIAGNOSTIC_LOG_FORMAT = 3;

        private String _arg;
        private int _logFormat;

        /// <summary>
        /// logFormat defaults to SELECTIVE_LOG_FORMAT (1) and is stored unchecked, so values
        /// outside 0–3 pass through.
        /// </summary>
        public DiveLogDownloadedEventArgs(String log, int logFormat = SELECTIVE_LOG_FORMAT)
        {
            _arg = log;
            _logFormat = logFormat;
        }

        public override string ToString()
        {
            return _arg;
        }

        public String filename
        {
            get { return _arg; }
        }

        public int LogFormat
        {
            get { return _logFormat; }
        }
    }
}
