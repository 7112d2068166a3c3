/*
 * Turns one raw byte buffer from a dive computer log into a single DiveLog with a header, a
 * footer, final-record data and a list of sample entries. GetDiveLogs checks the metadata type. It
 * then calls GetDiveLog, which walks the buffer record by record, and applyMetaData, which
 * replaces the dive number and can shift the logged timestamps. GetDiveLog reads the first byte of
 * each record and passes the same DiveLog object to a parser for that type; each parser fills
 * fields and returns the log. Sample parsers instead return new DiveLogSample objects, which are
 * collected in file order. Values read from opening records (sample rate, AI mode, depth unit)
 * feed later sample parsing, so records that come before a sample decide how that sample is read.
 * Multi-byte values are big-endian, and the offset constants in each group count from the start of
 * their own record.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Metadata;
using System;
using System.Collections.Generic;
using UnityEngine;
using Convert = System.Convert;
using DiveLogUtility = Assets.Scripts.FileFormats.Import.DiveLogParser.Utility.DiveLogUtil;
using ParseSWByteUtility = Assets.Scripts.FileFormats.Import.DiveLogParser.Utility.ParseSWByteUtil;
using UnitFormatter = Assets.Scripts.Utility.UnitFormatter;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.PNF
{
    /// <summary>
    /// Parses one log file of fixed-size records into a single dive log. The first byte of each
    /// record is its type. Opening records fill the header, closing records fill the footer, and
    /// sample records become entries in DiveLogRecords.
    /// </summary>
    public class PetrelNativeLogV12Parser : IDiveLogParser
    {

        /// <summary>
        /// Record type IDs, matched against the first byte of each record.
        /// LOG_RECORD_TYPE_FINAL_LOG_BYTE_1 only starts a final record when the next byte is
        /// LOG_RECORD_TYPE_FINAL_LOG_BYTE_2.
        /// </summary>
        public const uint LOG_RECORD_TYPE_DIVE_SAMPLE                  = 1;
        /// <summary>
        /// Freedive records (type 2) pack up to four short samples each and go to
        /// parseFreeDiveSample instead of parseDiveSample. parseFreeDiveSample checks a literal
        /// 0x02 at the start of every 8-byte subrecord rather than this constant. If only this
        /// value changed, the first subrecord would fail that check.
        /// </summary>
        private const uint LOG_RECORD_TYPE_FREEDIVE_SAMPLE              = 2;
        /// <summary>
        /// Opening records 16 to 22 each fill one part of DiveLogHeader. The parser accepts them in
        /// any order, but their order still matters. Record 0 sets DepthUnitSystem, which record 4
        /// uses as a fallback. Records 4 and 5 set AI_Mode and SampleRateMs, and each sample reads
        /// those values at the moment it is parsed.
        /// </summary>
        private const uint LOG_RECORD_TYPE_OPENING_0                    = 16;
        private const uint LOG_RECORD_TYPE_OPENING_1                    = 17;
        private const uint LOG_RECORD_TYPE_OPENING_2                    = 18;
        private const uint LOG_RECORD_TYPE_OPENING_3                    = 19;
        private const uint LOG_RECORD_TYPE_OPENING_4                    = 20;
        private const uint LOG_RECORD_TYPE_OPENING_5                    = 21;
        private const uint LOG_RECORD_TYPE_OPENING_6                    = 22;
        /// <summary>
        /// Opening record 7 (type 23) has no case in GetDiveLog. It takes the default path and is
        /// kept as a raw 32-byte entry in the sample list.
        /// </summary>
        private const uint LOG_RECORD_TYPE_OPENING_7                    = 23;
        /// <summary>
        /// Closing records 32 to 38 follow the opening record layouts closely but write into
        /// DiveLogFooter. Nothing read from them feeds sample parsing, so their position in the
        /// buffer does not change how samples decode.
        /// </summary>
        public const uint LOG_RECORD_TYPE_CLOSING_0                     = 32;
        private const uint LOG_RECORD_TYPE_CLOSING_1                    = 33;
        private const uint LOG_RECORD_TYPE_CLOSING_2                    = 34;
        private const uint LOG_RECORD_TYPE_CLOSING_3                    = 35;
        private const uint LOG_RECORD_TYPE_CLOSING_4                    = 36;
        private const uint LOG_RECORD_TYPE_CLOSING_5                    = 37;
        private const uint LOG_RECORD_TYPE_CLOSING_6                    = 38;
        /// <summary>
        /// Closing record 7 (type 39) also has no case and ends up as a raw entry.
        /// </summary>
        private const uint LOG_RECORD_TYPE_CLOSING_7                    = 39;
        /// <summary>
        /// The types from here to 136 are named so GetDiveLog can list them beside its default
        /// label. None is decoded. Each becomes a raw 32-byte entry that still counts toward sample
        /// time. Tissue types 114 and 115 are not named, but they reach the same default path.
        /// </summary>
        private const uint LOG_RECORD_TYPE_INFO_EVENT                   = 48;
        private const uint LOG_RECORD_TYPE_DIVECAN_EVENT                = 64;
        private const uint LOG_RECORD_TYPE_BUTTON_PUSH                  = 80;
        private const uint LOG_RECORD_TYPE_SURFACE_PPO2                 = 96;
        private const uint LOG_RECORD_TYPE_TISSUES_0                    = 112;
        private const uint LOG_RECORD_TYPE_TISSUES_1                    = 113;
        private const uint LOG_RECORD_TYPE_TISSUES_4                    = 116;
        private const uint LOG_RECORD_TYPE_OPENING_0_VALIDITY_MAP       = 128;
        private const uint LOG_RECORD_TYPE_OPENING_7_VALIDITY_MAP       = 135;
        private const uint LOG_RECORD_TYPE_DIVE_SAMPLE_VALIDITY_MAP     = 136;
        /// <summary>
        /// A final record is recognised by two bytes, 255 followed by 253. Because 253 is also
        /// listed on its own in GetDiveLog, a record whose first byte is 253 is kept raw and is not
        /// treated as a final record.
        /// </summary>
        private const uint LOG_RECORD_TYPE_FINAL_LOG_BYTE_1             = 255;
        private const uint LOG_RECORD_TYPE_FINAL_LOG_BYTE_2             = 253;

        /// <summary>
        /// Single-bit masks applied after the GAS byte of a dive sample is shifted right until the
        /// wanted bit is bit 0, so each gives 0 or 1. CIRCUIT_MASK serves both bit 3 and bit 4.
        /// </summary>
        private const uint CIRCUIT_MASK                                 = 0x01;
        private const uint GASSWITCH_MASK                               = 0x01;
        private const uint SETPOINTTYPE_MASK                            = 0x01;
        private const uint EXTERNALPPO2_MASK                            = 0x01;
        /// <summary>
        /// Two-bit mask used after the GAS byte is shifted right by 6, so it yields a count from 0
        /// to 3.
        /// </summary>
        private const uint SOLENOIDFIREDCOUNT_MASK                      = 0x03;
        private const uint BATTERYVOLTAGE_MASK                          = 0xFF;

        /// <summary>
        /// Byte offsets inside one 32-byte dive sample record, relative to its first byte. Offset 0
        /// holds the record type ID.
        /// </summary>
        private const uint DIVE_SAMPLE_IDENTIFIER_OFFSET                    = 0;
        /// <summary>
        /// Depth, next stop depth and time to surface are two bytes each, high byte first.
        /// parseDiveSample scales only depth, by 0.1; the other two are stored as read.
        /// </summary>
        private const uint DEPTH_1ST_BYTE_OFFSET                            = 1;
        private const uint DEPTH_2ND_BYTE_OFFSET                            = 2;
        private const uint NEXTSTOPDEPTH_1ST_BYTE_OFFSET                    = 3;
        private const uint NEXTSTOPDEPTH_2ND_BYTE_OFFSET                    = 4;
        private const uint TIMETOSURFACE_1ST_BYTE_OFFSET                    = 5;
        private const uint TIMETOSURFACE_2ND_BYTE_OFFSET                    = 6;
        /// <summary>
        /// Single-byte fields at 7 to 16. Byte 10 goes into CurrentNoDecoLimit or into
        /// NextStopTime, depending on whether the next stop depth is zero. Byte 12 is the packed
        /// GAS flag byte.
        /// </summary>
        private const uint AVERAGEPPO2_OFFSET                               = 7;
        private const uint CURRENTGASO2PERCENT_OFFSET                       = 8;
        private const uint CURRENTGASHEPERCENT_OFFSET                       = 9;
        private const uint CURRENTNODECOLIMIT_OFFSET                        = 10;
        private const uint BATTERY_PERCENT_REMAINING_OFFSET                 = 11;
        private const uint GAS_OFFSET                                       = 12;
        private const uint SENSOR1MILLIVOLTS_OFFSET                         = 13;
        private const uint WATERTEMPERATURE_OFFSET                          = 14;
        private const uint SENSOR2MILLIVOLTS_OFFSET                         = 15;
        private const uint SENSOR3MILLIVOLTS_OFFSET                         = 16;
        /// <summary>
        /// Battery voltage spans bytes 17 and 18, high byte first, in hundredths of a volt.
        /// </summary>
        private const uint BATTERYVOLTAGE_OFFSET_MSB                        = 17;
        private const uint BATTERYVOLTAGE_OFFSET_LSB                        = 18;
        private const uint CURRENTPPO2SETPOINT_OFFSET                       = 19;
        /// <summary>
        /// Bytes 20 to 22 and 28 to 31 change meaning with the header AI mode. In mode 4 only 20 to
        /// 21 and 28 to 29 are read, as two doubled pressures. In every other mode, 20 to 21 and 28
        /// to 29 are tank words, 22 is the gas-time byte and 30 to 31 the SAC value.
        /// </summary>
        private const uint WAI_SENSOR_1_1ST_BYTE_OFFSET                     = 20;
        private const uint WAI_SENSOR_1_2ND_BYTE_OFFSET                     = 21;
        private const uint WAI_GAS_TIME_REMAIN_SENSOR_OFFSET                = 22;
        /// <summary>
        /// Sensor 0 sits at bytes 28 and 29, although its constants are listed here beside sensor
        /// 1. Bytes 23 to 27 lie between them and hold CNS, ceiling, GF99 and the two-byte
        /// AtPlusFive value.
        /// </summary>
        private const uint WAI_SENSOR_0_1ST_BYTE_OFFSET                     = 28;
        private const uint WAI_SENSOR_0_2ND_BYTE_OFFSET                     = 29;
        private const uint CENTRALNERVOUSSYSTEMPERCENTAGE_OFFSET            = 23;
        private const uint DECOCEILING_OFFSET                               = 24;
        private const uint GF99_OFFSET                                      = 25;
        private const uint ATPLUSFIVE_1ST_BYTE_OFFSET                       = 26;
        private const uint ATPLUSFIVE_2ND_BYTE_OFFSET                       = 27;
        /// <summary>
        /// The last two bytes of the record. Outside AI mode 4 they are read as one big-endian
        /// value in hundredths.
        /// </summary>
        private const uint RESPIRATORY_MINUTE_VOLUME_1ST_BYTE_OFFSET        = 30;
        private const uint RESPIRATORY_MINUTE_VOLUME_2ND_BYTE_OFFSET        = 31;

        /// <summary>
        /// Footer offsets are relative to the start of whichever closing record is being parsed.
        /// That is why the numbering restarts at 1 for each closing record.
        /// </summary>
        private const uint FOOTER_DIVE_NUMBER_OFFSET_1ST_BYTE                           = 2;
        /// <summary>
        /// Closing record 0 holds max depth at 4 to 5, a 20-bit dive time at 6 to 8, battery at 9,
        /// CNS at 10 to 11, the end timestamp at 12 to 15, sensor status at 16, setpoints at 17 to
        /// 18, O2 percentages at 20 to 29 and the first two helium bytes at 30 to 31. From byte 9
        /// onward the positions match opening record 0.
        /// </summary>
        private const uint FOOTER_DIVE_NUMBER_OFFSET_2ND_BYTE                           = 3;
        private const uint FOOTER_MAX_DIVE_DEPTH_1ST_BYTE                               = 4;
        private const uint FOOTER_MAX_DIVE_DEPTH_2ND_BYTE                               = 5;
        private const uint FOOTER_DIVE_TIME_OFFSET_1ST_BYTE                             = 6;
        private const uint FOOTER_DIVE_TIME_OFFSET_2ND_BYTE                             = 7;
        private const uint FOOTER_DIVE_TIME_OFFSET_3RD_BYTE                             = 8;
        private const uint FOOTER_INTERNAL_BATTERY_VOLTAGE_OFFSET                       = 9;
        private const uint FOOTER_CNS_PERCENT_OFFSET_1ST_BYTE                           = 10;
        private const uint FOOTER_CNS_PERCENT_OFFSET_2ND_BYTE                           = 11;
        private const uint FOOTER_TIME_STAMP_OFFSET_1ST_BYTE                            = 12;
        private const uint FOOTER_TIME_STAMP_OFFSET_2ND_BYTE                            = 13;
        private const uint FOOTER_TIME_STAMP_OFFSET_3RD_BYTE                            = 14;
        private const uint FOOTER_TIME_STAMP_OFFSET_4TH_BYTE                            = 15;
        private const uint FOOTER_O2_SENSOR_STATUS_OFFSET                               = 16;
        private const uint FOOTER_LOW_PPO2_SET_POINT_OFFSET                             = 17;
        private const uint FOOTER_HIGH_PPO2_SET_POINT_OFFSET                            = 18;
        private const uint FOOTER_FIRMWARE_VERSION_OFFSET                               = 19;
        private const uint FOOTER_OC_GAS_0_O2PERCENT_OFFSET                             = 20;
        private const uint FOOTER_OC_GAS_1_O2PERCENT_OFFSET                             = 21;
        private const uint FOOTER_OC_GAS_2_O2PERCENT_OFFSET                             = 22;
        private const uint FOOTER_OC_GAS_3_O2PERCENT_OFFSET                             = 23;
        private const uint FOOTER_OC_GAS_4_O2PERCENT_OFFSET                             = 24;
        private const uint FOOTER_CC_GAS_0_O2PERCENT_OFFSET                             = 25;
        private const uint FOOTER_CC_GAS_1_O2PERCENT_OFFSET                             = 26;
        private const uint FOOTER_CC_GAS_2_O2PERCENT_OFFSET                             = 27;
        private const uint FOOTER_CC_GAS_3_O2PERCENT_OFFSET                             = 28;
        private const uint FOOTER_CC_GAS_4_O2PERCENT_OFFSET                             = 29;
        private const uint FOOTER_OC_GAS_0_HEPERCENT_OFFSET                             = 30;
        private const uint FOOTER_OC_GAS_1_HEPERCENT_OFFSET                             = 31;
        /// <summary>
        /// Closing record 1 starts here, so the offsets drop back to 1. Bytes 1 to 17 use the same
        /// positions as the opening record 1 constants. Bytes 22 to 29 hold four rates that have no
        /// counterpart in parseOpeningRecord1.
        /// </summary>
        private const uint FOOTER_OC_GAS_2_HEPERCENT_OFFSET                             = 1;
        private const uint FOOTER_OC_GAS_3_HEPERCENT_OFFSET                             = 2;
        private const uint FOOTER_OC_GAS_4_HEPERCENT_OFFSET                             = 3;
        private const uint FOOTER_CC_GAS_0_HEPERCENT_OFFSET                             = 4;
        private const uint FOOTER_CC_GAS_1_HEPERCENT_OFFSET                             = 5;
        private const uint FOOTER_CC_GAS_2_HEPERCENT_OFFSET                             = 6;
        private const uint FOOTER_CC_GAS_3_HEPERCENT_OFFSET                             = 7;
        private const uint FOOTER_CC_GAS_4_HEPERCENT_OFFSET                             = 8;
        private const uint FOOTER_SWITCH_UP_SETTING_OFFSET                              = 9;
        private const uint FOOTER_SWITCH_UP_DEPTH_OFFSET                                = 10;
        private const uint FOOTER_SWITCH_DOWN_SETTING_OFFSET                            = 11;
        private const uint FOOTER_SWITCH_DOWN_DEPTH_OFFSET                              = 12;
        private const uint FOOTER_O2_SENSOR_MODE_OFFSET                                 = 13;
        private const uint FOOTER_GRADIENT_FACTOR_LOW                                   = 14;
        private const uint FOOTER_GRADIENT_FACTOR_HIGH                                  = 15;
        private const uint FOOTER_SURFACE_PRESSURE_1ST_BYTE_OFFSET                      = 16;
        private const uint FOOTER_SURFACE_PRESSURE_2ND_BYTE_OFFSET                      = 17;
        private const uint FOOTER_SERIAL_BYTE_1                                         = 18;
        private const uint FOOTER_SERIAL_BYTE_2                                         = 19;
        private const uint FOOTER_SERIAL_BYTE_3                                         = 20;
        private const uint FOOTER_SERIAL_BYTE_4                                         = 21;
        /// <summary>
        /// Each rate is two bytes, high byte first. parseClosingRecord1 casts it to short, so
        /// values above 0x7FFF become negative.
        /// </summary>
        private const uint FOOTER_MAX_DESCENT_RATE_BYTE_1                               = 22;
        private const uint FOOTER_MAX_DESCENT_RATE_BYTE_2                               = 23;
        private const uint FOOTER_AVG_DESCENT_RATE_BYTE_1                               = 24;
        private const uint FOOTER_AVG_DESCENT_RATE_BYTE_2                               = 25;
        private const uint FOOTER_MAX_ASCENT_RATE_BYTE_1                                = 26;
        private const uint FOOTER_MAX_ASCENT_RATE_BYTE_2                                = 27;
        private const uint FOOTER_AVG_ASCENT_RATE_BYTE_1                                = 28;
        private const uint FOOTER_AVG_ASCENT_RATE_BYTE_2                                = 29;
        /// <summary>
        /// Closing record 2 starts here. Error flag and acknowledgement groups take four bytes each
        /// from 1 to 16. Single-byte settings follow at 18 to 28, then the end-dive delay at 29 to
        /// 30 and the clock format at 31.
        /// </summary>
        private const uint FOOTER_ERROR_FLAGS_0_1ST_BYTE_OFFSET                         = 1;
        private const uint FOOTER_ERROR_FLAGS_0_2ND_BYTE_OFFSET                         = 2;
        private const uint FOOTER_ERROR_FLAGS_0_3RD_BYTE_OFFSET                         = 3;
        private const uint FOOTER_ERROR_FLAGS_0_4TH_BYTE_OFFSET                         = 4;
        private const uint FOOTER_ERROR_FLAGS_1_1ST_BYTE_OFFSET                         = 5;
        private const uint FOOTER_ERROR_FLAGS_1_2ND_BYTE_OFFSET                         = 6;
        private const uint FOOTER_ERROR_FLAGS_1_3RD_BYTE_OFFSET                         = 7;
        private const uint FOOTER_ERROR_FLAGS_1_4TH_BYTE_OFFSET                         = 8;
        private const uint FOOTER_ERROR_ACKS_0_1ST_BYTE_OFFSET                          = 9;
        private const uint FOOTER_ERROR_ACKS_0_2ND_BYTE_OFFSET                          = 10;
        private const uint FOOTER_ERROR_ACKS_0_3RD_BYTE_OFFSET                          = 11;
        private const uint FOOTER_ERROR_ACKS_0_4TH_BYTE_OFFSET                          = 12;
        private const uint FOOTER_ERROR_ACKS_1_1ST_BYTE_OFFSET                          = 13;
        private const uint FOOTER_ERROR_ACKS_1_2ND_BYTE_OFFSET                          = 14;
        private const uint FOOTER_ERROR_ACKS_1_3RD_BYTE_OFFSET                          = 15;
        private const uint FOOTER_ERROR_ACKS_1_4TH_BYTE_OFFSET                          = 16;
        private const uint FOOTER_DECO_MODEL                                            = 18;
        private const uint FOOTER_VPMB_CONSERVATISM                                     = 19;
        private const uint FOOTER_SOLENOID_DEPTH_COMPENSATION                           = 20;
        private const uint FOOTER_OCSC_MINIMUM_PPO2                                     = 21;
        private const uint FOOTER_OCSC_MAXIMUM_PPO2                                     = 22;
        private const uint FOOTER_OCSC_DECO_PPO2                                        = 23;
        private const uint FOOTER_CC_MINIMUM_PPO2                                       = 24;
        private const uint FOOTER_CC_MAXIMUM_PPO2                                       = 25;
        private const uint FOOTER_SENSOR_DISPLAY                                        = 26;
        private const uint FOOTER_DECO_VIOLATED_MESSAGE                                 = 27;
        private const uint FOOTER_LAST_STOP_DEPTH                                       = 28;
        private const uint FOOTER_END_DIVE_DELAY_1ST_BYTE_OFFSET                        = 29;
        private const uint FOOTER_END_DIVE_DELAY_2ND_BYTE_OFFSET                        = 30;
        private const uint FOOTER_CLOCK_FORMAT                                          = 31;
        /// <summary>
        /// Closing record 3 starts here and uses the same byte positions as opening record 3 for
        /// every field.
        /// </summary>
        private const uint FOOTER_TITLE_COLOUR                                          = 1;
        private const uint FOOTER_SHOW_PPO2_IN_OC_MODE                                  = 2;
        private const uint FOOTER_SALINITY_1ST_BYTE_OFFSET                              = 3;
        private const uint FOOTER_SALINITY_2ND_BYTE_OFFSET                              = 4;
        private const uint FOOTER_GFS_VALUE                                             = 5;
        private const uint FOOTER_CALIBRATION_STATUS                                    = 6;
        private const uint FOOTER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET            = 7;
        private const uint FOOTER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET            = 8;
        private const uint FOOTER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET            = 9;
        private const uint FOOTER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET            = 10;
        private const uint FOOTER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET            = 11;
        private const uint FOOTER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET            = 12;
        private const uint FOOTER_SENSOR_1_ADC_OFFSET                                   = 13;
        private const uint FOOTER_SENSOR_2_ADC_OFFSET                                   = 14;
        private const uint FOOTER_SENSOR_3_ADC_OFFSET                                   = 15;
        private const uint FOOTER_RMS_TEMP_ENABLED                                      = 16;
        private const uint FOOTER_RMS_WARMUP_FLAGS                                      = 17;
        private const uint FOOTER_RMS_READY_FLAGS                                       = 18;
        private const uint FOOTER_RMS_SCRUBBER_STATE                                    = 19;
        private const uint FOOTER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET                = 20;
        private const uint FOOTER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET                = 21;
        private const uint FOOTER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET                = 22;
        private const uint FOOTER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET                = 23;
        private const uint FOOTER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET                = 24;
        private const uint FOOTER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET                = 25;
        private const uint FOOTER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET              = 26;
        private const uint FOOTER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET              = 27;
        private const uint FOOTER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET                = 28;
        private const uint FOOTER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET                = 29;
        private const uint FOOTER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET              = 30;
        private const uint FOOTER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET              = 31;
        /// <summary>
        /// Closing record 4 starts here and matches opening record 4. Byte 31 is named UNUSED here
        /// and OEM in the header group, but both parsers read it into Oem.
        /// </summary>
        private const uint FOOTER_O2_DECOMPRESSION_MODE                                 = 1;
        private const uint FOOTER_REVO_CO2_TEMP_GENDER                                  = 2;
        private const uint FOOTER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET                       = 3;
        private const uint FOOTER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET                       = 4;
        private const uint FOOTER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET                       = 5;
        private const uint FOOTER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET                       = 6;
        private const uint FOOTER_BATTERY_GUAGE_AVAILABLE                               = 7;
        private const uint FOOTER_BATTERY_PERCENTAGE                                    = 8;
        private const uint FOOTER_BATTERY_TYPE                                          = 9;
        private const uint FOOTER_BATTERY_TYPE_SETTING                                  = 10;
        private const uint FOOTER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET                 = 11;
        private const uint FOOTER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET                 = 12;
        private const uint FOOTER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET                = 13;
        private const uint FOOTER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET                = 14;
        private const uint FOOTER_HSI_TRIM_LOCATION_SETTING                             = 15;
        private const uint FOOTER_LOG_VERSION                                           = 16;
        private const uint FOOTER_GAS_STATE_1ST_BYTE_OFFSET                             = 17;
        private const uint FOOTER_GAS_STATE_2ND_BYTE_OFFSET                             = 18;
        private const uint FOOTER_CURRENT_TEMPERATURE_UNITS                             = 19;
        private const uint FOOTER_ERROR_FLAGS_2_1ST_BYTE_OFFSET                         = 20;
        private const uint FOOTER_ERROR_FLAGS_2_2ND_BYTE_OFFSET                         = 21;
        private const uint FOOTER_ERROR_FLAGS_2_3RD_BYTE_OFFSET                         = 22;
        private const uint FOOTER_ERROR_FLAGS_2_4TH_BYTE_OFFSET                         = 23;
        private const uint FOOTER_ERROR_ACKS_2_1ST_BYTE_OFFSET                          = 24;
        private const uint FOOTER_ERROR_ACKS_2_2ND_BYTE_OFFSET                          = 25;
        private const uint FOOTER_ERROR_ACKS_2_3RD_BYTE_OFFSET                          = 26;
        private const uint FOOTER_ERROR_ACKS_2_4TH_BYTE_OFFSET                          = 27;
        private const uint FOOTER_AI_MODE                                               = 28;
        private const uint FOOTER_GTR_MODE                                              = 29;
        private const uint FOOTER_AI_UNIT                                               = 30;
        private const uint FOOTER_UNUSED                                                = 31;
        /// <summary>
        /// Closing record 5 starts here. Tank serials, sizes and pressures use the same positions
        /// as in opening record 5.
        /// </summary>
        private const uint FOOTER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET                   = 1;
        private const uint FOOTER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET                   = 2;
        private const uint FOOTER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET                   = 3;
        private const uint FOOTER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET                       = 4;
        private const uint FOOTER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET                       = 5;
        private const uint FOOTER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET                    = 6;
        private const uint FOOTER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET                    = 7;
        private const uint FOOTER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET                = 8;
        private const uint FOOTER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET                = 9;
        private const uint FOOTER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET                   = 10;
        private const uint FOOTER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET                   = 11;
        private const uint FOOTER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET                   = 12;
        private const uint FOOTER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET                       = 13;
        private const uint FOOTER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET                       = 14;
        private const uint FOOTER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET                    = 15;
        private const uint FOOTER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET                    = 16;
        private const uint FOOTER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET                = 17;
        private const uint FOOTER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET                = 18;
        /// <summary>
        /// Closing record 6 starts here and uses the same positions as opening record 6.
        /// </summary>
        private const uint FOOTER_TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1             = 1;
        private const uint FOOTER_TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2             = 2;
        private const uint FOOTER_REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1         = 3;
        private const uint FOOTER_REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2         = 4;
        private const uint FOOTER_OC_REC_SUBMODE_OFFSET                                 = 5;
        private const uint FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_1                           = 6;
        private const uint FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_2                           = 7;
        private const uint FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_3                           = 8;
        private const uint FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_4                           = 9;
        private const uint FOOTER_DEPTH_ALERT_ENABLED_OFFSET                            = 10;
        private const uint FOOTER_DEPTH_ALERT_VALUE_OFFSET_BYTE_1                       = 11;
        private const uint FOOTER_DEPTH_ALERT_VALUE_OFFSET_BYTE_2                       = 12;
        private const uint FOOTER_TIME_ALERT_ENABLED_OFFSET                             = 13;
        private const uint FOOTER_TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1             = 14;
        private const uint FOOTER_TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2             = 15;
        private const uint FOOTER_LOW_NDL_ENABLED_OFFSET                                = 16;
        private const uint FOOTER_LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1                = 17;
        private const uint FOOTER_LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2                = 18;

        /// <summary>
        /// Header offsets are relative to the start of whichever opening record is being parsed.
        /// The numbering restarts at 1 for each opening record.
        /// </summary>
        private const int HEADER_DIVE_NUMBER_OFFSET_1ST_BYTE = 2;
        private const int HEADER_DIVE_NUMBER_OFFSET_2ND_BYTE = 3;
        private const int HEADER_GRADIENT_FACTOR_LOW_OFFSET = 4;
        private const int HEADER_GRADIENT_FACTOR_HIGH_OFFSET = 5;
        private const int HEADER_SURFACE_TIME_OFFSET_1ST_BYTE = 6;
        private const int HEADER_SURFACE_TIME_OFFSET_2ND_BYTE = 7;
        private const int HEADER_UNIT_SYSTEM_OFFSET = 8;
        private const int HEADER_INTERNAL_BATTERY_VOLTAGE_OFFSET = 9;
        private const int HEADER_CNS_PERCENT_OFFSET_1ST_BYTE = 10;
        private const int HEADER_CNS_PERCENT_OFFSET_2ND_BYTE = 11;
        private const int HEADER_TIME_STAMP_OFFSET_1ST_BYTE = 12;
        private const int HEADER_TIME_STAMP_OFFSET_2ND_BYTE = 13;
        private const int HEADER_TIME_STAMP_OFFSET_3RD_BYTE = 14;
        private const int HEADER_TIME_STAMP_OFFSET_4TH_BYTE = 15;
        private const int HEADER_O2_SENSOR_STATUS_OFFSET = 16;
        private const int HEADER_LOW_PPO2_SET_POINT_OFFSET = 17;
        private const int HEADER_HIGH_PPO2_SET_POINT_OFFSET = 18;
        private const int HEADER_FIRMWARE_VERSION_OFFSET = 19;
        private const int HEADER_OC_GAS_0_O2PERCENT_OFFSET = 20;
        private const int HEADER_OC_GAS_1_O2PERCENT_OFFSET = 21;
        private const int HEADER_OC_GAS_2_O2PERCENT_OFFSET = 22;
        private const int HEADER_OC_GAS_3_O2PERCENT_OFFSET = 23;
        private const int HEADER_OC_GAS_4_O2PERCENT_OFFSET = 24;
        private const int HEADER_CC_GAS_0_O2PERCENT_OFFSET = 25;
        private const int HEADER_CC_GAS_1_O2PERCENT_OFFSET = 26;
        private const int HEADER_CC_GAS_2_O2PERCENT_OFFSET = 27;
        private const int HEADER_CC_GAS_3_O2PERCENT_OFFSET = 28;
        private const int HEADER_CC_GAS_4_O2PERCENT_OFFSET = 29;
        private const int HEADER_OC_GAS_0_HEPERCENT_OFFSET = 30;
        private const int HEADER_OC_GAS_1_HEPERCENT_OFFSET = 31;
        /// <summary>
        /// Opening record 1 starts here. The offsets drop back to 1 because each opening record is
        /// addressed from its own type byte.
        /// </summary>
        private const int HEADER_OC_GAS_2_HEPERCENT_OFFSET = 1;
        private const int HEADER_OC_GAS_3_HEPERCENT_OFFSET = 2;
        private const int HEADER_OC_GAS_4_HEPERCENT_OFFSET = 3;
        private const int HEADER_CC_GAS_0_HEPERCENT_OFFSET = 4;
        private const int HEADER_CC_GAS_1_HEPERCENT_OFFSET = 5;
        private const int HEADER_CC_GAS_2_HEPERCENT_OFFSET = 6;
        private const int HEADER_CC_GAS_3_HEPERCENT_OFFSET = 7;
        private const int HEADER_CC_GAS_4_HEPERCENT_OFFSET = 8;
        private const int HEADER_SWITCH_UP_SETTING_OFFSET = 9;
        private const int HEADER_SWITCH_UP_DEPTH_OFFSET = 10;
        private const int HEADER_SWITCH_DOWN_SETTING_OFFSET = 11;
        private const int HEADER_SWITCH_DOWN_DEPTH_OFFSET = 12;
        private const int HEADER_O2_SENSOR_MODE_OFFSET = 13;
        /// <summary>
        /// Gradient factor positions inside opening record 1. parseOpeningRecord1 does not read
        /// them; the header gradient factors come from bytes 4 and 5 of opening record 0.
        /// </summary>
        private const int HEADER_GRADIENT_FACTOR_LOW = 14;
        private const int HEADER_GRADIENT_FACTOR_HIGH = 15;
        private const int HEADER_SURFACE_PRESSURE_1ST_BYTE_OFFSET = 16;
        private const int HEADER_SURFACE_PRESSURE_2ND_BYTE_OFFSET = 17;
        /// <summary>
        /// Four-byte computer serial at 18 to 21, high byte first.
        /// </summary>
        private const int HEADER_SERIAL_NUMBER_1ST_BYTE_OFFSET = 18;
        private const int HEADER_SERIAL_NUMBER_2ND_BYTE_OFFSET = 19;
        private const int HEADER_SERIAL_NUMBER_3RD_BYTE_OFFSET = 20;
        private const int HEADER_SERIAL_NUMBER_4TH_BYTE_OFFSET = 21;
        /// <summary>
        /// The last two bytes of opening record 1. parseOpeningRecord1 does not read bytes 22 to 29
        /// between the serial and this value.
        /// </summary>
        private const int DIVE_AUTO_INC_VALUE_1ST_BYTE_OFFSET = 30;
        private const int DIVE_AUTO_INC_VALUE_2ND_BYTE_OFFSET = 31;
        /// <summary>
        /// These hold the same positions as the second to fourth serial bytes above.
        /// </summary>
        private const int SERIALNUM_2ND_BYTE_OFFSET = 19;
        private const int SERIALNUM_3RD_BYTE_OFFSET = 20;
        private const int SERIALNUM_4TH_BYTE_OFFSET = 21;

        /// <summary>
        /// Opening record 2 starts here. Three... rather, four error groups take four bytes each at
        /// 1 to 16, the product version is at 17, and single-byte settings run through byte 31.
        /// </summary>
        private const int HEADER_ERROR_FLAGS_0_1ST_BYTE_OFFSET            = 1;
        private const int HEADER_ERROR_FLAGS_0_2ND_BYTE_OFFSET            = 2;
        private const int HEADER_ERROR_FLAGS_0_3RD_BYTE_OFFSET            = 3;
        private const int HEADER_ERROR_FLAGS_0_4TH_BYTE_OFFSET            = 4;
        private const int HEADER_ERROR_FLAGS_1_1ST_BYTE_OFFSET            = 5;
        private const int HEADER_ERROR_FLAGS_1_2ND_BYTE_OFFSET            = 6;
        private const int HEADER_ERROR_FLAGS_1_3RD_BYTE_OFFSET            = 7;
        private const int HEADER_ERROR_FLAGS_1_4TH_BYTE_OFFSET            = 8;
        private const int HEADER_ERROR_ACKS_0_1ST_BYTE_OFFSET             = 9;
        private const int HEADER_ERROR_ACKS_0_2ND_BYTE_OFFSET             = 10;
        private const int HEADER_ERROR_ACKS_0_3RD_BYTE_OFFSET             = 11;
        private const int HEADER_ERROR_ACKS_0_4TH_BYTE_OFFSET             = 12;
        private const int HEADER_ERROR_ACKS_1_1ST_BYTE_OFFSET             = 13;
        private const int HEADER_ERROR_ACKS_1_2ND_BYTE_OFFSET             = 14;
        private const int HEADER_ERROR_ACKS_1_3RD_BYTE_OFFSET             = 15;
        private const int HEADER_ERROR_ACKS_1_4TH_BYTE_OFFSET             = 16;
        private const int PRODUCT_VERSION_OFFSET                          = 17;
        private const int HEADER_DECO_MODEL                               = 18;
        private const int HEADER_VPMB_CONSERVATISM                        = 19;
        private const int HEADER_SOLENOID_DEPTH_COMPENSATION              = 20;
        private const int HEADER_OCSC_MINIMUM_PPO2                        = 21;
        private const int HEADER_OCSC_MAXIMUM_PPO2                        = 22;
        private const int HEADER_OCSC_DECO_PPO2                           = 23;
        private const int HEADER_CC_MINIMUM_PPO2                          = 24;
        private const int HEADER_CC_MAXIMUM_PPO2                          = 25;
        private const int HEADER_SENSOR_DISPLAY                           = 26;
        private const int HEADER_DECO_VIOLATED_MESSAGE                    = 27;
        private const int HEADER_LAST_STOP_DEPTH                          = 28;
        private const int HEADER_END_DIVE_DELAY_1ST_BYTE_OFFSET           = 29;
        private const int HEADER_END_DIVE_DELAY_2ND_BYTE_OFFSET           = 30;
        private const int HEADER_CLOCK_FORMAT                             = 31;

        /// <summary>
        /// Opening record 3 starts here. Calibration values take two bytes per sensor, high byte
        /// first, at 7 to 12. ADC offsets take one byte per sensor at 13 to 15.
        /// </summary>
        private const int HEADER_TITLE_COLOUR                             = 1;
        private const int HEADER_SHOW_PPO2_IN_OC_MODE                     = 2;
        private const int HEADER_SALINITY_1ST_BYTE_OFFSET                 = 3;
        private const int HEADER_SALINITY_2ND_BYTE_OFFSET                 = 4;
        private const int HEADER_GFS_VALUE                                = 5;
        private const int HEADER_CALIBRATION_STATUS                       = 6;
        private const int HEADER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET    = 7;
        private const int HEADER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET    = 8;
        private const int HEADER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET    = 9;
        private const int HEADER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET    = 10;
        private const int HEADER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET    = 11;
        private const int HEADER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET    = 12;
        private const int HEADER_SENSOR_1_ADC_OFFSET                      = 13;
        private const int HEADER_SENSOR_2_ADC_OFFSET                      = 14;
        private const int HEADER_SENSOR_3_ADC_OFFSET                      = 15;
        private const int HEADER_RMS_TEMP_ENABLED                         = 16;
        private const int HEADER_RMS_WARMUP_FLAGS                         = 17;
        private const int HEADER_RMS_READY_FLAGS                          = 18;
        private const int HEADER_RMS_SCRUBBER_STATE                       = 19;
        private const int HEADER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET   = 20;
        private const int HEADER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET   = 21;
        private const int HEADER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET   = 22;
        private const int HEADER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET   = 23;
        private const int HEADER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET   = 24;
        private const int HEADER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET   = 25;
        private const int HEADER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 26;
        private const int HEADER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 27;
        private const int HEADER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET   = 28;
        private const int HEADER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET   = 29;
        private const int HEADER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET = 30;
        private const int HEADER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET = 31;
        /// <summary>
        /// Opening record 4 starts here. Byte 1 is Mode, which decides DiveSampleUnitSystem. Byte
        /// 28 is AI_Mode, which decides how later dive samples decode bytes 20 to 31.
        /// </summary>
        private const int HEADER_O2_DECOMPRESSION_MODE                    = 1;
        private const int HEADER_REVO_CO2_TEMP_GENDER                     = 2;
        private const int HEADER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET          = 3;
        private const int HEADER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET          = 4;
        private const int HEADER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET          = 5;
        private const int HEADER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET          = 6;
        private const int HEADER_BATTERY_GUAGE_AVAILABLE                  = 7;
        private const int HEADER_BATTERY_PERCENTAGE                       = 8;
        private const int HEADER_BATTERY_TYPE                             = 9;
        private const int HEADER_BATTERY_TYPE_SETTING                     = 10;
        private const int HEADER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET    = 11;
        private const int HEADER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET    = 12;
        private const int HEADER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET   = 13;
        private const int HEADER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET   = 14;
        private const int HEADER_HSI_TRIM_LOCATION_SETTING                = 15;
        private const int HEADER_LOG_VERSION                              = 16;
        private const int HEADER_GAS_STATE_1ST_BYTE_OFFSET                = 17;
        private const int HEADER_GAS_STATE_2ND_BYTE_OFFSET                = 18;
        private const int HEADER_CURRENT_TEMPERATURE_UNITS                = 19;
        private const int HEADER_ERROR_FLAGS_2_1ST_BYTE_OFFSET            = 20;
        private const int HEADER_ERROR_FLAGS_2_2ND_BYTE_OFFSET            = 21;
        private const int HEADER_ERROR_FLAGS_2_3RD_BYTE_OFFSET            = 22;
        private const int HEADER_ERROR_FLAGS_2_4TH_BYTE_OFFSET            = 23;
        private const int HEADER_ERROR_ACKS_2_1ST_BYTE_OFFSET             = 24;
        private const int HEADER_ERROR_ACKS_2_2ND_BYTE_OFFSET             = 25;
        private const int HEADER_ERROR_ACKS_2_3RD_BYTE_OFFSET             = 26;
        private const int HEADER_ERROR_ACKS_2_4TH_BYTE_OFFSET             = 27;
        private const int HEADER_AI_MODE                                  = 28;
        private const int HEADER_GTR_MODE                                 = 29;
        private const int HEADER_AI_UNIT                                  = 30;
        private const int HEADER_OEM                                      = 31;
        /// <summary>
        /// Opening record 5 starts here. Each tank serial is three bytes, rendered as six hex
        /// digits, followed by three two-byte values.
        /// </summary>
        private const int HEADER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET      = 1;
        private const int HEADER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET      = 2;
        private const int HEADER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET      = 3;
        private const int HEADER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET          = 4;
        private const int HEADER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET          = 5;
        private const int HEADER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET       = 6;
        private const int HEADER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET       = 7;
        private const int HEADER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET   = 8;
        private const int HEADER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET   = 9;
        private const int HEADER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET      = 10;
        private const int HEADER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET      = 11;
        private const int HEADER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET      = 12;
        private const int HEADER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET          = 13;
        private const int HEADER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET          = 14;
        private const int HEADER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET       = 15;
        private const int HEADER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET       = 16;
        private const int HEADER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET   = 17;
        private const int HEADER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET   = 18;
        /// <summary>
        /// Sample interval in milliseconds, at bytes 23 and 24 of opening record 5.
        /// parseOpeningRecord5 does not read bytes 19 to 22 or byte 25.
        /// </summary>
        private const uint SAMPLE_RATE_OFFSET_1ST_BYTE                      = 23;
        private const uint SAMPLE_RATE_OFFSET_2ND_BYTE                      = 24;
        /// <summary>
        /// Signed 32-bit time zone offset in minutes, high byte first, at bytes 26 to 29 of opening
        /// record 5.
        /// </summary>
        private const uint TIME_ZONE_OFFSET_BYTE_1                          = 26;
        private const uint TIME_ZONE_OFFSET_BYTE_2                          = 27;
        private const uint TIME_ZONE_OFFSET_BYTE_3                          = 28;
        private const uint TIME_ZONE_OFFSET_BYTE_4                          = 29;
        private const uint DAYLIGHT_SAVINGS                                 = 30;
        private const uint HEADER_LANGUAGE                                  = 31;
        /// <summary>
        /// Opening record 6 starts here. It holds stack times, a sub-mode byte, a four-byte on-time
        /// and three alert settings.
        /// </summary>
        private const uint TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1        = 1;
        private const uint TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2        = 2;
        private const uint REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1    = 3;
        private const uint REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2    = 4;
        private const uint OC_REC_SUBMODE_OFFSET                            = 5;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_1                      = 6;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_2                      = 7;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_3                      = 8;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_4                      = 9;
        private const int DEPTH_ALERT_ENABLED_OFFSET                        = 10;
        private const int DEPTH_ALERT_VALUE_OFFSET_BYTE_1                   = 11;
        private const int DEPTH_ALERT_VALUE_OFFSET_BYTE_2                   = 12;
        private const int TIME_ALERT_ENABLED_OFFSET                         = 13;
        private const int TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1         = 14;
        private const int TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2         = 15;
        private const int LOW_NDL_ENABLED_OFFSET                            = 16;
        private const int LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1            = 17;
        private const int LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2            = 18;
        /// <summary>
        /// Offsets inside the 128-byte final record, counted from its first byte. Bytes 0 and 1 are
        /// the 255 and 253 pair that GetDiveLog checks. parseFinalLog decodes nothing past byte 15.
        /// </summary>
        private const int FINAL_LOG_RECORD_ID_1                             = 0;
        private const int FINAL_LOG_RECORD_ID_2                             = 1;
        private const int FINAL_LOG_SERIAL_1                                = 2;
        private const int FINAL_LOG_SERIAL_2                                = 3;
        private const int FINAL_LOG_SERIAL_3                                = 4;
        private const int FINAL_LOG_SERIAL_4                                = 5;
        /// <summary>
        /// Three-byte big-endian address at 6 to 8.
        /// </summary>
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_1                   = 6;
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_2                   = 7;
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_3                   = 8;
        private const int FINAL_LOG_CHECKSUM                                = 9;
        private const int FINAL_LOG_SOFTWARE_VERSION                        = 10;
        private const int FINAL_LOG_COMPUTER_MODEL                          = 11;
        private const int FINAL_LOG_LOG_VERSION                             = 12;
        private const int FINAL_LOG_PRODUCT                                 = 13;
        private const int FINAL_LOG_FEATURES_1                              = 14;
        private const int FINAL_LOG_FEATURES_2                              = 15;

        /// <summary>
        /// Format string that renders one byte as two uppercase hex digits, so 0x0A becomes "0A"
        /// and 0xFF becomes "FF".
        /// </summary>
        private const string HEXADECIMAL_FORMAT                         = "X2";
        private const uint DIVE_NUMBER_VALID                            = 255;
        private const uint SELECTIVE_LOG_DATA_LENGTH                    = 32;
        /// <summary>
        /// Length of a final record. GetDiveLog advances by this amount instead of PNF_RECORD_SIZE
        /// after parsing one.
        /// </summary>
        private const uint FINAL_RECORD_LENGTH                          = 128;
        private const uint INFO_EVENTS_LENGTH                           = 2560;
        private const int RECORD_TIME_INCREMENT                         = 10;

        /// <summary>
        /// Bit masks for the three oxygen sensors. They are applied to both the status byte and the
        /// calibration byte of the opening and closing records.
        /// </summary>
        private const uint O2_SENSOR_1_MASK                             = 0x01;
        private const uint O2_SENSOR_2_MASK                             = 0x02;
        private const uint O2_SENSOR_3_MASK                             = 0x04;

        private const uint PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_1ST_BYTE_OFFSET     = 16;
        private const uint PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_2ND_BYTE_OFFSET     = 17;
        private const uint PREDATOR_FRMT_6_CIRCUIT_MASK                                 = 0x01;
        /// <summary>
        /// The step GetDiveLog takes for every record except a final record. It is also the byte
        /// count copied into each raw entry.
        /// </summary>
        private const uint PNF_RECORD_SIZE                                              = 32;

        /// <summary>
        /// Always returns a list holding exactly one dive log. The raw bytes are parsed first, and
        /// the metadata is applied afterwards.
        /// </summary>
        public List<DiveLog.DataModel.DiveLog> GetDiveLogs(RawDiveLog rawDiveLog)
        {
            // rawDiveLog is dereferenced here without a check, so a null argument fails at this
            // line with a NullReferenceException rather than with the ArgumentNullException below.
            IDiveLogMetaData metaData = rawDiveLog.MetaData;
            // A missing metadata object is rejected before any parsing work is done.
            if (metaData == null)
            {
                throw new ArgumentNullException("metaData");
            }

            // The type check is exact, so a subclass of PNFv12MetaData is rejected as well.
            if (metaData.GetType() != typeof(PNFv12MetaData))
            {
                // The message names the type actually received, so a mismatch shows which metadata
                // class was passed in.
                throw new ArgumentException("PNFv12 parser expects a PNFv12Metadata, but was handed a " + metaData.GetType());
            }

            // The byte array is passed on as is. GetDiveLog reads it in place and copies bytes
            // only into raw entries.
            byte[] data = rawDiveLog.DiveLogBytes;
            // GetDiveLog builds the whole log from the bytes alone. Nothing from the metadata is
            // used until the next step.
            DiveLog.DataModel.DiveLog diveLog = GetDiveLog(data);
            // This must run after GetDiveLog. applyMetaData reads the header and footer timestamps
            // that the opening and closing records set.
            diveLog = applyMetaData(diveLog, (PNFv12MetaData)metaData);

            // GetDiveLogs returns a list, but this parser always produces one dive per buffer.
            return new List<DiveLog.DataModel.DiveLog>()
            {
                diveLog
            };
        }

        /// <summary>
        /// Walks the buffer in 32-byte steps. A final record is the one exception: it is 128 bytes
        /// long and skips the normal step.
        /// </summary>
        public DiveLog.DataModel.DiveLog GetDiveLog(byte[] logData)
        {
            // A Product of -1 marks that no final record was parsed. parseFinalLog replaces the
            // whole FinalLog object, which also discards the SoftwareVersion and LogVersion copied
            // in from the opening records.
            var diveLog = new DiveLog.DataModel.DiveLog() //the dive log we're building
            {
                DiveLogHeader = new DiveLogHeader(),
                FinalLog = new FinalLog(){Product = -1},
                DiveLogFooter = new DiveLogFooter(),
            };

            // This list holds dive samples, freedive samples and raw unknown records alike. Every
            // entry counts toward Count, so each one advances the time given to later samples.
            var diveSamples = new List<DiveLogSample>();
            // Read position in bytes. It moves only in steps of 32 or 128, so it stays a multiple
            // of 32 counted from the start of the buffer.
            uint i = 0;

            // The loop does not require the length to be a multiple of 32. A partial record at the
            // end is still dispatched on its first byte.
            while (i < logData.Length)
            {
                // Only the first byte decides the record type. The parsers then read every field
                // relative to i.
                uint recordID = logData[i];
                switch (recordID)
                {
                    // Each opening record parser writes into the log passed in and returns that
                    // same log. The reassignment therefore keeps one DiveLog object throughout the
                    // loop.
                    case LOG_RECORD_TYPE_OPENING_0:
                        diveLog = parseOpeningRecord0(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_1:
                        diveLog = parseOpeningRecord1(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_2:
                        diveLog = parseOpeningRecord2(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_3:
                        diveLog = parseOpeningRecord3(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_4:
                        diveLog = parseOpeningRecord4(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_5:
                        diveLog = parseOpeningRecord5(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_6:
                        diveLog = parseOpeningRecord6(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_DIVE_SAMPLE:
                        // Sample time is the number of earlier entries times the sample rate. With
                        // SampleRateMs 10000 and 3 earlier entries, the time is 30000. If opening
                        // record 5 has not been seen yet, SampleRateMs is still 0 and every time
                        // is 0. AI_Mode likewise comes from opening record 4 only if that record
                        // came first.
                        diveSamples.Add(parseDiveSample(logData, i, diveSamples.Count * diveLog.DiveLogHeader.SampleRateMs, diveLog.DiveLogHeader.AI_Mode));
                        break;
                    case LOG_RECORD_TYPE_FREEDIVE_SAMPLE:
                        // One freedive record yields up to four samples. Their times start at the
                        // current entry count times the sample rate and step by one sample rate
                        // each. DepthUnitSystem is passed as the unit used to convert the
                        // temperature.
                        diveSamples.AddRange(parseFreeDiveSample(logData, i, diveSamples.Count * diveLog.DiveLogHeader.SampleRateMs, diveLog.DiveLogHeader.SampleRateMs, diveLog.DiveLogHeader.DepthUnitSystem));
                        break;
                    // Closing records fill DiveLogFooter only. They add nothing to the sample
                    // list, so they do not move sample time.
                    case LOG_RECORD_TYPE_CLOSING_0:
                        diveLog = parseClosingRecord0(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_1:
                        diveLog = parseClosingRecord1(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_2:
                        diveLog = parseClosingRecord2(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_3:
                        diveLog = parseClosingRecord3(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_4:
                        diveLog = parseClosingRecord4(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_5:
                        diveLog = parseClosingRecord5(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_6:
                        diveLog = parseClosingRecord6(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_FINAL_LOG_BYTE_1:
                        // A 255 byte followed by 253 is a 128-byte final record. The continue
                        // skips the normal 32-byte step. A 255 byte without 253 after it is
                        // skipped as a 32-byte record, and nothing is added to the samples.
                        if (logData[i + 1] == LOG_RECORD_TYPE_FINAL_LOG_BYTE_2)
                        {
                            // A final record does not have to be the last one. The loop keeps
                            // going after it, so records that follow are still parsed.
                            diveLog = parseFinalLog(logData, i, diveLog);
                            i += FINAL_RECORD_LENGTH;
                            continue;
                        }
                        break;
                    // Zero-ID records add nothing, so they do not advance sample time.
                    case 0:
                        // empty records are skipped
                        break;
                    // These known-but-unparsed types all share the default path. Each one is kept
                    // as a raw 32-byte entry.
                    case LOG_RECORD_TYPE_FINAL_LOG_BYTE_2:
                    case LOG_RECORD_TYPE_SURFACE_PPO2:
                    case LOG_RECORD_TYPE_TISSUES_0:
                    case LOG_RECORD_TYPE_TISSUES_1:
                    case LOG_RECORD_TYPE_TISSUES_4:
                    case LOG_RECORD_TYPE_OPENING_0_VALIDITY_MAP:
                    case LOG_RECORD_TYPE_OPENING_7_VALIDITY_MAP:
                    case LOG_RECORD_TYPE_DIVE_SAMPLE_VALIDITY_MAP:
                    case LOG_RECORD_TYPE_INFO_EVENT:
                    case LOG_RECORD_TYPE_DIVECAN_EVENT:
                    case LOG_RECORD_TYPE_BUTTON_PUSH:
                    default:
                        diveSamples.Add(parseUnknownRecord(logData, i, PNF_RECORD_SIZE));
                        break;
                }
                // Every path that does not continue steps one 32-byte record. This includes
                // zero-ID records and a 255 byte without 253 after it.
                i += PNF_RECORD_SIZE;
            }

            // The list replaces any existing records wholesale.
            diveLog.DiveLogRecords = diveSamples;
            // Header, footer and FinalLog hold the values of the last record of each type seen,
            // because a repeated record overwrites the fields of the earlier one.
            return diveLog;
        }

        /// <summary>
        /// Always overwrites the dive number. Timestamps and DbVersion change only when a nonzero
        /// start time is stored.
        /// </summary>
        private DiveLog.DataModel.DiveLog applyMetaData(DiveLog.DataModel.DiveLog diveLog, PNFv12MetaData metaData)
        {
            // The metadata dive number always replaces the one read from opening record 0, even
            // when the method returns early below.
            diveLog.DiveLogHeader.DiveNumber = (int)metaData.DiveNumber;
            // The duration must be taken before the header timestamp is replaced. Afterwards the
            // difference would no longer be the dive length. Because the subtraction is unsigned,
            // a footer timestamp earlier than the header one wraps to a very large value.
            uint diveEndTimeFromDive0 =  diveLog.DiveLogFooter.Timestamp - diveLog.DiveLogHeader.Timestamp;

            // A zero stored start time leaves the logged timestamps untouched, and DbVersion is
            // not copied.
            if (metaData.DiveStartTime == 0)
            {
                return diveLog;
            }

            // From here on the header timestamp no longer comes from the log bytes. It is the
            // stored start time.
            diveLog.DiveLogHeader.Timestamp = metaData.DiveStartTime;
            // The end time keeps the logged duration relative to the new start. Header 1000 and
            // footer 4600 with a stored start of 50000 give a new end of 53600.
            diveLog.DiveLogFooter.Timestamp = diveLog.DiveLogHeader.Timestamp + diveEndTimeFromDive0;
            diveLog.DbVersion = metaData.DbVersion;

            return diveLog;
        }

        /// <summary>
        /// Fills header fields from the first opening record. Opening records 1 to 6 continue the
        /// same header, so they add to it rather than reset it.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord0(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Fields are set on this local and then assigned back to the log before the method
            // returns.
            DiveLogHeader header = diveLog.DiveLogHeader;

            // Two-byte values in these records are big-endian. Bytes 0x01 0x2C give 300.
            header.DiveNumber = Convert.ToInt32((logData[offset + HEADER_DIVE_NUMBER_OFFSET_1ST_BYTE] << 8) |
                                                logData[offset + HEADER_DIVE_NUMBER_OFFSET_2ND_BYTE]);
            // Gradient factors are single raw bytes, stored without scaling.
            header.GradientFactorLow = logData[offset + HEADER_GRADIENT_FACTOR_LOW_OFFSET];
            header.GradientFactorHigh = logData[offset + HEADER_GRADIENT_FACTOR_HIGH_OFFSET];
            // Surface time is two bytes, high byte first, stored as read.
            header.SurfaceTime = Convert.ToInt32((logData[offset + HEADER_SURFACE_TIME_OFFSET_1ST_BYTE] << 8) |
                                                  logData[offset + HEADER_SURFACE_TIME_OFFSET_2ND_BYTE]);
            // Kept as the raw unit code. parseOpeningRecord4 copies it into DiveSampleUnitSystem
            // when Mode is not 7, and GetDiveLog passes it to parseFreeDiveSample for temperature
            // conversion. Both uses see the default value if this record has not been parsed yet.
            header.DepthUnitSystem = logData[offset + HEADER_UNIT_SYSTEM_OFFSET];
            // Stored in tenths of a volt, so 37 becomes 3.7.
            header.InternalBatteryVoltage = logData[offset + HEADER_INTERNAL_BATTERY_VOLTAGE_OFFSET] * 0.1f;
            // CNS is two bytes, high byte first, with no scaling.
            header.CnsPercent = Convert.ToInt32((logData[offset + HEADER_CNS_PERCENT_OFFSET_1ST_BYTE] << 8) |
                                                (logData[offset + HEADER_CNS_PERCENT_OFFSET_2ND_BYTE]));
            // Big-endian unsigned 32-bit timestamp. Casting each byte to uint keeps a top byte of
            // 0x80 or above from going through a signed int.
            header.Timestamp = (((uint)logData[offset + HEADER_TIME_STAMP_OFFSET_1ST_BYTE] << 24) |
                                ((uint)logData[offset + HEADER_TIME_STAMP_OFFSET_2ND_BYTE] << 16) |
                                ((uint)logData[offset + HEADER_TIME_STAMP_OFFSET_3RD_BYTE] << 8) |
                                 logData[offset + HEADER_TIME_STAMP_OFFSET_4TH_BYTE]);
            // One status byte packs all three sensors: bit 0 is sensor 1, bit 1 is sensor 2, bit 2
            // is sensor 3. A byte of 0x05 marks sensors 1 and 3.
            header.O2Sensor1Status = Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_1_MASK);
            header.O2Sensor2Status = Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_2_MASK);
            header.O2Sensor3Status = Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_3_MASK);
            // Setpoints are one byte each in hundredths, so 130 becomes 1.3 and 70 becomes 0.7.
            header.LowPPO2Setpoint = logData[offset + HEADER_LOW_PPO2_SET_POINT_OFFSET] / 100.0f;
            header.HighPPO2Setpoint = logData[offset + HEADER_HIGH_PPO2_SET_POINT_OFFSET] / 100.0f;
            // The firmware version is a single raw byte.
            header.FirmwareVersion = logData[offset + HEADER_FIRMWARE_VERSION_OFFSET];
            // Copied so that FinalLog carries a software version even when the file has no final
            // record. A later final record replaces it.
            diveLog.FinalLog.SoftwareVersion = (int)header.FirmwareVersion;
            // Ten single-byte O2 percentages, each stored as read: five open-circuit gases at 20
            // to 24, then five closed-circuit gases at 25 to 29.
            header.OcGas0O2Percent = logData[offset + HEADER_OC_GAS_0_O2PERCENT_OFFSET];
            header.OcGas1O2Percent = logData[offset + HEADER_OC_GAS_1_O2PERCENT_OFFSET];
            header.OcGas2O2Percent = logData[offset + HEADER_OC_GAS_2_O2PERCENT_OFFSET];
            header.OcGas3O2Percent = logData[offset + HEADER_OC_GAS_3_O2PERCENT_OFFSET];
            header.OcGas4O2Percent = logData[offset + HEADER_OC_GAS_4_O2PERCENT_OFFSET];
            header.CcGas0O2Percent = logData[offset + HEADER_CC_GAS_0_O2PERCENT_OFFSET];
            header.CcGas1O2Percent = logData[offset + HEADER_CC_GAS_1_O2PERCENT_OFFSET];
            header.CcGas2O2Percent = logData[offset + HEADER_CC_GAS_2_O2PERCENT_OFFSET];
            header.CcGas3O2Percent = logData[offset + HEADER_CC_GAS_3_O2PERCENT_OFFSET];
            header.CcGas4O2Percent = logData[offset + HEADER_CC_GAS_4_O2PERCENT_OFFSET];
            // Bytes 30 and 31 close this record with the helium values for OC gases 0 and 1. OC
            // gases 2 to 4 and all CC helium values follow in opening record 1.
            header.OcGas0HePercent = logData[offset + HEADER_OC_GAS_0_HEPERCENT_OFFSET];
            header.OcGas1HePercent = logData[offset + HEADER_OC_GAS_1_HEPERCENT_OFFSET];

            diveLog.DiveLogHeader = header;
            return diveLog;
        }

        /// <summary>
        /// The first byte after the ID continues the helium list started at the end of opening
        /// record 0.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord1(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Helium percentages are one raw byte each, in the order OC 2, 3 and 4, then CC 0 to
            // 4.
            diveLog.DiveLogHeader.OcGas2HePercent = logData[offset + HEADER_OC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.OcGas3HePercent = logData[offset + HEADER_OC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.OcGas4HePercent = logData[offset + HEADER_OC_GAS_4_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas0HePercent = logData[offset + HEADER_CC_GAS_0_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas1HePercent = logData[offset + HEADER_CC_GAS_1_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas2HePercent = logData[offset + HEADER_CC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas3HePercent = logData[offset + HEADER_CC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas4HePercent = logData[offset + HEADER_CC_GAS_4_HEPERCENT_OFFSET];
            // Switch settings and depths are single raw bytes at 9 to 12. Byte 13 is the O2 sensor
            // mode.
            diveLog.DiveLogHeader.SwitchUpSetting = logData[offset + HEADER_SWITCH_UP_SETTING_OFFSET];
            diveLog.DiveLogHeader.SwitchUpDepth = logData[offset + HEADER_SWITCH_UP_DEPTH_OFFSET];
            diveLog.DiveLogHeader.SwitchDownSetting = logData[offset + HEADER_SWITCH_DOWN_SETTING_OFFSET];
            diveLog.DiveLogHeader.SwitchDownDepth = logData[offset + HEADER_SWITCH_DOWN_DEPTH_OFFSET];
            diveLog.DiveLogHeader.O2SensorMode = logData[offset + HEADER_O2_SENSOR_MODE_OFFSET];
            // Two bytes, high byte first, with no scaling. Bytes 0x03 0xF5 give 1013.
            diveLog.DiveLogHeader.SurfacePressure = Convert.ToInt32((logData[offset + HEADER_SURFACE_PRESSURE_1ST_BYTE_OFFSET] << 8) |
                                                                        logData[offset + HEADER_SURFACE_PRESSURE_2ND_BYTE_OFFSET]);
            // Big-endian 32-bit serial. The byte shifts happen in int and are then cast to uint,
            // so a top byte of 0x80 or above still yields the full unsigned value.
            diveLog.DiveLogHeader.ComputerSerialNumber = (uint)((logData[offset + HEADER_SERIAL_NUMBER_1ST_BYTE_OFFSET] << 24) |
                                                                 (logData[offset + HEADER_SERIAL_NUMBER_2ND_BYTE_OFFSET] << 16) |
                                                                 (logData[offset + HEADER_SERIAL_NUMBER_3RD_BYTE_OFFSET] << 8) |
                                                                  logData[offset + HEADER_SERIAL_NUMBER_4TH_BYTE_OFFSET]);
            // Read from the last two bytes of the record, high byte first.
            diveLog.DiveLogHeader.DiveAutoIncValue = Convert.ToInt32((logData[offset + DIVE_AUTO_INC_VALUE_1ST_BYTE_OFFSET] << 8) |
                                                                      logData[offset + DIVE_AUTO_INC_VALUE_2ND_BYTE_OFFSET]);
            return diveLog;
        }

        /// <summary>
        /// Each error group spans four bytes. Every byte is expanded by getErrorCodes and the
        /// results are appended in byte order. Each list is recreated, so a repeated record
        /// replaces the earlier flags instead of adding to them.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord2(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // How many booleans each byte adds is decided by getErrorCodes. Each list is therefore
            // the four results joined in byte order.
            diveLog.DiveLogHeader.ErrorFlags0 = new List<bool>();
            diveLog.DiveLogHeader.ErrorFlags0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_4TH_BYTE_OFFSET));

            diveLog.DiveLogHeader.ErrorFlags1 = new List<bool>();
            diveLog.DiveLogHeader.ErrorFlags1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_4TH_BYTE_OFFSET));

            diveLog.DiveLogHeader.ErrorAcks0 = new List<bool>();
            diveLog.DiveLogHeader.ErrorAcks0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_4TH_BYTE_OFFSET));

            diveLog.DiveLogHeader.ErrorAcks1 = new List<bool>();
            diveLog.DiveLogHeader.ErrorAcks1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_4TH_BYTE_OFFSET));
            
            // Byte 17 is read only here; closing record 2 defines no field at that position.
            diveLog.DiveLogHeader.ProductVersion = logData[offset + PRODUCT_VERSION_OFFSET];
            // The deco model and conservatism bytes are stored as raw codes.
            diveLog.DiveLogHeader.DecoModel = logData[offset + HEADER_DECO_MODEL];
            diveLog.DiveLogHeader.VpmbConservatism = logData[offset + HEADER_VPMB_CONSERVATISM];
            // Any nonzero byte counts as true.
            diveLog.DiveLogHeader.SolenoidDepthCompensation = logData[offset + HEADER_SOLENOID_DEPTH_COMPENSATION] != 0;
            diveLog.DiveLogHeader.OcMinimumPPO2 = logData[offset + HEADER_OCSC_MINIMUM_PPO2] / 100;
            diveLog.DiveLogHeader.OcMaximumPPO2 = logData[offset + HEADER_OCSC_MAXIMUM_PPO2] / 100;
            diveLog.DiveLogHeader.OcDecoPPO2 = logData[offset + HEADER_OCSC_DECO_PPO2] / 100;
            diveLog.DiveLogHeader.CcMinimumPPO2 = logData[offset + HEADER_CC_MINIMUM_PPO2] / 100;
            diveLog.DiveLogHeader.CcMaximumPPO2 = logData[offset + HEADER_CC_MAXIMUM_PPO2] / 100;
            // Sensor display is a raw code. The deco-violated byte becomes true for any nonzero
            // value.
            diveLog.DiveLogHeader.SensorDisplay = logData[offset + HEADER_SENSOR_DISPLAY];
            diveLog.DiveLogHeader.DecoViolatedDisplayed = logData[offset + HEADER_DECO_VIOLATED_MESSAGE] != 0;
            // The last stop depth is one raw byte.
            diveLog.DiveLogHeader.LastStopDepth = logData[offset + HEADER_LAST_STOP_DEPTH];
            // The end-dive delay is two bytes, high byte first, stored as read.
            diveLog.DiveLogHeader.EndDiveDelay = Convert.ToInt32((logData[offset + HEADER_END_DIVE_DELAY_1ST_BYTE_OFFSET] << 8) |
                                                                  logData[offset + HEADER_END_DIVE_DELAY_2ND_BYTE_OFFSET]);
            // The clock format is the final byte of the record, stored as a raw code.
            diveLog.DiveLogHeader.ClockFormat = logData[offset + HEADER_CLOCK_FORMAT];

            return diveLog;
        }

        /// <summary>
        /// Fills the display, salinity, sensor calibration and CO2 monitor fields of the header
        /// from opening record 3. Each field is read on its own at a fixed offset, and no other
        /// part of this parser uses any of them.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord3(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // The title colour is a raw code. The next byte makes ShowOCOnlyPPO2 true when
            // nonzero.
            diveLog.DiveLogHeader.TitleColor = logData[offset + HEADER_TITLE_COLOUR];
            diveLog.DiveLogHeader.ShowOCOnlyPPO2 = logData[offset + HEADER_SHOW_PPO2_IN_OC_MODE] != 0;
            // Salinity is two bytes, high byte first, stored without scaling.
            diveLog.DiveLogHeader.Salinity = Convert.ToInt32((logData[offset + HEADER_SALINITY_1ST_BYTE_OFFSET] << 8) |
                                                              logData[offset + HEADER_SALINITY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Gfs = logData[offset + HEADER_GFS_VALUE];
            // Uses the same bit layout as the sensor status byte: bits 0, 1 and 2 for sensors 1, 2
            // and 3.
            diveLog.DiveLogHeader.Sensor1Calibrated = Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & O2_SENSOR_1_MASK);
            diveLog.DiveLogHeader.Sensor2Calibrated = Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & O2_SENSOR_2_MASK);
            diveLog.DiveLogHeader.Sensor3Calibrated = Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & O2_SENSOR_3_MASK);
            // Calibration values are two bytes per sensor, high byte first, for sensors 1, 2 and 3
            // in turn.
            diveLog.DiveLogHeader.Sensor1CalibrationValue = Convert.ToInt32((logData[offset + HEADER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) |
                                                                             logData[offset + HEADER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Sensor2CalibrationValue = Convert.ToInt32((logData[offset + HEADER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) |
                                                                             logData[offset + HEADER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Sensor3CalibrationValue = Convert.ToInt32((logData[offset + HEADER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) |
                                                                             logData[offset + HEADER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            // ADC offsets are one raw byte per sensor.
            diveLog.DiveLogHeader.Sensor1ADCOffset = logData[offset + HEADER_SENSOR_1_ADC_OFFSET];
            diveLog.DiveLogHeader.Sensor2ADCOffset = logData[offset + HEADER_SENSOR_2_ADC_OFFSET];
            diveLog.DiveLogHeader.Sensor3ADCOffset = logData[offset + HEADER_SENSOR_3_ADC_OFFSET];
            // The enabled, warm-up, ready and scrubber-state bytes are copied as raw codes.
            diveLog.DiveLogHeader.Co2TempEnabled = logData[offset + HEADER_RMS_TEMP_ENABLED];
            diveLog.DiveLogHeader.Co2TempWarmupFlags = logData[offset + HEADER_RMS_WARMUP_FLAGS];
            diveLog.DiveLogHeader.Co2TempReadyFlags = logData[offset + HEADER_RMS_READY_FLAGS];
            diveLog.DiveLogHeader.Co2TempScrubberState = logData[offset + HEADER_RMS_SCRUBBER_STATE];
            // The six timing values that follow are each two bytes, high byte first, with no
            // scaling. Bytes 0x00 0x5A give 90.
            diveLog.DiveLogHeader.Co2TempCurrentRct = Convert.ToInt32((logData[offset + HEADER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8) |
                                                                       logData[offset + HEADER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempCurrentRst = Convert.ToInt32((logData[offset + HEADER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8) |
                                                                       logData[offset + HEADER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRct = Convert.ToInt32((logData[offset + HEADER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8) |
                                                                       logData[offset + HEADER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRctDiveMinutes = Convert.ToInt32((logData[offset + HEADER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8) |
                                                                                  logData[offset + HEADER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRst = Convert.ToInt32((logData[offset + HEADER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8) |
                                                                       logData[offset + HEADER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRstDiveMinutes = Convert.ToInt32((logData[offset + HEADER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8) |
                                                                                  logData[offset + HEADER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET]);

            return diveLog;
        }

        /// <summary>
        /// Sets Mode and copies LogVersion into FinalLog. It also fixes DiveSampleUnitSystem, which
        /// depends on DepthUnitSystem from opening record 0 having been read earlier.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord4(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Mode is compared with 7 at the end of this method to choose the sample unit system.
            diveLog.DiveLogHeader.Mode = logData[offset + HEADER_O2_DECOMPRESSION_MODE];
            diveLog.DiveLogHeader.Co2TempGender = logData[offset + HEADER_REVO_CO2_TEMP_GENDER];
            diveLog.DiveLogHeader.Co2TempWeight = Convert.ToInt32((logData[offset + HEADER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET] << 8) |
                                                                   logData[offset + HEADER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET]);
            // Stored in hundredths of a volt. Bytes 0x01 0x6A give 362, which becomes 3.62.
            diveLog.DiveLogHeader.InternalBatteryVoltage_d100 = UnitFormatter.Round2DecimalPlaces(((logData[offset + HEADER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET] << 8) |
                                                                                                   logData[offset + HEADER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET]) * 0.01f);
            // Any nonzero byte means a battery gauge is available.
            diveLog.DiveLogHeader.BatteryGuageAvailable = logData[offset + HEADER_BATTERY_GUAGE_AVAILABLE] != 0;
            // Battery percentage, type and type setting are single raw bytes.
            diveLog.DiveLogHeader.BatteryPercentage = logData[offset + HEADER_BATTERY_PERCENTAGE];
            diveLog.DiveLogHeader.BatteryType = logData[offset + HEADER_BATTERY_TYPE];
            diveLog.DiveLogHeader.BatterySetting = logData[offset + HEADER_BATTERY_TYPE_SETTING];
            // The warning and critical levels are two bytes each, high byte first, stored as read.
            diveLog.DiveLogHeader.BatteryWarningLevel = Convert.ToInt32((logData[offset + HEADER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET] << 8) |
                                                                         logData[offset + HEADER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.BatteryCriticalLevel = Convert.ToInt32((logData[offset + HEADER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET] << 8) |
                                                                          logData[offset + HEADER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET]);
            // The HSI trim location and the log version are single raw bytes.
            diveLog.DiveLogHeader.HSI_Trim_Location = logData[offset + HEADER_HSI_TRIM_LOCATION_SETTING];
            diveLog.DiveLogHeader.LogVersion = logData[offset + HEADER_LOG_VERSION];
            // Copied so that FinalLog carries a log version even without a final record. A later
            // final record replaces it.
            diveLog.FinalLog.LogVersion = diveLog.DiveLogHeader.LogVersion;
            // Gas state is two bytes, high byte first, kept as one number.
            diveLog.DiveLogHeader.GasState = Convert.ToInt32((logData[offset + HEADER_GAS_STATE_1ST_BYTE_OFFSET] << 8) |
                                                              logData[offset + HEADER_GAS_STATE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.TempUnitSystem = logData[offset + HEADER_CURRENT_TEMPERATURE_UNITS];

            // Built as in parseOpeningRecord2: four bytes per group, expanded and appended in
            // order.
            diveLog.DiveLogHeader.ErrorFlags2 = new List<bool>();
            diveLog.DiveLogHeader.ErrorFlags2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_4TH_BYTE_OFFSET));

            diveLog.DiveLogHeader.ErrorAcks2 = new List<bool>();
            diveLog.DiveLogHeader.ErrorAcks2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_4TH_BYTE_OFFSET));

            // AI_Mode decides which layout parseDiveSample uses for bytes 20 to 31 of later
            // samples.
            diveLog.DiveLogHeader.AI_Mode = logData[offset + HEADER_AI_MODE];
            // The GTR mode, AI unit and OEM bytes are stored as read.
            diveLog.DiveLogHeader.GTR_Mode = logData[offset + HEADER_GTR_MODE];
            diveLog.DiveLogHeader.AI_Unit = logData[offset + HEADER_AI_UNIT];
            diveLog.DiveLogHeader.Oem = logData[offset + HEADER_OEM];

            // Not all computers have the Mode recorded, so use the depth unit for a fallback.
            diveLog.DiveLogHeader.DiveSampleUnitSystem = diveLog.DiveLogHeader.Mode == 7 ? 2 : diveLog.DiveLogHeader.DepthUnitSystem;

            return diveLog;
        }

        /// <summary>
        /// Reads the air-integration tank settings, the sample rate used for sample timing, and the
        /// time zone.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord5(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Three bytes are rendered as six uppercase hex digits. Bytes 0x01 0xAB 0x2F give
            // "01AB2F", and leading zeros are kept.
            diveLog.DiveLogHeader.AI_T1_SerialNumber = logData[offset + HEADER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT)
                                                        + logData[offset + HEADER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT)
                                                        + logData[offset + HEADER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            // Tank size, maximum pressure and reserve pressure are two bytes each, high byte
            // first, with no scaling.
            diveLog.DiveLogHeader.AI_T1_TankSize = Convert.ToInt32((logData[offset + HEADER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET] << 8) |
                                                                    logData[offset + HEADER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T1_MaxPressure = Convert.ToInt32((logData[offset + HEADER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8) |
                                                                       logData[offset + HEADER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T1_ReservePressure = Convert.ToInt32((logData[offset + HEADER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8) |
                                                                           logData[offset + HEADER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);
            // Tank 2 repeats the tank 1 layout nine bytes further on, at 10 to 18.
            diveLog.DiveLogHeader.AI_T2_SerialNumber = logData[offset + HEADER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT)
                                                        + logData[offset + HEADER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT)
                                                        + logData[offset + HEADER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            diveLog.DiveLogHeader.AI_T2_TankSize = Convert.ToInt32((logData[offset + HEADER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET] << 8) |
                                                                    logData[offset + HEADER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T2_MaxPressure = Convert.ToInt32((logData[offset + HEADER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8) |
                                                                       logData[offset + HEADER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T2_ReservePressure = Convert.ToInt32((logData[offset + HEADER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8) |
                                                                           logData[offset + HEADER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);
            // Milliseconds between samples. GetDiveLog multiplies the entry count by this value.
            diveLog.DiveLogHeader.SampleRateMs = Convert.ToInt32((logData[offset + SAMPLE_RATE_OFFSET_1ST_BYTE] << 8) |
                                                                  logData[offset + SAMPLE_RATE_OFFSET_2ND_BYTE]);
            // Assembled in int, so a first byte of 0x80 or above gives a negative offset. Bytes FF
            // FF FE D4 give -300.
            diveLog.DiveLogHeader.TimeZoneOffsetInMinutes = (logData[offset + TIME_ZONE_OFFSET_BYTE_1] << 24) |
                                                            (logData[offset + TIME_ZONE_OFFSET_BYTE_2] << 16) |
                                                            (logData[offset + TIME_ZONE_OFFSET_BYTE_3] << 8) |
                                                             logData[offset + TIME_ZONE_OFFSET_BYTE_4];
            // Any nonzero byte turns daylight savings on.
            diveLog.DiveLogHeader.DayLightSavings = logData[offset + DAYLIGHT_SAVINGS] > 0;
            // The language code is the last byte, stored as read.
            diveLog.DiveLogHeader.Language = logData[offset + HEADER_LANGUAGE];

            return diveLog;
        }

        /// <summary>
        /// Fills the stack-time, on-time and alert settings of the header from opening record 6.
        /// Two-byte fields are high byte first. The alert enable bytes are kept as int codes, not
        /// booleans.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord6(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Total and remaining stack times are two bytes each, unscaled.
            diveLog.DiveLogHeader.TotalStackTimeInSeconds = Convert.ToInt32((logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8) |
                                                                             logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLog.DiveLogHeader.RemainingStackTimeInSeconds = Convert.ToInt32((logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8) |
                                                                                 logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            // The sub-mode is one raw byte widened to int.
            diveLog.DiveLogHeader.OCRecSubMode = Convert.ToInt32(logData[offset + OC_REC_SUBMODE_OFFSET]);
            // Big-endian 32-bit value built in int. A first byte of 0x80 or above gives a negative
            // count.
            diveLog.DiveLogHeader.TotalOnTimeInSeconds = Convert.ToInt32((logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_1] << 24) |
                                                                          (logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_2] << 16) |
                                                                          (logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_3] << 8) |
                                                                           logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_4]);
            diveLog.DiveLogHeader.DepthAlertEnabled = Convert.ToInt32(logData[offset + DEPTH_ALERT_ENABLED_OFFSET]);
            // Stored in tenths, so 305 becomes 30.5.
            diveLog.DiveLogHeader.DepthAlertValue = Convert.ToInt32((logData[offset + DEPTH_ALERT_VALUE_OFFSET_BYTE_1] << 8) |
                                                                     logData[offset + DEPTH_ALERT_VALUE_OFFSET_BYTE_2]) * 0.1f;
            // The time alert and the low-NDL alert each pair an enable byte with a two-byte minute
            // value, high byte first.
            diveLog.DiveLogHeader.TimeAlertEnabled = Convert.ToInt32(logData[offset + TIME_ALERT_ENABLED_OFFSET]);
            diveLog.DiveLogHeader.TimeAlertValueInMinutes = Convert.ToInt32((logData[offset + TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8) |
                                                                             logData[offset + TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            diveLog.DiveLogHeader.LowNdlAlertEnabled = Convert.ToInt32(logData[offset + LOW_NDL_ENABLED_OFFSET]);
            diveLog.DiveLogHeader.LowNdlAlertValueInMinutes = Convert.ToInt32((logData[offset + LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8) |
                                                                               logData[offset + LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            return diveLog;
        }

        /// <summary>
        /// Decodes one 32-byte dive sample. The caller supplies the time, and headerAiMode selects
        /// the layout of the tank bytes.
        /// </summary>
        private DiveLogSample parseDiveSample(byte[] logData, uint offset, int time, int headerAiMode)
        {
            //parse out a dive sample record
            DiveLogSample sample = new DiveLogSample();
            // The time comes from GetDiveLog's entry count and sample rate, not from any byte in
            // the record.
            sample.Time = time;
            // The identifier is set to 0 instead of being copied from byte 0, which is always 1 on
            // this path.
            sample.DiveSampleIdentifier = 0x00;
            // Depth is stored in tenths. Bytes 0x01 0x2C give 300, which becomes 30.0.
            sample.Depth = Convert.ToInt32((logData[offset + DEPTH_1ST_BYTE_OFFSET] << 8) |
                                            logData[offset + DEPTH_2ND_BYTE_OFFSET]) * 0.1f;
            // Next stop depth is stored unscaled, unlike Depth. Its zero test below decides what
            // byte 10 means.
            sample.NextStopDepth = Convert.ToInt32((logData[offset + NEXTSTOPDEPTH_1ST_BYTE_OFFSET] << 8) |
                                                    logData[offset + NEXTSTOPDEPTH_2ND_BYTE_OFFSET]);
            // Time to surface is two bytes, high byte first, unscaled.
            sample.TimeToSurface = Convert.ToInt32((logData[offset + TIMETOSURFACE_1ST_BYTE_OFFSET] << 8) |
                                                    logData[offset + TIMETOSURFACE_2ND_BYTE_OFFSET]);
            // Stored in hundredths, so 130 becomes 1.30.
            sample.AveragePPO2 = logData[offset + AVERAGEPPO2_OFFSET] * 0.01f;
            // The current gas O2 and helium percentages are raw single bytes.
            sample.CurrentGasO2Percent = logData[offset + CURRENTGASO2PERCENT_OFFSET];
            sample.CurrentGasHePercent = logData[offset + CURRENTGASHEPERCENT_OFFSET];
            // The GAS byte packs several flags. Bit 0 is gas switch needed, bit 1 external PPO2,
            // bit 2 setpoint type, bit 3 circuit switch type, bit 4 circuit mode, and bits 6 to 7
            // the solenoid fired count (0 to 3). Bit 5 is not read. The byte 0xC5 gives a switch
            // flag of 1, a setpoint type of 1 and a solenoid count of 3.
            sample.GasSwitchNeeded = Convert.ToBoolean(logData[offset + GAS_OFFSET] & GASSWITCH_MASK);
            sample.ExternalPPO2 = (int)((logData[offset + GAS_OFFSET] >> 1) & EXTERNALPPO2_MASK);
            sample.SetPointType = (int)((logData[offset + GAS_OFFSET] >> 2) & SETPOINTTYPE_MASK);
            sample.SolenoidFiredCount = (int)((logData[offset + GAS_OFFSET] >> 6) & SOLENOIDFIREDCOUNT_MASK);
            // Water temperature is the raw byte at 14. Unlike freedive samples, it gets no unit
            // conversion here.
            sample.WaterTemperature = logData[offset + WATERTEMPERATURE_OFFSET];
            sample.CircuitSwitchType = Convert.ToInt32((logData[offset + GAS_OFFSET] >> 3) & CIRCUIT_MASK);
            sample.CircuitSwitchType = (int)((logData[offset + GAS_OFFSET] >> 3) & CIRCUIT_MASK);
            sample.CircuitMode = (int)((logData[offset + GAS_OFFSET] >> 4) & CIRCUIT_MASK);
            // Millivolt readings are single raw bytes at 13, 15 and 16; the temperature byte sits
            // between sensors 1 and 2.
            sample.Sensor1Millivolts = logData[offset + SENSOR1MILLIVOLTS_OFFSET];
            sample.Sensor2Millivolts = logData[offset + SENSOR2MILLIVOLTS_OFFSET];
            sample.Sensor3Millivolts = logData[offset + SENSOR3MILLIVOLTS_OFFSET];

            // Byte 10 has two meanings. With no next stop it is the no-deco limit; with a stop it
            // is the stop time. Only one of the two fields is set on any sample.
            if (sample.NextStopDepth == 0)
            {
                sample.CurrentNoDecoLimit = logData[offset + CURRENTNODECOLIMIT_OFFSET];
            }
            else
            {
                sample.NextStopTime = logData[offset + CURRENTNODECOLIMIT_OFFSET];
            }

            // Battery percent remaining is the raw byte at 11.
            sample.BatteryPercentRemaining = Convert.ToInt32(logData[offset + BATTERY_PERCENT_REMAINING_OFFSET]);

            // With AI mode 4, bytes 20 to 21 and 28 to 29 are read as two whole 16-bit pressures
            // doubled. The battery nibble is not split off, and the gas-time and SAC bytes are not
            // read.
            if (headerAiMode == 4)
            {
                // Bytes 20 and 21 become HpDilPressure and bytes 28 and 29 become HpO2Pressure.
                // Bytes 0x01 0x2C give 300, which is stored as 600.
                sample.HpDilPressure = Convert.ToInt32((logData[offset + WAI_SENSOR_1_1ST_BYTE_OFFSET] << 8) |
                                                        logData[offset + WAI_SENSOR_1_2ND_BYTE_OFFSET]) * 2;
                sample.HpO2Pressure = Convert.ToInt32((logData[offset + WAI_SENSOR_0_1ST_BYTE_OFFSET] << 8) |
                                                       logData[offset + WAI_SENSOR_0_2ND_BYTE_OFFSET]) * 2;
            }
            else
            {
                // Outside mode 4, byte 22 is kept twice: as the raw int and as the result of
                // ParseGasTimeMessage.
                int gasTimeData = Convert.ToInt32(logData[offset + WAI_GAS_TIME_REMAIN_SENSOR_OFFSET]);
                sample.gasTimeData = DiveLogUtility.ParseGasTimeMessage(gasTimeData);
                sample.WAISensorGasTimeRemaining = gasTimeData;

                // Sensor 0 is read from bytes 28 and 29, and ParseTankMessage receives the whole
                // 16-bit word before it is split below.
                int sensor0Data = Convert.ToInt32((logData[offset + WAI_SENSOR_0_1ST_BYTE_OFFSET] << 8) |
                                                   logData[offset + WAI_SENSOR_0_2ND_BYTE_OFFSET]);
                sample.sensor0_data = DiveLogUtility.ParseTankMessage(sensor0Data);
                // The top 4 bits are kept in place, not shifted down, so the battery value is a
                // multiple of 4096. The low 12 bits are the pressure, stored halved. 0x1234 gives
                // a battery value of 0x1000 and a pressure of 0x234 × 2 = 1128.
                sample.WAISensor0Battery = sensor0Data & 0xF000;
                sample.WAISensor0Pressure = (sensor0Data & 0x0FFF) * 2;

                // Sensor 1 comes from bytes 20 and 21 and is split the same way as sensor 0.
                int sensor1Data = Convert.ToInt32((logData[offset + WAI_SENSOR_1_1ST_BYTE_OFFSET] << 8) |
                                                   logData[offset + WAI_SENSOR_1_2ND_BYTE_OFFSET]);
                sample.sensor1_data = DiveLogUtility.ParseTankMessage(sensor1Data);
                sample.WAISensor1Battery = sensor1Data & 0xF000;
                sample.WAISensor1Pressure = (sensor1Data & 0x0FFF) * 2;

                // The SAC word is kept twice: as parsed by ParseSacMessage and as a scaled float.
                int sac = Convert.ToInt32((logData[offset + RESPIRATORY_MINUTE_VOLUME_1ST_BYTE_OFFSET] << 8) |
                                           logData[offset + RESPIRATORY_MINUTE_VOLUME_2ND_BYTE_OFFSET]);
                sample.sac_data = DiveLogUtility.ParseSacMessage(sac);
                // Stored in hundredths, so 1525 becomes 15.25.
                sample.SAC = sac * 0.01f;
            }

            // Setpoint, CNS, ceiling and GF99 are single raw bytes at 19, 23, 24 and 25. They are
            // read in every AI mode.
            sample.CurrentPPO2SetPoint = logData[offset + CURRENTPPO2SETPOINT_OFFSET];
            sample.CentralNervousSystemPercentage = logData[offset + CENTRALNERVOUSSYSTEMPERCENTAGE_OFFSET];
            sample.DecoCeiling = logData[offset + DECOCEILING_OFFSET];
            sample.Gf99 = logData[offset + GF99_OFFSET];
            // AtPlusFive is two bytes, high byte first, unscaled.
            sample.AtPlusFive = Convert.ToInt32((logData[offset + ATPLUSFIVE_1ST_BYTE_OFFSET] << 8) |
                                                 logData[offset + ATPLUSFIVE_2ND_BYTE_OFFSET]);
            // Stored in hundredths of a volt. 0x01 0x6A becomes 3.62.
            sample.BatteryVoltage = ((logData[offset + BATTERYVOLTAGE_OFFSET_MSB] << 8) |
                                      logData[offset + BATTERYVOLTAGE_OFFSET_LSB]) / 100.0f;
            return sample;
        }

        /// <summary>
        /// A freedive record holds up to four 8-byte subrecords in its 32 bytes. Each subrecord
        /// starts with the freedive ID 0x02, and the first one shares its ID byte with the record
        /// itself.
        /// </summary>
        private IEnumerable<DiveLogSample> parseFreeDiveSample(byte[] logData, uint startingOffset, int startingTime, int sampleRate, int headingTemperatureUnit)
        {
            // Collects the subrecords that pass the ID check. The list always has at least one
            // entry, because GetDiveLog calls this method only when the first byte of the record
            // is 2.
            List<DiveLogSample> diveLogSamples = new List<DiveLogSample>();
            DiveLogSample sample = null;
            // This is the 8-byte subrecord stride, and 4 × 8 covers the 32-byte record. Past the
            // last subrecord the loop stops, so it never reads into the next record.
            uint recordMask = 0x01 << 3;
            // Starts at the record start, which is also the ID byte of the first subrecord.
            uint offset = startingOffset;
            // Runs for at most four subrecords. A break on a byte other than 2 ends the loop
            // early, so every later subrecord is skipped even if it starts with 2.
            for (int subrecord = 0; subrecord < 4; subrecord++)
            {
                // A subrecord without the freedive sample ID ends the record
                if (logData[offset] != 0x02)
                {
                    break;
                }

                // Each subrecord gets its own sample. Only time, depth, temperature, ascent rate
                // and battery voltage are set.
                sample = new DiveLogSample();
                // Subrecords are spaced one sample rate apart. With a start time of 20000 and a
                // rate of 1000, the third subrecord is at 22000.
                sample.Time = startingTime + (subrecord * sampleRate);
                // Unlike dive samples, this depth is stored as read, with no tenths scaling.
                sample.Depth = Convert.ToInt32((logData[offset + 1] << 8) | logData[offset + 2]);
                // The temperature is stored in tenths of a degree Celsius. It is converted to the
                // unit derived from the caller's unit value, then truncated to a whole number.
                int tempInCelsius = (int)UnitConverter.ConvertTemperature((Convert.ToInt32((logData[offset + 3] << 8) | logData[offset + 4])) / 10f, CalraTo.SettingDefinitions.TemperatureUnits.Celcius, Settings.ToTemperatureUnits((CalraTo.SettingDefinitions.LengthUnits)headingTemperatureUnit));
                sample.WaterTemperature = tempInCelsius;
                // The cast to short makes the ascent rate signed. Bytes 0xFF 0xF6 give -10, which
                // becomes -1.0.
                sample.AscentRate = ((short)((logData[offset + 5] << 8) | logData[offset + 6])) / 10f;
                // Stored in tenths of a volt.
                sample.BatteryVoltage = logData[offset + 7] / 10.0f;
                diveLogSamples.Add(sample);

                // Moves 8 bytes to the ID byte of the next subrecord.
                offset += recordMask;
            }

            // GetDiveLog adds these with AddRange, so each subrecord counts as one entry and the
            // next record's time follows them. Two subrecords at a start of 0 with a rate of 1000
            // get times 0 and 1000, and the next record starts at 2000.
            return diveLogSamples;
        }

        /// <summary>
        /// Fills the footer from closing record 0: max depth, dive time, battery, CNS, end
        /// timestamp, sensor status, setpoints and gas percentages. Of these, applyMetaData later
        /// uses only the timestamp.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord0(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.DiveNumber = 0;
            // Max depth is stored in tenths, as in dive samples. Bytes 0x01 0x2C give 30.0.
            diveLog.DiveLogFooter.MaxDiveDepth = Convert.ToInt32((logData[offset + FOOTER_MAX_DIVE_DEPTH_1ST_BYTE] << 8) |
                                                                  logData[offset + FOOTER_MAX_DIVE_DEPTH_2ND_BYTE]) * 0.1f;
            // Dive time is 20 bits, and only the low nibble of the first byte is used. Bytes 0x01
            // 0x02 0x03 give 0x010203 = 66051 seconds.
            diveLog.DiveLogFooter.DiveTimeInSeconds = Convert.ToInt32((logData[offset + FOOTER_DIVE_TIME_OFFSET_3RD_BYTE] & 0xFF) |
                                                                       ((logData[offset + FOOTER_DIVE_TIME_OFFSET_2ND_BYTE] & 0xFF) << 8) |
                                                                       ((logData[offset + FOOTER_DIVE_TIME_OFFSET_1ST_BYTE] & 0x0F) << 16));
            // The battery byte is in tenths of a volt, as in opening record 0, so 37 becomes 3.7.
            diveLog.DiveLogFooter.InternalBatteryVoltage = logData[offset + FOOTER_INTERNAL_BATTERY_VOLTAGE_OFFSET] * 0.1f;
            // CNS is two bytes, high byte first, unscaled.
            diveLog.DiveLogFooter.CnsPercent = Convert.ToInt32((logData[offset + FOOTER_CNS_PERCENT_OFFSET_1ST_BYTE] << 8) |
                                                                 logData[offset + FOOTER_CNS_PERCENT_OFFSET_2ND_BYTE]);
            // Big-endian unsigned end timestamp. applyMetaData subtracts the header timestamp from
            // it to get the dive length.
            diveLog.DiveLogFooter.Timestamp = (((uint)logData[offset + FOOTER_TIME_STAMP_OFFSET_1ST_BYTE] << 24) |
                                               ((uint)logData[offset + FOOTER_TIME_STAMP_OFFSET_2ND_BYTE] << 16) |
                                               ((uint)logData[offset + FOOTER_TIME_STAMP_OFFSET_3RD_BYTE] << 8) |
                                                logData[offset + FOOTER_TIME_STAMP_OFFSET_4TH_BYTE]);
            // Same bit layout as the header: bits 0, 1 and 2 for sensors 1, 2 and 3.
            diveLog.DiveLogFooter.O2Sensor1Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_1_MASK);
            diveLog.DiveLogFooter.O2Sensor2Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_2_MASK);
            diveLog.DiveLogFooter.O2Sensor3Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_3_MASK);

            // Setpoints are in hundredths, as in the header.
            diveLog.DiveLogFooter.LowPPO2Setpoint = logData[offset + FOOTER_LOW_PPO2_SET_POINT_OFFSET] / 100.0f;
            diveLog.DiveLogFooter.HighPPO2Setpoint = logData[offset + FOOTER_HIGH_PPO2_SET_POINT_OFFSET] / 100.0f;
            diveLog.DiveLogFooter.FirmwareVersion = "";

            // The gas percentages use the same byte positions as in opening record 0.
            diveLog.DiveLogFooter.OcGas0O2Percent = logData[offset + FOOTER_OC_GAS_0_O2PERCENT_OFFSET];
            diveLog.DiveLogFooter.OcGas1O2Percent = logData[offset + FOOTER_OC_GAS_1_O2PERCENT_OFFSET];
            diveLog.DiveLogFooter.OcGas2O2Percent = logData[offset + FOOTER_OC_GAS_2_O2PERCENT_OFFSET];
            diveLog.DiveLogFooter.OcGas3O2Percent = logData[offset + FOOTER_OC_GAS_3_O2PERCENT_OFFSET];
            diveLog.DiveLogFooter.OcGas4O2Percent = logData[offset + FOOTER_OC_GAS_4_O2PERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas0O2Percent = logData[offset + FOOTER_CC_GAS_0_O2PERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas1O2Percent = logData[offset + FOOTER_CC_GAS_1_O2PERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas2O2Percent = logData[offset + FOOTER_CC_GAS_2_O2PERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas3O2Percent = logData[offset + FOOTER_CC_GAS_3_O2PERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas4O2Percent = logData[offset + FOOTER_CC_GAS_4_O2PERCENT_OFFSET];
            diveLog.DiveLogFooter.OcGas0HePercent = logData[offset + FOOTER_OC_GAS_0_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.OcGas1HePercent = logData[offset + FOOTER_OC_GAS_1_HEPERCENT_OFFSET];

            return diveLog;
        }

        /// <summary>
        /// Fills the footer from closing record 1: the remaining helium percentages, the switch
        /// settings, the gradient factors, the surface pressure, and four descent and ascent rates.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord1(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.OcGas2HePercent = logData[offset + FOOTER_OC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.OcGas3HePercent = logData[offset + FOOTER_OC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.OcGas4HePercent = logData[offset + FOOTER_OC_GAS_4_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas0HePercent = logData[offset + FOOTER_CC_GAS_0_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas1HePercent = logData[offset + FOOTER_CC_GAS_1_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas2HePercent = logData[offset + FOOTER_CC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas3HePercent = logData[offset + FOOTER_CC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas4HePercent = logData[offset + FOOTER_CC_GAS_4_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.SwitchUpSetting = logData[offset + FOOTER_SWITCH_UP_SETTING_OFFSET];
            diveLog.DiveLogFooter.SwitchUpDepth = logData[offset + FOOTER_SWITCH_UP_DEPTH_OFFSET];
            diveLog.DiveLogFooter.SwitchDownSetting = logData[offset + FOOTER_SWITCH_DOWN_SETTING_OFFSET];
            diveLog.DiveLogFooter.SwitchDownDepth = logData[offset + FOOTER_SWITCH_DOWN_DEPTH_OFFSET];
            diveLog.DiveLogFooter.O2SensorMode = logData[offset + FOOTER_O2_SENSOR_MODE_OFFSET];
            // The footer takes its gradient factors from this record. The header takes its own
            // from bytes 4 and 5 of opening record 0.
            diveLog.DiveLogFooter.GradientFactorLow = logData[offset + FOOTER_GRADIENT_FACTOR_LOW];
            diveLog.DiveLogFooter.GradientFactorHigh = logData[offset + FOOTER_GRADIENT_FACTOR_HIGH];
            // Surface pressure is two bytes, high byte first, unscaled.
            diveLog.DiveLogFooter.SurfacePressure = Convert.ToInt32((logData[offset + FOOTER_SURFACE_PRESSURE_1ST_BYTE_OFFSET] << 8) |
                                                                      logData[offset + FOOTER_SURFACE_PRESSURE_2ND_BYTE_OFFSET]);
            // The casts to short make these rates signed 16-bit values. 0xFF 0x9C gives -100.
            diveLog.DiveLogFooter.MaxDescentMbarPerMinute = (short)((logData[offset + FOOTER_MAX_DESCENT_RATE_BYTE_1] << 8) |
                                                                     logData[offset + FOOTER_MAX_DESCENT_RATE_BYTE_2]);
            diveLog.DiveLogFooter.AverageDescentMbarPerMinute = (short)((logData[offset + FOOTER_AVG_DESCENT_RATE_BYTE_1] << 8) |
                                                                         logData[offset + FOOTER_AVG_DESCENT_RATE_BYTE_2]);
            diveLog.DiveLogFooter.MaxAscentMbarPerMinute = (short)((logData[offset + FOOTER_MAX_ASCENT_RATE_BYTE_1] << 8) |
                                                                    logData[offset + FOOTER_MAX_ASCENT_RATE_BYTE_2]);
            diveLog.DiveLogFooter.AverageAscentMbarPerMinute = (short)((logData[offset + FOOTER_AVG_ASCENT_RATE_BYTE_1] << 8) |
                                                                        logData[offset + FOOTER_AVG_ASCENT_RATE_BYTE_2]);

            return diveLog;
        }

        /// <summary>
        /// Error groups are built the same way as in opening record 2: four bytes per group, each
        /// expanded and appended in order.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord2(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.ErrorFlags0 = new List<bool>();
            diveLog.DiveLogFooter.ErrorFlags0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_4TH_BYTE_OFFSET));

            diveLog.DiveLogFooter.ErrorFlags1 = new List<bool>();
            diveLog.DiveLogFooter.ErrorFlags1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_4TH_BYTE_OFFSET));

            diveLog.DiveLogFooter.ErrorAcks0 = new List<bool>();
            diveLog.DiveLogFooter.ErrorAcks0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks0.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_4TH_BYTE_OFFSET));

            diveLog.DiveLogFooter.ErrorAcks1 = new List<bool>();
            diveLog.DiveLogFooter.ErrorAcks1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks1.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_4TH_BYTE_OFFSET));

            // The deco model is a raw byte. The solenoid byte becomes true when nonzero.
            diveLog.DiveLogFooter.DecoModel = logData[offset + FOOTER_DECO_MODEL];
            diveLog.DiveLogFooter.VpmbConservatism = 0;
            diveLog.DiveLogFooter.SolenoidDepthCompensation = logData[offset + FOOTER_SOLENOID_DEPTH_COMPENSATION] != 0;
            diveLog.DiveLogFooter.OcMinimumPPO2 = logData[offset + FOOTER_OCSC_MINIMUM_PPO2] / 100;
            diveLog.DiveLogFooter.OcMaximumPPO2 = logData[offset + FOOTER_OCSC_MAXIMUM_PPO2] / 100;
            diveLog.DiveLogFooter.OcDecoPPO2 = logData[offset + FOOTER_OCSC_DECO_PPO2] / 100;
            diveLog.DiveLogFooter.CcMinimumPPO2 = logData[offset + FOOTER_CC_MINIMUM_PPO2] / 100;
            diveLog.DiveLogFooter.CcMaximumPPO2 = logData[offset + FOOTER_CC_MAXIMUM_PPO2] / 100;
            // Sensor display and last stop depth are raw bytes. The deco-violated byte becomes
            // true when nonzero.
            diveLog.DiveLogFooter.SensorDisplay = logData[offset + FOOTER_SENSOR_DISPLAY];
            diveLog.DiveLogFooter.DecoViolatedDisplayed = logData[offset + FOOTER_DECO_VIOLATED_MESSAGE] != 0;
            diveLog.DiveLogFooter.LastStopDepth = logData[offset + FOOTER_LAST_STOP_DEPTH];
            // The end-dive delay is two bytes, high byte first.
            diveLog.DiveLogFooter.EndDiveDelay = Convert.ToInt32((logData[offset + FOOTER_END_DIVE_DELAY_1ST_BYTE_OFFSET] << 8) |
                                                                  logData[offset + FOOTER_END_DIVE_DELAY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.ClockFormat = logData[offset + FOOTER_CLOCK_FORMAT];

            return diveLog;
        }

        /// <summary>
        /// Fills the footer display, salinity, calibration and CO2 monitor fields from closing
        /// record 3. Each value is read the same way parseOpeningRecord3 reads it for the header.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord3(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.TitleColor = logData[offset + FOOTER_TITLE_COLOUR];
            diveLog.DiveLogFooter.ShowOCOnlyPPO2 = logData[offset + FOOTER_SHOW_PPO2_IN_OC_MODE] != 0;
            diveLog.DiveLogFooter.Salinity = Convert.ToInt32((logData[offset + FOOTER_SALINITY_1ST_BYTE_OFFSET] << 8) |
                                                              logData[offset + FOOTER_SALINITY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Gfs = logData[offset + FOOTER_GFS_VALUE];
            // Uses the same bit layout as the header calibration byte: bits 0, 1 and 2 for sensors
            // 1, 2 and 3.
            diveLog.DiveLogFooter.Sensor1Calibrated = Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & O2_SENSOR_1_MASK);
            diveLog.DiveLogFooter.Sensor2Calibrated = Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & O2_SENSOR_2_MASK);
            diveLog.DiveLogFooter.Sensor3Calibrated = Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & O2_SENSOR_3_MASK);
            diveLog.DiveLogFooter.Sensor1CalibrationValue = Convert.ToInt32((logData[offset + FOOTER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) |
                                                                             logData[offset + FOOTER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Sensor2CalibrationValue = Convert.ToInt32((logData[offset + FOOTER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) |
                                                                             logData[offset + FOOTER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Sensor3CalibrationValue = Convert.ToInt32((logData[offset + FOOTER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) |
                                                                             logData[offset + FOOTER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Sensor1ADCOffset = logData[offset + FOOTER_SENSOR_1_ADC_OFFSET];
            diveLog.DiveLogFooter.Sensor2ADCOffset = logData[offset + FOOTER_SENSOR_2_ADC_OFFSET];
            diveLog.DiveLogFooter.Sensor3ADCOffset = logData[offset + FOOTER_SENSOR_3_ADC_OFFSET];
            diveLog.DiveLogFooter.Co2TempEnabled = logData[offset + FOOTER_RMS_TEMP_ENABLED];
            diveLog.DiveLogFooter.Co2TempWarmupFlags = logData[offset + FOOTER_RMS_WARMUP_FLAGS];
            diveLog.DiveLogFooter.Co2TempReadyFlags = logData[offset + FOOTER_RMS_READY_FLAGS];
            diveLog.DiveLogFooter.Co2TempScrubberState = logData[offset + FOOTER_RMS_SCRUBBER_STATE];
            diveLog.DiveLogFooter.Co2TempCurrentRct = Convert.ToInt32((logData[offset + FOOTER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8) |
                                                                       logData[offset + FOOTER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempCurrentRst = Convert.ToInt32((logData[offset + FOOTER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8) |
                                                                       logData[offset + FOOTER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRct = Convert.ToInt32((logData[offset + FOOTER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8) |
                                                                       logData[offset + FOOTER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRctDiveMinutes = Convert.ToInt32((logData[offset + FOOTER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8) |
                                                                                  logData[offset + FOOTER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRst = Convert.ToInt32((logData[offset + FOOTER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8) |
                                                                       logData[offset + FOOTER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRstDiveMinutes = Convert.ToInt32((logData[offset + FOOTER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8) |
                                                                                  logData[offset + FOOTER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            return diveLog;
        }

        /// <summary>
        /// Fills the footer from closing record 4 with the same fields as parseOpeningRecord4. It
        /// sets no sample unit system and copies nothing into FinalLog, so those keep the values
        /// the opening records gave them.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord4(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.Mode = logData[offset + FOOTER_O2_DECOMPRESSION_MODE];
            diveLog.DiveLogFooter.Co2TempGender = logData[offset + FOOTER_REVO_CO2_TEMP_GENDER];
            diveLog.DiveLogFooter.Co2TempWeight = Convert.ToInt32((logData[offset + FOOTER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET] << 8) |
                                                                   logData[offset + FOOTER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET]);
            // Hundredths of a volt, rounded to two decimals as in the header.
            diveLog.DiveLogFooter.InternalBatteryVoltage_d100 = UnitFormatter.Round2DecimalPlaces(((logData[offset + FOOTER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET] << 8) |
                                                                                                    logData[offset + FOOTER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET]) * 0.01f);
            diveLog.DiveLogFooter.BatteryGuageAvailable = logData[offset + FOOTER_BATTERY_GUAGE_AVAILABLE] != 0;
            diveLog.DiveLogFooter.BatteryPercentage = logData[offset + FOOTER_BATTERY_PERCENTAGE];
            diveLog.DiveLogFooter.BatteryType = logData[offset + FOOTER_BATTERY_TYPE];
            diveLog.DiveLogFooter.BatterySetting = logData[offset + FOOTER_BATTERY_TYPE_SETTING];
            diveLog.DiveLogFooter.BatteryWarningLevel = Convert.ToInt32((logData[offset + FOOTER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET] << 8) |
                                                                         logData[offset + FOOTER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.BatteryCriticalLevel = Convert.ToInt32((logData[offset + FOOTER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET] << 8) |
                                                                          logData[offset + FOOTER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.HSI_Trim_Location = logData[offset + FOOTER_HSI_TRIM_LOCATION_SETTING];
            diveLog.DiveLogFooter.LogVersion = logData[offset + FOOTER_LOG_VERSION];
            diveLog.DiveLogFooter.GasState = Convert.ToInt32((logData[offset + FOOTER_GAS_STATE_1ST_BYTE_OFFSET] << 8) |
                                                              logData[offset + FOOTER_GAS_STATE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.TempUnitSystem = logData[offset + FOOTER_CURRENT_TEMPERATURE_UNITS];

            diveLog.DiveLogFooter.ErrorFlags2 = new List<bool>();
            diveLog.DiveLogFooter.ErrorFlags2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_4TH_BYTE_OFFSET));

            diveLog.DiveLogFooter.ErrorAcks2 = new List<bool>();
            diveLog.DiveLogFooter.ErrorAcks2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks2.AddRange(DiveLogUtility.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_4TH_BYTE_OFFSET));

            // The footer AI mode is only stored. parseDiveSample always receives the header's
            // AI_Mode.
            diveLog.DiveLogFooter.AI_Mode = logData[offset + FOOTER_AI_MODE];
            diveLog.DiveLogFooter.GTR_Mode = logData[offset + FOOTER_GTR_MODE];
            diveLog.DiveLogFooter.AI_Unit = logData[offset + FOOTER_AI_UNIT];
            diveLog.DiveLogFooter.Oem = logData[offset + FOOTER_UNUSED];

            return diveLog;
        }

        /// <summary>
        /// Fills the footer tank settings from closing record 5, using the same byte positions as
        /// opening record 5. No sample rate or time zone is read into the footer.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord5(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Three bytes become six uppercase hex digits, keeping leading zeros, as in the
            // header.
            diveLog.DiveLogFooter.AI_T1_SerialNumber = logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT)
                                                        + logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT)
                                                        + logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            diveLog.DiveLogFooter.AI_T1_TankSize = Convert.ToInt32((logData[offset + FOOTER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET] << 8) |
                                                                    logData[offset + FOOTER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T1_MaxPressure = Convert.ToInt32((logData[offset + FOOTER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8) |
                                                                       logData[offset + FOOTER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T1_ReservePressure = Convert.ToInt32((logData[offset + FOOTER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8) |
                                                                           logData[offset + FOOTER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);

            diveLog.DiveLogFooter.AI_T2_SerialNumber = logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT)
                                                        + logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT)
                                                        + logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            diveLog.DiveLogFooter.AI_T2_TankSize = Convert.ToInt32((logData[offset + FOOTER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET] << 8) |
                                                                    logData[offset + FOOTER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T2_MaxPressure = Convert.ToInt32((logData[offset + FOOTER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8) |
                                                                       logData[offset + FOOTER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T2_ReservePressure = Convert.ToInt32((logData[offset + FOOTER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8) |
                                                                           logData[offset + FOOTER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);

            // Byte 31 is read through HEADER_LANGUAGE, whose value matches the position that
            // opening record 5 uses for the language.
            diveLog.DiveLogFooter.Language = logData[offset + HEADER_LANGUAGE];

            return diveLog;
        }

        /// <summary>
        /// Fills the footer from closing record 6 with the same layout and conversions as
        /// parseOpeningRecord6.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord6(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.TotalStackTimeInSeconds = Convert.ToInt32((logData[offset + FOOTER_TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8) |
                                                                             logData[offset + FOOTER_TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLog.DiveLogFooter.RemainingStackTimeInSeconds = Convert.ToInt32((logData[offset + FOOTER_REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8) |
                                                                                 logData[offset + FOOTER_REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLog.DiveLogFooter.OCRecSubMode = Convert.ToInt32(logData[offset + FOOTER_OC_REC_SUBMODE_OFFSET]);
            // Built in int like the header value, so a first byte of 0x80 or above gives a
            // negative count.
            diveLog.DiveLogFooter.TotalOnTimeInSeconds = Convert.ToInt32((logData[offset + FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_1] << 24) |
                                                                          (logData[offset + FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_2] << 16) |
                                                                          (logData[offset + FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_3] << 8) |
                                                                           logData[offset + FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_4]);
            diveLog.DiveLogFooter.DepthAlertEnabled = Convert.ToInt32(logData[offset + FOOTER_DEPTH_ALERT_ENABLED_OFFSET]);
            // Stored in tenths, so 150 becomes 15.0.
            diveLog.DiveLogFooter.DepthAlertValue = Convert.ToInt32((logData[offset + FOOTER_DEPTH_ALERT_VALUE_OFFSET_BYTE_1] << 8) |
                                                                     logData[offset + FOOTER_DEPTH_ALERT_VALUE_OFFSET_BYTE_2]) * 0.1f;
            diveLog.DiveLogFooter.TimeAlertEnabled = Convert.ToInt32(logData[offset + FOOTER_TIME_ALERT_ENABLED_OFFSET]);
            diveLog.DiveLogFooter.TimeAlertValueInMinutes = Convert.ToInt32((logData[offset + FOOTER_TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8) |
                                                                             logData[offset + FOOTER_TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            diveLog.DiveLogFooter.LowNdlAlertEnabled = Convert.ToInt32(logData[offset + FOOTER_LOW_NDL_ENABLED_OFFSET]);
            diveLog.DiveLogFooter.LowNdlAlertValueInMinutes = Convert.ToInt32((logData[offset + FOOTER_LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8) |
                                                                               logData[offset + FOOTER_LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            return diveLog;
        }

        /// <summary>
        /// Reads the 128-byte final record. Only the first 16 bytes are decoded. The rest are
        /// skipped by the caller's 128-byte step.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseFinalLog(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // A new FinalLog is built on each call, so its Product replaces the -1 that GetDiveLog
            // starts with.
            var finalLog = new FinalLog();
            // The serial is decoded by ParseSWByteUtility from the record start offset, not read
            // through the serial offset constants here.
            finalLog.ComputerSerialNum = ParseSWByteUtility.GetFinalLogSerialNumber(logData, offset);
            // Big-endian 24-bit address. Bytes 0x01 0x00 0x20 give 65568.
            finalLog.NextEEPROMAddress = Convert.ToUInt32((uint)logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_1] << 16 |
                                                           (uint)logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_2] << 8 |
                                                            logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_3]);
            // The checksum byte is stored as read; this method does not compare it with the data.
            finalLog.LogChecksum = logData[offset + FINAL_LOG_CHECKSUM];
            // Software version, model, log version and product are single raw bytes at 10 to 13.
            finalLog.SoftwareVersion = logData[offset + FINAL_LOG_SOFTWARE_VERSION];
            finalLog.ComputerModel = logData[offset + FINAL_LOG_COMPUTER_MODEL];
            finalLog.LogVersion = logData[offset + FINAL_LOG_LOG_VERSION];
            finalLog.Product = logData[offset + FINAL_LOG_PRODUCT];
            // Big-endian 16-bit feature word.
            finalLog.Features = Convert.ToInt32((uint)logData[offset + FINAL_LOG_FEATURES_1] << 8 |
                                                 logData[offset + FINAL_LOG_FEATURES_2]);

            diveLog.FinalLog = finalLog;

            return diveLog;
        }

        /// <summary>
        /// Keeps a record it does not decode as a sample holding only the raw bytes. Array.Copy
        /// throws if fewer than recordSize bytes remain after offset.
        /// </summary>
        private DiveLogSample parseUnknownRecord(byte[] logData, uint offset, uint recordSize)
        {
            //this parses unknown/unsupported records into samples holding their raw bytes
            DiveLogSample sample = new DiveLogSample();
            // The buffer holds recordSize bytes, which GetDiveLog passes as 32.
            sample.RawBytes = new byte[recordSize];
            // Only RawBytes is filled. Time and the other sample fields are not set here, yet the
            // entry still counts toward later sample times.
            Array.Copy(logData, offset, sample.RawBytes, 0, recordSize);

            return sample;
        }
    }


}
