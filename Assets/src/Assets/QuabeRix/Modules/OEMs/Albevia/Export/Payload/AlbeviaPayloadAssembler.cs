/*
 * Builds the JSON body for one dive upload in three passes over a new AlbeviaWebPayload: header
 * and user identity, then per-sample arrays, then options from the dive header. Serialization
 * drops null fields, so members never set, such as the wetsuit size and thickness, are absent from
 * the JSON rather than sent as null.
 */
using System.Collections.Generic;
using Castle.Core.Internal;
using CoreParserUtilities;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using Newtonsoft.Json;
using RalbeVia;
using UnityEngine;
using UnityEngine.Assertions;
using static Assets.Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogEnvironmentUtils;
using CalraTo;

namespace Assets.QuabeRix.Modules.OEMs.Albevia.Export.Payload
{
    static class AlbeviaPayloadAssembler
    {
        public static string CreateAlbeviaWebPayload(UserAccounts userProfiles, DiveLog diveLog, List<DiveLogSample> diveLogSamples)
        {
            AlbeviaWebPayload payload = InitializePayloadWithUserDetails(userProfiles, diveLog, diveLogSamples);
            PopulatePayloadWithSampleValues(payload, diveLog, diveLogSamples);
            AppendOptionsToPayload(payload, diveLog);
            // Because we are using json null ignore must be used to make sure optional definitions are not sent if they are not wanted
            JsonSerializerSettings serializerSettings = new JsonSerializerSettings {NullValueHandling = NullValueHandling.Ignore };
            return JsonConvert.SerializeObject(payload, serializerSettings);
        }

        private static AlbeviaWebPayload InitializePayloadWithUserDetails(UserAccounts userProfiles, DiveLog diveLog, List<DiveLogSample> diveLogSamples)
        {
            // startTime is the header timestamp cast to int.
            AlbeviaWebPayload payload = new AlbeviaWebPayload
            {
                diveComputerId = DiveLogSerialNumberUtil.GetSerialNumberToHex(diveLog),
                diveComputerType = DiveLogProductUtil.FriendlyProductName(diveLog.FinalLog),
                startTime = (int)diveLog.DiveLogHeader.Timestamp,
                diveId = DiveLogSerialNumberUtil.GetDiveID(diveLog)
            };

            UserAccount userAccount = userProfiles.GetLastActiveUser();
            // An account without an identity id falls back to the device's unique identifier.
            string userIdentity = userAccount.IdentityId.IsNullOrEmpty() ? Settings.DeviceUniqueIdentifier : userProfiles.GetLastActiveUser().IdentityId;
            payload.userId = userIdentity;
            payload.userName = userAccount.Config.Email;
            // This is integer division: a 1500 ms sample rate becomes an interval of 1, and any
            // rate under 1000 ms becomes 0.
            payload.interval = diveLog.DiveLogHeader.SampleRateMs / 1000;

            return payload;
        }

        private static void PopulatePayloadWithSampleValues(AlbeviaWebPayload payload, DiveLog diveLog, List<DiveLogSample> diveLogSamples)
        {
            List<float> depthList = new List<float>();
            List<float> pressureList = new List<float>();
            List<float> temperatureList = new List<float>();
            List<float> zeroEventList = new List<float>();
            List<string> eventsDiagnostic = new List<string>();

            // The previous sample's pressure is passed to GetUsableSamplePressureValue; before the
            // first sample it is -1.
            float prevPressure = -1f;

            for (int i = 0; i < diveLogSamples.Count; i++)
            {
                // Samples carrying raw bytes feed only zeroEvents, and only when their time is
                // positive. All other samples add one entry each to the depth, pressure,
                // temperature and diagnostic lists, so those four stay index-aligned with each
                // other but not with zeroEvents.
                if (diveLogSamples[i].RawBytes != null)
                {
                    float time = AlbeviaUtil.GetBuoyancyResetTimepoint(diveLog, diveLogSamples[i]);

                    if (time > 0f)
                    {
                        zeroEventList.Add(time);
                    }
                }
                else
                {
                    float pressureInBar = AlbeviaUtil.GetUsableSamplePressureValue(diveLogSamples[i], prevPressure);
                    pressureList.Add(pressureInBar);

                    prevPressure = pressureInBar;

                    float depthInM = UnitConverter.ConvertDepth(diveLogSamples[i].Depth, diveLog.DiveLogHeader.DepthUnitSystem, 0);
                    depthList.Add(depthInM);

                    // The source temperature unit comes from the dive's depth unit system, and the
                    // Celsius result is truncated to whole degrees before being stored as a float.
                    int temperatureInC = (int)UnitConverter.ConvertTemperature(ParsingUtil.CorrectByteForNegativeTemperature(diveLogSamples[i].WaterTemperature), Settings.ToTemperatureUnits((SettingDefinitions.LengthUnits)diveLog.DiveLogHeader.DepthUnitSystem), SettingDefinitions.TemperatureUnits.CELSIUS);
                    temperatureList.Add(temperatureInC);

                    // Diagnostic strings are upper-cased before they are added.
                    eventsDiagnostic.Add(AlbeviaUtil.AlbeviaPumpstatusToString(diveLogSamples[i].AlbeviaPumpingStatus).ToUpper());
                }
            }

            payload.depthValuesMeter = depthList.ToArray();
            payload.pressureValuesBar = pressureList.ToArray();
            payload.waterTemperatureCelsius = temperatureList.ToArray();
            payload.zeroEvents = zeroEventList.ToArray();
            payload.eventsDiagnostic = eventsDiagnostic.ToArray();
            
        }

        private static void AppendOptionsToPayload(AlbeviaWebPayload payload, DiveLog diveLog)
        {
            AlbeviaPayloadOptions options = new AlbeviaPayloadOptions();
            options.additionalWeight = diveLog.DiveLogHeader.AlbeviaAdditionalWeight;
            options.bladderVolume = diveLog.DiveLogHeader.AlbeviaTankSize;
            options.bodyWeight = diveLog.DiveLogHeader.AlbeviaBodyWeight;
            // waterType is always the literal "salt" or "fresh", chosen from the header salinity.
            options.waterType = IsSaltWater(diveLog.DiveLogHeader.Salinity) ? "salt" : "fresh";
            options.wetsuitBuoyancy = diveLog.DiveLogHeader.AlbeviaExposureSuitBuoyancy;
            options.wetsuitType = "CUSTOM";

            payload.options = options;
        }
    }
}
