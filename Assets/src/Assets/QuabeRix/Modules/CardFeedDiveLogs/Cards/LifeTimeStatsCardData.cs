/*
 * Input for the lifetime stats card: the filtered and unfiltered log lists, their recent subsets,
 * and RecentLogsDays, the window in days that defines recent.
 */
using DiveLogModels;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using CalraTo;
using Assets.Prefabs.ui.Common.UnitySimpleWidgets;
using Assets.Scripts.Persistence.LocalCache;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.View;
using Object = System.Object;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using ExtendedCoreParserUtilities;

namespace Assets.QuabeRix.Modules.CardFeedDiveLogs.Cards
{
    public class LifetimeStatsCardData : ICardData
    {
        public List<DiveLog> MainLogs;
        public List<DiveLog> UnfilteredMainLogs;
        public List<DiveLog> RecentLogs;
        public List<DiveLog> UnfilteredRecentLogs;
        public int RecentLogsDays;
    }
}
