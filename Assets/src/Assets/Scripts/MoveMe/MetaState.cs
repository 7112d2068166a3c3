using UnityEngine;
using Newtonsoft.Json;
using CalraTo;

namespace Assets.Scripts.MoveMe
{
    /// <summary>
    /// Per-user state kept alongside the log data.
    /// </summary>
    public class MetaState
    {
        /// <summary>
        /// A counter or flag for the CSV_Albevia export; this class does not define its meaning.
        /// </summary>
        public int AlbeviaExported { get; set; }

        public MetaState()
        {

        }
    }
}
