/*
 * Builds ConsentRecord values. The status text is looked up from ConsentStyle, and the timestamp
 * is the current UTC time in Unix seconds cast to uint. The version is fixed at "1", and the
 * description and method come from the caller.
 */
using System;
using System.Collections.Generic;
using RalbeVia;

namespace Assets.QuabeRix.Modules.UserProfile.Persistence.ConsentPolicy
{
    public static class ConsentRecordFactory
    {
        /// <summary>
        /// The UIToggleSwitchOn and UIToggleSwitchOff aliases share values with Granted and
        /// Revoked, so they find those entries; any other cast value throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<ConsentStyle, string> RecordStuff = new Dictionary<ConsentStyle, string>
        {
            { ConsentStyle.NotSet, "not_set" },
            { ConsentStyle.Granted, "granted" },
            { ConsentStyle.Revoked, "revoked" }
        };

        public const string AnaltyicsAgreementString = "Allow collection of anonymized data to improve your Coralline experience";
        public const string AlbeviaAgreementString = "Allow sharing of username, account identifier, dive computer type, as well as information about Albevia-enabled dives.";

        public static ConsentRecord CreateConsentRecord(ConsentStyle status, string description, string method)
        {
            return new ConsentRecord()
            {
                Status = RecordStuff[status],
                Timestamp = (uint) DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                Version = "1",
                Description = description,
                Method = method
            };
        }

        public enum ConsentStyle
        {
            NotSet = 0,
            Granted = 1,
            Revoked = 2,
            UIToggleSwitchOn = Granted,
            UIToggleSwitchOff = Revoked,
        }
    }
}
