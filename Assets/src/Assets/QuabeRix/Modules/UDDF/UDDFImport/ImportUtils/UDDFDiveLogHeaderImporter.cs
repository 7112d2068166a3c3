/*
 * Builds the header record for one imported UDDF dive. BuildHeader creates an empty DiveLogHeader
 * and fills it through private helpers called in a set order. Each helper reads the dive, the
 * whole UDDF document or the data already resolved from its links. Absent or unreadable values
 * fall back to fixed defaults, and note lookups return -1 for "not found". Order matters where a
 * later step overwrites an earlier one.
 */
using Assets.Scripts.Extensions;
using Assets.QuabeRix.Modules.UDDF.UDDFImport.UDDFReferencedDiveData;
using Castle.Core.Internal;
using DiveLogModels;
using CalraTo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using uddf_3_2_3;
using Mode = CoreParserUtilities.Enums.DiveMode;

namespace Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils
{
    public static class UDDFDiveLogHeaderImporter
    {
        public static DiveLogHeader BuildHeader(DiveLog diveLog, uddf diveUddf, diveType dive, ReferencedUDDFDiveData referencedUddfDiveData)
        {
            var diveHeader = new DiveLogHeader();

            // A missing or non-numeric dive number leaves 0 instead of failing the import.
            if (!Int32.TryParse(dive.informationbeforedive.divenumber, out diveHeader.DiveNumber))
            {
                diveHeader.DiveNumber = 0;
            }

            // This sub-mode comes from the tank gases, and SetDiveMode below may replace it with a
            // value from the after-dive notes, so these two calls must stay in this order.
            diveHeader.OCRecSubMode = GetOCRecSubMode(dive, referencedUddfDiveData);
            diveHeader.AI_Mode = GetAiMode(dive);
            diveHeader.CnsPercent = (int)referencedUddfDiveData.StartCNS;
            diveHeader.DiveAutoIncValue = dive?.informationbeforedive?.internaldivenumber?.IntTryParseOrDefault(0) ?? 0;
            // Example: 101325 Pa / 100 = 1013.25, rounded to 1013 mbar.
            diveHeader.SurfacePressure = (int)Math.Round(dive.informationbeforedive.surfacepressure / 100f); // pascals to millibars
            diveHeader.Salinity = GetSalinity(diveUddf, dive);
            SetDepthAndTemp(diveHeader);
            SetDiveMode(diveHeader, diveUddf, referencedUddfDiveData);
            // Taken once SetDiveMode has set Mode, so DisplayMode is the imported dive mode.
            diveHeader.DisplayMode = diveHeader.Mode;
            // Besides the header's serial, firmware and battery fields, this also sets DbVersion
            // on the DiveLog itself.
            SetHeaderComputerDetails(diveLog, diveHeader, referencedUddfDiveData);
            SetDiveTimeValues(diveHeader, diveUddf, dive, referencedUddfDiveData);
            SetDecoModel(diveHeader, dive, referencedUddfDiveData);
            PopuplateO2SensorRebreatherStatus(referencedUddfDiveData, diveHeader);
            // Gas slots are chosen from the resolved data's DiveMode, not from the header's Mode
            // set above.
            UDDFGasMixImport.PopulateGassesFromGasMixes(diveHeader, referencedUddfDiveData);
            diveHeader.LastStopDepth = (int)referencedUddfDiveData.LastStopDepth * 100;
            diveHeader.LowPPO2Setpoint = 0;
            diveHeader.HighPPO2Setpoint = 0;
            return diveHeader;
        }

        private static void SetDepthAndTemp(DiveLogHeader header)
        {
            // UDDF holds metres, and its kelvins are read as Celsius: the header says so (feet and Fahrenheit showed a 10 m dive as 3 m).
            header.DepthUnitSystem = (int)DepthUnit.Meters;
            header.DiveSampleUnitSystem = header.DepthUnitSystem;
            header.TempUnitSystem = (int)TempUnit.Celsius;
        }

        /// <summary>
        /// Starts from the UDDF dive mode, then lets a digit found in the after-dive notes override
        /// the mode and the OC/rec sub-mode; a lookup result of -1 means no override.
        /// </summary>
        private static void SetDiveMode(DiveLogHeader header, uddf diveUddf, ReferencedUDDFDiveData referencedUddfDiveData)
        {
            header.Mode = ConvertDiveMode(referencedUddfDiveData);
            var shearwaterDiveMode = GetShearwaterDiveModeFromObservation(diveUddf);
            if (shearwaterDiveMode >= 0) { header.Mode = shearwaterDiveMode; }
            var ocrecSubMode = GetOCRecSubmodeFromObservation(diveUddf);
            if (ocrecSubMode >= 0) { header.OCRecSubMode = ocrecSubMode; }
        }

        /// <summary>
        /// Gradient factors are set only for the Bühlmann model and only when its parameters were
        /// resolved; otherwise the header keeps its defaults. The casts drop any fraction.
        /// </summary>
        private static void SetDecoModel(DiveLogHeader header, diveType dive, ReferencedUDDFDiveData refData)
        {
            header.DecoModel = UDDFDecoModelImportData.GetDecoModelInt(dive);
            if (header.DecoModel == (int)DecoModel.Buhlmann)
            {
                if (refData.BuehlmannDecoModel == null) return;
                header.GradientFactorHigh = (int)refData.BuehlmannDecoModel.gradientfactorhigh;
                header.GradientFactorLow = (int)refData.BuehlmannDecoModel.gradientfactorlow;
            }
        }

        private static int GetShearwaterDiveModeFromObservation(uddf diveUddf)
            => GetDiveModeDataFromObservationWithKey(diveUddf, UDDFNoteKeys.UDDFTordefenDiveModeKey);

        public static int GetOCRecSubmodeFromObservation(uddf diveUddf)
            => GetDiveModeDataFromObservationWithKey(diveUddf, UDDFNoteKeys.UDDFTordefenOCRecSubModeKey);

        /// <summary>
        /// Reads the notes of the first dive in the first profile-data group and stops at the first
        /// note containing the key. Only the one character right after the key is parsed, so
        /// results run from 0 to 9. If the text after the key starts with "7", the result is 7. A
        /// letter, or nothing after the key, gives -1, as do absent notes.
        /// </summary>
        private static int GetDiveModeDataFromObservationWithKey(uddf diveUddf, string uddfKey)
        {
            var observation = diveUddf.profiledata[0]?.dive[0]?.informationafterdive;
            if (observation == null) return -1;
            var notes = observation.observations?.notes;
            if (notes == null) return -1;
            foreach (var noteObj in notes)
            {
                if (noteObj is string noteString && noteString.Contains(uddfKey))
                {
                    var keyValuePair = noteString.Split(new string[] { uddfKey }, StringSplitOptions.None);
                    try
                    {
                        var character = keyValuePair[1][0];
                        return int.Parse(character.ToString());
                    }
                    catch
                    {
                        return -1;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Each key starts at -1 and takes the integer found after it in a note; a later note with
        /// the same key overwrites an earlier one. The text after the key is cut at the first ':',
        /// so "42:x" gives 42. Negative numbers count as missing in the &gt; -1 checks below.
        /// </summary>
        private static void SetHeaderComputerDetails(DiveLog diveLog, DiveLogHeader header, ReferencedUDDFDiveData referencedUddfDiveData)
        {
            var diveComputer = referencedUddfDiveData?.diveComputer;
            header.ComputerSerialString = referencedUddfDiveData?.diveComputer?.serialnumber;
            header.ComputerSerialNumber = GetSerialNumberFromUddfSerialString(header.ComputerSerialString);
            var notes = diveComputer?.notes;
            // With no notes the method returns here, leaving firmware, battery, language and the
            // DiveLog's DbVersion untouched.
            if (notes == null) { return; }
            var headerKeysToFind = new List<string>() {
                UDDFNoteKeys.UDDFFirmwareVersionKey,
                UDDFNoteKeys.UDDFLogVersionKey,
                UDDFNoteKeys.UDDFBatteryTypeKey,
                UDDFNoteKeys.UDDFBatteryVoltageKey,
                UDDFNoteKeys.UDDFDatabaseVersionKey,
                UDDFNoteKeys.UDDFOemKey,
                UDDFNoteKeys.UDDFLanguageKey
            };
            var headerValues = new Dictionary<string, int>();
            for (int i = 0; i < headerKeysToFind.Count; i++)
            {
                headerValues.Add(headerKeysToFind[i], -1);
            }
            foreach (var noteObj in notes)
            {
                if (noteObj is string noteString)
                {
                    foreach (var keyToFind in headerKeysToFind)
                    {
                        if (noteString.Contains(keyToFind))
                        {
                            var keyValuePair = noteString.Split(new string[] { keyToFind }, StringSplitOptions.None);
                            if (keyValuePair.Length == 0) continue;
                            if (keyValuePair[1].IsNullOrEmpty()) continue;
                            var tryParseSuccess = int.TryParse(keyValuePair[1].Split(':')[0], out var result);
                            headerValues[keyToFind] = tryParseSuccess ? result : -1;
                        }
                    }
                }
            }

            // Fallbacks for absent keys: database version 0, log version 13, alkaline battery,
            // voltage 0, OEM and language -1.
            diveLog.DbVersion = (uint)(headerValues[UDDFNoteKeys.UDDFDatabaseVersionKey] > -1 ? headerValues[UDDFNoteKeys.UDDFDatabaseVersionKey] : 0);
            header.FirmwareVersion = (uint)(headerValues[UDDFNoteKeys.UDDFFirmwareVersionKey] > -1 ? headerValues[UDDFNoteKeys.UDDFFirmwareVersionKey] : -1);
            header.LogVersion = headerValues[UDDFNoteKeys.UDDFLogVersionKey] > -1 ? headerValues[UDDFNoteKeys.UDDFLogVersionKey] : 13;
            header.BatteryType = headerValues[UDDFNoteKeys.UDDFBatteryTypeKey] > -1 ? headerValues[UDDFNoteKeys.UDDFBatteryTypeKey] : (int)BatteryType.Alkaline;
            // Voltage is held in hundredths: 375 becomes 3.75.
            header.InternalBatteryVoltage = headerValues[UDDFNoteKeys.UDDFBatteryVoltageKey] > -1 ? headerValues[UDDFNoteKeys.UDDFBatteryVoltageKey] / 100f : 0;
            header.Oem = headerValues[UDDFNoteKeys.UDDFOemKey] > -1 ? headerValues[UDDFNoteKeys.UDDFOemKey] : -1;
            header.Language = headerValues[UDDFNoteKeys.UDDFLanguageKey] > -1 ? headerValues[UDDFNoteKeys.UDDFLanguageKey] : -1;
        }

        /// <summary>
        /// Converts the surface interval from seconds to whole minutes (5400 gives 90) and the
        /// sample rate from seconds to milliseconds (2 gives 2000).
        /// </summary>
        private static void SetDiveTimeValues(DiveLogHeader header, uddf diveUddf, diveType dive, ReferencedUDDFDiveData referencedUddfDiveData)
        {
            header.Timestamp = dive.informationbeforedive.datetime.ToUnixTimeStamp();
            header.SurfaceTime = GetPassedTimeInSeconds(dive.informationbeforedive) / 60;
            header.SampleRateMs = referencedUddfDiveData.SampleRateSeconds * 1000;
            header.TotalOnTimeInSeconds = (int)dive.informationafterdive.desaturationtime;
            // With no link or no matching site, the time-zone offset is 0.
            var siteReference = dive.informationbeforedive?.link?.MatchLinkToReferencedData(diveUddf?.divesite?.site);
            header.TimeZoneOffsetInMinutes = GetTimeZoneMinuteOffset(siteReference);
        }

        /// <summary>
        /// The offset is given in hours; multiplying by 60 and casting truncates toward zero, so
        /// 5.5 gives 330 and -3.5 gives -210.
        /// </summary>
        private static int GetTimeZoneMinuteOffset(siteType site)
        {
            var timeZoneDisplacementInHours = site?.geography?.timezone;
            var timeZoneDisplacementInMinutes = (int)((timeZoneDisplacementInHours ?? 0f) * 60);
            return timeZoneDisplacementInMinutes;
        }

        /// <summary>
        /// Only the first rebreather is read. A sensor flag is true when that entry exists and has
        /// a model, so a rebreather listing two sensors leaves sensor 3 false. With no rebreathers,
        /// no flag is touched.
        /// </summary>
        private static void PopuplateO2SensorRebreatherStatus(ReferencedUDDFDiveData refData, DiveLogHeader header)
        {
            if (refData.Rebreathers == null || !refData.Rebreathers.Any()) return;
            header.O2Sensor1Status = refData.Rebreathers[0]?.o2sensor?.ElementAtOrDefault(0)?.model != null ? true : false;
            header.O2Sensor2Status = refData.Rebreathers[0]?.o2sensor?.ElementAtOrDefault(1)?.model != null ? true : false;
            header.O2Sensor3Status = refData.Rebreathers[0]?.o2sensor?.ElementAtOrDefault(2)?.model != null ? true : false;
        }

        /// <summary>
        /// Prefers the linked calculate-profile density, truncated (1025.6 gives 1025). Otherwise
        /// the linked site's environment name decides: "ocean" gives 1020; "lake", "river" or
        /// "pool" gives 1000, and that check wins if both match. Anything else, or no site, gives
        /// 0.
        /// </summary>
        private static int GetSalinity(uddf diveUddf, diveType dive)
        {
            int salinity = 0;
            var referencedCalculateProfile = dive.informationbeforedive?.link?.MatchLinkToReferencedData(diveUddf.tablegeneration?.calculateprofile);
            if (referencedCalculateProfile != null)
            {
                salinity = referencedCalculateProfile.density > 0 ? (int)referencedCalculateProfile.density : salinity;
                if (salinity > 0) return salinity;
            }
            var divesiteReference = dive.informationbeforedive.link.MatchLinkToReferencedData(diveUddf?.divesite?.site);
            var environment = divesiteReference != null ? (int)divesiteReference.environment : (int)environmentType.unknown;
            string environmentString = UDDFConversionDicts.UddfEnvironmentDict.TryGetValueOrDefault(environment, "");
            if (environmentString.ToLower().Contains("ocean")) { salinity = 1020; }
            if (environmentString.ToLower().Contains("lake") ||
                environmentString.ToLower().Contains("river") ||
                environmentString.ToLower().Contains("pool")) { salinity = 1000; }
            return salinity > 0 ? salinity : 0;
        }

        /// <summary>
        /// Any mode not listed, apnoe included, becomes OC.
        /// </summary>
        private static int ConvertDiveMode(ReferencedUDDFDiveData refData)
        {
            switch (refData.DiveMode)
            {
                case divemodeType.apnea:
                    return (int)Mode.Freedive;
                case divemodeType.closedcircuit:
                    return (int)Mode.CC;
                case divemodeType.semiclosedcircuit:
                    return (int)Mode.SCR;
                case divemodeType.opencircuit:
                    return (int)Mode.OC;
            }
            return (int)Mode.OC;
        }

        /// <summary>
        /// Air-integrated only when the first tank has a start pressure above zero; later tanks are
        /// not checked.
        /// </summary>
        private static int GetAiMode(diveType dive)
        {
            int mode = (int)AiModes.None;
            if (dive.tankdata != null && dive.tankdata.Length > 0)
            {
                mode = dive.tankdata[0].tankpressurebegin > 0 ? (int)AiModes.AI : (int)AiModes.None;
            }
            return mode;
        }

        /// <summary>
        /// The first tank whose linked mix meets a rule decides. An O2 of 21 percent gives Diluent.
        /// An O2 above 0.21 and below 0.4 (say 0.32) gives Bailout. O2, N2 and He all above zero
        /// gives Trimix. Otherwise the reference name is tested case-sensitively for "air",
        /// "nitrox", then "nx". Unlinked or unmatched tanks are skipped, and the default is
        /// Diluent.
        /// </summary>
        private static int GetOCRecSubMode(diveType dive, ReferencedUDDFDiveData refData)
        {
            if (dive.tankdata == null) return (int)OCRecSubmodes.Diluent;
            foreach (tankdataType tank in dive.tankdata)
            {
                string gasMixReferenceName = null;
                if (tank.link != null)
                {
                    var tankLink = tank.link[0];
                    gasMixReferenceName = tankLink.@ref;
                    var mixReference = refData.GasMixes?.Where(mix => mix.Key == gasMixReferenceName)
                            .Select(item => item.Value).FirstOrDefault();
                    if (mixReference != null)
                    {
                        if (mixReference.o2.ToIntPercent() == 21) return (int)OCRecSubmodes.Diluent;
                        if (mixReference.o2 > 0.21 && mixReference.o2 < 0.4)
                            return (int)OCRecSubmodes.Bailout;
                        if (mixReference.o2 > 0 && mixReference.n2 > 0 && mixReference.he > 0) return (int)OCRecSubmodes.Trimix;
                        if (gasMixReferenceName.Contains("air")) return (int)OCRecSubmodes.Diluent;
                        if (gasMixReferenceName.Contains("nitrox")) return (int)OCRecSubmodes.Bailout;
                        if (gasMixReferenceName.Contains("nx")) return (int)OCRecSubmodes.Trimix;
                    }
                }
            }
            return (int)OCRecSubmodes.Diluent;
        }

        /// <summary>
        /// Returns 0 when the interval is absent or cannot be parsed, -1 when UDDF marks it as
        /// infinity, otherwise the seconds truncated. The parse uses the current culture.
        /// </summary>
        private static int GetPassedTimeInSeconds(informationbeforediveType informationbeforediveType)
        {
            if (informationbeforediveType.surfaceintervalbeforedive == null)
            {
                return 0;
            }
            var surfaceIntervalString = informationbeforediveType.surfaceintervalbeforedive.Item;
            if (informationbeforediveType.surfaceintervalbeforedive?.ItemElementName == ItemChoiceType2.infinity)
            {
                return -1;
            }
            if (float.TryParse(surfaceIntervalString, out var floatValue))
            {
                return (int)floatValue;
            }
            else { LogManager.Trace("Unable to parse value " + surfaceIntervalString, LogManager.LOGLEVEL.ERROR); }
            return 0;
        }

        /// <summary>
        /// Decimal is tried before hexadecimal, so "1234" stays 1234 while "A1B2" becomes 41394;
        /// null or other text gives 0.
        /// </summary>
        private static long GetSerialNumberFromUddfSerialString(string uddfSerialNumberString)
        {
            if (long.TryParse(uddfSerialNumberString, out long parseResult)) return parseResult;
            if (long.TryParse(uddfSerialNumberString, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out parseResult)) return parseResult;
            return 0;
        }
    }
}
