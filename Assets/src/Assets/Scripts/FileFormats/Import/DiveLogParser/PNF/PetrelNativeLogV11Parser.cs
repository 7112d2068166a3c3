/*
 * Turns one raw V11 native dive log into a DiveLog object. GetDiveLogs first checks that the
 * metadata is exactly a PNFv11MetaData, then hands the bytes to GetDiveLog and overlays the
 * metadata with applyMetaData. GetDiveLog walks the byte array in 32-byte steps and dispatches on
 * each slot's first byte: opening records fill DiveLogHeader, closing records fill DiveLogFooter,
 * the 0xFF 0xFD record builds a new FinalLog, and dive, free-dive, event and undecoded records add
 * entries to one sample list. The header and footer parsers share one DiveLog instance and the
 * class keeps no fields beyond constants. Sample times and pressure decoding read header values
 * set by opening records 4 and 5, so the record order in the bytes affects those results.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Metadata;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Utility;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.PNF
{
    /// <summary>
    /// Holds only constants and methods without instance state, so one instance can parse any
    /// number of logs in turn. Each opening, closing and final-log parser receives the shared
    /// DiveLog, writes the fields of its own record into it and returns that same object, which
    /// GetDiveLog reassigns to its local variable after each call. The sample parsers instead
    /// return new DiveLogSample objects that GetDiveLog appends to its list.
    /// </summary>
    public class PetrelNativeLogV11Parser : IDiveLogParser
    {
        // Dive log record types
        public const uint LOG_RECORD_TYPE_DIVE_SAMPLE = 0x01;
        /// <summary>
        /// Free-dive records hold four 8-byte samples each. Every sample begins with this type
        /// byte.
        /// </summary>
        private const uint LOG_RECORD_TYPE_FREEDIVE_SAMPLE = 0x02;
        /// <summary>
        /// Type bytes 0x10 to 0x17 name opening records 0 to 7. GetDiveLog has decoders for 0x10 to
        /// 0x16, while a 0x17 record reaches the default case and is kept as a raw 32-byte entry.
        /// </summary>
        private const uint LOG_RECORD_TYPE_OPENING_0 = 0x10;
        private const uint LOG_RECORD_TYPE_OPENING_1 = 0x11;
        private const uint LOG_RECORD_TYPE_OPENING_2 = 0x12;
        private const uint LOG_RECORD_TYPE_OPENING_3 = 0x13;
        private const uint LOG_RECORD_TYPE_OPENING_4 = 0x14;
        private const uint LOG_RECORD_TYPE_OPENING_5 = 0x15;
        private const uint LOG_RECORD_TYPE_OPENING_6 = 0x16;
        private const uint LOG_RECORD_TYPE_OPENING_7 = 0x17;
        // Public access to 0x20 so it can be searched for in V11 log files.
        public const uint LOG_RECORD_TYPE_CLOSING_0 = 0x20;
        /// <summary>
        /// Closing records mirror the opening records and write into DiveLogFooter instead of the
        /// header. Like opening record 7, closing record 7 (0x27) has no decoder and is stored as a
        /// raw entry.
        /// </summary>
        private const uint LOG_RECORD_TYPE_CLOSING_1 = 0x21;
        private const uint LOG_RECORD_TYPE_CLOSING_2 = 0x22;
        private const uint LOG_RECORD_TYPE_CLOSING_3 = 0x23;
        private const uint LOG_RECORD_TYPE_CLOSING_4 = 0x24;
        private const uint LOG_RECORD_TYPE_CLOSING_5 = 0x25;
        private const uint LOG_RECORD_TYPE_CLOSING_6 = 0x26;
        private const uint LOG_RECORD_TYPE_CLOSING_7 = 0x27;
        /// <summary>
        /// Info events, DiveCAN events and button pushes are matched explicitly in GetDiveLog and
        /// stored as raw 32-byte entries. The surface PPO2 type has no case of its own, so it takes
        /// the default path, which stores it the same way.
        /// </summary>
        private const uint LOG_RECORD_TYPE_INFO_EVENT = 0x30;
        private const uint LOG_RECORD_TYPE_DIVECAN_EVENT = 0x40;
        private const uint LOG_RECORD_TYPE_BUTTON_PUSH = 0x50;
        private const uint LOG_RECORD_TYPE_SURFACE_PPO2 = 0x60;
        /// <summary>
        /// Tissue types have no case in GetDiveLog's switch and end up as raw entries through the
        /// default branch. Any other type byte without a case label, such as 0x72 or 0x73, is
        /// handled the same way.
        /// </summary>
        private const uint LOG_RECORD_TYPE_TISSUES_0 = 0x70;
        private const uint LOG_RECORD_TYPE_TISSUES_1 = 0x71;
        private const uint LOG_RECORD_TYPE_TISSUES_4 = 0x74;
        /// <summary>
        /// Validity-map records share a case label with the event types, so their 32 bytes are
        /// copied whole into a sample entry without any decoding.
        /// </summary>
        private const uint LOG_RECORD_TYPE_OPENING_0_VALIDITY_MAP = 0x80;
        private const uint LOG_RECORD_TYPE_OPENING_7_VALIDITY_MAP = 0x87;
        private const uint LOG_RECORD_TYPE_DIVE_SAMPLE_VALIDITY_MAP = 0x88;
        // Final log byte1 final log byte2
        private const uint LOG_RECORD_TYPE_FINAL_LOG_BYTE_1 = 0xFF;
        /// <summary>
        /// The final log is recognised by this value at byte 1 of a slot whose byte 0 is 0xFF. A
        /// 0xFF type byte alone does not select the 128-byte layout.
        /// </summary>
        private const uint LOG_RECORD_TYPE_FINAL_LOG_BYTE_2 = 0xFD;

        // Bit masks needed for parsing bytes.
        private const uint CIRCUIT_MASK = 0x01;
        /// <summary>
        /// Each of these one-bit masks is applied after the flag byte has been shifted right, so
        /// the same 0x01 value isolates a different bit per field. For example, (0x1C &gt;&gt; 3)
        /// &amp; 0x01 gives 1 for the circuit switch type.
        /// </summary>
        private const uint GASSWITCH_MASK = 0x01;
        private const uint SETPOINTTYPE_MASK = 0x01;
        private const uint EXTERNALPPO2_MASK = 0x01;
        /// <summary>
        /// Two bits wide, so the solenoid count taken from bits 6 and 7 of the flag byte can only
        /// be 0 to 3.
        /// </summary>
        private const uint SOLENOIDFIREDCOUNT_MASK = 0x03;
        private const uint BATTERYVOLTAGE_MASK = 0xFF;

        // offsets to parse bytes for log version V11 Sentron

        // Dive Sample Block Byte Offsets
        private const uint DIVE_SAMPLE_IDENTIFIER_OFFSET = 0; // In order to maintain a common offset structure, this isn't actually offset 0

        /// <summary>
        /// Dive-sample field offsets count from the record start, where byte 0 is the 0x01 type
        /// byte. Two-byte fields are big-endian, first byte high, which is how parseDiveSample
        /// assembles them with a shift of 8.
        /// </summary>
        private const uint DEPTH_1ST_BYTE_OFFSET = 1u;
        private const uint DEPTH_2ND_BYTE_OFFSET = 2u;
        private const uint NEXTSTOPDEPTH_1ST_BYTE_OFFSET = 3u;
        private const uint NEXTSTOPDEPTH_2ND_BYTE_OFFSET = 4u;
        private const uint TIMETOSURFACE_1ST_BYTE_OFFSET = 5u;
        private const uint TIMETOSURFACE_2ND_BYTE_OFFSET = 6u;
        private const uint AVERAGEPPO2_OFFSET = 7u;
        private const uint CURRENTGASO2PERCENT_OFFSET = 8u;
        private const uint CURRENTGASHEPERCENT_OFFSET = 9u;
        private const uint CURRENTNODECOLIMIT_OFFSET = 10u;
        private const uint BATTERY_PERCENT_REMAINING_OFFSET = 11u;
        private const uint GAS_OFFSET = 12u;
        private const uint SENSOR1MILLIVOLTS_OFFSET = 13u;
        private const uint WATERTEMPERATURE_OFFSET = 14u;
        private const uint SENSOR2MILLIVOLTS_OFFSET = 15u;
        private const uint SENSOR3MILLIVOLTS_OFFSET = 16u;
        private const uint BATTERYVOLTAGE_OFFSET_MSB = 17u;
        private const uint BATTERYVOLTAGE_OFFSET_LSB = 18u;
        private const uint CURRENTPPO2SETPOINT_OFFSET = 19u;
        /// <summary>
        /// The pressure words are not in sensor order. Sensor 1 sits at bytes 20 and 21, byte 22 is
        /// the gas-time byte, and sensor 0 sits at bytes 28 and 29, after the CNS, deco ceiling,
        /// GF99 and at-plus-five fields.
        /// </summary>
        private const uint WAI_SENSOR_1_1ST_BYTE_OFFSET = 20u;
        private const uint WAI_SENSOR_1_2ND_BYTE_OFFSET = 21u;
        private const uint WAI_GAS_TIME_REMAIN_SENSOR_OFFSET = 22u;
        private const uint WAI_SENSOR_0_1ST_BYTE_OFFSET = 28u;
        private const uint WAI_SENSOR_0_2ND_BYTE_OFFSET = 29u;
        /// <summary>
        /// Bytes 23 to 25 are single-byte values. At-plus-five then takes bytes 26 and 27 as one
        /// 16-bit big-endian number.
        /// </summary>
        private const uint CENTRALNERVOUSSYSTEMPERCENTAGE_OFFSET = 23u;
        private const uint DECOCEILING_OFFSET = 24u;
        private const uint GF99_OFFSET = 25u;
        private const uint ATPLUSFIVE_1ST_BYTE_OFFSET = 26u;
        private const uint ATPLUSFIVE_2ND_BYTE_OFFSET = 27u;
        /// <summary>
        /// Bytes 30 and 31 close out the 32-byte record, so offset 31 is the highest index
        /// parseDiveSample reads within a slot.
        /// </summary>
        private const uint RESPIRATORY_MINUTE_VOLUME_1ST_BYTE_OFFSET = 30u;
        private const uint RESPIRATORY_MINUTE_VOLUME_2ND_BYTE_OFFSET = 31u;

        // Dive Footer Byte Offsets
        private const uint FOOTER_DIVE_NUMBER_OFFSET_1ST_BYTE = 2;
        private const uint FOOTER_DIVE_NUMBER_OFFSET_2ND_BYTE = 3;
        /// <summary>
        /// From byte 9 to byte 31 closing record 0 uses the same positions as opening record 0, so
        /// the two layouts differ only in bytes 2 to 8. Here those bytes hold the dive number, the
        /// maximum depth and a three-byte dive time.
        /// </summary>
        private const uint FOOTER_MAX_DIVE_DEPTH_1ST_BYTE = 4;
        private const uint FOOTER_MAX_DIVE_DEPTH_2ND_BYTE = 5;
        /// <summary>
        /// The dive time spans three bytes, but parseClosingRecord0 keeps only the low four bits of
        /// the first one. The result is a 20-bit count whose largest value is 1048575 seconds.
        /// </summary>
        private const uint FOOTER_DIVE_TIME_OFFSET_1ST_BYTE = 6;
        private const uint FOOTER_DIVE_TIME_OFFSET_2ND_BYTE = 7;
        private const uint FOOTER_DIVE_TIME_OFFSET_3RD_BYTE = 8;
        private const uint FOOTER_INTERNAL_BATTERY_VOLTAGE_OFFSET = 9;
        private const uint FOOTER_CNS_PERCENT_OFFSET_1ST_BYTE = 10;
        private const uint FOOTER_CNS_PERCENT_OFFSET_2ND_BYTE = 11;
        /// <summary>
        /// The footer timestamp is four big-endian bytes at the same position as the header
        /// timestamp. applyMetaData subtracts the header value from it to get the dive length.
        /// </summary>
        private const uint FOOTER_TIME_STAMP_OFFSET_1ST_BYTE = 12;
        private const uint FOOTER_TIME_STAMP_OFFSET_2ND_BYTE = 13;
        private const uint FOOTER_TIME_STAMP_OFFSET_3RD_BYTE = 14;
        private const uint FOOTER_TIME_STAMP_OFFSET_4TH_BYTE = 15;
        private const uint FOOTER_O2_SENSOR_STATUS_OFFSET = 16;
        private const uint FOOTER_LOW_PPO2_SET_POINT_OFFSET = 17;
        private const uint FOOTER_HIGH_PPO2_SET_POINT_OFFSET = 18;
        private const uint FOOTER_FIRMWARE_VERSION_OFFSET = 19;
        private const uint FOOTER_OC_GAS_0_O2PERCENT_OFFSET = 20;
        private const uint FOOTER_OC_GAS_1_O2PERCENT_OFFSET = 21;
        private const uint FOOTER_OC_GAS_2_O2PERCENT_OFFSET = 22;
        private const uint FOOTER_OC_GAS_3_O2PERCENT_OFFSET = 23;
        private const uint FOOTER_OC_GAS_4_O2PERCENT_OFFSET = 24;
        private const uint FOOTER_CC_GAS_0_O2PERCENT_OFFSET = 25;
        private const uint FOOTER_CC_GAS_1_O2PERCENT_OFFSET = 26;
        private const uint FOOTER_CC_GAS_2_O2PERCENT_OFFSET = 27;
        private const uint FOOTER_CC_GAS_3_O2PERCENT_OFFSET = 28;
        private const uint FOOTER_CC_GAS_4_O2PERCENT_OFFSET = 29;
        private const uint FOOTER_OC_GAS_0_HEPERCENT_OFFSET = 30;
        private const uint FOOTER_OC_GAS_1_HEPERCENT_OFFSET = 31;
        /// <summary>
        /// The offsets start again at 1 because these fields belong to the next 32-byte record.
        /// Byte 0 there is that record's type.
        /// </summary>
        private const uint FOOTER_OC_GAS_2_HEPERCENT_OFFSET = 1;
        /// <summary>
        /// Closing record 1 repeats the layout of opening record 1 for bytes 1 to 17. The helium,
        /// switch, sensor-mode, gradient-factor and surface-pressure offsets match their HEADER_
        /// counterparts.
        /// </summary>
        private const uint FOOTER_OC_GAS_3_HEPERCENT_OFFSET = 2;
        private const uint FOOTER_OC_GAS_4_HEPERCENT_OFFSET = 3;
        private const uint FOOTER_CC_GAS_0_HEPERCENT_OFFSET = 4;
        private const uint FOOTER_CC_GAS_1_HEPERCENT_OFFSET = 5;
        private const uint FOOTER_CC_GAS_2_HEPERCENT_OFFSET = 6;
        private const uint FOOTER_CC_GAS_3_HEPERCENT_OFFSET = 7;
        private const uint FOOTER_CC_GAS_4_HEPERCENT_OFFSET = 8;
        private const uint FOOTER_SWITCH_UP_SETTING_OFFSET = 9;
        private const uint FOOTER_SWITCH_UP_DEPTH_OFFSET = 10;
        private const uint FOOTER_SWITCH_DOWN_SETTING_OFFSET = 11;
        private const uint FOOTER_SWITCH_DOWN_DEPTH_OFFSET = 12;
        private const uint FOOTER_O2_SENSOR_MODE_OFFSET = 13;
        private const uint FOOTER_GRADIENT_FACTOR_LOW = 14;
        private const uint FOOTER_GRADIENT_FACTOR_HIGH = 15;
        private const uint FOOTER_SURFACE_PRESSURE_1ST_BYTE_OFFSET = 16;
        private const uint FOOTER_SURFACE_PRESSURE_2ND_BYTE_OFFSET = 17;

        /// <summary>
        /// Four serial bytes in the same positions as the header serial in opening record 1.
        /// Closing record 1 places the rate fields right after them, while parseOpeningRecord1
        /// reads nothing between the serial and byte 30.
        /// </summary>
        private const uint FOOTER_SERIAL_BYTE_1 = 18;
        private const uint FOOTER_SERIAL_BYTE_2 = 19;
        private const uint FOOTER_SERIAL_BYTE_3 = 20;
        private const uint FOOTER_SERIAL_BYTE_4 = 21;

        /// <summary>
        /// Four 16-bit rates fill bytes 22 to 29. parseClosingRecord1 casts each to short, so
        /// values from 0x8000 upward come out negative.
        /// </summary>
        private const uint FOOTER_MAX_DESCENT_RATE_BYTE_1 = 22;
        private const uint FOOTER_MAX_DESCENT_RATE_BYTE_2 = 23;
        private const uint FOOTER_AVG_DESCENT_RATE_BYTE_1 = 24;
        private const uint FOOTER_AVG_DESCENT_RATE_BYTE_2 = 25;
        private const uint FOOTER_MAX_ASCENT_RATE_BYTE_1 = 26;
        private const uint FOOTER_MAX_ASCENT_RATE_BYTE_2 = 27;
        private const uint FOOTER_AVG_ASCENT_RATE_BYTE_1 = 28;
        private const uint FOOTER_AVG_ASCENT_RATE_BYTE_2 = 29;

        /// <summary>
        /// This group and the ones below each describe a separate closing record, so the numbers
        /// repeat.
        /// </summary>
        private const uint FOOTER_ERROR_FLAGS_0_1ST_BYTE_OFFSET = 1;
        /// <summary>
        /// The error fields take four bytes each: flags 0 at 1 to 4, flags 1 at 5 to 8, acks 0 at 9
        /// to 12 and acks 1 at 13 to 16. Each byte is turned into a list of booleans by
        /// DiveLogUtil.getErrorCodes.
        /// </summary>
        private const uint FOOTER_ERROR_FLAGS_0_2ND_BYTE_OFFSET = 2;
        private const uint FOOTER_ERROR_FLAGS_0_3RD_BYTE_OFFSET = 3;
        private const uint FOOTER_ERROR_FLAGS_0_4TH_BYTE_OFFSET = 4;

        private const uint FOOTER_ERROR_FLAGS_1_1ST_BYTE_OFFSET = 5;
        private const uint FOOTER_ERROR_FLAGS_1_2ND_BYTE_OFFSET = 6;
        private const uint FOOTER_ERROR_FLAGS_1_3RD_BYTE_OFFSET = 7;
        private const uint FOOTER_ERROR_FLAGS_1_4TH_BYTE_OFFSET = 8;

        private const uint FOOTER_ERROR_ACKS_0_1ST_BYTE_OFFSET = 9;
        private const uint FOOTER_ERROR_ACKS_0_2ND_BYTE_OFFSET = 10;
        private const uint FOOTER_ERROR_ACKS_0_3RD_BYTE_OFFSET = 11;
        private const uint FOOTER_ERROR_ACKS_0_4TH_BYTE_OFFSET = 12;

        private const uint FOOTER_ERROR_ACKS_1_1ST_BYTE_OFFSET = 13;
        private const uint FOOTER_ERROR_ACKS_1_2ND_BYTE_OFFSET = 14;
        private const uint FOOTER_ERROR_ACKS_1_3RD_BYTE_OFFSET = 15;
        private const uint FOOTER_ERROR_ACKS_1_4TH_BYTE_OFFSET = 16;

        /// <summary>
        /// Bytes 18 to 31 of closing record 2 match opening record 2. Byte 17, which the header
        /// reads as the product version, has no footer constant.
        /// </summary>
        private const uint FOOTER_DECO_MODEL = 18;
        private const uint FOOTER_VPMB_CONSERVATISM = 19;
        private const uint FOOTER_SOLENOID_DEPTH_COMPENSATION = 20;
        private const uint FOOTER_OCSC_MINIMUM_PPO2 = 21;
        private const uint FOOTER_OCSC_MAXIMUM_PPO2 = 22;
        private const uint FOOTER_OCSC_DECO_PPO2 = 23;
        private const uint FOOTER_CC_MINIMUM_PPO2 = 24;
        private const uint FOOTER_CC_MAXIMUM_PPO2 = 25;
        private const uint FOOTER_SENSOR_DISPLAY = 26;
        private const uint FOOTER_DECO_VIOLATED_MESSAGE = 27;
        private const uint FOOTER_LAST_STOP_DEPTH = 28;
        private const uint FOOTER_END_DIVE_DELAY_1ST_BYTE_OFFSET = 29;
        private const uint FOOTER_END_DIVE_DELAY_2ND_BYTE_OFFSET = 30;
        private const uint FOOTER_CLOCK_FORMAT = 31;

        /// <summary>
        /// Closing record 3 mirrors opening record 3 byte for byte, from the title colour at byte 1
        /// to the last two-byte minutes value at bytes 30 and 31.
        /// </summary>
        private const uint FOOTER_TITLE_COLOUR = 1;
        private const uint FOOTER_SHOW_PPO2_IN_OC_MODE = 2;
        private const uint FOOTER_SALINITY_1ST_BYTE_OFFSET = 3;
        private const uint FOOTER_SALINITY_2ND_BYTE_OFFSET = 4;

        /// <summary>
        /// Byte 6 carries three calibration flags in bits 0 to 2. Bytes 7 to 12 hold three
        /// big-endian calibration values, two bytes per sensor.
        /// </summary>
        private const uint FOOTER_GFS_VALUE = 5;
        private const uint FOOTER_CALIBRATION_STATUS = 6;
        private const uint FOOTER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 7;
        private const uint FOOTER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 8;
        private const uint FOOTER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 9;
        private const uint FOOTER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 10;
        private const uint FOOTER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 11;
        private const uint FOOTER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 12;
        private const uint FOOTER_SENSOR_1_ADC_OFFSET = 13;
        private const uint FOOTER_SENSOR_2_ADC_OFFSET = 14;
        private const uint FOOTER_SENSOR_3_ADC_OFFSET = 15;
        private const uint FOOTER_RMS_TEMP_ENABLED = 16;
        private const uint FOOTER_RMS_WARMUP_FLAGS = 17;
        private const uint FOOTER_RMS_READY_FLAGS = 18;
        private const uint FOOTER_RMS_SCRUBBER_STATE = 19;
        /// <summary>
        /// Six two-byte minute counts fill bytes 20 to 31, which uses up the rest of the record
        /// after the single-byte fields at 16 to 19.
        /// </summary>
        private const uint FOOTER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 20;
        private const uint FOOTER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 21;
        private const uint FOOTER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET = 22;
        private const uint FOOTER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET = 23;
        private const uint FOOTER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 24;
        private const uint FOOTER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 25;
        private const uint FOOTER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 26;
        private const uint FOOTER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 27;
        private const uint FOOTER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET = 28;
        private const uint FOOTER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET = 29;
        private const uint FOOTER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET = 30;
        private const uint FOOTER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET = 31;

        /// <summary>
        /// Closing record 4 mirrors opening record 4, with the mode byte at 1, the battery block at
        /// 5 to 14 and the log version at 16.
        /// </summary>
        private const uint FOOTER_O2_DECOMPRESSION_MODE = 1;
        private const uint FOOTER_REVO_CO2_TEMP_GENDER = 2;
        private const uint FOOTER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET = 3;
        private const uint FOOTER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET = 4;
        private const uint FOOTER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET = 5;
        private const uint FOOTER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET = 6;
        private const uint FOOTER_BATTERY_GUAGE_AVAILABLE = 7;
        private const uint FOOTER_BATTERY_PERCENTAGE = 8;
        private const uint FOOTER_BATTERY_TYPE = 9;
        private const uint FOOTER_BATTERY_TYPE_SETTING = 10;
        private const uint FOOTER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET = 11;
        private const uint FOOTER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET = 12;
        private const uint FOOTER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET = 13;
        private const uint FOOTER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET = 14;
        private const uint FOOTER_HSI_TRIM_LOCATION_SETTING = 15;
        private const uint FOOTER_LOG_VERSION = 16;
        private const uint FOOTER_GAS_STATE_1ST_BYTE_OFFSET = 17;
        private const uint FOOTER_GAS_STATE_2ND_BYTE_OFFSET = 18;
        private const uint FOOTER_CURRENT_TEMPERATURE_UNITS = 19;
        /// <summary>
        /// Error flags 2 and error acks 2 take four bytes each at 20 to 23 and 24 to 27, read the
        /// same way as the lists in closing record 2.
        /// </summary>
        private const uint FOOTER_ERROR_FLAGS_2_1ST_BYTE_OFFSET = 20;
        private const uint FOOTER_ERROR_FLAGS_2_2ND_BYTE_OFFSET = 21;
        private const uint FOOTER_ERROR_FLAGS_2_3RD_BYTE_OFFSET = 22;
        private const uint FOOTER_ERROR_FLAGS_2_4TH_BYTE_OFFSET = 23;
        private const uint FOOTER_ERROR_ACKS_2_1ST_BYTE_OFFSET = 24;
        private const uint FOOTER_ERROR_ACKS_2_2ND_BYTE_OFFSET = 25;
        private const uint FOOTER_ERROR_ACKS_2_3RD_BYTE_OFFSET = 26;
        private const uint FOOTER_ERROR_ACKS_2_4TH_BYTE_OFFSET = 27;
        private const uint FOOTER_AI_MODE = 28;
        private const uint FOOTER_GTR_MODE = 29;
        private const uint FOOTER_AI_UNIT = 30;
        private const uint FOOTER_UNUSED = 31; //this is called OEM on the header, but unused here

        /// <summary>
        /// Closing record 5 holds two tank blocks of nine bytes: a three-byte serial, then tank
        /// size, maximum pressure and reserve pressure at two bytes each. The T2 offsets are the T1
        /// offsets plus 9, so serial byte 1 becomes byte 10.
        /// </summary>
        private const uint FOOTER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET = 1;
        private const uint FOOTER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET = 2;
        private const uint FOOTER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET = 3;
        private const uint FOOTER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET = 4;
        private const uint FOOTER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET = 5;
        private const uint FOOTER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET = 6;
        private const uint FOOTER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET = 7;
        private const uint FOOTER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET = 8;
        private const uint FOOTER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET = 9;
        private const uint FOOTER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET = 10;
        private const uint FOOTER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET = 11;
        private const uint FOOTER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET = 12;
        private const uint FOOTER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET = 13;
        private const uint FOOTER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET = 14;
        private const uint FOOTER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET = 15;
        private const uint FOOTER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET = 16;
        private const uint FOOTER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET = 17;
        private const uint FOOTER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET = 18;

        // Header Byte Offsets
        private const int HEADER_DIVE_NUMBER_OFFSET_1ST_BYTE = 2;
        /// <summary>
        /// Header offsets are declared as int while the footer offsets are uint. Both kinds are
        /// added to the same uint record start inside the parsers.
        /// </summary>
        private const int HEADER_DIVE_NUMBER_OFFSET_2ND_BYTE = 3;
        private const int HEADER_GRADIENT_FACTOR_LOW_OFFSET = 4;
        private const int HEADER_GRADIENT_FACTOR_HIGH_OFFSET = 5;
        private const int HEADER_SURFACE_TIME_OFFSET_1ST_BYTE = 6;
        private const int HEADER_SURFACE_TIME_OFFSET_2ND_BYTE = 7;
        /// <summary>
        /// Byte 8 is the depth unit system. parseOpeningRecord4 copies it into
        /// DiveSampleUnitSystem, and GetDiveLog passes it to the free-dive parser, which maps it to
        /// a temperature unit.
        /// </summary>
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
        /// These offsets restart at 1 because they are read from opening record 1.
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
        private const int HEADER_GRADIENT_FACTOR_LOW = 14;
        private const int HEADER_GRADIENT_FACTOR_HIGH = 15;
        private const int HEADER_SURFACE_PRESSURE_1ST_BYTE_OFFSET = 16;
        private const int HEADER_SURFACE_PRESSURE_2ND_BYTE_OFFSET = 17;

        //There are 4 bytes for Serial offset
        private const int HEADER_SERIAL_NUMBER_1ST_BYTE_OFFSET = 18;
        private const int HEADER_SERIAL_NUMBER_2ND_BYTE_OFFSET = 19;
        private const int HEADER_SERIAL_NUMBER_3RD_BYTE_OFFSET = 20;
        private const int HEADER_SERIAL_NUMBER_4TH_BYTE_OFFSET = 21;

        /// <summary>
        /// Bytes 30 and 31 of opening record 1 hold the auto-increment value as a big-endian pair.
        /// </summary>
        private const int DIVE_AUTO_INC_VALUE_1ST_BYTE_OFFSET = 30;
        private const int DIVE_AUTO_INC_VALUE_2ND_BYTE_OFFSET = 31;

        private const int SERIALNUM_2ND_BYTE_OFFSET = 19;
        private const int SERIALNUM_3RD_BYTE_OFFSET = 20;
        private const int SERIALNUM_4TH_BYTE_OFFSET = 21;

        /// <summary>
        /// From here each group is the layout of the next opening record, numbered from its own
        /// byte 1.
        /// </summary>
        private const int HEADER_ERROR_FLAGS_0_1ST_BYTE_OFFSET = 1;
        private const int HEADER_ERROR_FLAGS_0_2ND_BYTE_OFFSET = 2;
        private const int HEADER_ERROR_FLAGS_0_3RD_BYTE_OFFSET = 3;
        private const int HEADER_ERROR_FLAGS_0_4TH_BYTE_OFFSET = 4;

        private const int HEADER_ERROR_FLAGS_1_1ST_BYTE_OFFSET = 5;
        private const int HEADER_ERROR_FLAGS_1_2ND_BYTE_OFFSET = 6;
        private const int HEADER_ERROR_FLAGS_1_3RD_BYTE_OFFSET = 7;
        private const int HEADER_ERROR_FLAGS_1_4TH_BYTE_OFFSET = 8;

        private const int HEADER_ERROR_ACKS_0_1ST_BYTE_OFFSET = 9;
        private const int HEADER_ERROR_ACKS_0_2ND_BYTE_OFFSET = 10;
        private const int HEADER_ERROR_ACKS_0_3RD_BYTE_OFFSET = 11;
        private const int HEADER_ERROR_ACKS_0_4TH_BYTE_OFFSET = 12;

        private const int HEADER_ERROR_ACKS_1_1ST_BYTE_OFFSET = 13;
        private const int HEADER_ERROR_ACKS_1_2ND_BYTE_OFFSET = 14;
        private const int HEADER_ERROR_ACKS_1_3RD_BYTE_OFFSET = 15;
        private const int HEADER_ERROR_ACKS_1_4TH_BYTE_OFFSET = 16;

        /// <summary>
        /// Byte 17 of opening record 2 lies between acks 1 and the deco model and is read as
        /// ProductVersion.
        /// </summary>
        private const int PRODUCT_VERSION_OFFSET = 17;
        private const int HEADER_DECO_MODEL = 18;
        private const int HEADER_VPMB_CONSERVATISM = 19;
        private const int HEADER_SOLENOID_DEPTH_COMPENSATION = 20;
        private const int HEADER_OCSC_MINIMUM_PPO2 = 21;
        private const int HEADER_OCSC_MAXIMUM_PPO2 = 22;
        private const int HEADER_OCSC_DECO_PPO2 = 23;
        private const int HEADER_CC_MINIMUM_PPO2 = 24;
        private const int HEADER_CC_MAXIMUM_PPO2 = 25;
        private const int HEADER_SENSOR_DISPLAY = 26;
        private const int HEADER_DECO_VIOLATED_MESSAGE = 27;
        private const int HEADER_LAST_STOP_DEPTH = 28;
        private const int HEADER_END_DIVE_DELAY_1ST_BYTE_OFFSET = 29;
        private const int HEADER_END_DIVE_DELAY_2ND_BYTE_OFFSET = 30;
        private const int HEADER_CLOCK_FORMAT = 31;

        /// <summary>
        /// Opening record 3 starts with two display settings at bytes 1 and 2 and salinity as a
        /// big-endian pair at bytes 3 and 4.
        /// </summary>
        private const int HEADER_TITLE_COLOUR = 1;
        private const int HEADER_SHOW_PPO2_IN_OC_MODE = 2;
        private const int HEADER_SALINITY_1ST_BYTE_OFFSET = 3;
        private const int HEADER_SALINITY_2ND_BYTE_OFFSET = 4;

        private const int HEADER_GFS_VALUE = 5;
        private const int HEADER_CALIBRATION_STATUS = 6;
        private const int HEADER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 7;
        private const int HEADER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 8;
        private const int HEADER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 9;
        private const int HEADER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 10;
        private const int HEADER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 11;
        private const int HEADER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 12;
        private const int HEADER_SENSOR_1_ADC_OFFSET = 13;
        private const int HEADER_SENSOR_2_ADC_OFFSET = 14;
        private const int HEADER_SENSOR_3_ADC_OFFSET = 15;
        private const int HEADER_RMS_TEMP_ENABLED = 16;
        private const int HEADER_RMS_WARMUP_FLAGS = 17;
        private const int HEADER_RMS_READY_FLAGS = 18;
        private const int HEADER_RMS_SCRUBBER_STATE = 19;
        /// <summary>
        /// Bytes 20 to 31 of opening record 3 are six two-byte minute counts, each big-endian.
        /// </summary>
        private const int HEADER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 20;
        private const int HEADER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 21;
        private const int HEADER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET = 22;
        private const int HEADER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET = 23;
        private const int HEADER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 24;
        private const int HEADER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 25;
        private const int HEADER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 26;
        private const int HEADER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 27;
        private const int HEADER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET = 28;
        private const int HEADER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET = 29;
        private const int HEADER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET = 30;
        private const int HEADER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET = 31;

        /// <summary>
        /// Opening record 4 starts with the mode byte. parseOpeningRecord4 compares that byte with
        /// 7 to pick the sample depth unit.
        /// </summary>
        private const int HEADER_O2_DECOMPRESSION_MODE = 1;
        private const int HEADER_REVO_CO2_TEMP_GENDER = 2;
        private const int HEADER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET = 3;
        private const int HEADER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET = 4;
        private const int HEADER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET = 5;
        private const int HEADER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET = 6;
        private const int HEADER_BATTERY_GUAGE_AVAILABLE = 7;
        private const int HEADER_BATTERY_PERCENTAGE = 8;
        private const int HEADER_BATTERY_TYPE = 9;
        private const int HEADER_BATTERY_TYPE_SETTING = 10;
        private const int HEADER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET = 11;
        private const int HEADER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET = 12;
        private const int HEADER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET = 13;
        private const int HEADER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET = 14;
        private const int HEADER_HSI_TRIM_LOCATION_SETTING = 15;
        private const int HEADER_LOG_VERSION = 16;
        private const int HEADER_GAS_STATE_1ST_BYTE_OFFSET = 17;
        private const int HEADER_GAS_STATE_2ND_BYTE_OFFSET = 18;
        private const int HEADER_CURRENT_TEMPERATURE_UNITS = 19;
        private const int HEADER_ERROR_FLAGS_2_1ST_BYTE_OFFSET = 20;
        private const int HEADER_ERROR_FLAGS_2_2ND_BYTE_OFFSET = 21;
        private const int HEADER_ERROR_FLAGS_2_3RD_BYTE_OFFSET = 22;
        private const int HEADER_ERROR_FLAGS_2_4TH_BYTE_OFFSET = 23;
        private const int HEADER_ERROR_ACKS_2_1ST_BYTE_OFFSET = 24;
        private const int HEADER_ERROR_ACKS_2_2ND_BYTE_OFFSET = 25;
        private const int HEADER_ERROR_ACKS_2_3RD_BYTE_OFFSET = 26;
        private const int HEADER_ERROR_ACKS_2_4TH_BYTE_OFFSET = 27;
        /// <summary>
        /// Bytes 28 and 31 of opening record 4 become AI_Mode and Oem, which GetDiveLog passes to
        /// parseDiveSample to choose how the pressure words are decoded.
        /// </summary>
        private const int HEADER_AI_MODE = 28;
        private const int HEADER_GTR_MODE = 29;
        private const int HEADER_AI_UNIT = 30;
        private const int HEADER_OEM = 31; //called FOOTER_UNUSED on footer

        /// <summary>
        /// Opening record 5 starts with the same two nine-byte tank blocks as closing record 5, so
        /// the T2 offsets are again the T1 offsets plus 9.
        /// </summary>
        private const int HEADER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET = 1;
        private const int HEADER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET = 2;
        private const int HEADER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET = 3;
        private const int HEADER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET = 4;
        private const int HEADER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET = 5;
        private const int HEADER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET = 6;
        private const int HEADER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET = 7;
        private const int HEADER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET = 8;
        private const int HEADER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET = 9;
        private const int HEADER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET = 10;
        private const int HEADER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET = 11;
        private const int HEADER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET = 12;
        private const int HEADER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET = 13;
        private const int HEADER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET = 14;
        private const int HEADER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET = 15;
        private const int HEADER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET = 16;
        private const int HEADER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET = 17;
        private const int HEADER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET = 18;

        /// <summary>
        /// Bytes 23 and 24 of opening record 5 give the sample interval in milliseconds. They
        /// follow the second tank block, which ends at byte 18, and bytes 19 to 22 are not read.
        /// </summary>
        private const uint SAMPLE_RATE_OFFSET_1ST_BYTE = 23;
        private const uint SAMPLE_RATE_OFFSET_2ND_BYTE = 24;


        /// <summary>
        /// Bytes 26–29 of opening record 5 hold the time zone, and byte 25 is not read.
        /// </summary>
        private const uint TIME_ZONE_OFFSET_BYTE_1 = 26;
        private const uint TIME_ZONE_OFFSET_BYTE_2 = 27;
        private const uint TIME_ZONE_OFFSET_BYTE_3 = 28;
        private const uint TIME_ZONE_OFFSET_BYTE_4 = 29;
        /// <summary>
        /// Byte 30 is the daylight-saving flag and byte 31 the language. parseClosingRecord5 also
        /// uses HEADER_LANGUAGE, so it reads the language from byte 31 of the closing record.
        /// </summary>
        private const uint DAYLIGHT_SAVINGS = 30;
        private const uint HEADER_LANGUAGE = 31;

        /// <summary>
        /// Opening record 6 and closing record 6 share these offsets.
        /// </summary>
        private const uint TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1 = 1;
        /// <summary>
        /// Each stack time is a two-byte big-endian value, total at bytes 1 and 2 and remaining at
        /// bytes 3 and 4.
        /// </summary>
        private const uint TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2 = 2;
        private const uint REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1 = 3;
        private const uint REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2 = 4;

        //final log message information
        private const int FINAL_LOG_RECORD_ID_1 = 0;
        /// <summary>
        /// Final-log offsets count from the 0xFF byte that starts the 128-byte record, so bytes 0
        /// and 1 are the FF FD marker itself. parseFinalLog reads nothing past byte 15 of the
        /// record.
        /// </summary>
        private const int FINAL_LOG_RECORD_ID_2 = 1;
        /// <summary>
        /// The serial bytes are not indexed through these constants. parseFinalLog passes the
        /// record start to ParseSWByteUtil.GetFinalLogSerialNumber instead.
        /// </summary>
        private const int FINAL_LOG_SERIAL_1 = 2;
        private const int FINAL_LOG_SERIAL_2 = 3;
        private const int FINAL_LOG_SERIAL_3 = 4;
        private const int FINAL_LOG_SERIAL_4 = 5;
        /// <summary>
        /// Three bytes, big-endian, assembled into a 24-bit address whose largest value is
        /// 0xFFFFFF.
        /// </summary>
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_1 = 6;
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_2 = 7;
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_3 = 8;
        private const int FINAL_LOG_CHECKSUM = 9;
        /// <summary>
        /// Single-byte fields at 10 to 13 hold the software version, model, log version and
        /// product. Product is the one that replaces the -1 placed in FinalLog at the start of
        /// GetDiveLog.
        /// </summary>
        private const int FINAL_LOG_SOFTWARE_VERSION = 10;
        private const int FINAL_LOG_COMPUTER_MODEL = 11;
        private const int FINAL_LOG_LOG_VERSION = 12;
        private const int FINAL_LOG_PRODUCT = 13;
        /// <summary>
        /// A two-byte big-endian features word at bytes 14 and 15.
        /// </summary>
        private const int FINAL_LOG_FEATURES_1 = 14;
        private const int FINAL_LOG_FEATURES_2 = 15;

        // Format booleans in hexadecimal values
        private const string HEXADECIMAL_FORMAT = "X2";

        private const uint DIVE_NUMBER_VALID = 0xFF;
        private const uint SELECTIVE_LOG_DATA_LENGTH = 32;
        private const uint FINAL_RECORD_LENGTH = 128;
        private const uint INFO_EVENTS_LENGTH = 2560;
        private const int RECORD_TIME_INCREMENT = 10;

        // Bit masks needed for parsing bytes.
        private const uint O2_SENSOR_1_MASK = 0x1;
        /// <summary>
        /// The three sensor masks are bits 0, 1 and 2. For example, a status byte of 0x05 marks
        /// sensors 1 and 3 and leaves sensor 2 false.
        /// </summary>
        private const uint O2_SENSOR_2_MASK = 0x2;
        private const uint O2_SENSOR_3_MASK = 0x4;

        //Predator: I don't know where these are coming from
        //for this version of selective. Using format 6 offsets
        private const uint PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_1ST_BYTE_OFFSET = 0x10; //2 bytes
        private const uint PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_2ND_BYTE_OFFSET = 0x11; //2 bytes
        private const uint PREDATOR_FRMT_6_CIRCUIT_MASK = 0x01;

        /// <summary>
        /// Every record, and every step of the main loop, is 32 bytes. The only exception is the
        /// 128-byte final log.
        /// </summary>
        private const uint PNF_RECORD_SIZE = 32;

        /// <summary>
        /// A null MetaData throws ArgumentNullException. Metadata of any other type throws
        /// ArgumentException. The bytes are parsed first, and the metadata is then applied on top
        /// of the parsed result.
        /// </summary>
        public List<DiveLog.DataModel.DiveLog> GetDiveLogs(RawDiveLog rawDiveLog)
        {
            // RawDiveLog carries both the bytes and the metadata. The metadata is checked before
            // any byte is read, so a missing or wrong metadata object fails without parsing.
            var metaData = rawDiveLog.MetaData;
            if (metaData == null)
            {
                throw new ArgumentNullException("metaData");
            }
            // This is an exact type match, so a subclass of PNFv11MetaData is rejected as well.
            if (metaData.GetType() != typeof(PNFv11MetaData))
            {
                // The message includes the runtime type that was actually received.
                throw new ArgumentException("PNFv11 parser expects a PNFv11Metadata, but was handed a " + metaData.GetType());
            }

            // The byte array is passed on unchecked. A null array fails inside GetDiveLog when the
            // loop reads its Length.
            var logData = rawDiveLog.DiveLogBytes;
            var diveLog = GetDiveLog(logData);
            // applyMetaData writes into the same DiveLog and returns it, so this reassignment
            // keeps the same object.
            diveLog = applyMetaData(diveLog, (PNFv11MetaData)metaData);
            // The record format holds one dive, so the list always has exactly one entry.
            return new List<DiveLog.DataModel.DiveLog>() { diveLog };
        }
        
        /// <summary>
        /// This builds a log from raw bytes with no metadata. Records may come in any order, and
        /// each one fills its part of the header, footer, final log or sample list. A record type
        /// that appears twice overwrites the earlier values.
        /// </summary>
        public DiveLog.DataModel.DiveLog GetDiveLog(byte[] logData)
        {
            // All three parts exist before the loop starts, and the record parsers write into
            // these instances. Product starts at -1. parseFinalLog replaces the whole FinalLog and
            // sets Product to a byte value from 0 to 255, so a -1 that remains means no final-log
            // record was parsed.
            DiveLog.DataModel.DiveLog diveLog = new DiveLog.DataModel.DiveLog
            {
                DiveLogHeader = new DiveLogHeader(),
                FinalLog = new FinalLog { Product = -1 },
                DiveLogFooter = new DiveLogFooter()
            };

            // Collects the entries in the order their records appear: decoded dive samples,
            // decoded free-dive samples and raw copies of event, validity-map and undecoded
            // records.
            List<DiveLogSample> records = new List<DiveLogSample>();
            // Counts only 0x01 dive samples. Free-dive samples and raw entries do not change it,
            // so the time given to a dive sample ignores them.
            int diveSampleCount = 0;

            // The log is walked in fixed 32-byte records, and byte 0 of each record is its type.
            // Every parser below reads its fields at offsets relative to the record start, so a
            // field offset of 0 would read the type byte. The loop assumes the array holds whole
            // records. If the last record is cut short, reading a field past the end throws.
            for (uint offset = 0; offset < logData.Length; offset += PNF_RECORD_SIZE)
            {
                // Identify the record
                uint recordTypeBySentronVersion = logData[offset];

                // Dispatch on the type byte. Header, footer and final-log records update diveLog,
                // sample and raw records add to the list, and type 0x00 or a 0xFF without its
                // second marker byte add nothing.
                switch (recordTypeBySentronVersion)
                {
                    //Opening Records
                    case LOG_RECORD_TYPE_OPENING_0:
                        // Opening record 0 sets DepthUnitSystem, which parseOpeningRecord4 and
                        // later free-dive records read, so where it appears in the bytes affects
                        // those values.
                        diveLog = parseOpeningRecord0(logData, offset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_OPENING_1:
                        diveLog = parseOpeningRecord1(logData, offset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_OPENING_2:
                        // Opening record 2 creates new error lists, so a repeated record replaces
                        // the earlier lists instead of appending to them.
                        diveLog = parseOpeningRecord2(logData, offset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_OPENING_3:
                        diveLog = parseOpeningRecord3(logData, offset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_OPENING_4:
                        diveLog = parseOpeningRecord4(logData, offset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_OPENING_5:
                        diveLog = parseOpeningRecord5(logData, offset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_OPENING_6:
                        diveLog = parseOpeningRecord6(logData, offset, diveLog);
                        break;

                    //Sample Records
                    case LOG_RECORD_TYPE_DIVE_SAMPLE:
                        // A sample's time is the number of dive samples already parsed times the
                        // sample rate. Unknown and event records are also added to `records`, but
                        // they do not advance the clock. For example, 3 earlier samples at 10000 ms
                        // give a time of 30000. SampleRateMs, AI_Mode and Oem come from opening
                        // records 5 and 4. Any sample parsed before those records still holds the
                        // header's default values.
                        records.Add(parseDiveSample(logData, offset, diveSampleCount++ * diveLog.DiveLogHeader.SampleRateMs, diveLog.DiveLogHeader.AI_Mode, diveLog.DiveLogHeader.Oem));
                        break;

                    // The last argument is the header's depth unit system, which
                    // parseFreeDiveSample maps to a temperature unit. Because the starting time
                    // uses records.Count, raw event entries and earlier dive samples push
                    // free-dive times forward. For example, with 5 entries stored and a 1000 ms
                    // rate the first free-dive sample gets 5000 ms.
                    case LOG_RECORD_TYPE_FREEDIVE_SAMPLE:
                        // One 32-byte free-dive record carries up to four 8-byte samples. Each of
                        // those samples starts from the running count of entries, so they keep
                        // counting on from the entries already stored.
                        records.AddRange(parseFreeDiveSample(logData, offset, records.Count * diveLog.DiveLogHeader.SampleRateMs, diveLog.DiveLogHeader.SampleRateMs, diveLog.DiveLogHeader.DepthUnitSystem));
                        break;

                    //Closing Records
                    case LOG_RECORD_TYPE_CLOSING_0:
                        // Closing record 0 sets the footer timestamp. Footer fields come from
                        // closing records only, and no header value is copied into the footer.
                        diveLog = parseClosingRecord0(logData, offset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_1:
                        diveLog = parseClosingRecord1(logData, offset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_2:
                        diveLog = parseClosingRecord2(logData, offset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_3:
                        diveLog = parseClosingRecord3(logData, offset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_4:
                        diveLog = parseClosingRecord4(logData, offset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_5:
                        diveLog = parseClosingRecord5(logData, offset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_6:
                        diveLog = parseClosingRecord6(logData, offset, diveLog);
                        break;

                    // A final-log record is recognised only by the two-byte marker 0xFF 0xFD. It
                    // is 128 bytes long rather than 32. Adding 96 here and then the loop's own 32
                    // moves past all 128 bytes, so the next record starts right after it. A 0xFF
                    // byte that is not followed by 0xFD falls to the break below, and that 32-byte
                    // slot is skipped without adding anything.
                    case LOG_RECORD_TYPE_FINAL_LOG_BYTE_1:
                        // A 0xFF type byte reads byte 1 of the same slot to look for the second
                        // marker byte.
                        if (logData[offset + 1] == LOG_RECORD_TYPE_FINAL_LOG_BYTE_2)
                        {
                            diveLog = parseFinalLog(logData, offset, diveLog);
                            // This must stay FINAL_RECORD_LENGTH minus PNF_RECORD_SIZE, because
                            // the `continue` still runs the loop increment. For example, at offset
                            // 320 this gives 320 + 96 + 32 = 448, which is 128 bytes later.
                            offset += FINAL_RECORD_LENGTH - PNF_RECORD_SIZE;
                            continue;
                        }
                        break;

                    // These six types are grouped only to keep their raw bytes, and GetDiveLog
                    // does not look inside them.
                    case LOG_RECORD_TYPE_INFO_EVENT:
                    case LOG_RECORD_TYPE_DIVECAN_EVENT:
                    case LOG_RECORD_TYPE_BUTTON_PUSH:
                    case LOG_RECORD_TYPE_OPENING_0_VALIDITY_MAP:
                    case LOG_RECORD_TYPE_OPENING_7_VALIDITY_MAP:
                    case LOG_RECORD_TYPE_DIVE_SAMPLE_VALIDITY_MAP:
                        // Event and validity-map records are kept as raw bytes so that nothing is
                        // dropped, even though their fields are not decoded.
                        records.Add(parseUnknownRecord(logData, offset, PNF_RECORD_SIZE));
                        break;

                    //Unknown or ignore
                    case 0x00:
                        // A zero type byte adds nothing, so a run of zero-filled slots leaves no
                        // trace in the result.
                        break;

                    default:
                        // Types without a decoder are also kept as raw 32-byte entries. This
                        // includes opening 7, closing 7, tissues and surface PPO2. None of them
                        // advances the dive sample clock.
                        records.Add(parseUnknownRecord(logData, offset, PNF_RECORD_SIZE));
                        break;
                }
            }

            // The list is assigned even when empty, so a log without sample records gets an empty
            // list rather than null.
            diveLog.DiveLogRecords = records;
            // The returned log still has the device timestamps. GetDiveLogs then applies the
            // metadata on top of it.
            return diveLog;
        }

        /// <summary>
        /// This copies the dive number from the metadata before the start-time check, so the dive
        /// number is replaced even when no start time was parsed. When a start time is present, the
        /// footer keeps the same distance from the header. For example, header 1000 and footer 4600
        /// give 3600 s, and a metadata start of 5000 moves the footer to 8600.
        /// </summary>
        private DiveLog.DataModel.DiveLog applyMetaData(DiveLog.DataModel.DiveLog diveLog, PNFv11MetaData metaData)
        {
            diveLog.DiveLogHeader.DiveNumber = (int)metaData.DiveNumber;
            // The duration must be taken before the header timestamp is replaced, or the
            // difference is lost.
            var diveTime = diveLog.DiveLogFooter.Timestamp - diveLog.DiveLogHeader.Timestamp; //unix seconds till concluding the dive

            // A start time of 0 means the metadata carried no time. The log is then returned with
            // the device timestamps and without DbVersion.
            if (metaData.DiveStartTime == 0) // NO METADATA WAS PARSED
            {
                return diveLog;
            }

            // The new start comes from metadata, and the footer is moved by the duration saved
            // above rather than read again from the bytes.
            diveLog.DiveLogHeader.Timestamp = metaData.DiveStartTime;
            diveLog.DiveLogFooter.Timestamp = diveLog.DiveLogHeader.Timestamp + diveTime; //add back the dive time to the new start time

            diveLog.DbVersion = metaData.DbVersion;
            return diveLog;
        }

        /// <summary>
        /// Fills the first block of header fields and also writes FinalLog.SoftwareVersion.
        /// DepthUnitSystem and Timestamp set here are read later by parseOpeningRecord4, by
        /// GetDiveLog for free-dive samples, and by applyMetaData.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord0(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // A local alias for the header, through which every field below is written.
            var diveLogHeader = diveLog.DiveLogHeader;
            // Multi-byte fields in these records are big-endian, with the first byte as the high
            // byte. For example, 0x01 0x02 gives 258.
            diveLogHeader.DiveNumber = Convert.ToInt32(logData[offset + HEADER_DIVE_NUMBER_OFFSET_1ST_BYTE] << 8 | logData[offset + HEADER_DIVE_NUMBER_OFFSET_2ND_BYTE]);
            // Gradient factors are single raw bytes with no scaling.
            diveLogHeader.GradientFactorLow = logData[offset + HEADER_GRADIENT_FACTOR_LOW_OFFSET];
            diveLogHeader.GradientFactorHigh = logData[offset + HEADER_GRADIENT_FACTOR_HIGH_OFFSET];
            // Surface time is 16-bit big-endian and is stored without any unit conversion here.
            // For example, 0x00 0x5A gives 90.
            diveLogHeader.SurfaceTime = Convert.ToInt32(logData[offset + HEADER_SURFACE_TIME_OFFSET_1ST_BYTE] << 8 | logData[offset + HEADER_SURFACE_TIME_OFFSET_2ND_BYTE]);
            diveLogHeader.DepthUnitSystem = logData[offset + HEADER_UNIT_SYSTEM_OFFSET];
            // The one-byte voltage is in tenths. For example, 37 gives 3.7.
            diveLogHeader.InternalBatteryVoltage = logData[offset + HEADER_INTERNAL_BATTERY_VOLTAGE_OFFSET] * .1f;
            // CNS is a two-byte big-endian count stored as is. For example, 0x00 0x2D gives 45.
            diveLogHeader.CnsPercent = Convert.ToInt32(logData[offset + HEADER_CNS_PERCENT_OFFSET_1ST_BYTE] << 8 | logData[offset + HEADER_CNS_PERCENT_OFFSET_2ND_BYTE]);
            // Four big-endian bytes. The casts to uint keep a high first byte from producing a
            // negative value.
            diveLogHeader.Timestamp = (uint)logData[offset + HEADER_TIME_STAMP_OFFSET_1ST_BYTE] << 24 |
                                       (uint)logData[offset + HEADER_TIME_STAMP_OFFSET_2ND_BYTE] << 16 |
                                       (uint)logData[offset + HEADER_TIME_STAMP_OFFSET_3RD_BYTE] << 8 |
                                              logData[offset + HEADER_TIME_STAMP_OFFSET_4TH_BYTE];
            // Bits 0–2 of this byte are the status of sensors 1–3.
            diveLogHeader.O2Sensor1Status = Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_1_MASK);
            diveLogHeader.O2Sensor2Status = Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_2_MASK);
            diveLogHeader.O2Sensor3Status = Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_3_MASK);
            // Setpoints are in hundredths. For example, 130 gives 1.3 and 0 gives 0.
            diveLogHeader.LowPPO2Setpoint = logData[offset + HEADER_LOW_PPO2_SET_POINT_OFFSET] / 100f;
            diveLogHeader.HighPPO2Setpoint = logData[offset + HEADER_HIGH_PPO2_SET_POINT_OFFSET] / 100f;
            diveLogHeader.FirmwareVersion = logData[offset + HEADER_FIRMWARE_VERSION_OFFSET];
            // The firmware version is also stored as FinalLog.SoftwareVersion. Like the log
            // version, it is overwritten if a final-log record follows.
            diveLog.FinalLog.SoftwareVersion = (int)diveLogHeader.FirmwareVersion;
            // One byte per gas percentage, five OcGas and five CcGas slots, each stored without
            // scaling.
            diveLogHeader.OcGas0O2Percent = logData[offset + HEADER_OC_GAS_0_O2PERCENT_OFFSET];
            diveLogHeader.OcGas1O2Percent = logData[offset + HEADER_OC_GAS_1_O2PERCENT_OFFSET];
            diveLogHeader.OcGas2O2Percent = logData[offset + HEADER_OC_GAS_2_O2PERCENT_OFFSET];
            diveLogHeader.OcGas3O2Percent = logData[offset + HEADER_OC_GAS_3_O2PERCENT_OFFSET];
            diveLogHeader.OcGas4O2Percent = logData[offset + HEADER_OC_GAS_4_O2PERCENT_OFFSET];
            diveLogHeader.CcGas0O2Percent = logData[offset + HEADER_CC_GAS_0_O2PERCENT_OFFSET];
            diveLogHeader.CcGas1O2Percent = logData[offset + HEADER_CC_GAS_1_O2PERCENT_OFFSET];
            diveLogHeader.CcGas2O2Percent = logData[offset + HEADER_CC_GAS_2_O2PERCENT_OFFSET];
            diveLogHeader.CcGas3O2Percent = logData[offset + HEADER_CC_GAS_3_O2PERCENT_OFFSET];
            diveLogHeader.CcGas4O2Percent = logData[offset + HEADER_CC_GAS_4_O2PERCENT_OFFSET];
            // Only two helium values fit before the record ends at byte 31, and
            // parseOpeningRecord1 reads the other eight.
            diveLogHeader.OcGas0HePercent = logData[offset + HEADER_OC_GAS_0_HEPERCENT_OFFSET];
            diveLogHeader.OcGas1HePercent = logData[offset + HEADER_OC_GAS_1_HEPERCENT_OFFSET];
            // Writes the alias back onto the log. The other opening parsers write through
            // diveLog.DiveLogHeader directly.
            diveLog.DiveLogHeader = diveLogHeader;
            return diveLog;
        }

        /// <summary>
        /// Fills the rest of the header gas table, then the switch settings, sensor mode, surface
        /// pressure, computer serial and auto-increment value from opening record 1.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord1(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogHeader.OcGas2HePercent = logData[offset + HEADER_OC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.OcGas3HePercent = logData[offset + HEADER_OC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.OcGas4HePercent = logData[offset + HEADER_OC_GAS_4_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas0HePercent = logData[offset + HEADER_CC_GAS_0_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas1HePercent = logData[offset + HEADER_CC_GAS_1_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas2HePercent = logData[offset + HEADER_CC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas3HePercent = logData[offset + HEADER_CC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas4HePercent = logData[offset + HEADER_CC_GAS_4_HEPERCENT_OFFSET];
            // Switch settings and depths are raw bytes with no scaling.
            diveLog.DiveLogHeader.SwitchUpSetting = logData[offset + HEADER_SWITCH_UP_SETTING_OFFSET];
            diveLog.DiveLogHeader.SwitchUpDepth = logData[offset + HEADER_SWITCH_UP_DEPTH_OFFSET];
            diveLog.DiveLogHeader.SwitchDownSetting = logData[offset + HEADER_SWITCH_DOWN_SETTING_OFFSET];
            diveLog.DiveLogHeader.SwitchDownDepth = logData[offset + HEADER_SWITCH_DOWN_DEPTH_OFFSET];
            diveLog.DiveLogHeader.O2SensorMode = logData[offset + HEADER_O2_SENSOR_MODE_OFFSET];
            // Surface pressure is 16-bit big-endian. For example, 0x03 0xF5 gives 1013.
            diveLog.DiveLogHeader.SurfacePressure = Convert.ToInt32(logData[offset + HEADER_SURFACE_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_SURFACE_PRESSURE_2ND_BYTE_OFFSET]);
            // A 4-byte big-endian serial assembled as unsigned.
            diveLog.DiveLogHeader.ComputerSerialNumber = (uint)(logData[offset + HEADER_SERIAL_NUMBER_1ST_BYTE_OFFSET] << 24 |
                                                    logData[offset + HEADER_SERIAL_NUMBER_2ND_BYTE_OFFSET] << 16 |
                                                    logData[offset + HEADER_SERIAL_NUMBER_3RD_BYTE_OFFSET] << 8 |
                                                    logData[offset + HEADER_SERIAL_NUMBER_4TH_BYTE_OFFSET]);
            // Bytes 30 and 31, big-endian. For example, 0x00 0x07 gives 7.
            diveLog.DiveLogHeader.DiveAutoIncValue = Convert.ToInt32(logData[offset + DIVE_AUTO_INC_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + DIVE_AUTO_INC_VALUE_2ND_BYTE_OFFSET]);
            return diveLog;
        }

        /// <summary>
        /// Decodes opening record 2 into the header: four error lists, the product version, deco
        /// settings, PPO2 limits and display options.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord2(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Each error list is built from four bytes in order. The flags from byte 1 come first,
            // and the list length depends on what getErrorCodes returns per byte.
            diveLog.DiveLogHeader.ErrorFlags0 = new List<bool>();
            diveLog.DiveLogHeader.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_4TH_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags1 = new List<bool>();
            diveLog.DiveLogHeader.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_4TH_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks0 = new List<bool>();
            diveLog.DiveLogHeader.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_4TH_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks1 = new List<bool>();
            diveLog.DiveLogHeader.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_4TH_BYTE_OFFSET));
            diveLog.DiveLogHeader.ProductVersion = logData[offset + PRODUCT_VERSION_OFFSET];
            // Deco model and conservatism are raw bytes, and their values are not interpreted
            // here.
            diveLog.DiveLogHeader.DecoModel = logData[offset + HEADER_DECO_MODEL];
            diveLog.DiveLogHeader.VpmbConservatism = logData[offset + HEADER_VPMB_CONSERVATISM];
            // Any nonzero byte means true.
            diveLog.DiveLogHeader.SolenoidDepthCompensation = logData[offset + HEADER_SOLENOID_DEPTH_COMPENSATION] != 0;
            diveLog.DiveLogHeader.OcMinimumPPO2 = logData[offset + HEADER_OCSC_MINIMUM_PPO2] / 100;
            diveLog.DiveLogHeader.OcMaximumPPO2 = logData[offset + HEADER_OCSC_MAXIMUM_PPO2] / 100;
            diveLog.DiveLogHeader.OcDecoPPO2 = logData[offset + HEADER_OCSC_DECO_PPO2] / 100;
            diveLog.DiveLogHeader.CcMinimumPPO2 = logData[offset + HEADER_CC_MINIMUM_PPO2] / 100;
            diveLog.DiveLogHeader.CcMaximumPPO2 = logData[offset + HEADER_CC_MAXIMUM_PPO2] / 100;
            // SensorDisplay and LastStopDepth are stored as raw bytes.
            diveLog.DiveLogHeader.SensorDisplay = logData[offset + HEADER_SENSOR_DISPLAY];
            diveLog.DiveLogHeader.DecoViolatedDisplayed = logData[offset + HEADER_DECO_VIOLATED_MESSAGE] != 0;
            diveLog.DiveLogHeader.LastStopDepth = logData[offset + HEADER_LAST_STOP_DEPTH];
            // End-dive delay is 16-bit big-endian. For example, 0x00 0x3C gives 60.
            diveLog.DiveLogHeader.EndDiveDelay = Convert.ToInt32(logData[offset + HEADER_END_DIVE_DELAY_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_END_DIVE_DELAY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.ClockFormat = logData[offset + HEADER_CLOCK_FORMAT];
            return diveLog;
        }

        /// <summary>
        /// Decodes opening record 3 into the header: display options, salinity, sensor calibration
        /// flags and values, ADC offsets, four single-byte status values and six two-byte minute
        /// counters.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord3(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogHeader.TitleColor = logData[offset + HEADER_TITLE_COLOUR];
            diveLog.DiveLogHeader.ShowOCOnlyPPO2 = logData[offset + HEADER_SHOW_PPO2_IN_OC_MODE] != 0;
            // Salinity is 16-bit big-endian. For example, 0x04 0x06 gives 1030.
            diveLog.DiveLogHeader.Salinity = Convert.ToInt32(logData[offset + HEADER_SALINITY_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_SALINITY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Gfs = logData[offset + HEADER_GFS_VALUE];
            // Bits 0–2 are the calibration flags for sensors 1–3.
            diveLog.DiveLogHeader.Sensor1Calibrated = Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & 0x01);
            diveLog.DiveLogHeader.Sensor2Calibrated = Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & 0x02);
            diveLog.DiveLogHeader.Sensor3Calibrated = Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & 0x04);
            // Calibration values are 16-bit big-endian, two bytes per sensor, stored without
            // scaling.
            diveLog.DiveLogHeader.Sensor1CalibrationValue = Convert.ToInt32(logData[offset + HEADER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Sensor2CalibrationValue = Convert.ToInt32(logData[offset + HEADER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Sensor3CalibrationValue = Convert.ToInt32(logData[offset + HEADER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            // ADC offsets are one raw byte per sensor.
            diveLog.DiveLogHeader.Sensor1ADCOffset = logData[offset + HEADER_SENSOR_1_ADC_OFFSET];
            diveLog.DiveLogHeader.Sensor2ADCOffset = logData[offset + HEADER_SENSOR_2_ADC_OFFSET];
            diveLog.DiveLogHeader.Sensor3ADCOffset = logData[offset + HEADER_SENSOR_3_ADC_OFFSET];
            // These four bytes are stored as raw values without splitting any flags out of them.
            diveLog.DiveLogHeader.Co2TempEnabled = logData[offset + HEADER_RMS_TEMP_ENABLED];
            diveLog.DiveLogHeader.Co2TempWarmupFlags = logData[offset + HEADER_RMS_WARMUP_FLAGS];
            diveLog.DiveLogHeader.Co2TempReadyFlags = logData[offset + HEADER_RMS_READY_FLAGS];
            diveLog.DiveLogHeader.Co2TempScrubberState = logData[offset + HEADER_RMS_SCRUBBER_STATE];
            // Each of the six counters is two big-endian bytes. For example, 0x01 0x2C gives 300.
            diveLog.DiveLogHeader.Co2TempCurrentRct = Convert.ToInt32(logData[offset + HEADER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempCurrentRst = Convert.ToInt32(logData[offset + HEADER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRct = Convert.ToInt32(logData[offset + HEADER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRctDiveMinutes = Convert.ToInt32(logData[offset + HEADER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRst = Convert.ToInt32(logData[offset + HEADER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRstDiveMinutes = Convert.ToInt32(logData[offset + HEADER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            return diveLog;
        }

        /// <summary>
        /// Decodes opening record 4 into the header, including the mode, battery details, the log
        /// version, a second pair of error lists and the AI bytes. It ends by deriving
        /// DiveSampleUnitSystem from the mode.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord4(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Mode is stored raw and compared with 7 at the end of this method.
            diveLog.DiveLogHeader.Mode = logData[offset + HEADER_O2_DECOMPRESSION_MODE];
            diveLog.DiveLogHeader.Co2TempGender = logData[offset + HEADER_REVO_CO2_TEMP_GENDER];
            diveLog.DiveLogHeader.Co2TempWeight = Convert.ToInt32(logData[offset + HEADER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET]);
            // Hundredths of a volt, the same as the footer. For example, 0x01 0x72 gives 3.70.
            diveLog.DiveLogHeader.InternalBatteryVoltage_d100 = UnitFormatter.Round2DecimalPlaces((logData[offset + HEADER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET]) * 0.01f);
            diveLog.DiveLogHeader.BatteryGuageAvailable = logData[offset + HEADER_BATTERY_GUAGE_AVAILABLE] != 0;
            // Battery percentage, type and setting are single raw bytes.
            diveLog.DiveLogHeader.BatteryPercentage = logData[offset + HEADER_BATTERY_PERCENTAGE];
            diveLog.DiveLogHeader.BatteryType = logData[offset + HEADER_BATTERY_TYPE];
            diveLog.DiveLogHeader.BatterySetting = logData[offset + HEADER_BATTERY_TYPE_SETTING];
            // Warning and critical levels are 16-bit big-endian values.
            diveLog.DiveLogHeader.BatteryWarningLevel = Convert.ToInt32(logData[offset + HEADER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.BatteryCriticalLevel = Convert.ToInt32(logData[offset + HEADER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.HSI_Trim_Location = logData[offset + HEADER_HSI_TRIM_LOCATION_SETTING];
            diveLog.DiveLogHeader.LogVersion = logData[offset + HEADER_LOG_VERSION];
            // The header's log version is also copied into FinalLog. If a 0xFF 0xFD record comes
            // later, parseFinalLog replaces FinalLog as a whole, and this value is lost.
            diveLog.FinalLog.LogVersion = diveLog.DiveLogHeader.LogVersion;
            // GasState is 16-bit big-endian and is kept as an int without splitting its bits.
            diveLog.DiveLogHeader.GasState = Convert.ToInt32(logData[offset + HEADER_GAS_STATE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_GAS_STATE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.TempUnitSystem = logData[offset + HEADER_CURRENT_TEMPERATURE_UNITS];
            // Built the same way as the lists in opening record 2, with four calls each appending
            // whatever getErrorCodes returns for one byte.
            diveLog.DiveLogHeader.ErrorFlags2 = new List<bool>();
            diveLog.DiveLogHeader.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_4TH_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks2 = new List<bool>();
            diveLog.DiveLogHeader.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_4TH_BYTE_OFFSET));
            // Closing record 4 reads the same bytes into the footer, but only these header copies
            // are handed to parseDiveSample.
            diveLog.DiveLogHeader.AI_Mode = logData[offset + HEADER_AI_MODE];
            diveLog.DiveLogHeader.GTR_Mode = logData[offset + HEADER_GTR_MODE];
            diveLog.DiveLogHeader.AI_Unit = logData[offset + HEADER_AI_UNIT];
            diveLog.DiveLogHeader.Oem = logData[offset + HEADER_OEM];
            // In mode 7 the samples are labelled freshwater meters, whatever depth unit the header
            // was set to. This relies on opening record 0 having already set DepthUnitSystem,
            // because otherwise the default value is copied.
            diveLog.DiveLogHeader.DiveSampleUnitSystem = diveLog.DiveLogHeader.Mode == 7
                ? (int)CalraTo.SettingDefinitions.LengthUnits.FreshwaterMeters
                : diveLog.DiveLogHeader.DepthUnitSystem;
            return diveLog;
        }

        /// <summary>
        /// Decodes opening record 5 into the header: two tank blocks, the sample rate, the time
        /// zone, daylight saving and language.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord5(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Each byte becomes two uppercase hex digits, so the serial is always 6 characters.
            // For example, 0x0A 0x1B 0x2C gives "0A1B2C".
            diveLog.DiveLogHeader.AI_T1_SerialNumber = logData[offset + HEADER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                                                       logData[offset + HEADER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                                                       logData[offset + HEADER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            // Tank size and pressures are 16-bit big-endian values stored unscaled.
            diveLog.DiveLogHeader.AI_T1_TankSize = Convert.ToInt32(logData[offset + HEADER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T1_MaxPressure = Convert.ToInt32(logData[offset + HEADER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T1_ReservePressure = Convert.ToInt32(logData[offset + HEADER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T2_SerialNumber = logData[offset + HEADER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                                                       logData[offset + HEADER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                                                       logData[offset + HEADER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            diveLog.DiveLogHeader.AI_T2_TankSize = Convert.ToInt32(logData[offset + HEADER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T2_MaxPressure = Convert.ToInt32(logData[offset + HEADER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T2_ReservePressure = Convert.ToInt32(logData[offset + HEADER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);
            // The sample rate is in milliseconds. Sample timestamps are multiplied by it, so it
            // stays 0 until this record is seen.
            diveLog.DiveLogHeader.SampleRateMs = Convert.ToInt32(logData[offset + SAMPLE_RATE_OFFSET_1ST_BYTE] << 8 | logData[offset + SAMPLE_RATE_OFFSET_2ND_BYTE]);
            // The time zone is four big-endian bytes assembled as a signed int. A high first byte
            // therefore gives a negative offset. For example, FF FF FF C4 gives -60 minutes, and
            // 00 00 01 2C gives 300.
            diveLog.DiveLogHeader.TimeZoneOffsetInMinutes = logData[offset + TIME_ZONE_OFFSET_BYTE_1] << 24 |
                                                            logData[offset + TIME_ZONE_OFFSET_BYTE_2] << 16 |
                                                            logData[offset + TIME_ZONE_OFFSET_BYTE_3] << 8 |
                                                            logData[offset + TIME_ZONE_OFFSET_BYTE_4]; //time zone offset
            // Any nonzero byte counts as daylight saving.
            diveLog.DiveLogHeader.DayLightSavings = logData[offset + DAYLIGHT_SAVINGS] > 0;
            // Language is stored as a raw byte.
            diveLog.DiveLogHeader.Language = logData[offset + HEADER_LANGUAGE];
            return diveLog;
        }

        /// <summary>
        /// Decodes opening record 6, which holds only the two stack times.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord6(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Both stack times are 16-bit big-endian seconds. For example, 0x0E 0x10 gives 3600.
            diveLog.DiveLogHeader.TotalStackTimeInSeconds = Convert.ToInt32(logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8 | logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLog.DiveLogHeader.RemainingStackTimeInSeconds = Convert.ToInt32(logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8 | logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            return diveLog;
        }

        /// <summary>
        /// This decodes one 32-byte dive sample. `time` is supplied by the caller and is not read
        /// from the record. DiveSampleIdentifier is always set to 0 here.
        /// </summary>
        private DiveLogSample parseDiveSample(byte[] logData, uint offset, int time, int headerAiMode, int headerOem)
        {
            // A new sample per record. Some fields are set in only one branch of the pressure test
            // below, so either the flat hp pressures or the tank, gas-time and SAC fields stay
            // unset.
            var diveLogSample = new DiveLogSample();
            // Time comes from GetDiveLog's running count of dive samples times the sample rate.
            diveLogSample.Time = time;
            diveLogSample.DiveSampleIdentifier = (int)DIVE_SAMPLE_IDENTIFIER_OFFSET;
            // Depth is in tenths of the sample's unit. For example, 0x01 0x2C = 300 gives 30.0.
            diveLogSample.Depth = Convert.ToInt32(logData[offset + DEPTH_1ST_BYTE_OFFSET] << 8 | logData[offset + DEPTH_2ND_BYTE_OFFSET]) * .1f;
            // Next-stop depth and time to surface are 16-bit big-endian and are not scaled, unlike
            // Depth.
            diveLogSample.NextStopDepth = Convert.ToInt32(logData[offset + NEXTSTOPDEPTH_1ST_BYTE_OFFSET] << 8 | logData[offset + NEXTSTOPDEPTH_2ND_BYTE_OFFSET]);
            diveLogSample.TimeToSurface = Convert.ToInt32(logData[offset + TIMETOSURFACE_1ST_BYTE_OFFSET] << 8 | logData[offset + TIMETOSURFACE_2ND_BYTE_OFFSET]);
            // The average PPO2 byte is in hundredths. For example, 130 gives 1.30.
            diveLogSample.AveragePPO2 = logData[offset + AVERAGEPPO2_OFFSET] * 0.01f;
            // Gas percentages are raw bytes.
            diveLogSample.CurrentGasO2Percent = logData[offset + CURRENTGASO2PERCENT_OFFSET];
            diveLogSample.CurrentGasHePercent = logData[offset + CURRENTGASHEPERCENT_OFFSET];
            // Byte 12 packs several flags. Bit 0 is the gas switch, bit 1 the external PPO2, bit 2
            // the setpoint type, bit 3 the circuit switch type and bit 4 the circuit mode. Bits
            // 6–7 are the solenoid count, which is 0–3. Bit 5 is not read.
            diveLogSample.GasSwitchNeeded = Convert.ToBoolean(logData[offset + GAS_OFFSET] & GASSWITCH_MASK);
            diveLogSample.ExternalPPO2 = (int)((logData[offset + GAS_OFFSET] >> 1) & EXTERNALPPO2_MASK);
            diveLogSample.SetPointType = (int)((logData[offset + GAS_OFFSET] >> 2) & SETPOINTTYPE_MASK);
            // The 0x03 mask keeps two bits after the shift. For example, 0xC0 >> 6 = 3.
            diveLogSample.SolenoidFiredCount = (int)((logData[offset + GAS_OFFSET] >> 6) & SOLENOIDFIREDCOUNT_MASK);
            // Water temperature is a raw byte from byte 14, not from the flag byte read around it.
            diveLogSample.WaterTemperature = logData[offset + WATERTEMPERATURE_OFFSET];
            diveLogSample.CircuitSwitchType = Convert.ToInt32((logData[offset + GAS_OFFSET] >> 3) & CIRCUIT_MASK);
            diveLogSample.CircuitMode = (int)((logData[offset + GAS_OFFSET] >> 4) & CIRCUIT_MASK);
            // Sensor millivolts are single bytes at 13, 15 and 16, and byte 14 between them is the
            // water temperature.
            diveLogSample.Sensor1Millivolts = logData[offset + SENSOR1MILLIVOLTS_OFFSET];
            diveLogSample.Sensor2Millivolts = logData[offset + SENSOR2MILLIVOLTS_OFFSET];
            diveLogSample.Sensor3Millivolts = logData[offset + SENSOR3MILLIVOLTS_OFFSET];
            // Byte 10 has two meanings. With no stop pending, a next-stop depth of 0 means it
            // holds the no-deco limit. Otherwise it holds the time at the next stop. Only one of
            // the two fields is set for any sample.
            if (diveLogSample.NextStopDepth == 0)
            {
                diveLogSample.CurrentNoDecoLimit = logData[offset + CURRENTNODECOLIMIT_OFFSET];
            }
            else
            {
                diveLogSample.NextStopTime = logData[offset + CURRENTNODECOLIMIT_OFFSET];
            }
            // Battery percent is one byte, so as stored it ranges from 0 to 255.
            diveLogSample.BatteryPercentRemaining = Convert.ToInt32(logData[offset + BATTERY_PERCENT_REMAINING_OFFSET]);
            // With AI off on a normoxic OEM unit, the two sensor words are read as plain 16-bit
            // pressures doubled. In every other case they are tank messages, with the battery in
            // the top 4 bits and the pressure in the low 12. In that branch the gas-time and SAC
            // fields are also read.
            if ((headerAiMode == (int)DiveLogHeader.AiMode.ai_off) && (headerOem == (int)DiveLogHeader.OEM_TYPE.NORMOXIC))
            {
                // In this mode the whole 16-bit word is the pressure with no battery bits. For
                // example, 0x01F4 = 500 gives 1000.
                diveLogSample.HpDilPressure = Convert.ToInt32(logData[offset + WAI_SENSOR_1_1ST_BYTE_OFFSET] << 8 | logData[offset + WAI_SENSOR_1_2ND_BYTE_OFFSET]) * 2;
                // Sensor 0 at bytes 28 and 29 becomes HpO2Pressure, and sensor 1 at bytes 20 and
                // 21 becomes HpDilPressure.
                diveLogSample.HpO2Pressure = Convert.ToInt32(logData[offset + WAI_SENSOR_0_1ST_BYTE_OFFSET] << 8 | logData[offset + WAI_SENSOR_0_2ND_BYTE_OFFSET]) * 2;
            }
            else
            {
                // temp is reused for three different values: the gas-time byte, then each pressure
                // word, then the SAC word.
                int temp;
                temp = Convert.ToInt32(logData[offset + WAI_GAS_TIME_REMAIN_SENSOR_OFFSET]);
                // Both the parsed gas-time data and the raw byte are kept on the sample.
                diveLogSample.gasTimeData = DiveLogUtil.ParseGasTimeMessage(temp);
                diveLogSample.WAISensorGasTimeRemaining = temp;
                temp = Convert.ToInt32(logData[offset + WAI_SENSOR_0_1ST_BYTE_OFFSET] << 8 | logData[offset + WAI_SENSOR_0_2ND_BYTE_OFFSET]);
                // The whole tank word is handed to ParseTankMessage, and the masks below split the
                // same word again for the flat fields.
                diveLogSample.sensor0_data = DiveLogUtil.ParseTankMessage(temp);
                // The battery bits are masked but not shifted down, so this value is always 0 or a
                // multiple of 0x1000. For example, 0x30FA gives 0x3000.
                diveLogSample.WAISensor0Battery = temp & 0xF000;
                // The low 12 bits hold half the pressure. For example, 0x30FA gives 0x0FA = 250,
                // times 2 = 500. The largest possible value is 4095 × 2 = 8190.
                diveLogSample.WAISensor0Pressure = (temp & 0x0FFF) * 2;
                // Sensor 1 uses bytes 20–21 and sensor 0 uses bytes 28–29. These are not adjacent,
                // so the offsets cannot be derived from one another.
                temp = Convert.ToInt32(logData[offset + WAI_SENSOR_1_1ST_BYTE_OFFSET] << 8 | logData[offset + WAI_SENSOR_1_2ND_BYTE_OFFSET]);
                // Sensor 1 is split the same way as sensor 0. For example, 0x80C8 gives battery
                // 0x8000 and pressure 200 × 2 = 400.
                diveLogSample.sensor1_data = DiveLogUtil.ParseTankMessage(temp);
                diveLogSample.WAISensor1Battery = temp & 0xF000;
                diveLogSample.WAISensor1Pressure = (temp & 0x0FFF) * 2;
                // Bytes 30 and 31 hold the SAC word. It is passed whole to ParseSacMessage and
                // also scaled directly below.
                temp = Convert.ToInt32(logData[offset + RESPIRATORY_MINUTE_VOLUME_1ST_BYTE_OFFSET] << 8 | logData[offset + RESPIRATORY_MINUTE_VOLUME_2ND_BYTE_OFFSET]);
                diveLogSample.sac_data = DiveLogUtil.ParseSacMessage(temp);
                // SAC is stored in hundredths. For example, 0x04 0xB0 = 1200 gives 12.00.
                diveLogSample.SAC = temp * .01f;
            }
            // The setpoint byte is stored raw here, while the header and footer setpoints are
            // divided by 100.
            diveLogSample.CurrentPPO2SetPoint = logData[offset + CURRENTPPO2SETPOINT_OFFSET];
            // CNS, deco ceiling and GF99 are single raw bytes.
            diveLogSample.CentralNervousSystemPercentage = logData[offset + CENTRALNERVOUSSYSTEMPERCENTAGE_OFFSET];
            diveLogSample.DecoCeiling = logData[offset + DECOCEILING_OFFSET];
            diveLogSample.Gf99 = logData[offset + GF99_OFFSET];
            // Big-endian 16-bit, so the first byte is the high byte.
            diveLogSample.AtPlusFive = Convert.ToInt32(logData[offset + ATPLUSFIVE_1ST_BYTE_OFFSET] << 8 | logData[offset + ATPLUSFIVE_2ND_BYTE_OFFSET]);
            // The battery voltage is a 16-bit big-endian value in hundredths of a volt. For
            // example, 0x01 0x68 = 360 gives 3.60.
            diveLogSample.BatteryVoltage = (logData[offset + BATTERYVOLTAGE_OFFSET_MSB] << 8 | logData[offset + BATTERYVOLTAGE_OFFSET_LSB]) / 100.0f;
            return diveLogSample;
        }

        /// <summary>
        /// This decodes up to four 8-byte free-dive samples packed into one 32-byte record. It
        /// stops at the first slot whose type byte is not 0x02, so a partly filled record gives
        /// fewer samples. The caller still advances a full 32 bytes whatever is returned.
        /// </summary>
        private IEnumerable<DiveLogSample> parseFreeDiveSample(byte[] logData, uint startingOffset, int startingTime, int sampleRate, int headingTemperatureUnit)
        {
            // Each free-dive sample occupies 8 bytes, so four of them fill one 32-byte record
            // exactly.
            const uint freeDiveRecordSize = 8;
            var frees = new List<DiveLogSample>();

            const int freeDiveSamplesInRecord = 4;
            // offset moves through the slots, while startingOffset stays at the record start.
            var offset = startingOffset;
            for (var sample = 0; sample < freeDiveSamplesInRecord; sample++)
            {
                // The first slot always passes this test, because GetDiveLog calls this method
                // only for a record whose byte 0 is 0x02. At least one sample is therefore
                // returned.
                if (logData[offset] != LOG_RECORD_TYPE_FREEDIVE_SAMPLE)
                {
                    break;
                }

                // Offsets within one 8-byte slot, where byte 0 of each slot is its type byte.
                const uint depth1stByte = 1;
                const uint depth2ndByte = 2;
                const uint temperature1stByte = 3;
                const uint temperature2ndByte = 4;
                const uint ascentRate1stByte = 5;
                const uint ascentRate2ndByte = 6;
                const uint batteryVoltage = 7;

                // Time is the starting time plus the slot index times the rate, so a start of
                // 20000 ms, a 1000 ms rate and index 2 give 22000. Depth is the raw 16-bit value.
                // Temperature is tenths of a degree, passed to UnitConverter.ConvertTemperature
                // with Celcius as the source unit and a target from Settings.ToTemperatureUnits,
                // then cast to int. The ascent rate is signed, so 0xFF 0xF6 gives -1.0, and the
                // battery byte is in tenths, so 37 gives 3.7.
                var diveSample = new DiveLogSample
                {
                    Time = (startingTime + (sample * sampleRate)),
                    Depth = Convert.ToInt32(logData[offset + depth1stByte] << 8 | logData[offset + depth2ndByte]),
                    WaterTemperature = (int)UnitConverter.ConvertTemperature(Convert.ToInt32(logData[offset + temperature1stByte] << 8 | logData[offset + temperature2ndByte]) / 10f,
                    CalraTo.SettingDefinitions.TemperatureUnits.Celcius, Settings.ToTemperatureUnits((CalraTo.SettingDefinitions.LengthUnits)headingTemperatureUnit)),
                    AscentRate = ((short)(logData[offset + ascentRate1stByte] << 8 | logData[offset + ascentRate2ndByte])) / 10f,
                    BatteryVoltage = logData[offset + batteryVoltage] / 10f
                };
                // Slots are added in order, so a sample's position in the list matches the slot
                // index used for its Time.
                frees.Add(diveSample);

                // Advancing 8 bytes per slot puts the fourth slot at byte 24 of the record, ending
                // at byte 31.
                offset += freeDiveRecordSize;
            }

            // The list holds one to four samples.
            return frees;
        }

        /// <summary>
        /// Decodes closing record 0 into the footer. Its timestamp is what applyMetaData uses to
        /// keep the dive length when a metadata start time replaces the header's.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord0(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // The footer dive number is always set to 0 here and is not read from the record.
            diveLog.DiveLogFooter.DiveNumber = 0;
            // The maximum depth is in tenths. For example, 0x01 0xF4 = 500 gives 50.0.
            diveLog.DiveLogFooter.MaxDiveDepth = Convert.ToInt32(logData[offset + FOOTER_MAX_DIVE_DEPTH_1ST_BYTE] << 8 | logData[offset + FOOTER_MAX_DIVE_DEPTH_2ND_BYTE]) * 0.1f;
            // Dive time is 20 bits. Only the low nibble of the first byte counts. For example,
            // 0x01 0x02 0x03 gives 0x10203 = 66051 s, and a first byte of 0xF1 gives the same
            // result.
            diveLog.DiveLogFooter.DiveTimeInSeconds = Convert.ToInt32((logData[offset + FOOTER_DIVE_TIME_OFFSET_3RD_BYTE] & 0xFF) |
                                                           ((logData[offset + FOOTER_DIVE_TIME_OFFSET_2ND_BYTE] & 0xFF) << 8) |
                                                           ((logData[offset + FOOTER_DIVE_TIME_OFFSET_1ST_BYTE] & 0xF) << 16));
            // One byte in tenths, as in the header. For example, 42 gives 4.2.
            diveLog.DiveLogFooter.InternalBatteryVoltage = logData[offset + FOOTER_INTERNAL_BATTERY_VOLTAGE_OFFSET] * .1f;
            // CNS is 16-bit big-endian at bytes 10 and 11.
            diveLog.DiveLogFooter.CnsPercent = Convert.ToInt32(logData[offset + FOOTER_CNS_PERCENT_OFFSET_1ST_BYTE] << 8 | logData[offset + FOOTER_CNS_PERCENT_OFFSET_2ND_BYTE]);
            // Four big-endian bytes as an unsigned value. applyMetaData uses the gap between this
            // value and the header timestamp.
            diveLog.DiveLogFooter.Timestamp = (uint)logData[offset + FOOTER_TIME_STAMP_OFFSET_1ST_BYTE] << 24 |
                                               (uint)logData[offset + FOOTER_TIME_STAMP_OFFSET_2ND_BYTE] << 16 |
                                               (uint)logData[offset + FOOTER_TIME_STAMP_OFFSET_3RD_BYTE] << 8 |
                                                      logData[offset + FOOTER_TIME_STAMP_OFFSET_4TH_BYTE];
            // Same bit layout as the header status byte, with bits 0, 1 and 2 for sensors 1, 2 and
            // 3.
            diveLog.DiveLogFooter.O2Sensor1Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_1_MASK);
            diveLog.DiveLogFooter.O2Sensor2Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_2_MASK);
            diveLog.DiveLogFooter.O2Sensor3Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_3_MASK);
            // Footer setpoints are in hundredths too. For example, 70 gives 0.7.
            diveLog.DiveLogFooter.LowPPO2Setpoint = logData[offset + FOOTER_LOW_PPO2_SET_POINT_OFFSET] / 100f;
            diveLog.DiveLogFooter.HighPPO2Setpoint = logData[offset + FOOTER_HIGH_PPO2_SET_POINT_OFFSET] / 100f;
            // This is always set to an empty string. The firmware version is kept only on the
            // header.
            diveLog.DiveLogFooter.FirmwareVersion = "";
            // Gas percentages are raw bytes at the same positions as in opening record 0.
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
        /// Decodes closing record 1 into the footer: the rest of the gas table, switch settings,
        /// gradient factors, surface pressure and four signed rates.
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
            // The footer gradient factors come from this record at bytes 14 and 15, while
            // parseOpeningRecord0 takes the header's from bytes 4 and 5 of opening record 0.
            diveLog.DiveLogFooter.GradientFactorLow = logData[offset + FOOTER_GRADIENT_FACTOR_LOW];
            diveLog.DiveLogFooter.GradientFactorHigh = logData[offset + FOOTER_GRADIENT_FACTOR_HIGH];
            diveLog.DiveLogFooter.SurfacePressure = Convert.ToInt32(logData[offset + FOOTER_SURFACE_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_SURFACE_PRESSURE_2ND_BYTE_OFFSET]);
            // Casting to short makes the rate signed. For example, 0xFF 0x9C gives -100 instead of
            // 65436.
            diveLog.DiveLogFooter.MaxDescentMbarPerMinute = (short)Convert.ToInt32(logData[offset + FOOTER_MAX_DESCENT_RATE_BYTE_1] << 8 | logData[offset + FOOTER_MAX_DESCENT_RATE_BYTE_2]);
            // Same signed cast as the maximum descent rate. For example, 0x00 0x64 gives 100.
            diveLog.DiveLogFooter.AverageDescentMbarPerMinute = (short)Convert.ToInt32(logData[offset + FOOTER_AVG_DESCENT_RATE_BYTE_1] << 8 | logData[offset + FOOTER_AVG_DESCENT_RATE_BYTE_2]);
            diveLog.DiveLogFooter.MaxAscentMbarPerMinute = (short)Convert.ToInt32(logData[offset + FOOTER_MAX_ASCENT_RATE_BYTE_1] << 8 | logData[offset + FOOTER_MAX_ASCENT_RATE_BYTE_2]);
            diveLog.DiveLogFooter.AverageAscentMbarPerMinute = (short)Convert.ToInt32(logData[offset + FOOTER_AVG_ASCENT_RATE_BYTE_1] << 8 | logData[offset + FOOTER_AVG_ASCENT_RATE_BYTE_2]);
            return diveLog;
        }

        /// <summary>
        /// Decodes closing record 2 in the same way as parseOpeningRecord2 decodes opening record
        /// 2, except that byte 17 and byte 19 are not read.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord2(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Same four-byte order as the header error lists.
            diveLog.DiveLogFooter.ErrorFlags0 = new List<bool>();
            diveLog.DiveLogFooter.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_4TH_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags1 = new List<bool>();
            diveLog.DiveLogFooter.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_4TH_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks0 = new List<bool>();
            diveLog.DiveLogFooter.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_4TH_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks1 = new List<bool>();
            diveLog.DiveLogFooter.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_4TH_BYTE_OFFSET));
            // The deco model is read from byte 18, as in the header.
            diveLog.DiveLogFooter.DecoModel = logData[offset + FOOTER_DECO_MODEL];
            // VpmbConservatism is always set to 0 for the footer. The header reads it from its own
            // record.
            diveLog.DiveLogFooter.VpmbConservatism = 0;
            // Any nonzero byte means true, as in the header.
            diveLog.DiveLogFooter.SolenoidDepthCompensation = logData[offset + FOOTER_SOLENOID_DEPTH_COMPENSATION] != 0;
            diveLog.DiveLogFooter.OcMinimumPPO2 = logData[offset + FOOTER_OCSC_MINIMUM_PPO2] / 100;
            diveLog.DiveLogFooter.OcMaximumPPO2 = logData[offset + FOOTER_OCSC_MAXIMUM_PPO2] / 100;
            diveLog.DiveLogFooter.OcDecoPPO2 = logData[offset + FOOTER_OCSC_DECO_PPO2] / 100;
            diveLog.DiveLogFooter.CcMinimumPPO2 = logData[offset + FOOTER_CC_MINIMUM_PPO2] / 100;
            diveLog.DiveLogFooter.CcMaximumPPO2 = logData[offset + FOOTER_CC_MAXIMUM_PPO2] / 100;
            diveLog.DiveLogFooter.SensorDisplay = logData[offset + FOOTER_SENSOR_DISPLAY];
            diveLog.DiveLogFooter.DecoViolatedDisplayed = logData[offset + FOOTER_DECO_VIOLATED_MESSAGE] != 0;
            diveLog.DiveLogFooter.LastStopDepth = logData[offset + FOOTER_LAST_STOP_DEPTH];
            // End-dive delay is 16-bit big-endian, as in the header.
            diveLog.DiveLogFooter.EndDiveDelay = Convert.ToInt32(logData[offset + FOOTER_END_DIVE_DELAY_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_END_DIVE_DELAY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.ClockFormat = logData[offset + FOOTER_CLOCK_FORMAT];
            return diveLog;
        }

        /// <summary>
        /// Decodes closing record 3 in the same way as parseOpeningRecord3 decodes opening record
        /// 3, writing into the footer.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord3(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.TitleColor = logData[offset + FOOTER_TITLE_COLOUR];
            diveLog.DiveLogFooter.ShowOCOnlyPPO2 = logData[offset + FOOTER_SHOW_PPO2_IN_OC_MODE] != 0;
            // Salinity is big-endian. For example, 0x03 0xE8 gives 1000.
            diveLog.DiveLogFooter.Salinity = Convert.ToInt32(logData[offset + FOOTER_SALINITY_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_SALINITY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Gfs = logData[offset + FOOTER_GFS_VALUE];
            // Calibration flags are in bits 0 to 2. For example, 0x06 marks sensors 2 and 3 only.
            diveLog.DiveLogFooter.Sensor1Calibrated = Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & 0x01);
            diveLog.DiveLogFooter.Sensor2Calibrated = Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & 0x02);
            diveLog.DiveLogFooter.Sensor3Calibrated = Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & 0x04);
            diveLog.DiveLogFooter.Sensor1CalibrationValue = Convert.ToInt32(logData[offset + FOOTER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Sensor2CalibrationValue = Convert.ToInt32(logData[offset + FOOTER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Sensor3CalibrationValue = Convert.ToInt32(logData[offset + FOOTER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Sensor1ADCOffset = logData[offset + FOOTER_SENSOR_1_ADC_OFFSET];
            diveLog.DiveLogFooter.Sensor2ADCOffset = logData[offset + FOOTER_SENSOR_2_ADC_OFFSET];
            diveLog.DiveLogFooter.Sensor3ADCOffset = logData[offset + FOOTER_SENSOR_3_ADC_OFFSET];
            diveLog.DiveLogFooter.Co2TempEnabled = logData[offset + FOOTER_RMS_TEMP_ENABLED];
            diveLog.DiveLogFooter.Co2TempWarmupFlags = logData[offset + FOOTER_RMS_WARMUP_FLAGS];
            diveLog.DiveLogFooter.Co2TempReadyFlags = logData[offset + FOOTER_RMS_READY_FLAGS];
            diveLog.DiveLogFooter.Co2TempScrubberState = logData[offset + FOOTER_RMS_SCRUBBER_STATE];
            // The six minute counters mirror those in the header, two big-endian bytes each.
            diveLog.DiveLogFooter.Co2TempCurrentRct = Convert.ToInt32(logData[offset + FOOTER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempCurrentRst = Convert.ToInt32(logData[offset + FOOTER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRct = Convert.ToInt32(logData[offset + FOOTER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRctDiveMinutes = Convert.ToInt32(logData[offset + FOOTER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRst = Convert.ToInt32(logData[offset + FOOTER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRstDiveMinutes = Convert.ToInt32(logData[offset + FOOTER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            return diveLog;
        }

        /// <summary>
        /// Decodes closing record 4 into the footer. Unlike parseOpeningRecord4, it does not copy
        /// the log version into FinalLog and does not set a sample unit system.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord4(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.Mode = logData[offset + FOOTER_O2_DECOMPRESSION_MODE];
            diveLog.DiveLogFooter.Co2TempGender = logData[offset + FOOTER_REVO_CO2_TEMP_GENDER];
            diveLog.DiveLogFooter.Co2TempWeight = Convert.ToInt32(logData[offset + FOOTER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET]);
            // This is 16-bit big-endian in hundredths of a volt, rounded to two places. For
            // example, 0x01 0x72 = 370 gives 3.70.
            diveLog.DiveLogFooter.InternalBatteryVoltage_d100 = UnitFormatter.Round2DecimalPlaces((logData[offset + FOOTER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET]) * 0.01f);
            diveLog.DiveLogFooter.BatteryGuageAvailable = logData[offset + FOOTER_BATTERY_GUAGE_AVAILABLE] != 0;
            diveLog.DiveLogFooter.BatteryPercentage = logData[offset + FOOTER_BATTERY_PERCENTAGE];
            diveLog.DiveLogFooter.BatteryType = logData[offset + FOOTER_BATTERY_TYPE];
            diveLog.DiveLogFooter.BatterySetting = logData[offset + FOOTER_BATTERY_TYPE_SETTING];
            diveLog.DiveLogFooter.BatteryWarningLevel = Convert.ToInt32(logData[offset + FOOTER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.BatteryCriticalLevel = Convert.ToInt32(logData[offset + FOOTER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.HSI_Trim_Location = logData[offset + FOOTER_HSI_TRIM_LOCATION_SETTING];
            diveLog.DiveLogFooter.LogVersion = logData[offset + FOOTER_LOG_VERSION];
            diveLog.DiveLogFooter.GasState = Convert.ToInt32(logData[offset + FOOTER_GAS_STATE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_GAS_STATE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.TempUnitSystem = logData[offset + FOOTER_CURRENT_TEMPERATURE_UNITS];
            // Four bytes per list, built as in opening record 4.
            diveLog.DiveLogFooter.ErrorFlags2 = new List<bool>();
            diveLog.DiveLogFooter.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_4TH_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks2 = new List<bool>();
            diveLog.DiveLogFooter.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_4TH_BYTE_OFFSET));
            // AI_Mode, GTR_Mode and AI_Unit are raw bytes, the same positions the header reads.
            diveLog.DiveLogFooter.AI_Mode = logData[offset + FOOTER_AI_MODE];
            diveLog.DiveLogFooter.GTR_Mode = logData[offset + FOOTER_GTR_MODE];
            diveLog.DiveLogFooter.AI_Unit = logData[offset + FOOTER_AI_UNIT];
            // The footer byte 31 is stored in Oem. The same position is read as HEADER_OEM on the
            // header.
            diveLog.DiveLogFooter.Oem = logData[offset + FOOTER_UNUSED];
            return diveLog;
        }

        /// <summary>
        /// Decodes closing record 5 into the footer: the two tank blocks and the language. The
        /// sample rate, time zone and daylight-saving bytes are read only from opening record 5.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord5(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Same 6-character hex form as the header serial.
            diveLog.DiveLogFooter.AI_T1_SerialNumber = logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                                                        logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                                                        logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            // Tank fields are 16-bit big-endian, as in the header.
            diveLog.DiveLogFooter.AI_T1_TankSize = Convert.ToInt32(logData[offset + FOOTER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T1_MaxPressure = Convert.ToInt32(logData[offset + FOOTER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T1_ReservePressure = Convert.ToInt32(logData[offset + FOOTER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T2_SerialNumber = logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                                                        logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                                                        logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            diveLog.DiveLogFooter.AI_T2_TankSize = Convert.ToInt32(logData[offset + FOOTER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T2_MaxPressure = Convert.ToInt32(logData[offset + FOOTER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T2_ReservePressure = Convert.ToInt32(logData[offset + FOOTER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);
            // This reads byte 31 of closing record 5.
            diveLog.DiveLogFooter.Language = logData[offset + HEADER_LANGUAGE];
            return diveLog;
        }

        /// <summary>
        /// Decodes closing record 6 with the same offsets as opening record 6.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord6(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // For example, 0x00 0x78 gives 120 seconds.
            diveLog.DiveLogFooter.TotalStackTimeInSeconds = Convert.ToInt32(logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8 | logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLog.DiveLogFooter.RemainingStackTimeInSeconds = Convert.ToInt32(logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8 | logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            return diveLog;
        }

        /// <summary>
        /// This builds a new FinalLog from the 128-byte record. Anything earlier copied into
        /// FinalLog, such as the software version or log version, is replaced.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseFinalLog(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // A new FinalLog, so no value from an opening record or from an earlier final log
            // survives.
            var finalLog = new FinalLog();
            // The serial is read by a shared helper that receives the record start.
            finalLog.ComputerSerialNum = ParseSWByteUtil.GetFinalLogSerialNumber(logData, offset);
            // The next address is 24 bits, big-endian, from bytes 6–8.
            finalLog.NextEEPROMAddress = Convert.ToUInt32((uint)(logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_1] << 16) |
                                         (uint)(logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_2] << 8) | logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_3]);
            // The checksum byte is stored as read. The versions and model are single raw bytes.
            finalLog.LogChecksum = logData[offset + FINAL_LOG_CHECKSUM];
            finalLog.SoftwareVersion = logData[offset + FINAL_LOG_SOFTWARE_VERSION];
            finalLog.ComputerModel = logData[offset + FINAL_LOG_COMPUTER_MODEL];
            finalLog.LogVersion = logData[offset + FINAL_LOG_LOG_VERSION];
            // Product gets a value from 0 to 255 here, replacing the -1 set when GetDiveLog began.
            finalLog.Product = logData[offset + FINAL_LOG_PRODUCT];
            // Features is 16-bit big-endian from bytes 14–15.
            finalLog.Features = Convert.ToInt32((uint)(logData[offset + FINAL_LOG_FEATURES_1] << 8) | logData[offset + FINAL_LOG_FEATURES_2]);
            // Replaces the FinalLog object on the log, which drops the software and log versions
            // copied by opening records 0 and 4.
            diveLog.FinalLog = finalLog;
            return diveLog;
        }

        /// <summary>
        /// Copies one record verbatim into a sample that has only RawBytes set. If fewer than
        /// recordSize bytes remain, Array.Copy throws.
        /// </summary>
        private DiveLogSample parseUnknownRecord(byte[] logData, uint offset, uint recordSize)
        {
            // Only RawBytes is set here, and the time and decoded fields are left as the sample's
            // defaults.
            var diveLogSample = new DiveLogSample();
            // GetDiveLog passes 32 for recordSize in every call, which is one full slot.
            diveLogSample.RawBytes = new byte[recordSize];
            // Copies from the slot start, so byte 0 of RawBytes is the record's type byte.
            Array.Copy(logData, offset, diveLogSample.RawBytes, 0, recordSize);
            return diveLogSample;
        }
    }
}
