/*
 * Converts between the app's dive log model and the UDDF 3.2.3 object graph, in both directions.
 * ToUDDF builds the gas mix definitions first, because the sample builder links each gas switch to
 * a mix id from that array. It then builds samples, deco data and tank data, and nests them in a
 * single-dive document whose ids are derived from the log's dive id, product name and serial
 * string. ToDiveLogs goes the other way: every dive of every repetition group becomes a new
 * DiveLog holding per-sample depth, time, temperature and up to two tank pressures, plus a few
 * header and footer fields. The model stores pressures in psi and temperatures in Celsius, while
 * the UDDF side uses pascal and kelvin, and each direction converts accordingly.
 */
using Assets.Scripts.DataModels.Extensions;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.Extensions;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Utility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.FileFormats.Import.UDDF.Extensions
{
    public static partial class DiveLogUDDFExport
    {
        /// <summary>
        /// Builds a complete UDDF document for one dive from the log and its raw sample records.
        /// The steps below run in a fixed order: gas definitions come first, then samples and tank
        /// data, which both receive the gas definitions.
        /// </summary>
        public static uddf_3_2_3.uddf ToUDDF(this DiveLog.DataModel.DiveLog diveLog, DiveLogRecord[] sampleRecords)
        {
            // A single manufacturer instance is reused by both the generator block and the dive
            // computer entry, so both serialize identical manufacturer data.
            uddf_3_2_3.manufacturerType tordefenManufacturer = new uddf_3_2_3.manufacturerType
            {
                id = "Tordefen_Research_Inc",
                name = "Tordefen Research, Inc",
                address = new uddf_3_2_3.addressType
                {
                    city = "Sampletown",
                    country = "Samplecountry",
                    postcode = "00000",
                    province = "Sample Region",
                    street = "1 Example Street"
                },
                contact = new uddf_3_2_3.contactType
                {
                    email = new[] { "info@vendor.example" },
                    fax = new[] { "000-000-0001" },
                    homepage = new[] { "https://vendor.example" },
                    language = new[] { "English" },
                    phone = new[] { "000-000-0000" }
                }
            };

            // The mix ids in this array are the targets of every switchmix link that
            // GetSamplesFromDiveLog writes, so this array must exist before the samples are built.
            uddf_3_2_3.mixType[] uddfGasDefinitions = GetGasDefinitions(diveLog);
            // Produces one waypoint per displayable record, converted to SI units, with gas
            // switches resolved against the definitions above.
            uddf_3_2_3.waypointType[] samples = GetSamplesFromDiveLog(diveLog, sampleRecords, uddfGasDefinitions);
            uddf_3_2_3.uddfDecomodel decoModelData = GetDecoModelData(diveLog.DiveLogHeader);
            uddf_3_2_3.tankdataType[] tankData = GetTankData(diveLog, uddfGasDefinitions);

            // The generator timestamp is the current UTC time with milliseconds removed by
            // RemoveMs, and its version is Unity's Application.version.
            uddf_3_2_3.uddf uddf = new uddf_3_2_3.uddf
            {
                version = "3.2.3",
                gasdefinitions = uddfGasDefinitions,
                generator = new uddf_3_2_3.generator
                {
                    version = Application.version,
                    datetime = System.DateTime.UtcNow.RemoveMs(),
                    name = "Tordefen Cloud Desktop",
                    type = uddf_3_2_3.generatorType.logbook,
                    typeSpecified = true,
                    datetimeSpecified = true,
                    manufacturer = tordefenManufacturer,
                },
                diver = new uddf_3_2_3.diver
                {
                    owner = new uddf_3_2_3.personType
                    {
                        equipment = new uddf_3_2_3.equipmentType
                        {
                            divecomputer = new[] {
                                new uddf_3_2_3.equipmentPieceType {
                                    // The dive computer id is the product name, an underscore and
                                    // the serial string. The equipmentused link inside the dive
                                    // must build exactly the same string, or the reference will
                                    // not resolve.
                                    id = diveLog.FinalLog.ProductName + "_" + diveLog.GetSerialString(),
                                    manufacturer = tordefenManufacturer,
                                    name = diveLog.FinalLog.ProductName,
                                    model = diveLog.FinalLog.ProductName,
                                    serialnumber = diveLog.GetSerialString(),
                                }
                            }
                        }
                    }
                },
                decomodel = decoModelData,
                profiledata = new[]  {
                    new uddf_3_2_3.repetitiongroupType
                    {
                        // The repetition group and the dive inside it carry the same id, the dive
                        // id as text.
                        id = diveLog.DiveID.ToString(),
                        dive = new[] {
                            new uddf_3_2_3.diveType {
                                id = diveLog.DiveID.ToString(),
                                applicationdata = new uddf_3_2_3.applicationdataType {},
                                informationbeforedive = new uddf_3_2_3.informationbeforediveType {
                                    divenumber = diveLog.GetDiveNumber(),
                                    datetime = diveLog.DiveLogDetails.DiveDate,
                                    surfaceintervalbeforedive = GetSurfaceIntervalType(diveLog),
                                    surfacepressure = UnitConverter.PsiToPascal(diveLog.DiveLogHeader.SurfacePressure),
                                    surfacepressureSpecified = diveLog.DiveLogHeader.SurfacePressure!=0,
                                    equipmentused = new uddf_3_2_3.informationbeforediveTypeEquipmentused {
                                        link = new[] {
                                            new uddf_3_2_3.linkType {
                                                // Must match the divecomputer id built above,
                                                // character for character.
                                                @ref = diveLog.FinalLog.ProductName + "_" + diveLog.GetSerialString()
                                            }
                                        }
                                    },
                                    link = new[] {
                                        new uddf_3_2_3.linkType {
                                            // Points to the calculateprofile entry in
                                            // tablegeneration, which builds the same "profile_" +
                                            // DiveID id. For example, dive id 42 gives
                                            // "profile_42" in both places.
                                            @ref = "profile_" + diveLog.DiveID
                                        }
                                    }
                                },
                                informationafterdive = new uddf_3_2_3.informationafterdiveType(){
                                    notes = new []{
                                        diveLog.DiveLogDetails.Notes.ValueOrEmpty(),
                                        diveLog.DiveLogDetails.EnvironmentNotes.ValueOrEmpty(),
                                        diveLog.DiveLogDetails.GasNotes.ValueOrEmpty(),
                                        diveLog.DiveLogDetails.GearNotes.ValueOrEmpty(),
                                        diveLog.DiveLogDetails.IssueNotes.ValueOrEmpty(),
                                    },
                                    greatestdepth = diveLog.DiveLogHeader.DepthUnitsAreMetric()
                                        ? diveLog.DiveLogFooter.MaxDiveDepth
                                        : UnitConverter.FeetToMeters(diveLog.DiveLogFooter.MaxDiveDepth),
                                    averagedepthSpecified = true,
                                    averagedepth = diveLog.DiveLogHeader.DepthUnitsAreMetric() ?
                                        diveLog.AverageDepth :
                                        UnitConverter.FeetToMeters(diveLog.AverageDepth),
                                    diveduration = diveLog.DiveLogFooter.DiveTimeInSeconds,
                                    anysymptoms = new object[][] {
                                        new[] {diveLog.DiveLogDetails.Symptoms.Value}
                                    }
                                },
                                tankdata = tankData,
                                samples = samples
                            }
                        }
                    }
                },
                tablegeneration = new uddf_3_2_3.tablegeneration
                {
                    calculateprofile = new[] {
                        new uddf_3_2_3.baseCalculationType
                        {
                            // Shares its id with the link in informationbeforedive. Density takes
                            // the header's Salinity value unconverted and is always marked as
                            // specified.
                            id = "profile_" + diveLog.DiveID,
                            decomodel = DiveLogUDDFImport.DecoModelToUDDFString(diveLog.DiveLogHeader.DecoModel),
                            density = diveLog.DiveLogHeader.Salinity,
                            densitySpecified = true,
                        }

                    }
                },
            };

            return uddf;
        }

        /// <summary>
        /// Returns a decomodel object with no properties set. None of the switch cases on
        /// header.DecoModel assigns anything, so the result is the same for every DecoModel value.
        /// </summary>
        public static uddf_3_2_3.uddfDecomodel GetDecoModelData(DiveLogHeader header)
        {
            uddf_3_2_3.uddfDecomodel decoModel = new uddf_3_2_3.uddfDecomodel
            {
            };

            switch (header.DecoModel)
            {
                case 0:
                    break;
                case 1:
                    break;
                case 2:
                    break;
                case 3:
                    break;
            }

            return decoModel;
        }

        /// <summary>
        /// Starts from the pressures in the tuple and replaces each one with the matching details
        /// string whenever ConvertUserGasInput_FromStorage_ToPsi can parse it. The parsed value
        /// goes through ConvertTankUnits with PSI and is truncated to int. A negative begin
        /// pressure means there is no tank to report, so the method returns null. A negative end
        /// pressure still yields a tank entry, but with tankpressureendSpecified false. Both
        /// pressures are converted from psi to pascal for UDDF.
        /// </summary>
        private static uddf_3_2_3.tankdataType GetTankData((int beginPressure, string beginPressureRef, int endPressure, string endPressureRef) tData, string detailsPressureBeginStr, string detailsPressureEndStr)
        {
            int beginPressureFromSample = tData.beginPressure;
            int endPressureFromSample = tData.endPressure;

            if (UnitConverter.ConvertUserGasInput_FromStorage_ToPsi(detailsPressureBeginStr, out float detailsPressureBegin))
            {
                beginPressureFromSample = (int)UnitConverter.ConvertTankUnits(detailsPressureBegin, global::Settings.TankUnits.PSI);
            }

            if (UnitConverter.ConvertUserGasInput_FromStorage_ToPsi(detailsPressureEndStr, out float detailsPressureEnd))
            {
                endPressureFromSample = (int)UnitConverter.ConvertTankUnits(detailsPressureEnd, global::Settings.TankUnits.PSI);
            }

            // This check runs after the override, so a parsed details value can rescue a negative
            // begin pressure from the samples.
            if (beginPressureFromSample < 0)
            {
                return null;
            }

            return new uddf_3_2_3.tankdataType
            {
                tankpressurebegin = UnitConverter.PsiToPascal(beginPressureFromSample),
                tankpressureend = UnitConverter.PsiToPascal(endPressureFromSample),
                tankpressureendSpecified = endPressureFromSample >= 0,
            };

        }

        /// <summary>
        /// Adds a mix for each closed-circuit gas 1 to 5 and then each open-circuit gas 1 to 5 that
        /// the header reports as present. The header fields are numbered 0 to 4 while the labels
        /// run 1 to 5. CC mixes take CcMaximumPPO2 and OC mixes take OcMaximumPPO2. If no gas is
        /// present, the result is an empty array.
        /// </summary>
        private static uddf_3_2_3.mixType[] GetGasDefinitions(DiveLog.DataModel.DiveLog diveLog)
        {
            var gasDefinitions = new List<uddf_3_2_3.mixType>();
            var header = diveLog.DiveLogHeader;

            if (header.Has_CC_Gas_1())
            {
                gasDefinitions.Add(GenerateMixType("CC1", header.CcGas0O2Percent, header.CcGas0HePercent, header.CcMaximumPPO2));
            }

            if (header.Has_CC_Gas_2())
            {
                gasDefinitions.Add(GenerateMixType("CC2", header.CcGas1O2Percent, header.CcGas1HePercent, header.CcMaximumPPO2));
            }

            if (header.Has_CC_Gas_3())
            {
                gasDefinitions.Add(GenerateMixType("CC3", header.CcGas2O2Percent, header.CcGas2HePercent, header.CcMaximumPPO2));
            }

            if (header.Has_CC_Gas_4())
            {
                gasDefinitions.Add(GenerateMixType("CC4", header.CcGas3O2Percent, header.CcGas3HePercent, header.CcMaximumPPO2));
            }

            if (header.Has_CC_Gas_5())
            {
                gasDefinitions.Add(GenerateMixType("CC5", header.CcGas4O2Percent, header.CcGas4HePercent, header.CcMaximumPPO2));
            }

            if (header.Has_OC_Gas_1())
            {
                gasDefinitions.Add(GenerateMixType("OC1", header.OcGas0O2Percent, header.OcGas0HePercent, header.OcMaximumPPO2));
            }

            if (header.Has_OC_Gas_2())
            {
                gasDefinitions.Add(GenerateMixType("OC2", header.OcGas1O2Percent, header.OcGas1HePercent, header.OcMaximumPPO2));
            }

            if (header.Has_OC_Gas_3())
            {
                gasDefinitions.Add(GenerateMixType("OC3", header.OcGas2O2Percent, header.OcGas2HePercent, header.OcMaximumPPO2));
            }

            if (header.Has_OC_Gas_4())
            {
                gasDefinitions.Add(GenerateMixType("OC4", header.OcGas3O2Percent, header.OcGas3HePercent, header.OcMaximumPPO2));
            }

            if (header.Has_OC_Gas_5())
            {
                gasDefinitions.Add(GenerateMixType("OC5", header.OcGas4O2Percent, header.OcGas4HePercent, header.OcMaximumPPO2));
            }

            return gasDefinitions.ToArray();
        }

        private static uddf_3_2_3.mixType GenerateMixType(string typeLabel, int o2, int he, double maximumPpo2)
        {
            // we need MixType Element!
            // <mix id="OC1">
            // <o2>0.21</o2>
            // <he>0.0</he>
            // <maximumpo2>1.6</maximumpo2>
            // </mix>
            // as we are converting here, there is a chance there are two gas definitions that may have the same id, which isn't valid,
            // so let's calculate our own.
            string modifiedTypeLabel = $"{typeLabel}:{o2:00}/{he:00}";

            // The header stores whole percentages, and UDDF wants fractions. A label of "OC1" with
            // 21% O2 and 0% He gives the id "OC1:21/00", o2 0.21 and heSpecified false. The
            // maximum ppO2 goes into the Item choice, whose element name is set to maximumpo2.
            return new uddf_3_2_3.mixType
            {
                o2Specified = o2 != 0,
                o2 = o2 / 100f, // percentage to fraction
                heSpecified = he != 0,
                he = he / 100f, // percentage to fraction
                id = modifiedTypeLabel,
                ItemElementName = uddf_3_2_3.ItemChoiceType.maximumpo2,
                Item = (float)maximumPpo2,
            };
        }

        /// <summary>
        /// Reads the header's SurfaceTime as minutes, truncated to int. Values at or above
        /// infinityTime produce the infinity element with no Item. Any other value produces
        /// passedtime in seconds, formatted with the invariant culture so the decimal separator
        /// does not depend on the machine's locale. For example, 90 minutes is written as "5400".
        /// </summary>
        private static uddf_3_2_3.surfaceintervalType GetSurfaceIntervalType(DiveLog.DataModel.DiveLog diveLog)
        {
            int surfaceTimeMinutes = (int)diveLog.DiveLogHeader.SurfaceTime;
            double surfaceTimeSeconds = TimeSpan.FromMinutes(surfaceTimeMinutes).TotalSeconds;
            const int infinityTime = 65535;

            if (surfaceTimeMinutes >= infinityTime)
            {
                return new uddf_3_2_3.surfaceintervalType
                {
                    ItemElementName = uddf_3_2_3.ItemChoiceType2.infinity,
                };
            }

            return new uddf_3_2_3.surfaceintervalType
            {
                ItemElementName = uddf_3_2_3.ItemChoiceType2.passedtime,
                Item = surfaceTimeSeconds.ToString(CultureInfo.InvariantCulture)
            };
        }

        /// <summary>
        /// Expands the raw records into displayable records using the dive duration and sample
        /// rate. Each record is then converted to SI units and mapped to one waypoint. Dive time is
        /// derived from the index, not from the record: with a SampleRateMs of 10000, the first
        /// waypoint is at 10 s and the sixth at 60 s.
        /// </summary>
        private static uddf_3_2_3.waypointType[] GetSamplesFromDiveLog(DiveLog.DataModel.DiveLog diveLog, DiveLogRecord[] diveLogRecords, uddf_3_2_3.mixType[] gasDefinitions)
        {
            var displayableRecords = diveLogRecords.ToDisplayableRecords(
                diveLog.DiveLogFooter.DiveTimeInSeconds,
                diveLog.DiveLogHeader.SampleRateMs);

            var requiredPressSamples = new List<uddf_3_2_3.waypointType>();

            // Tracking starts at 0/0, so the first record with a nonzero gas counts as a switch.
            // That puts a switchmix on the first waypoint and declares the starting gas.
            int previousGasO2Percentage = 0;
            int previousGasHePercentage = 0;

            for (var i = 0; i < displayableRecords.Length; i++)
            {
                // From here on, depth, temperature and stop depths are in SI units, which is what
                // the UDDF fields and GetDecoStop receive.
                var displayRecord = displayableRecords[i].ToSIUnits(diveLog);

                var uddfSample = new uddf_3_2_3.waypointType
                {
                    depth = displayRecord.Depth,
                    divetime = UnitConverter.MsToSeconds((i + 1) * diveLog.DiveLogHeader.SampleRateMs),
                    temperature = UnitConverter.CelsiusToKelvin(displayRecord.WaterTemperature),
                    temperatureSpecified = true,
                    depthSpecified = true,
                    divetimeSpecified = true,
                    tankpressure = GetTankPressuresFromSamples(displayRecord, diveLog),
                    cns = displayRecord.CentralNervousSystemPercentage,
                    cnsSpecified = displayRecord.CentralNervousSystemPercentage != 0,
                    gradientfactor = GetGradientFactor(displayRecord, diveLog),
                    nodecotime = displayRecord.CurrentNoDecoLimit,
                    nodecotimeSpecified = displayRecord.CurrentNoDecoLimit != 0,
                    decostop = GetDecoStop(displayRecord, diveLog),
                };

                if (previousGasO2Percentage != displayRecord.CurrentGasO2Percent ||
                    previousGasHePercentage != displayRecord.CurrentGasHePercent)
                {
                    // gas switched has been detected
                    previousGasO2Percentage = displayRecord.CurrentGasO2Percent;
                    previousGasHePercentage = displayRecord.CurrentGasHePercent;

                    // The lookup compares the mix fractions, turned back into whole percentages by
                    // ToIntPercent, with the record's integer percentages. Array.Find returns the
                    // first match, and CC mixes come before OC mixes in the array.
                    var mix = Array.Find(gasDefinitions, gas =>
                        gas.o2.ToIntPercent() == previousGasO2Percentage &&
                        gas.he.ToIntPercent() == previousGasHePercentage);

                    // The continue skips the Add at the end of the loop, so this record's waypoint
                    // is left out of the samples. The tracked gas was already updated above, so
                    // later records on the same gas are kept, without a switchmix.
                    if (mix == null)
                    {
                        // gas switched - but don't have a definition for it? This shouldn't be as we extract data from
                        // the log itself, so there shouldn't be really a situation where you would *not* have the
                        // gas definition, but let's sleep well
                        continue;
                    }

                    string refId = mix.id;
                    Debug.Log(refId);
                    // The link refers to the mix id, for example "OC1:21/00", which is also listed
                    // in the gasdefinitions section.
                    uddfSample.switchmix = new uddf_3_2_3.linkType
                    {
                        @ref = refId
                    };
                }

                requiredPressSamples.Add(uddfSample);
            }

            // Only the first waypoint carries a divemode. Every later waypoint inherits it,
            // because no switch of mode is written during the dive.
            if (requiredPressSamples.Count > 0)
            {
                var first = requiredPressSamples[0];
                first.divemode = new uddf_3_2_3.waypointTypeDivemode();
                first.divemode.typeSpecified = true;
                // we can go metadata initially depending on diveLog.DiveLogHeader.DiveMode, but it might change during dive
                first.divemode.type = uddf_3_2_3.divemodeType.opencircuit;
                
                // Header modes 0 and 5 map to closed circuit, 4 to semi-closed circuit and 7 to
                // apnea. Modes 1, 2, 3 and 6 map to open circuit, and so does any value not
                // listed, because of the default set above.
                switch (diveLog.DiveLogHeader.Mode)
                {
                    case 1:
                    case 6:
                        first.divemode.type = uddf_3_2_3.divemodeType.opencircuit;
                        break;
                    case 0:
                        first.divemode.type = uddf_3_2_3.divemodeType.closedcircuit;
                        break;
                    case 5:
                        first.divemode.type = uddf_3_2_3.divemodeType.closedcircuit;
                        break;
                    case 4:
                        first.divemode.type = uddf_3_2_3.divemodeType.semiclosedcircuit;
                        break;
                    case 7:
                        first.divemode.type = uddf_3_2_3.divemodeType.apnea;
                        break;
                    case 2:
                        first.divemode.type = uddf_3_2_3.divemodeType.opencircuit;
                        break;
                    case 3:
                        first.divemode.type = uddf_3_2_3.divemodeType.opencircuit;
                        break;
                }
            }

            return requiredPressSamples.ToArray();
        }

        /// <summary>
        /// Gives a stop only when NextStopTime is positive, so a stored stop depth with zero stop
        /// time counts as no decompression. NextStopTime is in minutes and UDDF wants seconds. For
        /// example, a 3-minute stop at 6 m gives decodepth 6 and duration 180. When there is no
        /// stop, null omits the decostop element.
        /// </summary>
        private static uddf_3_2_3.waypointTypeDecostop[] GetDecoStop(DiveLogRecord record, DiveLog.DataModel.DiveLog diveLog)
        {
            // if stopDepth is 0, we have NDL or for Tordefen there is a log that saved value but it was NDL nevertheless - mark it no deco.
            float finalStopDepth = record.NextStopTime > 0 ? record.NextStopDepth : 0 ;
            
            if (finalStopDepth == 0)
            {
                // if deco stop isn't set, we don't have to specify one as uttermost value is 0 depth, 0 sec duration for Tordefen
                return null;
            }

            return new uddf_3_2_3.waypointTypeDecostop[]
            {
                new uddf_3_2_3.waypointTypeDecostop
                {
                    // Tordefen doesn't specify is stop mandatory or not, but the point of having gradient factor high is that we'll be always OK
                    // with being in deco - therefore we will assumw by default it is always mandatory, except we are directed to be explicit in export
                    // whether it was recommended or not by the device.
                    kind = uddf_3_2_3.waypointTypeDecostopKind.mandatory,
                    decodepth = finalStopDepth,
                    duration = record.NextStopTime * 60
                }
            };
        }

        private static uddf_3_2_3.waypointTypeGradientfactor GetGradientFactor(DiveLogRecord record, DiveLog.DataModel.DiveLog diveLog)
        {
            // UDDF has GF high and GF time so it is specified what we what to use for what proportional time of deco process. But we don't have
            // such a setting, so we don't send

            if (record.Gf99 == 0xFF) // signalize invalid for defencive programming
                return null;

            // The Gf99 value is written unchanged as the gradient factor. Only 0xFF is treated as
            // having no value.
            return new uddf_3_2_3.waypointTypeGradientfactor
            {
                Value = record.Gf99,
                tissueSpecified = false, // we don't know what tissue Tordefen uses (ZH-L16C presumably, but we don't know)
            };
            
        }

        /// <summary>
        /// Returns null when the log has no air integration, which omits the tankpressure element
        /// entirely. Otherwise the array holds between zero and four entries.
        /// </summary>
        private static uddf_3_2_3.waypointTypeTankpressure[] GetTankPressuresFromSamples(DiveLogRecord record, DiveLog.DataModel.DiveLog diveLog)
        {
            if (!diveLog.IsAIEnabled()) // log file doesn't support AI
                return null;

            // UDDF tends to interpret tankpressure as history for analytics, so it is multiple tanks, not T1/T2/T3/T4
            var t1t4Refences = new []{
                "T1",
                "T2",
                "T3",
                "T4"
            };
            // Sensor 0 maps to "T1", sensor 1 to "T2", and so on. Each sensor is also gated by its
            // own header flag, so a tank that is switched off is skipped even when its sensor
            // reports a value.
            var sampleRecords = new List<uddf_3_2_3.waypointTypeTankpressure>();
            var headerSaysTank1On = diveLog.DiveLogHeader.AI_T1_On;
            var headerSaysTank2On = diveLog.DiveLogHeader.AI_T2_On;
            var headerSaysTank3On = diveLog.DiveLogHeader.AI_T3_On;
            var headerSaysTank4On = diveLog.DiveLogHeader.AI_T4_On;

            uddf_3_2_3.waypointTypeTankpressure sample;

            sample = GetSampleFor(record.WAISensor0Battery, record.WAISensor0Pressure, t1t4Refences[0], headerSaysTank1On);
            if (sample != null) sampleRecords.Add(sample);

            sample = GetSampleFor(record.WAISensor1Battery, record.WAISensor1Pressure, t1t4Refences[1], headerSaysTank2On);
            if (sample != null) sampleRecords.Add(sample);

            sample = GetSampleFor(record.WAISensor2Battery, record.WAISensor2Pressure, t1t4Refences[2], headerSaysTank3On);
            if (sample != null) sampleRecords.Add(sample);

            sample = GetSampleFor(record.WAISensor3Battery, record.WAISensor3Pressure, t1t4Refences[3], headerSaysTank4On);
            if (sample != null) sampleRecords.Add(sample);

            return sampleRecords.ToArray();
        }

        /// <summary>
        /// Returns null when the tank is switched off, when DiveLogUtil.AiPressureIsValid rejects
        /// the battery and pressure pair, or when the pressure is zero. Otherwise the psi reading
        /// is converted to pascal and tagged with the tank ref.
        /// </summary>
        private static uddf_3_2_3.waypointTypeTankpressure GetSampleFor(int battery, int pressure, string tankRefStr, bool aiOn)
        {
            if (!aiOn) // check if AI on for consumption of device
                return null;
            if (!DiveLogUtil.AiPressureIsValid(battery, pressure)) // check if data corresponds to FW assumptions that pressure is valid with current batt volts
                return null;
            if (pressure == 0) // skip zero pressures (either not on or we don't know tank pressure)
                return null;

            float valPascal = UnitConverter.PsiToPascal(pressure);
            return new uddf_3_2_3.waypointTypeTankpressure {
                @ref = tankRefStr,
                Value = valPascal,
            };
        }

        /// <summary>
        /// Turns every dive in every repetition group into a new DiveLog, so a document with two
        /// groups of three dives yields six logs. All logs share the serial number taken from the
        /// first dive computer entry.
        /// </summary>
        public static List<DiveLog.DataModel.DiveLog> ToDiveLogs(this uddf_3_2_3.uddf uddf)
        {
            List<DiveLog.DataModel.DiveLog> resultLogs = new List<DiveLog.DataModel.DiveLog>();

            int diveComputerSerialNum = 0;
            try
            {
                // If the serial number is not an integer, the hash code of the dive computer's
                // name is used instead. Any exception, such as a missing diver, missing equipment
                // or an empty divecomputer array, leaves the serial at 0.
                if (!int.TryParse(uddf.diver.owner.equipment.divecomputer.First().serialnumber, out diveComputerSerialNum))
                {
                    diveComputerSerialNum = uddf.diver.owner.equipment.divecomputer.First().name.GetHashCode();
                }
            }
            catch (Exception)
            {
                // parsing isn't straightforward, no need to worry if this data is missing
            }

            foreach (uddf_3_2_3.repetitiongroupType profileData in uddf.profiledata)
            {
                foreach (var diveLog in profileData.dive)
                {
                    DiveLog.DataModel.DiveLog newLog = new DiveLog.DataModel.DiveLog();

                    List<DiveLogRecord> diveLogRecordList = new List<DiveLogRecord>();
                    // A sample with no temperature reuses the last one seen, starting from 0
                    // before the first reported temperature.
                    int lastSampleTemp = 0;
                    foreach (var sample in diveLog.samples)
                    {
                        DiveLogRecord newRecord = new DiveLogRecord();
                        newRecord.Depth = sample.depth;
                        // UDDF divetime is in seconds. The cast drops any fraction, so 12.9 s
                        // becomes 12.
                        newRecord.Time = (int)sample.divetime;

                        newRecord.WaterTemperature = lastSampleTemp;
                        if (sample.temperatureSpecified)
                        {
                            // UDDF temperatures are in Kelvin
                            newRecord.WaterTemperature = (int)(sample.temperature - 273.15f);
                            lastSampleTemp = newRecord.WaterTemperature;
                        }

                        if(sample.tankpressure != null && sample.tankpressure.Length > 0)
                        {
                            var sampleTankData = sample.tankpressure[0];
                            // Only the first two tank pressures are read, by array position rather
                            // than by ref. The values are converted from pascal, as stored in the
                            // file, to psi.
                            newRecord.WAISensor0Pressure = UnitConverter.PascalToPsi(sampleTankData?.Value ?? 0);
                        }
                        // The second tank pressure is read from array position 1, with the same
                        // null fallback to 0 as the first.
                        if (sample.tankpressure != null && sample.tankpressure.Length > 1)
                        {
                            var sampleTankData = sample.tankpressure[1];
                            newRecord.WAISensor1Pressure = UnitConverter.PascalToPsi(sampleTankData?.Value ?? 0);
                        }

                        diveLogRecordList.Add(newRecord);
                    }

                    newLog.DiveLogRecords = diveLogRecordList;

                    // int.Parse throws when divenumber is missing or not an integer, which ends
                    // the whole conversion.
                    newLog.DiveLogHeader = new DiveLogHeader
                    {
                        DiveNumber = int.Parse(diveLog.informationbeforedive.divenumber),
                        ComputerSerialNumber = diveComputerSerialNum
                    };
                    // switch to meters
                    newLog.DiveLogHeader.DepthUnitSystem = 0;
                            
                    // The header timestamp is the dive start time, and the footer timestamp below
                    // is the start plus the dive duration. A dive starting at 10:00:00 and lasting
                    // 3600 s ends at 11:00:00.
                    newLog.DiveLogHeader.Timestamp = diveLog.informationbeforedive.datetime.ToUnixTimeStamp();
                    
                    if (diveLog.tankdata != null && diveLog.tankdata.Length > 0)
                    {
                        // AI mode is turned on only when the first tank's begin pressure is
                        // positive. When there is no tank data, the header keeps its default
                        // AI_Mode.
                        newLog.DiveLogHeader.AI_Mode = (diveLog.tankdata[0].tankpressurebegin > 0) ?
                            1 : 0;
                    }
                    
                    // Dive log footer
                    newLog.DiveLogFooter = new DiveLogFooter();
                    newLog.DiveLogFooter.Timestamp =
                        diveLog.informationbeforedive.datetime.AddSeconds(diveLog.informationafterdive.diveduration)
                            .ToUnixTimeStamp();
                    // The duration is truncated to whole seconds. The greatest depth is stored as
                    // it is, because UDDF depths are in meters, matching the meter unit system set
                    // above.
                    newLog.DiveLogFooter.DiveTimeInSeconds = (int)diveLog.informationafterdive.diveduration;
                    newLog.DiveLogFooter.MaxDiveDepth = diveLog.informationafterdive.greatestdepth;
                    
                    // Final logs (needed for serial number)
                    newLog.FinalLog = new FinalLog();
                    // An unchecked cast, so a negative value, such as a negative name hash code,
                    // wraps to a large unsigned number.
                    newLog.FinalLog.ComputerSerialNum = (uint)diveComputerSerialNum;
                    
                    // The details are built from the new log's DiveID and only receive the dive
                    // date. The notes, symptoms and other details fields are not read back from
                    // the file.
                    newLog.DiveLogDetails = new DiveLogDetails(newLog.DiveID);
                    newLog.DiveLogDetails.DiveDate = diveLog.informationbeforedive.datetime;
                            
                    resultLogs.Add(newLog);
                }
            }

            return resultLogs;
        }
    }
}
