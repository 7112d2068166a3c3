/*
 * ScriptableObject asset, created from Unity's asset menu, that holds one DiveFeedWindowRanges
 * value edited in the Inspector.
 */
using DiveLogModels;
using UnityEngine;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.View
{
    [System.Serializable]
    [CreateAssetMenu(menuName = "Tordefen/Data/SO/Feed Range Window", fileName = "FeedWindowRange_")]
    public class DiveFeedWindowSettingsSo : ScriptableObject
    {
        public DiveFeedWindowRanges Ranges;
    }
}
