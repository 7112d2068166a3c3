/*
 * Plain per-user state with public fields and no behavior.
 */
using System.Collections.Generic;

namespace RalbeVia
{
    public class AlbeviaUserData
    {
        public bool UserHasUnlockedAlbevia;

        public byte[] AlbeviaTokenSigningKey;

        /// <summary>
        /// Starts as a fresh record, so consent reads as not set.
        /// </summary>
        public ConsentRecord ConsentRecord = new ConsentRecord();
        public Dictionary<string, int> SentDivesTracker = new Dictionary<string, int>();
    }
}
