/*
 * Gives readable names to the log format codes that DiveLogDownloadedEventArgs carries.
 */
namespace Assets.Scripts.Communication.DeviceCommunication.Application.DiveCAN.UDS
{
    /// <summary>
    /// Names for the format codes that DiveLogDownloadedEventArgs.LogFormat carries.
    /// </summary>
    public static class LogFormats
    {
        /// <summary>
        /// Each value is taken from DiveLogDownloadedEventArgs, so these names always match the
        /// codes it reports.
        /// </summary>
        public const int LegacyLog = DiveLogDownloadedEventArgs.LEGACY_LOG_FORMAT;
        public const int SelectiveLog = DiveLogDownloadedEventArgs.SELECTIVE_LOG_FORMAT;
        public const int PetrelNativeLog = DiveLogDownloadedEventArgs.PETRELNATIVE_LOG_FORMAT;
        public const int DiagnosticLog = DiveLogDownloadedEventArgs.DIAGNOSTIC_LOG_FORMAT;
    }
}
