/*
 * Picks a categorizer by option name and has it split a list of dive logs into column headers and
 * matching dive lists for the statistics view. A static table holds one categorizer per option.
 * Seven of the eight options group by a string taken from each log's details. The two date options
 * sort their groups. The dive computer option builds its headings from the first log in each
 * group. CreateCategory looks up the name and passes the logs and the name to GetCategoryModel.
 * GetCategorizerNames lists the table's keys in the table's enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using UnityEngine;

namespace Assets.Scripts.DiveLogStatistics.Common
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    /// <summary>
    /// The table is built once and its categorizer instances are reused by every call, so setting a
    /// field on one of them changes the result for all later callers.
    /// </summary>
    public static class CategoryFactory
    {

        /// <summary>
        /// The dictionary keys are the category option keys, and their order gives the dropdown
        /// order. The headings are localization terms.
        /// </summary>
        private static readonly Dictionary<string, ICategorizer> CategoryNameToCategorizer =
            new Dictionary<string, ICategorizer>
            {
                {"Dive Mode", new ModeCategorizer {AllResultsHeading = "dive_stats/all_dive_modes"}},
                {
                    "Location", new GroupByCategorizer
                    {
                        AllResultsHeading = "dive_stats/all_locations",
                        KeySelector = log => log.DiveLogDetails.Location.Value
                    }
                },
                {
                    "Site", new GroupByCategorizer
                    {
                        AllResultsHeading = "dive_stats/all_sites",
                        KeySelector = log => log.DiveLogDetails.Site.Value
                    }
                },
                {
                    "Environment", new GroupByCategorizer
                    {
                        AllResultsHeading = "dive_stats/all_environments",
                        KeySelector = log => log.DiveLogDetails.Environment.Value
                    }
                },
                {
                    "Buddy", new GroupByCategorizer
                    {
                        AllResultsHeading = "dive_stats/all_buddies",
                        KeySelector = log => log.DiveLogDetails.Buddy.Value
                    }
                },
                {
                    "Year Month", new GroupBySortedCategorizer
                    {
                        AllResultsHeading = "dive_stats/all_dives",
                        KeySelector = log => $"{log.DiveLogDetails.DiveDate.Year}-{log.DiveLogDetails.DiveDate.Month:00}"
                    }
                },
                {
                    "Year", new GroupBySortedCategorizer
                    {
                        AllResultsHeading = "dive_stats/all_dives",
                        KeySelector = log => $"{log.DiveLogDetails.DiveDate.Year}"
                    }
                },
                {
                    "Dive Computer", new GroupByCategorizerWithCustomHeaders
                    {
                        AllResultsHeading = "dive_stats/all_dive_computers",
                        KeySelector = log => log.DiveLogDetails.SerialNumber,
                        HeadingStringSelector = logs =>
                        {
                            // Relies on every group passed in being non-empty. Groups from GroupBy
                            // always are.
                            var firstDive = logs.First();
                            // Example: a dive computer's product name followed by its serial
                            // number in parentheses.
                            return $"{DiveLogProductUtil.FriendlyProductName(firstDive.FinalLog)} ({firstDive.DiveLogDetails.SerialNumber})";
                        }
                    }
                }
            };
    
        /// <summary>
        /// The categoryModeName is both the lookup key and the CategoryModeName stored on the
        /// returned model. An unrecognized name still returns a model, built by the fallback
        /// categorizer, instead of throwing. A null name throws from the dictionary lookup.
        /// </summary>
        public static CategoryModel CreateCategory(string categoryModeName, List<DiveLog> diveLogs)
        {
            return GetCategorizer(categoryModeName).GetCategoryModel(diveLogs, categoryModeName);
        }

        public static List<string> GetCategorizerNames()
        {
            // A new list is built on each call, so callers can reorder or change it without
            // affecting the table or later calls.
            return CategoryNameToCategorizer.Keys.ToList();
        }

        private static ICategorizer GetCategorizer(string categoryModeName)
        {
            // An unknown name falls back to a fresh ModeCategorizer whose AllResultsHeading is not
            // set.
            if (CategoryNameToCategorizer.ContainsKey(categoryModeName))
                return CategoryNameToCategorizer[categoryModeName];

            // Only logs to the Unity console, and execution continues with the fallback, so a
            // misspelled option name shows up as an error message rather than an exception.
            Debug.LogError($"categoryModeName: {categoryModeName} is not a recognized category. defaulting to Mode");
            return new ModeCategorizer();
        }

    }
}
