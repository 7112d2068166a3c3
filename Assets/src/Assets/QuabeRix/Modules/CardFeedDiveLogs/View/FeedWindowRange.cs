/*
 * Serializable Inspector settings for one feed window range: how many windows to show and how many
 * samples make a window valid.
 */
using UnityEngine;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.View
{
    [System.Serializable]
    public class FeedWindowRange
    {
        [Tooltip("Total shown, -1 will be unlimited")]
        public int TotalWindows;
        [Tooltip("The minimum number samples in the used for the window range.")]
        public int MinimumNumberForValidWindow = 2;
    }
}
