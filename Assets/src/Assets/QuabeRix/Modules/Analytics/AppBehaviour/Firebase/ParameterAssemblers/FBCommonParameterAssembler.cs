/*
 * Adds parameters shared by several event types to a dictionary the caller owns; those keys must
 * not already be present, since Dictionary.Add throws on duplicates.
 */
using QuabeRix.Modules.DiveComputer.Persistence;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.ParameterAssemblers
{
    static class FBCommonParameterAssembler
    {

        internal static void AddDiveCountStats(Dictionary<string, object> targetParams, int diveCount)
        {
            // The raw count goes in as a number with no debug suffix, next to its range, for
            // example 42 alongside 11-50.
            targetParams.Add(FBQuantitativeParams.diveCount.ToString(), diveCount);

            var diveRange = FirebaseDataAggregationUtil.ConvertDiveCountIntoCategory(diveCount);
            diveRange = FBParamDebugUtil.ModifyStringForDebugBuild(diveRange);
            targetParams.Add(FBQualitativeParams.diveNumRange.ToString(), diveRange);
        }

        internal static void AddPlatformAsParam(Dictionary<string, object> targetParameters)
        {
            targetParameters.Add(FBQualitativeParams.platform.ToString(), Application.platform.ToString());
        }
    }
}
