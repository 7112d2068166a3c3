/*
 * Builds the parameter dictionaries for user account events, each in a fresh dictionary so keys
 * never collide.
 */
using Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.ParameterAssemblers;
using QuabeRix.Modules.DiveComputer.Persistence;
using RalbeVia;
using Castle.Core.Internal;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.ParameterAssemblers
{
    static class FBUserParameterAssembler
    {
        internal static Dictionary<string, object> AssembleUserLoginParams(UserActions userAction)
        {
            var genericParameters = new Dictionary<string, object>();

            // The display language falls back to unknown when unset, and carries the _debug suffix
            // in debug builds.
            var language = FBParamDebugUtil.ModifyStringForDebugBuild(Settings.DisplayLanguage ?? "unknown");
            genericParameters.Add(FBQualitativeParams.language.ToString(), language);

            FBCommonParameterAssembler.AddPlatformAsParam(genericParameters);

            return genericParameters;
        }

        internal static Dictionary<string, object> CreateParametersForUserAction(string customValue)
        {
            var myParameters = new Dictionary<string, object>();

            // A null or empty value records a count of 1 under frequency. Any other value is
            // stored verbatim as genericType, without the debug suffix, so exactly one key is
            // added.
            if (customValue.IsNullOrEmpty())
            {
                myParameters.Add(FBQuantitativeParams.frequency.ToString(), 1);
            }
            else //This is likely just a TordefenPlatform, so its lower cardinality.
            {
                myParameters.Add(FBQualitativeParams.genericType.ToString(), customValue);
            }

            return myParameters;
        }
    }
}
