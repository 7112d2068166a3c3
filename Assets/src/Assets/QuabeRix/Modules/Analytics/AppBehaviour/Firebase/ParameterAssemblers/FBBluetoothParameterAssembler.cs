/*
 * Builds the parameter dictionaries for Bluetooth analytics events from a linked dive computer.
 * Each public assembler starts a fresh dictionary and calls private helpers that add distinct
 * keys, so Dictionary.Add never meets a duplicate. String values pass through FBParamDebugUtil, so
 * debug builds carry a _debug suffix. A connection reports the model, the firmware category, an
 * optional language and the Bluetooth path; a dive download reports only the model and the path.
 */
using Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.ParameterAssemblers;
using QuabeRix.Modules.DiveComputer.Persistence;
using Castle.Core.Internal;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Analytics.AppBehaviour.Firebase.ParameterAssemblers
{
    static class FBBluetoothParameterAssembler
    {
        /// <summary>
        /// diveComputer is dereferenced without a null check in both assemblers, so callers must
        /// supply one.
        /// </summary>
        internal static Dictionary<string, object> AssembleBluetoothConnectedParams(BluetoothEvents bluetoothEvent, CachedLinkedDevice diveComputer, bool isLegacy)
        {
            var parameters = new Dictionary<string, object>();

            AddModelName(parameters, diveComputer);
            AddFirmwareVersionAndLanguage(parameters, diveComputer);
            AddLegacyParam(parameters, isLegacy);

            return parameters;
        }

        internal static Dictionary<string, object> AssembleBluetoothDiveDownloadParams(BluetoothEvents bluetoothEvent, CachedLinkedDevice diveComputer, bool isLegacy)
        {

            var parameters = new Dictionary<string, object>();

            AddModelName(parameters, diveComputer);
            AddLegacyParam(parameters, isLegacy);

            return parameters;
        }

        private static void AddModelName(Dictionary<string, object> targetParameters, CachedLinkedDevice diveComputer)
        {
            // A missing device name is reported as unknown, or as unknown_debug in debug builds.
            var modelName = FBParamDebugUtil.ModifyStringForDebugBuild(diveComputer.DeviceName ?? "unknown");

            targetParameters.Add(FBQualitativeParams.computerType.ToString(), modelName);
        }

        private static void AddFirmwareVersionAndLanguage(Dictionary<string, object> targetParameters, CachedLinkedDevice diveComputer)
        {
            // The category depends on the device name as well, since the name selects the watch or
            // the computer scale.
            var firmwareVersion = FirebaseDataAggregationUtil.ConvertFirmwareVersionIntoCategory(diveComputer.FirmwareVersion, diveComputer.DeviceName);
            firmwareVersion = FBParamDebugUtil.ModifyStringForDebugBuild(firmwareVersion);
            targetParameters.Add(FBQualitativeParams.firmwareVersion.ToString(), firmwareVersion);

            //We do all of these checks because certain versions of firmware did not append the firmwarelanguage.
            if (!diveComputer.FirmwareLanguage.IsNullOrEmpty())
            {
                var firmwareLanguage = FBParamDebugUtil.ModifyStringForDebugBuild(diveComputer.FirmwareLanguage);
                targetParameters.Add(FBQualitativeParams.language.ToString(), firmwareLanguage);
            }
        }

        private static void AddLegacyParam(Dictionary<string, object> targetParameters, bool isLegacy)
        {
            // The flag only selects one of two fixed labels, and no debug suffix is applied to it.
            var stringName = isLegacy ? "LegacyBTPath" : "NewBTPath";
            targetParameters.Add(FBQualitativeParams.genericType.ToString(), stringName);
        }
    }
}
