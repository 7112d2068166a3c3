/*
 * Tags analytics string values with a _debug suffix in debug builds, keeping test data apart;
 * FBAPIScreenEventConverter strips that suffix again when it buckets screen names.
 */
using UnityEngine;


namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.ParameterAssemblers
{
    class FBParamDebugUtil
    {
        internal static string ModifyStringForDebugBuild(string stringToModify)
        {
            if (Debug.isDebugBuild) return stringToModify + "_debug";
            return stringToModify;
        }

        internal static void ShowDebugParamLine(string eventName, string userName, string parametersJSON)
        {
        }
    }
}
