/*
 * Builds file names for logs read from a connected dive computer, taking the description and
 * serial number from the DiveComputer object.
 */
using ExtendedCoreParserUtilities;

namespace QuabeRix.Modules.DiveComputer.Legacy.DivingComputer
{
    public static class DiveLogFileNameUtilLegacy
    {
        public static string GetDiveLogFileName(DiveComputer connectedDevice, int logNumber, System.DateTime startDiveLogTime)
        {
            // Delegates to the shared library helper, so that helper decides the dive log name
            // format.
            return DiveLogFileNameUtils.GetDiveLogFileName(
                connectedDevice.SerialNumber, connectedDevice.Description, logNumber, startDiveLogTime);
        }

        public static string GetDiagnosticLogFileName(DiveComputer connectedDevice, int logNumber, System.DateTime startDiveLogTime)
        {
            // Date and time parts are not zero-padded, so 9:05:03 appears as 9-5-3.
            string date1 = startDiveLogTime.Year.ToString() + "-" + startDiveLogTime.Month.ToString() + "-" + startDiveLogTime.Day.ToString() + " "
                + startDiveLogTime.Hour.ToString() + "-" + startDiveLogTime.Minute.ToString() + "-" + startDiveLogTime.Second.ToString();

            return connectedDevice.Description + "[" + connectedDevice.SerialNumber + "]#" + logNumber + " " + date1 + ".swlogzp.diag";
        }
    }
}
