/*
 * Defines consent status strings, a serializable consent record, and extension checks that compare
 * the record's status against those strings.
 */
using System;
namespace RalbeVia
{
    public class ConsentStatus
    {
        public const string NotSet = "not_set";
        public const string Granted = "granted";
        public const string Revoked = "revoked";
    }

    [Serializable]
    public class ConsentRecord
    {
        public uint Timestamp;
        public string Version;
        public string Description;
        public string Method;
        /// <summary>
        /// New records start as not set, so both checks below return false.
        /// </summary>
        public string Status = ConsentStatus.NotSet;
    }

    public static class ConsentExtention
    {
        public static bool IsGranted(this ConsentRecord record)
        {
            // Exact, case-sensitive match; any other string counts as neither granted nor revoked.
            return record.Status == ConsentStatus.Granted;
        }

        public static bool IsRejected(this ConsentRecord record)
        {
            return record.Status == ConsentStatus.Revoked;
        }
    }

}
