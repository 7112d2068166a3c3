/*
 * Turns a dive computer's raw memory dump into dive log objects, and can also cut the dump into
 * one byte block per dive. The dump is read as a ring of 128-byte opening blocks, 16- or 32-byte
 * sample rows and 128-byte closing blocks, with a 128-byte final record in the dump's last bytes.
 * GetDiveLogs walks the ring from offset 0. It starts a dive at each opening block, decodes sample
 * rows until the closing block with the same dive number, and wraps to offset 0 at its scan limit.
 * The header, footer and sample decoders read fixed big-endian offsets and pick fields by the log
 * version and by whether the dump is selective, both of which DiveLogUtil reports. SplitData runs
 * its own scan, pairs openings with closings by dive number and copies each dive out with the
 * final record appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser
{
    /// <summary>
    /// Implements IDiveLogParser for this dump layout. The two instance methods only forward to the
    /// static GetDiveLogs, and the class holds no fields besides constants, so no state carries
    /// over from one call to the next and the static methods work without an instance.
    /// </summary>
    public class PredatorStyleLogParser : IDiveLogParser
    {
        #region Constants

        private const uint CHECKSUM_MASK = 0xff;
        private const uint DIVE_NUMBER_VALID = 0xff;

        /// <summary>
        /// Row size for ordinary dumps. GetDiveLogs and SplitData also step by this amount past
        /// every byte position that is not a recognised block, so rows and skips stay on a 16-byte
        /// grid.
        /// </summary>
        private const uint LOG_DATA_ROW_LENGTH = 16;
        /// <summary>
        /// Row size for selective dumps. Before decoding any row, the sample branch of GetDiveLogs
        /// requires at least this many bytes to remain, even when rows are only 16 bytes long.
        /// </summary>
        private const uint SELECTIVE_LOG_DATA_LENGTH = 32;
        /// <summary>
        /// The final record is the dump's last this-many bytes. GetFinalLog and ExtractFinalRecord
        /// both count back from the dump's length by this amount, so a dump shorter than this has
        /// no final record.
        /// </summary>
        private const uint FINAL_RECORD_LENGTH = 128;
        private const uint INFO_EVENTS_LENGTH = 2 * 1280;
        private const uint LOG_OPENING_BLOCK_LENGTH = 128;
        private const uint LOG_CLOSING_BLOCK_LENGTH = 128;

        /// <summary>
        /// Seconds from one sample to the next. A sample's time is its index in the dive times this
        /// value, so the time does not depend on where the row sits in memory.
        /// </summary>
        private const int RECORD_TIME_INCREMENT = 10;

        //marks
        private const uint FINAL_RECORD_ID = 0xfffd; // 65533
        private const uint INFO_EVENT_ID = 0xfffc; // 65532

        //commands
        private const uint DIVE_LOG_PREDATOR_STYLE_OPENING_ID = 0xffff;
        /// <summary>
        /// Opening blocks begin with 0xffff and closing blocks with this value. Both are read from
        /// the block's first two bytes, high byte first, and bytes 2 and 3 of both blocks hold the
        /// dive number.
        /// </summary>
        private const uint DIVE_LOG_PREDATOR_STYLE_CLOSING_ID = 0xfffe;

        /// <summary>
        /// The header and the footer each test one status byte against these masks. A set bit makes
        /// that sensor's status true, so 0x05 marks sensors 1 and 3.
        /// </summary>
        private const uint O2_SENSOR_1_MASK = 0x01;
        private const uint O2_SENSOR_2_MASK = 0x02;
        private const uint O2_SENSOR_3_MASK = 0x04;

        #region Header Block

        /// <summary>
        /// Header offsets count from the start of the opening block. Each 1ST/2ND pair forms one
        /// 16-bit value with the 1ST byte as the high byte, so bytes 0x01 and 0x2C give 300.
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
        private const int HEADER_OC_GAS_2_HEPERCENT_OFFSET = 32;
        private const int HEADER_OC_GAS_3_HEPERCENT_OFFSET = 33;
        private const int HEADER_OC_GAS_4_HEPERCENT_OFFSET = 34;

        private const int HEADER_CC_GAS_0_HEPERCENT_OFFSET = 35;
        private const int HEADER_CC_GAS_1_HEPERCENT_OFFSET = 36;
        private const int HEADER_CC_GAS_2_HEPERCENT_OFFSET = 37;
        private const int HEADER_CC_GAS_3_HEPERCENT_OFFSET = 38;
        private const int HEADER_CC_GAS_4_HEPERCENT_OFFSET = 39;

        private const int HEADER_SWITCH_UP_SETTING_OFFSET = 40;
        private const int HEADER_SWITCH_UP_DEPTH_OFFSET = 41;
        private const int HEADER_SWITCH_DOWN_SETTING_OFFSET = 42;
        private const int HEADER_SWITCH_DOWN_DEPTH_OFFSET = 43;

        private const int HEADER_O2_SENSOR_MODE_OFFSET = 44;

        /// <summary>
        /// The opening block is read only up to byte 44 for log versions below 5. From byte 47 on
        /// it is read only from version 5, and bytes 45 and 46 are never read from it.
        /// </summary>
        private const int HEADER_SURFACE_PRESSURE_1ST_BYTE_OFFSET = 47;
        private const int HEADER_SURFACE_PRESSURE_2ND_BYTE_OFFSET = 48;

        private const int HEADER_ERROR_FLAGS_OFFSET = 49;
        private const int HEADER_ERROR_ACKNOWLEDGEs_OFFSET = 58;

        private const int HEADER_CURRENT_EVENT_LOG_NUMBER_OFFSET = 66;
        private const int HEADER_DECO_MODEL_OFFSET = 67;
        private const int HEADER_VPMD_CONSERVATISM_OFFSET = 68;

        private const int HEADER_SOLENOID_DEPTH_COMPENSATION_OFFSET = 69;

        private const int HEADER_OC_MINIMUM_PPO2_OFFSET = 70;
        private const int HEADER_OC_MAXIMUM_PPO2_OFFSET = 71;
        private const int HEADER_OC_DECO_PPO2_OFFSET = 72;
        private const int HEADER_CC_MINIMUM_PPO2_OFFSET = 73;
        private const int HEADER_CC_MAXIMUM_PPO2_OFFSET = 74;

        private const int HEADER_SENSOR_DISPLAY_OFFSET = 75;
        private const int HEADER_DECO_VIOLATED_DISPLAY_OFFSET = 76;

        private const int HEADER_LAST_STOP_DEPTH_OFFSET = 77;

        private const int HEADER_END_DIVE_DELAY_1ST_BYTE_OFFSET = 78;
        private const int HEADER_END_DIVE_DELAY_2ND_BYTE_OFFSET = 79;

        private const int HEADER_CLOCK_FORMAT_OFFSET = 80;
        private const int HEADER_TITLE_COLOUR_OFFSET = 81;
        private const int HEADER_SHOW_OC_ONLY_PPO2_OFFSET = 82;

        private const int HEADER_SALINITY_1ST_BYTE_OFFSET = 83;
        private const int HEADER_SALINITY_2ND_BYTE_OFFSET = 84;

        private const int HEADER_GFS_OFFSET = 85;

        private const int HEADER_SENSORS_CALIBRATED_OFFSET = 86;

        private const int HEADER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 87;
        private const int HEADER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 88;

        private const int HEADER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 89;
        private const int HEADER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 90;

        private const int HEADER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 91;
        private const int HEADER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 92;

        private const int HEADER_1ADC_OFFSET = 93;
        private const int HEADER_2ADC_OFFSET = 94;
        private const int HEADER_3ADC_OFFSET = 95;

        private const int HEADER_CO2_TEMP_ENABLED_OFFSET = 96;
        private const int HEADER_CO2_TEMP_WARMUP_FLAGS_OFFSET = 97;
        private const int HEADER_CO2_TEMP_READY_FLAGS_OFFSET = 98;
        private const int HEADER_CO2_TEMP_SCRUBBER_STATE_OFFSET = 99;

        private const int HEADER_CO2_TEMP_CURRENT_RCT_1ST_BYTE_OFFSET = 100;
        private const int HEADER_CO2_TEMP_CURRENT_RCT_2ND_BYTE_OFFSET = 101;

        private const int HEADER_CO2_TEMP_CURRENT_RST_1ST_BYTE_OFFSET = 102;
        private const int HEADER_CO2_TEMP_CURRENT_RST_2ND_BYTE_OFFSET = 103;

        private const int HEADER_CO2_TEMP_MINIMUM_RCT_1ST_BYTE_OFFSET = 104;
        private const int HEADER_CO2_TEMP_MINIMUM_RCT_2ND_BYTE_OFFSET = 105;

        private const int HEADER_CO2_TEMP_MINIMUM_RCT_DIVE_MINUTES_1ST_BYTE_OFFSET = 106;
        private const int HEADER_CO2_TEMP_MINIMUM_RCT_DIVE_MINUTES_2ND_BYTE_OFFSET = 107;

        private const int HEADER_CO2_TEMP_MIMIMUM_RST_1ST_BYTE_OFFSET = 108;
        private const int HEADER_CO2_TEMP_MIMIMUM_RST_2ND_BYTE_OFFSET = 109;

        /// <summary>
        /// These two bytes are read only from version 5 on. GetDiveLogs overwrites the header's
        /// Mode after each decoded sample, so the stored byte lasts only for dives with no samples.
        /// </summary>
        private const int HEADER_MODE_OFFSET = 112;

        private const int HEADER_BATTERY_TYPE_OFFSET = 120;

        #endregion Header Record

        #region Footer Block

        /// <summary>
        /// Footer offsets count from the start of the closing block and use the same
        /// high-byte-first pairing as the header.
        /// </summary>
        private const uint FOOTER_MAXDIVEDEPTH_1ST_BYTE_OFFSET = 4;
        private const uint FOOTER_MAXDIVEDEPTH_2ND_BYTE_OFFSET = 5;

        private const uint FOOTER_DIVETIME_1ST_BYTE_OFFSET = 6;
        private const uint FOOTER_DIVETIME_2ND_BYTE_OFFSET = 7;

        /// <summary>
        /// The footer's battery byte is in tenths of a volt, like the header's: 38 gives 3.8 V.
        /// </summary>
        private const uint FOOTER_INTERNALBATTERYVOLTAGE_OFFSET = 9;

        private const uint FOOTER_CNSPERCENT_1ST_BYTE_OFFSET = 10;
        private const uint FOOTER_CNSPERCENT_2ND_BYTE_OFFSET = 11;

        private const uint FOOTER_TIMESTAMP_1ST_BYTE_OFFSET = 12;
        private const uint FOOTER_TIMESTAMP_2ND_BYTE_OFFSET = 13;
        private const uint FOOTER_TIMESTAMP_3RD_BYTE_OFFSET = 14;
        private const uint FOOTER_TIMESTAMP_4TH_BYTE_OFFSET = 15;

        private const uint FOOTER_O2SENSOR_STATUS_OFFSET = 16;

        private const uint FOOTER_LOWPPO2SETPOINT_OFFSET = 17;
        private const uint FOOTER_HIGHPPO2SETPOINT_OFFSET = 18;

        private const uint FOOTER_OCGAS0O2PERCENT_OFFSET = 20;
        private const uint FOOTER_OCGAS1O2PERCENT_OFFSET = 21;
        private const uint FOOTER_OCGAS2O2PERCENT_OFFSET = 22;
        private const uint FOOTER_OCGAS3O2PERCENT_OFFSET = 23;
        private const uint FOOTER_OCGAS4O2PERCENT_OFFSET = 24;

        private const uint FOOTER_CCGAS0O2PERCENT_OFFSET = 25;
        private const uint FOOTER_CCGAS1O2PERCENT_OFFSET = 26;
        private const uint FOOTER_CCGAS2O2PERCENT_OFFSET = 27;
        private const uint FOOTER_CCGAS3O2PERCENT_OFFSET = 28;
        private const uint FOOTER_CCGAS4O2PERCENT_OFFSET = 29;

        private const uint FOOTER_OCGAS0HEPERCENT_OFFSET = 30;
        private const uint FOOTER_OCGAS1HEPERCENT_OFFSET = 31;
        private const uint FOOTER_OCGAS2HEPERCENT_OFFSET = 32;
        private const uint FOOTER_OCGAS3HEPERCENT_OFFSET = 33;
        private const uint FOOTER_OCGAS4HEPERCENT_OFFSET = 34;

        private const uint FOOTER_CCGAS0HEPERCENT_OFFSET = 35;
        private const uint FOOTER_CCGAS1HEPERCENT_OFFSET = 36;
        private const uint FOOTER_CCGAS2HEPERCENT_OFFSET = 37;
        private const uint FOOTER_CCGAS3HEPERCENT_OFFSET = 38;
        private const uint FOOTER_CCGAS4HEPERCENT_OFFSET = 39;

        private const uint FOOTER_SWITCHUPSETTING_OFFSET = 40;
        private const uint FOOTER_SWITCHUPDEPTH_OFFSET = 41;
        private const uint FOOTER_SWITCHDOWNSETTING_OFFSET = 42;
        private const uint FOOTER_SWITCHDOWNDEPTH_OFFSET = 43;

        private const uint FOOTER_O2SENSORMODE_OFFSET = 44;

        private const uint FOOTER_SURFACEPRESSURE_OFFSET = 45;

        /// <summary>
        /// The footer reads its gradient factors from bytes 45 and 46, not from the bytes 4 and 5
        /// that the header uses.
        /// </summary>
        private const uint FOOTER_GRADIENT_FACTOR_LOW_OFFSET = 45;
        private const uint FOOTER_GRADIENT_FACTOR_HIGH_OFFSET = 46;

        private const uint FOOTER_CURRENTEVENTLOGNUMBER_OFFSET = 66;

        /// <summary>
        /// Average depth, the event log number and the error lists are read from the closing block
        /// only for log version 4 or later.
        /// </summary>
        private const uint FOOTER_AVERAGEDIVEDEPTH_1ST_BYTE_OFFSET = 67;
        private const uint FOOTER_AVERAGEDIVEDEPTH_2ND_BYTE_OFFSET = 68;

        /// <summary>
        /// Both are only start positions handed to DiveLogUtil.getErrorCodes. How many bytes follow
        /// each one, and how they become flags, is decided there.
        /// </summary>
        private const uint FOOTER_ERRORFLAGS_OFFSET = 49;
        private const uint FOOTER_ERRORACKS_OFFSET = 58;

        private const uint FOOTER_GFS_OFFSET = 85;

        private const uint FOOTER_SENSORCALIBRATED_OFFSET = 86;

        private const uint FOOTER_SENSOR1CALIBRATIONVALUE_1ST_BYTE_OFFSET = 87;
        private const uint FOOTER_SENSOR1CALIBRATIONVALUE_2ND_BYTE_OFFSET = 88;

        private const uint FOOTER_SENSOR2CALIBRATIONVALUE_1ST_BYTE_OFFSET = 89;
        private const uint FOOTER_SENSOR2CALIBRATIONVALUE_2ND_BYTE_OFFSET = 90;

        private const uint FOOTER_SENSOR3CALIBRATIONVALUE_1ST_BYTE_OFFSET = 91;
        private const uint FOOTER_SENSOR3CALIBRATIONVALUE_2ND_BYTE_OFFSET = 92;

        private const uint FOOTER_SENSOR1ADCOFFSET_OFFSET = 93;
        private const uint FOOTER_SENSOR2ADCOFFSET_OFFSET = 94;
        private const uint FOOTER_SENSOR3ADCOFFSET_OFFSET = 95;

        private const uint FOOTER_CO2TEMPENABLED_OFFSET = 96;
        private const uint FOOTER_CO2TEMPWARMUPFLAGS_OFFSET = 97;
        private const uint FOOTER_CO2TEMPREADYFLAGS_OFFSET = 98;
        private const uint FOOTER_CO2TEMPSCRUBBERSTATE_OFFSET = 99;

        private const uint FOOTER_CO2TEMPCURRENTRCT_1ST_BYTE_OFFSET = 100;
        private const uint FOOTER_CO2TEMPCURRENTRCT_2ND_BYTE_OFFSET = 101;

        private const uint FOOTER_CO2TEMPCURRENTRST_1ST_BYTE_OFFSET = 102;
        private const uint FOOTER_CO2TEMPCURRENTRST_2ND_BYTE_OFFSET = 103;

        private const uint FOOTER_CO2TEMPMINIMUMRCT_1ST_BYTE_OFFSET = 104;
        private const uint FOOTER_CO2TEMPMINIMUMRCT_2ND_BYTE_OFFSET = 105;
        private const uint FOOTER_CO2TEMPMINIMUMRCTDIVEMINUTES_1ST_BYTE_OFFSET = 106;
        private const uint FOOTER_CO2TEMPMINIMUMRCTDIVEMINUTES_2ND_BYTE_OFFSET = 107;

        private const uint FOOTER_CO2TEMPMINIMUMRST_1ST_BYTE_OFFSET = 108;
        private const uint FOOTER_CO2TEMPMINIMUMRST_2ND_BYTE_OFFSET = 109;
        private const uint FOOTER_CO2TEMPMINIMUMRSTDIVEMINUTES_1ST_BYTE_OFFSET = 110;
        private const uint FOOTER_CO2TEMPMINIMUMRSTDIVEMINUTES_2ND_BYTE_OFFSET = 111;

        private const uint FOOTER_MODE_OFFSET = 112;

        #endregion Footer Block

        #region Record Block

        /// <summary>
        /// Only logs below version 4 read byte 12 of a row as the circuit mode, and they read the
        /// whole byte rather than one bit.
        /// </summary>
        private const uint LOGRECORD_4_CIRCUITMODE_OFFSET = 12;

        /// <summary>
        /// Before version 5, bytes 9 and 10 of a row are the next stop time and the no-deco limit.
        /// From version 5 on, byte 9 serves as one or the other, and byte 10 is the battery
        /// voltage.
        /// </summary>
        private const uint LOGRECORD_5_NEXTSTOPTIME_OFFSET = 9;
        private const uint LOGRECORD_5_CURRENTNODECOLIMIT = 10;

        /// <summary>
        /// Each mask is applied after byte 11 has been shifted right to the field's bit. That is
        /// why the single-bit fields all use 0x01 and the two-bit solenoid count uses 0x03.
        /// </summary>
        private const uint PREDATOR_FRMT_6_CIRCUIT_MASK = 0x01;
        private const uint PREDATOR_FRMT_6_GASSWITCH_MASK = 0x01;
        private const uint PREDATOR_FRMT_6_SETPOINTTYPE_MASK = 0x01;
        private const uint PREDATOR_FRMT_6_EXTERNALPPO2_MASK = 0x01;
        private const uint PREDATOR_FRMT_6_SOLENOIDFIREDCOUNT_MASK = 0x03;
        private const uint PREDATOR_FRMT_6_BATTERYVOLTAGE_MASK = 0xff;

        /// <summary>
        /// Row offsets count from the start of a sample row. Offsets 0 to 15 fit in every row; 16
        /// and above exist only in the 32-byte rows of selective dumps.
        /// </summary>
        private const uint PREDATOR_FRMT_6_DEPTH_1ST_BYTE_OFFSET = 0;
        private const uint PREDATOR_FRMT_6_DEPTH_2ND_BYTE_OFFSET = 1;

        private const uint PREDATOR_FRMT_6_NEXTSTOPDEPTH_1ST_BYTE_OFFSET = 2;
        private const uint PREDATOR_FRMT_6_NEXTSTOPDEPTH_2ND_BYTE_OFFSET = 3;

        private const uint PREDATOR_FRMT_6_TIMETOSURFACE_1ST_BYTE_OFFSET = 4;
        private const uint PREDATOR_FRMT_6_TIMETOSURFACE_2ND_BYTE_OFFSET = 5;

        private const uint PREDATOR_FRMT_6_AVERAGEPPO2_OFFSET = 6;
        private const uint PREDATOR_FRMT_6_CURRENTGASO2PERCENT_OFFSET = 7;
        private const uint PREDATOR_FRMT_6_CURRENTGASHEPERCENT_OFFSET = 8;
        private const uint PREDATOR_FRMT_6_GAS_OFFSET = 11;
        private const uint PREDATOR_FRMT_6_WATERTEMPERATURE_OFFSET = 13;
        /// <summary>
        /// From version 4 on, byte 12 is sensor 1 millivolts, the byte older logs use for the
        /// circuit mode. Byte 13, water temperature, sits between sensors 1 and 2.
        /// </summary>
        private const uint PREDATOR_FRMT_6_SENSOR1MILLIVOLTS_OFFSET = 12;
        private const uint PREDATOR_FRMT_6_SENSOR2MILLIVOLTS_OFFSET = 14;
        private const uint PREDATOR_FRMT_6_SENSOR3MILLIVOLTS_OFFSET = 15;
        private const uint PREDATOR_FRMT_6_CURRENTNODECOLIMIT_OFFSET = 9;
        private const uint PREDATOR_FRMT_6_BATTERYVOLTAGE_OFFSET = 10;

        /// <summary>
        /// Bytes 18 to 26 are decoded only for selective dumps of log version 5 or later.
        /// </summary>
        private const uint PREDATOR_FRMT_6_CURRENTPPO2SETPOINT_OFFSET = 18;
        private const uint PREDATOR_FRMT_6_BACKLIGHTCURRENT_OFFSET = 19;

        private const uint PREDATOR_FRMT_6_LIGHTLEVELREADING_1ST_BYTE_OFFSET = 20;
        private const uint PREDATOR_FRMT_6_LIGHTLEVELREADING_2ND_BYTE_OFFSET = 21;

        private const uint PREDATOR_FRMT_6_CENTRALNERVOUSSYSTEMPERCENTAGE_OFFSET = 22;
        private const uint PREDATOR_FRMT_6_DECOCEILING_OFFSET = 23;
        private const uint PREDATOR_FRMT_6_GF99_OFFSET = 24;
        private const uint PREDATOR_FRMT_6_ATPLUSFIVE_1ST_BYTE_OFFSET = 25;
        private const uint PREDATOR_FRMT_6_ATPLUSFIVE_2ND_BYTE_OFFSET = 26;

        /// <summary>
        /// For selective dumps, these two bytes give a 16-bit battery reading in hundredths of a
        /// volt. It replaces the one-byte reading at offset 10.
        /// </summary>
        private const uint PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_1ST_BYTE_OFFSET = 16;
        private const uint PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_2ND_BYTE_OFFSET = 17;

        /// <summary>
        /// These offsets are used only for selective dumps above version 6. Sensor 1 and gas time
        /// reuse bytes 19 to 21, while sensor 0 and the minute volume lie past byte 26.
        /// </summary>
        private const uint PREDATOR_FRMT_7_WAI_SENSOR_0_1ST_BYTE_OFFSET = 27;
        private const uint PREDATOR_FRMT_7_WAI_SENSOR_0_2ND_BYTE_OFFSET = 28;
        private const uint PREDATOR_FRMT_7_WAI_SENSOR_1_1ST_BYTE_OFFSET = 19;
        private const uint PREDATOR_FRMT_7_WAI_SENSOR_1_2ND_BYTE_OFFSET = 20;
        private const uint PREDATOR_FRMT_7_WAI_GAS_TIME_OFFSET = 21;
        private const uint PREDATOR_FRMT_7_RESPIRATORY_MINUTE_VOLUME_1ST_BYTE_OFFSET = 29;
        private const uint PREDATOR_FRMT_7_RESPIRATORY_MINUTE_VOLUME_2ND_BYTE_OFFSET = 30;

        #endregion Record Block

        #region Final Record Block

        /// <summary>
        /// Final record offsets count from the start of the dump's last 128 bytes. Bytes 0 and 1 of
        /// that record hold its mark.
        /// </summary>
        private const int FINALLOG_COMPUTERSERIALNUM_1ST_BYTE_OFFSET = 2;
        private const int FINALLOG_COMPUTERSERIALNUM_2ND_BYTE_OFFSET = 3;
        private const int FINALLOG_COMPUTERSERIALNUM_3RD_BYTE_OFFSET = 4;
        private const int FINALLOG_COMPUTERSERIALNUM_4TH_BYTE_OFFSET = 5;

        private const int FINALLOG_NEXTEEPROMADDRESS_1ST_BYTE_OFFSET = 6;
        private const int FINALLOG_NEXTEEPROMADDRESS_2ND_BYTE_OFFSET = 7;
        private const int FINALLOG_NEXTEEPROMADDRESS_3RD_BYTE_OFFSET = 8;

        private const int FINALLOG_LOGCHECKSUM_OFFSET = 9;
        private const int FINALLOG_SOFTWAREVERSION_OFFSET = 10;

        private const int FINALLOG_COMPUTERMODEL_OFFSET = 11;

        /// <summary>
        /// The feature bytes form one 16-bit value, high byte first, stored in FinalLog.Features
        /// without further decoding.
        /// </summary>
        private const int FINALLOG_FEATURES_1ST_BYTE_OFFSET = 14;
        private const int FINALLOG_FEATURES_2ND_BYTE_OFFSET = 15;

        #endregion Final Record Block

        #endregion Constants

        #region Validation Methods

        /// <summary>
        /// An opening block is 128 bytes starting with 0xffff. A dive number of 0xffff in bytes 2
        /// and 3 is rejected.
        /// </summary>
        private static bool isPredatorStyleOpeningBlock(byte[] logData, uint offset)
        {
            // The whole block must fit inside the dump. At offset 131,000 in a 131,072-byte dump,
            // 131,000 + 128 exceeds the length, so the answer is false before any byte is read.
            if (logData == null || offset + LOG_OPENING_BLOCK_LENGTH > logData.Length) return false;
            try
            {
                if (logData != null
                    && Convert.ToUInt32((logData[offset] << 8) | logData[offset + 1]) == DIVE_LOG_PREDATOR_STYLE_OPENING_ID)
                {
                    // Any dive number other than 0xffff is accepted, so bytes 0x00 and 0x2A pass
                    // as dive 42.
                    if ((logData[offset + 2] != 0xff || logData[offset + 3] != 0xff))
                        return true;
                }
            }
            catch (Exception ex)
            {
                // The exception is only traced. The method then falls through to false, so callers
                // treat an unreadable position as not an opening block.
                LogManager.Trace("Error in: isOpeningBlock - " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// A closing block is 128 bytes starting with 0xfffe, with the same 0xffff dive-number
        /// rule.
        /// </summary>
        private static bool isPredatorStyleClosingBlock(byte[] logData, uint offset)
        {
            // Same length test as for opening blocks. A closing block too close to the dump's end
            // is not recognised, and GetDiveLogs then steps over it one row at a time.
            if (logData == null || offset + LOG_CLOSING_BLOCK_LENGTH > logData.Length) return false;
            try
            {
                if (logData != null
                    && Convert.ToUInt32((logData[offset] << 8) | logData[offset + 1]) == DIVE_LOG_PREDATOR_STYLE_CLOSING_ID)
                {
					// Callers read these same two bytes again as the dive number. GetDiveLogs
					// compares it with the header's number, and SplitData uses it to pair the
					// block with an opening.
					if ((logData[offset + 2] != 0xff || logData[offset + 3] != 0xff))
						return true;
                }
            }
            catch (Exception ex)
            {
                LogManager.Trace("Error in: isClosingBlock - " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// True only when all 16 bytes from offset are zero. A read out of range is logged and
        /// counts as not empty.
        /// </summary>
        private static bool isEmptyRow(byte[] logData, uint offset)
        {
            // Only the first 16 bytes are tested, even for 32-byte selective rows, so a selective
            // row whose first half is zero counts as empty and is skipped.
            try
            {
                if (logData != null
                    && logData[offset + 0] == 0 
                    && logData[offset + 1] == 0
                    && logData[offset + 2] == 0
                    && logData[offset + 3] == 0
                    && logData[offset + 4] == 0
                    && logData[offset + 5] == 0
                    && logData[offset + 6] == 0
                    && logData[offset + 7] == 0
                    && logData[offset + 8] == 0
                    && logData[offset + 9] == 0
                    && logData[offset + 10] == 0
                    && logData[offset + 11] == 0
                    && logData[offset + 12] == 0
                    && logData[offset + 13] == 0
                    && logData[offset + 14] == 0
                    && logData[offset + 15] == 0
                    )
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogManager.Trace("Error in: isEmptyRow - " + ex.Message);
            }
            return false;
        }

        #endregion Utility Methods

        #region LogParsers

        /// <summary>
        /// Interface entry point. It traces a banner line and passes the byte array held by the
        /// RawDiveLog to the static scanner.
        /// </summary>
        public List<DiveLog.DataModel.DiveLog> GetDiveLogs(RawDiveLog rawDiveLog)
        {
            LogManager.Trace("-=-=-=-=-=-=-=-=-=-=-=-=-=-=|| GetDiveLogs (Predator Style) ||=-=-=-=-=-=-=-=-=-=-=-=-=-=-");
            return GetDiveLogs(rawDiveLog.DiveLogBytes);
        }

        /// <summary>
        /// Runs the full ring scan, so the dive returned is the first one whose closing block the
        /// scan matched, not necessarily the lowest-numbered dive.
        /// </summary>
        public DiveLog.DataModel.DiveLog GetDiveLog(byte[] logData)
        {
            // Returns only the first dive and throws if the dump holds none.
            return GetDiveLogs(logData).First();
        }

        /// <summary>
        /// Walks the dump as a ring and returns only dives whose opening and closing blocks carry
        /// the same dive number. Each dive gets a header, a footer, its samples and the shared
        /// final record.
        /// </summary>
        public static List<DiveLog.DataModel.DiveLog> GetDiveLogs(byte[] logData)
        {

            uint offset = 0;
            int loopMarker = -1;
            // The log version chooses which header, footer and sample fields are decoded. It is
            // read once and passed to every decoder, so every dive in one dump is decoded with the
            // same version.
            int logVersion = DiveLogUtil.GetLogVersion(logData);

            List<DiveLog.DataModel.DiveLog> diveLogs = new();
            // Starts as a placeholder with no header. A closing block met before any opening finds
            // a null header here and is stepped over.
            DiveLog.DataModel.DiveLog diveLog = new();
            List<DiveLogSample> diveTrack = new();
            // Decoded once. The same FinalLog object is attached to every dive, so a change made
            // through one dive is seen through all the others.
            var finalLog = GetFinalLog(logData);
				bool ignoreBlocks = false;
				// One 16-byte-or-32-byte step size is used for every skip and every sample, so a
				// selective dump advances 32 bytes per row and any other dump 16.
				uint recordsInterval = (DiveLogUtil.isSelectiveDive(logData)) ? SELECTIVE_LOG_DATA_LENGTH : LOG_DATA_ROW_LENGTH;

            // The scan limit starts at the 128 KiB ring size. A dump longer than that plus one
            // 128-byte final record is scanned up to its last 10 bytes instead.
            int maxData = 128 * 1024;
            // Examples: a 140,000-byte dump sets the limit to 139,990, while a 131,200-byte dump
            // keeps 131,072.
            if (logData.Length > maxData + 128)
                maxData = logData.Length-10;

            // From log version 4 on, non-selective dumps keep 2 × 1280 bytes of info events before
            // the final record, and these are kept out of the scan. Example: a 131,200-byte dump
            // gives 131,072 − 2,560 = 128,512.
            if (logVersion >= 4 && !DiveLogUtil.isSelectiveDive(logData))
                maxData -= (2 * 1280);

            // Clamps the limit so that a dump shorter than the ring size is never read past its
            // end.
            if (maxData > logData.Length)
                maxData = logData.Length;


            // The memory is treated as a ring. The scan ends when the offset comes back to the
            // first opening block it found. Until one is found, loopMarker stays at −1 and the
            // loop stops at maxData.
            while (offset != loopMarker)
            {
                // Blocks are tested before rows. Opening and closing blocks start with 0xff, which
                // the sample branch also refuses, so a 128-byte block that fails its own test is
                // still never decoded as a row.
                if (isPredatorStyleOpeningBlock(logData, offset))
                {
                    // Only the first opening block seen is kept as the ring's start. Later
                    // openings do not move the marker.
                    if (loopMarker == -1)
                        loopMarker = (int)offset;
                    // A fresh dive and sample list replace the old ones here. Samples collected
                    // for an earlier dive that never reached a matching closing block are
                    // discarded.
                    diveLog = new DiveLog.DataModel.DiveLog();
                    diveTrack = new List<DiveLogSample>();
                    diveLog.FinalLog = finalLog;
                    // The header is decoded at once because the closing block is later checked
                    // against its DiveNumber, and each decoded sample overwrites its Mode.
                    diveLog.DiveLogHeader = createPredatorStyleDiveLogHeader(logData, offset, logVersion);
                    // Rows count as samples only between an opening block and the next closing
                    // block. Rows outside that range are skipped one interval at a time.
                    ignoreBlocks = true;
                    // Opening and closing blocks are always 128 bytes, whatever the row interval
                    // is.
                    offset = offset + LOG_OPENING_BLOCK_LENGTH;
                }
                else if (diveLog != null && isPredatorStyleClosingBlock(logData, offset))
                {
                    // Bit of extra checking to help us avoid parsing junk logs
                    int closeDiveNumber = Convert.ToInt32((logData[offset + 2] << 8) | logData[offset + 3]);
                    // A closing block with no opening block before it has no header to check
                    // against, so it is passed over as an ordinary row.
                    if (diveLog.DiveLogHeader == null)
                    {
                        offset += recordsInterval;
                    }
                    else
                    {
                        // A dive is added only when the closing block's dive number equals the
                        // header's. On a mismatch the samples collected so far are dropped, but
                        // the sample range still ends.
                        if (diveLog.DiveLogHeader.DiveNumber == closeDiveNumber)
                        {
                            diveLog.DiveLogFooter = createPredatorStyleDiveLogFooter(logData, offset, logVersion, diveLog.DiveLogHeader.TempUnitSystem);
                            // The dive keeps this list object itself. The next opening replaces
                            // the list rather than clearing it, so dives already added keep their
                            // samples.
                            diveLog.DiveLogRecords = diveTrack;
                            diveLogs.Add(diveLog);
                        }
                        else
                        {
                            LogManager.Trace(string.Format("PredatorStyleLogParser.GetDiveLogs: Closing block with un-matching DiveNumber[{0}] @ {1}", closeDiveNumber, offset));
                        }
                        ignoreBlocks = false;
                        offset = offset + LOG_CLOSING_BLOCK_LENGTH;
                    }
                }
                else if (ignoreBlocks && offset + SELECTIVE_LOG_DATA_LENGTH <= logData.Length && logData[offset] != 0xff && !isEmptyRow(logData, offset))
                {
                    // A row is decoded only inside a dive, when at least 32 bytes remain, its
                    // first byte is not 0xff and its first 16 bytes are not all zero. Rows that
                    // fail any of these tests are stepped over without adding time.
                    DiveLogSample diveLogSample = predatorStyleDiveLogRecord(logData, offset, logVersion);
                    // Sample time comes from the sample's position alone, in 10-second steps: the
                    // fourth sample gets 30 s. Skipped rows do not add time.
                    diveLogSample.Time = diveTrack.Count * RECORD_TIME_INCREMENT;
                    diveTrack.Add(diveLogSample);
                    offset = offset + recordsInterval;
                    // The header's Mode is overwritten on every sample, so the dive ends up with
                    // the mode of its last sample.
                    diveLog.DiveLogHeader.Mode = getDiveMode(diveLogSample.CircuitMode, diveLogSample.CircuitSwitchType);
                }
                else
                {
                    // Rows outside a dive and rows refused by the sample tests move the scan on by
                    // one row interval.
                    offset = offset + recordsInterval;
                }
					
                // Reaching the limit after an opening block has been seen wraps the scan to offset
                // 0, so a dive that runs across the end of memory continues from the start.
                if (offset >= maxData)
                {
                    if (loopMarker == -1)
                    {
                        // No opening block was found before the limit, so there is no ring to
                        // close. The list returned is empty, because a dive can only be added
                        // after an opening.
                        break;
                    }
                    else
                    {
                        // After the wrap, the loop ends only when the offset lands exactly on the
                        // first opening's offset. Example: an opening at 256 is reached again
                        // after 16 steps of 16 bytes from 0.
                        offset = 0;
                    }
                }
            }
            // Dives come back in the order their closing blocks were reached, so a dive that runs
            // past the end of memory is added last, after the wrap.
            return diveLogs;
        }

        /// <summary>
        /// Cuts the dump into one byte block per dive. Each block runs from its opening block
        /// through its closing block, and the dump's final record is appended to every block.
        /// </summary>
        public static IEnumerable<byte[]> SplitData(byte[] logData)
        {
            uint offset = 0;
            // Unlike GetDiveLogs, this scan never goes past 128 KiB and does not leave out the
            // info-event area.
            int maxData = Math.Min(128 * 1024, logData.Length);
            // Step used for every position that is neither an opening nor a closing block: 32
            // bytes for selective dumps, 16 otherwise.
            uint headerLength = (DiveLogUtil.isSelectiveDive(logData)) ? SELECTIVE_LOG_DATA_LENGTH : LOG_DATA_ROW_LENGTH;
            int logVersion = DiveLogUtil.GetLogVersion(logData);
            List<uint> openMarks = new List<uint>();
            List<uint> closeMarks = new List<uint>();

            // Each block found is stored with its dive number, so openings and closings can be
            // paired by number rather than by where they sit in memory.
            List<(int diveNumber, uint offset)> openOffNum = new List<(int diveNumber, uint offset)>();
            List<(int diveNumber, uint offset)> closeOffNum = new List<(int diveNumber, uint offset)>();

            // There is no wrap here. Offsets from 0 to maxData are scanned once, and pairing by
            // number then links a dive whose closing lies before its opening.
            while (offset < maxData)
            {
                if (isPredatorStyleOpeningBlock(logData, offset))
                {
                    // The whole header is decoded, but only its dive number is kept.
                    var header = createPredatorStyleDiveLogHeader(logData, offset, logVersion);
                    openOffNum.Add((header.DiveNumber, offset));
                    offset = offset + LOG_OPENING_BLOCK_LENGTH;
                }
                else if (isPredatorStyleClosingBlock(logData, offset))
                {
                    // Bytes 2 and 3 of the closing block give the dive number, the same bytes the
                    // opening block uses.
                    int end_diveNum = Convert.ToInt32((logData[offset + 2] << 8) | logData[offset + 3]);
                    // The closing offset is taken after the closing block, so the cut includes the
                    // whole 128-byte block.
                    offset = offset + LOG_CLOSING_BLOCK_LENGTH;
                    closeOffNum.Add((end_diveNum, offset));
                }
                else
                {
                    offset = offset + headerLength;
                }
            }

            // Dive numbers found in only one of the two lists are removed from both. That leaves
            // every remaining opening with a closing that has the same number.
            var openNums = openOffNum.Select(x => x.diveNumber).ToList();
            var closeNums = closeOffNum.Select(x => x.diveNumber).ToList();
            // Example: openings for dives 3, 4 and 5 with closings for 4, 5 and 6 put 3 and 6 in
            // this list, so only dives 4 and 5 are cut.
            var commonData = openNums.Except(closeNums).ToList();
            commonData.AddRange(closeNums.Except(openNums));
            openOffNum = openOffNum.Where(x => !commonData.Contains(x.diveNumber)).ToList();
            closeOffNum = closeOffNum.Where(x => !commonData.Contains(x.diveNumber)).ToList();
            // Both lists are sorted by dive number so that index i pairs the opening and closing
            // of one dive. With a duplicate dive number, pairing falls back to list order.
            openOffNum.Sort((x, y) => x.diveNumber.CompareTo(y.diveNumber));
            closeOffNum.Sort((x, y) => x.diveNumber.CompareTo(y.diveNumber));
            openMarks = openOffNum.Select(x => x.offset).ToList();
            closeMarks = closeOffNum.Select(x => x.offset).ToList();
            return ExtractDiveListFromByteData(logData, openMarks, closeMarks);
        }

        /// <summary>
        /// Pairs the marks by index and cuts one block per pair, up to the shorter list.
        /// </summary>
        private static IEnumerable<byte[]> ExtractDiveListFromByteData(byte[] logData, List<uint> openMarks, List<uint> closeMarks)
        {
            List<byte[]> dives = new List<byte[]>();
            // After filtering, the lists can still differ in length when a dive number repeats.
            // Marks beyond the shorter list are dropped.
            var n = Math.Min(openMarks.Count, closeMarks.Count);
            for (int i = 0; i < n; i++)
            {
                uint start = openMarks[i];
                uint end = closeMarks[i];
                byte[] discreetDiveData = null;
                // A closing offset that is not after its opening means the dive wrapped past the
                // end of the ring, so it is taken in two pieces.
                if (end > start)
                {
                    // The end position comes first in this call's argument order.
                    discreetDiveData = ExtractDiscreetLogDataForward(logData, end, start);
                }
                else
                {
                    discreetDiveData = ExtractDiscreetLogDataLoop(logData, start, end);
                }

                // Each block is a new array built by ToArray, so changing it leaves logData
                // unchanged.
                dives.Add(discreetDiveData);
            }

            return dives;
        }

        /// <summary>
        /// The last 128 bytes of the dump are taken as the final record. The dump must be at least
        /// that long.
        /// </summary>
        private static byte[] ExtractFinalRecord(byte[] logData)
        {
            // Example: a 131,200-byte dump gives a start of 131,072. A dump shorter than 128 bytes
            // gives a negative start, and Array.Copy then throws.
            long finalRecordStart = logData.Length - FINAL_RECORD_LENGTH;
            byte[] finalLogRecord = new byte[FINAL_RECORD_LENGTH];
            Array.Copy(logData, finalRecordStart, finalLogRecord, 0, FINAL_RECORD_LENGTH);
            return finalLogRecord;
        }

        /// <summary>
        /// Copies the bytes from startPosition up to, but not including, endPosition, then appends
        /// the dump's final record.
        /// </summary>
        private static byte[] ExtractDiscreetLogDataForward(byte[] logData, uint endPosition, uint startPosition)
        {
            var finalRecord = GetFinalLog(logData);
            byte[] discreetLogData;
            // The block length is end minus start. The end is already past the closing block, so
            // the block includes it.
            uint discreetLogLength = endPosition - startPosition;
            discreetLogData = new byte[discreetLogLength];
            Array.Copy(logData, startPosition, discreetLogData, 0, discreetLogLength);
            // The final record is copied again from the dump's last 128 bytes, so every dive block
            // ends with the same 128 bytes.
            return discreetLogData.Concat(ExtractFinalRecord(logData)).ToArray();
        }

        /// <summary>
        /// Joins the tail of the ring, from start to the ring's end, with its head, from 0 to end.
        /// Example: start 130,000, end 2,048 and a 131,200-byte dump give 1,072 + 2,048 bytes, then
        /// the 128-byte final record.
        /// </summary>
        private static byte[] ExtractDiscreetLogDataLoop(byte[] logData, uint startPosition, uint endPosition)
        {
            // The ring's end is 128 KiB, or the dump length if that is shorter.
            int maxEnd = Math.Min(128 * 1024, logData.Length);
            // split it into two segments
            uint logBreakingPointSection1 = (uint)maxEnd - startPosition;
            // The head piece is endPosition bytes long because it starts at offset 0.
            uint logBreakingPointSection2 = endPosition;
            byte[] discreetLogData = new byte[logBreakingPointSection1 + logBreakingPointSection2];

            // The tail is copied first and the head second, so the opening block at startPosition
            // comes first, as it does in blocks cut without a wrap.
            Array.Copy(logData, startPosition, discreetLogData, 0, logBreakingPointSection1);
            Array.Copy(logData, 0, discreetLogData, logBreakingPointSection1, logBreakingPointSection2);
            
            return discreetLogData.Concat(ExtractFinalRecord(logData)).ToArray();

        }

        /// <summary>
        /// Maps the sample's circuit bits to a mode code. The default is 5, circuit mode 1 gives 1,
        /// and switch type 1 gives 4, which wins over the circuit mode.
        /// </summary>
        private static int getDiveMode(int circuitMode, int circuitSwitchType)
        {
            int diveMode = 5;
            if (circuitMode == 1)
            {
                diveMode = 1;
            }
            if (circuitSwitchType == 1)
            {
                diveMode = 4;
            }
            return diveMode;
        }

        /// <summary>
        /// Decodes the 128-byte opening block at offset. Multi-byte fields are big-endian. Fields
        /// from byte 47 on are read only for log version 5 or later.
        /// </summary>
        private static DiveLogHeader createPredatorStyleDiveLogHeader(byte[] logData, uint offset, int logVersion)
        {

            DiveLogHeader diveLogHeader = new DiveLogHeader();
            // The version comes from the caller, not from this block, so every header in one dump
            // gets the same version.
            diveLogHeader.LogVersion = logVersion;
            // Samples are spaced 10 s apart, which matches RECORD_TIME_INCREMENT.
            diveLogHeader.SampleRateMs = 10000;

            // Example: bytes 0x01 and 0x02 give dive number 258.
            diveLogHeader.DiveNumber = Convert.ToInt32((logData[offset + HEADER_DIVE_NUMBER_OFFSET_1ST_BYTE] << 8) | logData[offset + HEADER_DIVE_NUMBER_OFFSET_2ND_BYTE]);

            diveLogHeader.GradientFactorLow = logData[offset + HEADER_GRADIENT_FACTOR_LOW_OFFSET];
            diveLogHeader.GradientFactorHigh = logData[offset + HEADER_GRADIENT_FACTOR_HIGH_OFFSET];

            diveLogHeader.SurfaceTime = Convert.ToInt32((logData[offset + HEADER_SURFACE_TIME_OFFSET_1ST_BYTE] << 8) | logData[offset + HEADER_SURFACE_TIME_OFFSET_2ND_BYTE]);
            // The raw byte is stored as is. decideTempUnitSystem treats only the value equal to
            // UnitSystem.Metric as metric.
            diveLogHeader.DepthUnitSystem = logData[offset + HEADER_UNIT_SYSTEM_OFFSET];
            // The temperature unit is derived from the depth unit, because the block stores no
            // separate temperature unit.
            diveLogHeader.TempUnitSystem = decideTempUnitSystem(diveLogHeader.DepthUnitSystem);
            // The byte holds tenths of a volt: 37 gives 3.7 V.
            diveLogHeader.InternalBatteryVoltage = logData[offset + HEADER_INTERNAL_BATTERY_VOLTAGE_OFFSET] * 0.1f;
            diveLogHeader.InternalBatteryVoltage_d100 = diveLogHeader.InternalBatteryVoltage; // NOTE: Predator style computers are not using d100
            diveLogHeader.CnsPercent = Convert.ToInt32((logData[offset + HEADER_CNS_PERCENT_OFFSET_1ST_BYTE] << 8) | logData[offset + HEADER_CNS_PERCENT_OFFSET_2ND_BYTE]);
            // The timestamp is four bytes, most significant byte first.
            diveLogHeader.Timestamp = (uint)((logData[offset + HEADER_TIME_STAMP_OFFSET_1ST_BYTE] << 24) | (logData[offset + HEADER_TIME_STAMP_OFFSET_2ND_BYTE] << 16) | (logData[offset + HEADER_TIME_STAMP_OFFSET_3RD_BYTE] << 8) | logData[offset + HEADER_TIME_STAMP_OFFSET_4TH_BYTE]);

            // Bits 0, 1 and 2 of one status byte give the three sensors.
            diveLogHeader.O2Sensor1Status = Convert.ToBoolean((logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_1_MASK));
            diveLogHeader.O2Sensor2Status = Convert.ToBoolean((logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_2_MASK));
            diveLogHeader.O2Sensor3Status = Convert.ToBoolean((logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_3_MASK));

            // The setpoints are stored in hundredths: 130 gives 1.30.
            diveLogHeader.LowPPO2Setpoint = (float)logData[offset + HEADER_LOW_PPO2_SET_POINT_OFFSET] / 100;
            diveLogHeader.HighPPO2Setpoint = (float)logData[offset + HEADER_HIGH_PPO2_SET_POINT_OFFSET] / 100;

            // Only the header reads a firmware byte; the footer sets its own FirmwareVersion to an
            // empty string.
            diveLogHeader.FirmwareVersion = logData[offset + HEADER_FIRMWARE_VERSION_OFFSET];
            // Gas percentages are single bytes stored without scaling, so each can be 0 to 255.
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
            diveLogHeader.OcGas0HePercent = logData[offset + HEADER_OC_GAS_0_HEPERCENT_OFFSET];
            diveLogHeader.OcGas1HePercent = logData[offset + HEADER_OC_GAS_1_HEPERCENT_OFFSET];
            diveLogHeader.OcGas2HePercent = logData[offset + HEADER_OC_GAS_2_HEPERCENT_OFFSET];
            diveLogHeader.OcGas3HePercent = logData[offset + HEADER_OC_GAS_3_HEPERCENT_OFFSET];
            diveLogHeader.OcGas4HePercent = logData[offset + HEADER_OC_GAS_4_HEPERCENT_OFFSET];
            diveLogHeader.CcGas0HePercent = logData[offset + HEADER_CC_GAS_0_HEPERCENT_OFFSET];
            diveLogHeader.CcGas1HePercent = logData[offset + HEADER_CC_GAS_1_HEPERCENT_OFFSET];
            diveLogHeader.CcGas2HePercent = logData[offset + HEADER_CC_GAS_2_HEPERCENT_OFFSET];
            diveLogHeader.CcGas3HePercent = logData[offset + HEADER_CC_GAS_3_HEPERCENT_OFFSET];
            diveLogHeader.CcGas4HePercent = logData[offset + HEADER_CC_GAS_4_HEPERCENT_OFFSET];
            diveLogHeader.SwitchUpSetting = logData[offset + HEADER_SWITCH_UP_SETTING_OFFSET];
            diveLogHeader.SwitchUpDepth = logData[offset + HEADER_SWITCH_UP_DEPTH_OFFSET];
            diveLogHeader.SwitchDownSetting = logData[offset + HEADER_SWITCH_DOWN_SETTING_OFFSET];
            diveLogHeader.SwitchDownDepth = logData[offset + HEADER_SWITCH_DOWN_DEPTH_OFFSET];
            diveLogHeader.O2SensorMode = logData[offset + HEADER_O2_SENSOR_MODE_OFFSET];

            // Below version 5, every header field after byte 44 is left unset, and fields set
            // inside this block keep whatever DiveLogHeader gives them by default.
            if (logVersion >= 5)
            {
                // Surface pressure is kept as the raw 16-bit value, with no scaling.
                diveLogHeader.SurfacePressure = Convert.ToInt32((logData[offset + HEADER_SURFACE_PRESSURE_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_SURFACE_PRESSURE_2ND_BYTE_OFFSET]);
                diveLogHeader.ErrorFlags0 = new List<bool>();
                // The error flags and their acknowledgements are read from bytes 49 and 58 of this
                // block.
                diveLogHeader.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERRORFLAGS_OFFSET));
                diveLogHeader.ErrorAcks0 = new List<bool>();
                diveLogHeader.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERRORACKS_OFFSET));
                diveLogHeader.CurrentEventLogNumber = logData[offset + HEADER_CURRENT_EVENT_LOG_NUMBER_OFFSET];
                diveLogHeader.DecoModel = logData[offset + HEADER_DECO_MODEL_OFFSET];
                diveLogHeader.VpmbConservatism = logData[offset + HEADER_VPMD_CONSERVATISM_OFFSET];
                // One-byte flags: any non-zero byte gives true, and only 0 gives false.
                diveLogHeader.SolenoidDepthCompensation = (logData[offset + HEADER_SOLENOID_DEPTH_COMPENSATION_OFFSET] == 0 ? false : true);
                // The PPO2 limits use the same hundredths scale as the setpoints, so 160 gives
                // 1.60.
                diveLogHeader.OcMinimumPPO2 = (float)logData[offset + HEADER_OC_MINIMUM_PPO2_OFFSET] / 100;
                diveLogHeader.OcMaximumPPO2 = (float)logData[offset + HEADER_OC_MAXIMUM_PPO2_OFFSET] / 100;
                diveLogHeader.OcDecoPPO2 = (float)logData[offset + HEADER_OC_DECO_PPO2_OFFSET] / 100;
                diveLogHeader.CcMinimumPPO2 = (float)logData[offset + HEADER_CC_MINIMUM_PPO2_OFFSET] / 100;
                diveLogHeader.CcMaximumPPO2 = (float)logData[offset + HEADER_CC_MAXIMUM_PPO2_OFFSET] / 100;
                diveLogHeader.SensorDisplay = logData[offset + HEADER_SENSOR_DISPLAY_OFFSET];
                diveLogHeader.DecoViolatedDisplayed = (logData[offset + HEADER_DECO_VIOLATED_DISPLAY_OFFSET] == 0 ? false : true);
                diveLogHeader.LastStopDepth = logData[offset + HEADER_LAST_STOP_DEPTH_OFFSET];
                diveLogHeader.EndDiveDelay = Convert.ToInt32((logData[offset + HEADER_END_DIVE_DELAY_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_END_DIVE_DELAY_2ND_BYTE_OFFSET]);
                diveLogHeader.ClockFormat = logData[offset + HEADER_CLOCK_FORMAT_OFFSET];
                diveLogHeader.TitleColor = logData[offset + HEADER_TITLE_COLOUR_OFFSET];
                diveLogHeader.ShowOCOnlyPPO2 = (logData[offset + HEADER_SHOW_OC_ONLY_PPO2_OFFSET] == 0 ? false : true);
                // Salinity is kept as the raw 16-bit value, with no scaling.
                diveLogHeader.Salinity = Convert.ToInt32((logData[offset + HEADER_SALINITY_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_SALINITY_2ND_BYTE_OFFSET]);

                // The sensor calibration fields are present only in selective dumps.
                if (DiveLogUtil.isSelectiveDive(logData))
                {
                    diveLogHeader.Gfs = logData[offset + HEADER_GFS_OFFSET];
                    // The calibrated bits use the same bit layout as the O2 sensor status byte:
                    // bit 0 is sensor 1, bit 1 sensor 2 and bit 2 sensor 3.
                    diveLogHeader.Sensor1Calibrated = Convert.ToBoolean(logData[offset + HEADER_SENSORS_CALIBRATED_OFFSET] & 0x1);
                    diveLogHeader.Sensor2Calibrated = Convert.ToBoolean(logData[offset + HEADER_SENSORS_CALIBRATED_OFFSET] & 0x2);
                    diveLogHeader.Sensor3Calibrated = Convert.ToBoolean(logData[offset + HEADER_SENSORS_CALIBRATED_OFFSET] & 0x4);
                    diveLogHeader.Sensor1CalibrationValue = Convert.ToInt32((logData[offset + HEADER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
                    diveLogHeader.Sensor2CalibrationValue = Convert.ToInt32((logData[offset + HEADER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
                    diveLogHeader.Sensor3CalibrationValue = Convert.ToInt32((logData[offset + HEADER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
                    diveLogHeader.Sensor1ADCOffset = logData[offset + HEADER_1ADC_OFFSET];
                    diveLogHeader.Sensor2ADCOffset = logData[offset + HEADER_2ADC_OFFSET];
                    diveLogHeader.Sensor3ADCOffset = logData[offset + HEADER_3ADC_OFFSET];
                }

                // The CO2 and temperature fields are read for every version 5 header, whether or
                // not the dump is selective.
                diveLogHeader.Co2TempEnabled = logData[offset + HEADER_CO2_TEMP_ENABLED_OFFSET];
                diveLogHeader.Co2TempWarmupFlags = logData[offset + HEADER_CO2_TEMP_WARMUP_FLAGS_OFFSET];
                diveLogHeader.Co2TempReadyFlags = logData[offset + HEADER_CO2_TEMP_READY_FLAGS_OFFSET];
                diveLogHeader.Co2TempScrubberState = logData[offset + HEADER_CO2_TEMP_SCRUBBER_STATE_OFFSET];
                diveLogHeader.Co2TempCurrentRct = Convert.ToInt32((logData[offset + HEADER_CO2_TEMP_CURRENT_RCT_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_CO2_TEMP_CURRENT_RCT_2ND_BYTE_OFFSET]);
                diveLogHeader.Co2TempCurrentRst = Convert.ToInt32((logData[offset + HEADER_CO2_TEMP_CURRENT_RST_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_CO2_TEMP_CURRENT_RST_2ND_BYTE_OFFSET]);
                diveLogHeader.Co2TempMinimumRct = Convert.ToInt32((logData[offset + HEADER_CO2_TEMP_MINIMUM_RCT_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_CO2_TEMP_MINIMUM_RCT_2ND_BYTE_OFFSET]);
                diveLogHeader.Co2TempMinimumRctDiveMinutes = Convert.ToInt32((logData[offset + HEADER_CO2_TEMP_MINIMUM_RCT_DIVE_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_CO2_TEMP_MINIMUM_RCT_DIVE_MINUTES_2ND_BYTE_OFFSET]);
                diveLogHeader.Co2TempMinimumRst = Convert.ToInt32((logData[offset + HEADER_CO2_TEMP_MIMIMUM_RST_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_CO2_TEMP_MIMIMUM_RST_2ND_BYTE_OFFSET]);
					var SWC_DOWNTIME = 110;
					// Bytes 110 and 111 hold the minutes value for the minimum RST.
					diveLogHeader.Co2TempMinimumRstDiveMinutes = Convert.ToInt32((logData[offset + SWC_DOWNTIME] << 8) | logData[offset + 111]);
					// This is only the stored byte. For dives with samples, GetDiveLogs later
					// replaces it with the code getDiveMode gives for the last sample.
					diveLogHeader.Mode = logData[offset + HEADER_MODE_OFFSET];
                diveLogHeader.BatteryType = logData[offset + HEADER_BATTERY_TYPE_OFFSET];
            }

            // Samples are reported in the same unit system as the depth.
            diveLogHeader.DiveSampleUnitSystem = diveLogHeader.DepthUnitSystem;

            return diveLogHeader;
        }

        /// <summary>
        /// Metric gives Centigrade. Every other value, including unknown ones, gives Fahrenheit.
        /// </summary>
        private static int decideTempUnitSystem(int depthUnitSystem)
        {
            if (depthUnitSystem == (int)UnitSystem.Metric)
            {
                return (int)UnitSystem.Centigrade;
            }
            else
            {
                return (int)UnitSystem.Fahrenheit;
            }
        }

        /// <summary>
        /// Decodes the 128-byte closing block. The temperature unit is taken from the header,
        /// because the footer is not read for it.
        /// </summary>
        private static DiveLogFooter createPredatorStyleDiveLogFooter(byte[] logData, uint offset, int logVersion, int TempUnitSystem)
        {
            DiveLogFooter diveLogFooter = new DiveLogFooter();
            diveLogFooter.LogVersion = logVersion;
            // Max depth is kept as the raw 16-bit value, without the tenths scaling applied to
            // sample depth.
            diveLogFooter.MaxDiveDepth = Convert.ToInt32((logData[offset + FOOTER_MAXDIVEDEPTH_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_MAXDIVEDEPTH_2ND_BYTE_OFFSET]);
            // The dive time is stored in minutes and is turned into seconds here: 45 gives 2,700.
            diveLogFooter.DiveTimeInSeconds = (Convert.ToInt32((logData[offset + FOOTER_DIVETIME_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_DIVETIME_2ND_BYTE_OFFSET]) * 60);
            // The footer's battery byte uses tenths of a volt, like the header's.
            diveLogFooter.InternalBatteryVoltage = logData[offset + FOOTER_INTERNALBATTERYVOLTAGE_OFFSET] * 0.1f;
            diveLogFooter.CnsPercent = Convert.ToInt32((logData[offset + FOOTER_CNSPERCENT_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_CNSPERCENT_2ND_BYTE_OFFSET]);
            diveLogFooter.InternalBatteryVoltage_d100 = diveLogFooter.InternalBatteryVoltage; // NOTE: Predator style computers are not using d100

            // The footer's timestamp is four bytes, high byte first, like the header's.
            diveLogFooter.Timestamp = (uint)((logData[offset + FOOTER_TIMESTAMP_1ST_BYTE_OFFSET] << 24) | (logData[offset + FOOTER_TIMESTAMP_2ND_BYTE_OFFSET] << 16) | (logData[offset + FOOTER_TIMESTAMP_3RD_BYTE_OFFSET] << 8) | logData[offset + FOOTER_TIMESTAMP_4TH_BYTE_OFFSET]);

            diveLogFooter.O2Sensor1Status = Convert.ToBoolean((logData[offset + FOOTER_O2SENSOR_STATUS_OFFSET] & O2_SENSOR_1_MASK));
            diveLogFooter.O2Sensor2Status = Convert.ToBoolean((logData[offset + FOOTER_O2SENSOR_STATUS_OFFSET] & O2_SENSOR_2_MASK));
            diveLogFooter.O2Sensor3Status = Convert.ToBoolean((logData[offset + FOOTER_O2SENSOR_STATUS_OFFSET] & O2_SENSOR_3_MASK));

            // The setpoints use hundredths here too: 70 gives 0.70.
            diveLogFooter.LowPPO2Setpoint = (float)logData[offset + FOOTER_LOWPPO2SETPOINT_OFFSET] / 100;
            diveLogFooter.HighPPO2Setpoint = (float)logData[offset + FOOTER_HIGHPPO2SETPOINT_OFFSET] / 100;

            diveLogFooter.OcGas0O2Percent = logData[offset + FOOTER_OCGAS0O2PERCENT_OFFSET];
            diveLogFooter.OcGas1O2Percent = logData[offset + FOOTER_OCGAS1O2PERCENT_OFFSET];
            diveLogFooter.OcGas2O2Percent = logData[offset + FOOTER_OCGAS2O2PERCENT_OFFSET];
            diveLogFooter.OcGas3O2Percent = logData[offset + FOOTER_OCGAS3O2PERCENT_OFFSET];
            diveLogFooter.OcGas4O2Percent = logData[offset + FOOTER_OCGAS4O2PERCENT_OFFSET];

            diveLogFooter.CcGas0O2Percent = logData[offset + FOOTER_CCGAS0O2PERCENT_OFFSET];
            diveLogFooter.CcGas1O2Percent = logData[offset + FOOTER_CCGAS1O2PERCENT_OFFSET];
            diveLogFooter.CcGas2O2Percent = logData[offset + FOOTER_CCGAS2O2PERCENT_OFFSET];
            diveLogFooter.CcGas3O2Percent = logData[offset + FOOTER_CCGAS3O2PERCENT_OFFSET];
            diveLogFooter.CcGas4O2Percent = logData[offset + FOOTER_CCGAS4O2PERCENT_OFFSET];

            diveLogFooter.OcGas0HePercent = logData[offset + FOOTER_OCGAS0HEPERCENT_OFFSET];
            diveLogFooter.OcGas1HePercent = logData[offset + FOOTER_OCGAS1HEPERCENT_OFFSET];
            diveLogFooter.OcGas2HePercent = logData[offset + FOOTER_OCGAS2HEPERCENT_OFFSET];
            diveLogFooter.OcGas3HePercent = logData[offset + FOOTER_OCGAS3HEPERCENT_OFFSET];
            diveLogFooter.OcGas4HePercent = logData[offset + FOOTER_OCGAS4HEPERCENT_OFFSET];

            diveLogFooter.CcGas0HePercent = logData[offset + FOOTER_CCGAS0HEPERCENT_OFFSET];
            diveLogFooter.CcGas1HePercent = logData[offset + FOOTER_CCGAS1HEPERCENT_OFFSET];
            diveLogFooter.CcGas2HePercent = logData[offset + FOOTER_CCGAS2HEPERCENT_OFFSET];
            diveLogFooter.CcGas3HePercent = logData[offset + FOOTER_CCGAS3HEPERCENT_OFFSET];
            diveLogFooter.CcGas4HePercent = logData[offset + FOOTER_CCGAS4HEPERCENT_OFFSET];

            diveLogFooter.SwitchUpSetting = logData[offset + FOOTER_SWITCHUPSETTING_OFFSET];
            diveLogFooter.SwitchUpDepth = logData[offset + FOOTER_SWITCHUPDEPTH_OFFSET];
            diveLogFooter.SwitchDownSetting = logData[offset + FOOTER_SWITCHDOWNSETTING_OFFSET];
            diveLogFooter.SwitchDownDepth = logData[offset + FOOTER_SWITCHDOWNDEPTH_OFFSET];

            diveLogFooter.O2SensorMode = logData[offset + FOOTER_O2SENSORMODE_OFFSET];

            diveLogFooter.GradientFactorLow = logData[offset + FOOTER_GRADIENT_FACTOR_LOW_OFFSET];
            diveLogFooter.GradientFactorHigh = logData[offset + FOOTER_GRADIENT_FACTOR_HIGH_OFFSET];

            // From log version 4 on, the closing block also carries average depth, the event log
            // number and the error flags.
            if (logVersion >= 4)
            {
                // Surface pressure is read through the header's offsets, bytes 47 and 48, from
                // version 4 on. The header itself reads it only from version 5.
                diveLogFooter.SurfacePressure = Convert.ToInt32((logData[offset + HEADER_SURFACE_PRESSURE_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_SURFACE_PRESSURE_2ND_BYTE_OFFSET]);
                diveLogFooter.CurrentEventLogNumber = logData[offset + FOOTER_CURRENTEVENTLOGNUMBER_OFFSET];
                diveLogFooter.AverageDiveDepth = Convert.ToInt32((logData[offset + FOOTER_AVERAGEDIVEDEPTH_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_AVERAGEDIVEDEPTH_2ND_BYTE_OFFSET]);
                diveLogFooter.ErrorFlags0 = new List<bool>();
                diveLogFooter.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERRORFLAGS_OFFSET));
                diveLogFooter.ErrorAcks0 = new List<bool>();
                diveLogFooter.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERRORACKS_OFFSET));
            }

            // Version 5 adds the calibration fields, for selective dumps only, and the CO2 and
            // temperature fields for all dumps.
            if (logVersion >= 5)
            {
                if (DiveLogUtil.isSelectiveDive(logData))
                {
                    diveLogFooter.Gfs = logData[offset + FOOTER_GFS_OFFSET];
                    diveLogFooter.Sensor1Calibrated = Convert.ToBoolean(logData[offset + FOOTER_SENSORCALIBRATED_OFFSET] & 0x1);
                    diveLogFooter.Sensor2Calibrated = Convert.ToBoolean(logData[offset + FOOTER_SENSORCALIBRATED_OFFSET] & 0x2);
                    diveLogFooter.Sensor3Calibrated = Convert.ToBoolean(logData[offset + FOOTER_SENSORCALIBRATED_OFFSET] & 0x4);
                    diveLogFooter.Sensor1CalibrationValue = Convert.ToInt32((logData[offset + FOOTER_SENSOR1CALIBRATIONVALUE_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_SENSOR1CALIBRATIONVALUE_2ND_BYTE_OFFSET]);
                    diveLogFooter.Sensor2CalibrationValue = Convert.ToInt32((logData[offset + FOOTER_SENSOR2CALIBRATIONVALUE_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_SENSOR2CALIBRATIONVALUE_2ND_BYTE_OFFSET]);
                    diveLogFooter.Sensor3CalibrationValue = Convert.ToInt32((logData[offset + FOOTER_SENSOR3CALIBRATIONVALUE_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_SENSOR3CALIBRATIONVALUE_2ND_BYTE_OFFSET]);
                    diveLogFooter.Sensor1ADCOffset = logData[offset + FOOTER_SENSOR1ADCOFFSET_OFFSET];
                    diveLogFooter.Sensor2ADCOffset = logData[offset + FOOTER_SENSOR2ADCOFFSET_OFFSET];
                    diveLogFooter.Sensor3ADCOffset = logData[offset + FOOTER_SENSOR3ADCOFFSET_OFFSET];
                }

                diveLogFooter.Co2TempEnabled = logData[offset + FOOTER_CO2TEMPENABLED_OFFSET];
                diveLogFooter.Co2TempWarmupFlags = logData[offset + FOOTER_CO2TEMPWARMUPFLAGS_OFFSET];
                diveLogFooter.Co2TempReadyFlags = logData[offset + FOOTER_CO2TEMPREADYFLAGS_OFFSET];
                diveLogFooter.Co2TempScrubberState = logData[offset + FOOTER_CO2TEMPSCRUBBERSTATE_OFFSET];
                diveLogFooter.Co2TempCurrentRct = Convert.ToInt32((logData[offset + FOOTER_CO2TEMPCURRENTRCT_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_CO2TEMPCURRENTRCT_2ND_BYTE_OFFSET]);
                diveLogFooter.Co2TempCurrentRst = Convert.ToInt32((logData[offset + FOOTER_CO2TEMPCURRENTRST_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_CO2TEMPCURRENTRST_2ND_BYTE_OFFSET]);
                diveLogFooter.Co2TempMinimumRct = Convert.ToInt32((logData[offset + FOOTER_CO2TEMPMINIMUMRCT_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_CO2TEMPMINIMUMRCT_2ND_BYTE_OFFSET]);
                diveLogFooter.Co2TempMinimumRctDiveMinutes = Convert.ToInt32((logData[offset + FOOTER_CO2TEMPMINIMUMRCTDIVEMINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_CO2TEMPMINIMUMRCTDIVEMINUTES_2ND_BYTE_OFFSET]);
                diveLogFooter.Co2TempMinimumRst = Convert.ToInt32((logData[offset + FOOTER_CO2TEMPMINIMUMRST_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_CO2TEMPMINIMUMRST_2ND_BYTE_OFFSET]);
                var SWC_DOWNTIME = 110;
                // Bytes 110 and 111 hold the minutes value for the minimum RST, the same layout as
                // in the header.
                diveLogFooter.Co2TempMinimumRstDiveMinutes = Convert.ToInt32((logData[offset+ SWC_DOWNTIME] << 8) | logData[offset+ 111]);
            }

            // Mode is read for every log version.
            diveLogFooter.Mode = logData[offset + FOOTER_MODE_OFFSET];

            diveLogFooter.TempUnitSystem = TempUnitSystem;

            diveLogFooter.FirmwareVersion = "";
            return diveLogFooter;
        }

        /// <summary>
        /// Decodes one sample row. For selective dumps the row is 32 bytes, and fields past byte 15
        /// are read only then.
        /// </summary>
        private static DiveLogSample predatorStyleDiveLogRecord(byte[] logData, uint offset, int logVersion)
        {
            DiveLogSample diveLogSample = new();
            // Depth is stored in tenths: 325 gives 32.5.
            diveLogSample.Depth = Convert.ToInt32((logData[offset + PREDATOR_FRMT_6_DEPTH_1ST_BYTE_OFFSET] << 8) | logData[offset + PREDATOR_FRMT_6_DEPTH_2ND_BYTE_OFFSET]) * 0.1f;
            // Next stop depth and time to surface are kept as raw 16-bit values, without the
            // tenths scaling used for Depth.
            diveLogSample.NextStopDepth = Convert.ToInt32((logData[offset + PREDATOR_FRMT_6_NEXTSTOPDEPTH_1ST_BYTE_OFFSET] << 8) | logData[offset + PREDATOR_FRMT_6_NEXTSTOPDEPTH_2ND_BYTE_OFFSET]);
            diveLogSample.TimeToSurface = Convert.ToInt32((logData[offset + PREDATOR_FRMT_6_TIMETOSURFACE_1ST_BYTE_OFFSET] << 8) | logData[offset + PREDATOR_FRMT_6_TIMETOSURFACE_2ND_BYTE_OFFSET]);
            // Average PPO2 is in hundredths: 98 gives 0.98.
            diveLogSample.AveragePPO2 = logData[offset + PREDATOR_FRMT_6_AVERAGEPPO2_OFFSET] * 0.01f;
            diveLogSample.CurrentGasO2Percent = logData[offset + PREDATOR_FRMT_6_CURRENTGASO2PERCENT_OFFSET];
            diveLogSample.CurrentGasHePercent = logData[offset + PREDATOR_FRMT_6_CURRENTGASHEPERCENT_OFFSET];

            // Byte 11 is a bit field. Bit 0 is the gas switch, bit 1 external PPO2, bit 2 the
            // setpoint type, bit 3 the circuit switch type, bit 4 the circuit mode, and bits 6 and
            // 7 the solenoid count, from 0 to 3.
            diveLogSample.GasSwitchNeeded = Convert.ToBoolean(logData[offset + PREDATOR_FRMT_6_GAS_OFFSET] & PREDATOR_FRMT_6_GASSWITCH_MASK);
            // Example: byte 11 = 0x1B (binary 0001 1011) gives gas switch true, external PPO2 1,
            // setpoint type 0, circuit switch type 1, circuit mode 1 from version 4 on, and
            // solenoid count 0.
            diveLogSample.ExternalPPO2 = (int)((logData[offset + PREDATOR_FRMT_6_GAS_OFFSET] >> 1) & PREDATOR_FRMT_6_EXTERNALPPO2_MASK);
            diveLogSample.SetPointType = (int)((logData[offset + PREDATOR_FRMT_6_GAS_OFFSET] >> 2) & PREDATOR_FRMT_6_SETPOINTTYPE_MASK);
            diveLogSample.SolenoidFiredCount = (int)((logData[offset + PREDATOR_FRMT_6_GAS_OFFSET] >> 6) & PREDATOR_FRMT_6_SOLENOIDFIREDCOUNT_MASK);
            // Water temperature is the raw byte, 0 to 255, with no sign or scaling.
            diveLogSample.WaterTemperature = logData[offset + PREDATOR_FRMT_6_WATERTEMPERATURE_OFFSET];
            // These text fields start empty and are filled only for selective dumps above version
            // 6.
            diveLogSample.sensor0_data = "";
            diveLogSample.sensor1_data = "";
            diveLogSample.gasTimeData = "";
            diveLogSample.sac_data = "";

            // The circuit switch type is read from bit 3 for every version, so older logs get it
            // as well.
            diveLogSample.CircuitSwitchType = Convert.ToInt32((logData[offset + PREDATOR_FRMT_6_GAS_OFFSET] >> 3) & PREDATOR_FRMT_6_CIRCUIT_MASK);
            // Before version 4, byte 12 holds the circuit mode. From version 4 on, byte 12 is
            // sensor 1 millivolts and the mode comes from bit 4 of byte 11.
            if (logVersion < 4)
            {
                // Before version 4 the whole byte, not a single bit, is the circuit mode, so
                // getDiveMode gives 1 only when the byte is exactly 1.
                diveLogSample.CircuitMode = logData[offset + LOGRECORD_4_CIRCUITMODE_OFFSET];
            }
            else
            {
                diveLogSample.CircuitSwitchType = (int)((logData[offset + PREDATOR_FRMT_6_GAS_OFFSET] >> 3) & PREDATOR_FRMT_6_CIRCUIT_MASK);
                diveLogSample.CircuitMode = (int)((logData[offset + PREDATOR_FRMT_6_GAS_OFFSET] >> 4) & PREDATOR_FRMT_6_CIRCUIT_MASK);
                diveLogSample.Sensor1Millivolts = logData[offset + PREDATOR_FRMT_6_SENSOR1MILLIVOLTS_OFFSET];
                diveLogSample.Sensor2Millivolts = logData[offset + PREDATOR_FRMT_6_SENSOR2MILLIVOLTS_OFFSET];
                diveLogSample.Sensor3Millivolts = logData[offset + PREDATOR_FRMT_6_SENSOR3MILLIVOLTS_OFFSET];
            }

            if (logVersion < 5)
            {
                // Below version 5, the stop time and the no-deco limit each have their own byte,
                // and no battery reading comes from byte 10.
                diveLogSample.NextStopTime = logData[offset + LOGRECORD_5_NEXTSTOPTIME_OFFSET];
                diveLogSample.CurrentNoDecoLimit = logData[offset + LOGRECORD_5_CURRENTNODECOLIMIT];
            }
            else
            {
                // From version 5 on, byte 9 holds the no-deco limit while there is no stop, and
                // the stop time otherwise.
                if (diveLogSample.NextStopDepth == 0)
                {
                    // Example: a next stop depth of 0 with byte 9 = 45 gives a no-deco limit of 45
                    // and leaves NextStopTime unset.
                    diveLogSample.CurrentNoDecoLimit = logData[offset + LOGRECORD_5_NEXTSTOPTIME_OFFSET];
                }
                else
                {
                    diveLogSample.NextStopTime = logData[offset + LOGRECORD_5_NEXTSTOPTIME_OFFSET];
                }
                // The byte is an offset of 255 hundredths of a volt: 100 gives 3.55 V.
                diveLogSample.BatteryVoltage = ((float)(uint)(logData[offset + PREDATOR_FRMT_6_BATTERYVOLTAGE_OFFSET] + 255) / 100); // NOTE: Predator style computers have increments of 0.01V
                if (DiveLogUtil.isSelectiveDive(logData))
                {
                    // Unlike the header's setpoints, the current setpoint is kept as the raw byte,
                    // without dividing by 100.
                    diveLogSample.CurrentPPO2SetPoint = logData[offset + PREDATOR_FRMT_6_CURRENTPPO2SETPOINT_OFFSET];
                    // Above version 6, bytes 19 to 21 hold tank and gas-time data in place of
                    // backlight and light level.
                    if (logVersion > 6)
                    {
                        int sensor_0 = Convert.ToInt32((logData[offset + PREDATOR_FRMT_7_WAI_SENSOR_0_1ST_BYTE_OFFSET] << 8) | logData[offset + PREDATOR_FRMT_7_WAI_SENSOR_0_2ND_BYTE_OFFSET]);
                        // DiveLogUtil builds the text form from the full 16-bit value. The numeric
                        // battery and pressure fields below are split out here.
                        diveLogSample.sensor0_data = DiveLogUtil.ParseTankMessage(sensor_0);
                        // The battery keeps the top nibble in place without shifting, and the
                        // pressure is the low 12 bits doubled: 0x2123 gives a battery of 0x2000
                        // and a pressure of 291 × 2 = 582.
                        diveLogSample.WAISensor0Battery = sensor_0 & 0xF000;
                        diveLogSample.WAISensor0Pressure = (sensor_0 & 0xFFF) * 2;
                        // Gas time is a single byte. It is kept as a number and also passed to
                        // DiveLogUtil for its text form.
                        int gas_time = Convert.ToInt32((logData[offset + PREDATOR_FRMT_7_WAI_GAS_TIME_OFFSET]));
                        diveLogSample.gasTimeData = DiveLogUtil.ParseGasTimeMessage(gas_time);
                        diveLogSample.WAISensorGasTimeRemaining = gas_time;
                        int sensor_1 = Convert.ToInt32((logData[offset + PREDATOR_FRMT_7_WAI_SENSOR_1_1ST_BYTE_OFFSET] << 8) | logData[offset + PREDATOR_FRMT_7_WAI_SENSOR_1_2ND_BYTE_OFFSET]);
                        diveLogSample.sensor1_data = DiveLogUtil.ParseTankMessage(sensor_1);
                        diveLogSample.WAISensor1Battery = sensor_1 & 0xF000;
                        diveLogSample.WAISensor1Pressure = (sensor_1 & 0xFFF) * 2;
                    }
                    else
                    {
                        diveLogSample.BacklightCurrent = logData[offset + PREDATOR_FRMT_6_BACKLIGHTCURRENT_OFFSET];
                        diveLogSample.LightLevelReading = Convert.ToInt32((logData[offset + PREDATOR_FRMT_6_LIGHTLEVELREADING_1ST_BYTE_OFFSET] << 8) | logData[offset + PREDATOR_FRMT_6_LIGHTLEVELREADING_2ND_BYTE_OFFSET]);
                    }
                    // These four fields are read for every selective row of version 5 or later,
                    // whichever branch ran above.
                    diveLogSample.CentralNervousSystemPercentage = logData[offset + PREDATOR_FRMT_6_CENTRALNERVOUSSYSTEMPERCENTAGE_OFFSET];
                    diveLogSample.DecoCeiling = logData[offset + PREDATOR_FRMT_6_DECOCEILING_OFFSET];
                    diveLogSample.Gf99 = logData[offset + PREDATOR_FRMT_6_GF99_OFFSET];
                    // AtPlusFive is a 16-bit value, high byte first, kept without scaling.
                    diveLogSample.AtPlusFive = Convert.ToInt32((logData[offset + PREDATOR_FRMT_6_ATPLUSFIVE_1ST_BYTE_OFFSET] << 8) | logData[offset + PREDATOR_FRMT_6_ATPLUSFIVE_2ND_BYTE_OFFSET]);
                }
            }
            // For selective dumps, the 16-bit value at bytes 16 and 17 replaces the one-byte
            // battery reading above. It is in hundredths: 370 gives 3.70 V.
            if (DiveLogUtil.isSelectiveDive(logData))
            {
                diveLogSample.BatteryVoltage = (float)((logData[offset + PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_1ST_BYTE_OFFSET] << 8) | logData[offset + PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_2ND_BYTE_OFFSET]) / 100;
            }

            if (logVersion > 6 && DiveLogUtil.isSelectiveDive(logData))
            {
                int sac_data = Convert.ToInt32((logData[offset + PREDATOR_FRMT_7_RESPIRATORY_MINUTE_VOLUME_1ST_BYTE_OFFSET] << 8) | logData[offset + PREDATOR_FRMT_7_RESPIRATORY_MINUTE_VOLUME_2ND_BYTE_OFFSET]);
                diveLogSample.sac_data = DiveLogUtil.ParseSacMessage(sac_data);
                // The breathing rate is stored in hundredths: 1,250 gives 12.5.
                diveLogSample.SAC = sac_data * 0.01f;
            }

            return diveLogSample;
        }

        /// <summary>
        /// Reads the final record from the last 128 bytes. Without the 0xfffd marker, an empty
        /// FinalLog is returned.
        /// </summary>
        public static FinalLog GetFinalLog(byte[] logData)
        {
            // An empty FinalLog, not null, is returned when the mark is missing, so GetDiveLogs
            // can attach it to every dive without a null check.
            FinalLog finalLog = new();
            // The start is negative when the dump is shorter than 128 bytes, and the test below
            // then skips decoding.
            long startPosition = logData.Length - FINAL_RECORD_LENGTH;

            if (logData != null
                && startPosition >= 0
                && Convert.ToUInt32((logData[startPosition] << 8) | logData[startPosition + 1]) == FINAL_RECORD_ID)
            {
                // The version comes from DiveLogUtil, read from the same dump, so it matches the
                // version the dive decoders use.
                int logVersion = DiveLogUtil.GetLogVersion(logData);

                finalLog = new FinalLog();
                // The serial number is 32 bits and the next address 24 bits, both with the most
                // significant byte first.
                int value = ((logData[startPosition + FINALLOG_COMPUTERSERIALNUM_1ST_BYTE_OFFSET] << 24)
                    | (logData[startPosition + FINALLOG_COMPUTERSERIALNUM_2ND_BYTE_OFFSET] << 16)
                    | (logData[startPosition + FINALLOG_COMPUTERSERIALNUM_3RD_BYTE_OFFSET] << 8)
                    | logData[startPosition + FINALLOG_COMPUTERSERIALNUM_4TH_BYTE_OFFSET]);
                // The value is built in a signed int and cast to uint, so a serial with the top
                // bit set keeps its bit pattern: bytes 0x80 0x00 0x00 0x01 give 2,147,483,649.
                finalLog.ComputerSerialNum = (uint)value;
                // Example: bytes 0x01, 0x00 and 0x80 give 65,664.
                finalLog.NextEEPROMAddress = Convert.ToUInt32((logData[startPosition + FINALLOG_NEXTEEPROMADDRESS_1ST_BYTE_OFFSET] << 16) | (logData[startPosition + FINALLOG_NEXTEEPROMADDRESS_2ND_BYTE_OFFSET] << 8) | logData[startPosition + FINALLOG_NEXTEEPROMADDRESS_3RD_BYTE_OFFSET]);
                finalLog.LogChecksum = logData[startPosition + FINALLOG_LOGCHECKSUM_OFFSET];
                finalLog.SoftwareVersion = logData[startPosition + FINALLOG_SOFTWAREVERSION_OFFSET];
                finalLog.ComputerModel = logData[startPosition + FINALLOG_COMPUTERMODEL_OFFSET];
                finalLog.LogVersion = logVersion;
                // DiveLogUtil reads the product from the whole dump, not from one offset of this
                // record.
                finalLog.Product = DiveLogUtil.GetProduct(logData);
                finalLog.Features = Convert.ToInt32((logData[startPosition + FINALLOG_FEATURES_1ST_BYTE_OFFSET] << 8) | logData[startPosition + FINALLOG_FEATURES_2ND_BYTE_OFFSET]);
            }

            return finalLog;
        }

        #endregion LogParsers
    }
}
