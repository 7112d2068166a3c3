/*
 * Turns a PNF byte log into one DiveLog by walking fixed 32-byte records and dispatching on each
 * record's type byte. Opening records fill the header, closing records fill the footer, a final
 * record replaces FinalLog, and sample records build an ordered list. GetDiveLogs checks the
 * metadata type and calls GetDiveLog, which creates the empty log and runs the record loop.
 * applyMetaData then sets the dive number and, when the start time is non-zero, shifts the header
 * and footer timestamps. The header is shared state: sample parsing reads the sample rate, AI
 * mode, deco model and unit system that earlier opening records stored there, so record order in
 * the file changes the decoded samples. Multi-byte numbers built here with shifts put the high
 * byte first.
 */
using System.Collections.Generic;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Metadata;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.DiveLog.DataModel;
using static Settings;
using Assets.Scripts.Utility;
using System;
using static Assets.Scripts.FileFormats.Import.DiveLogParser.Utility.ParsingUtil;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.PNF
{
    /// <summary>
    /// Parses a PNF log built from fixed 32-byte records into one DiveLog. Byte 0 of each record is
    /// its type. Opening records fill DiveLogHeader, closing records fill DiveLogFooter, and sample
    /// records become DiveLogSample entries in file order.
    /// </summary>
    public class PetrelNativeLogV14Parser : IDiveLogParser
    {
        // LOG RECORD TYPES
        public const uint LOG_RECORD_TYPE_DIVE_SAMPLE = 1;
        /// <summary>
        /// Each free-dive record packs up to four 8-byte subsamples into one 32-byte record.
        /// </summary>
        const uint LOG_RECORD_TYPE_FREEDIVE_SAMPLE = 2;
        /// <summary>
        /// An extension record carries no sample of its own. It adds tank and HP pressures to the
        /// dive sample that came just before it.
        /// </summary>
        const uint LOG_RECORD_TYPE_DIVE_SAMPLE_EXT = 225;
        /// <summary>
        /// Opening records 0x10 to 0x18 each carry one 32-byte slice of the settings. Their fields
        /// keep the same positions from one block to the next.
        /// </summary>
        const uint LOG_RECORD_TYPE_OPENING_0 = 16;// 0x10		
        /// <summary>
        /// Types 0x11 through 0x18 continue the opening series, one value per block. Each has its
        /// own case in the dispatch switch, so adding a block means adding both a constant and a
        /// case.
        /// </summary>
        const uint LOG_RECORD_TYPE_OPENING_1 = 17;// 0x11		
        const uint LOG_RECORD_TYPE_OPENING_2 = 18;// 0x12		
        const uint LOG_RECORD_TYPE_OPENING_3 = 19;// 0x13		
        const uint LOG_RECORD_TYPE_OPENING_4 = 20;// 0x14		
        const uint LOG_RECORD_TYPE_OPENING_5 = 21;// 0x15		
        const uint LOG_RECORD_TYPE_OPENING_6 = 22;// 0x16		
        const uint LOG_RECORD_TYPE_OPENING_7 = 23;// 0x17		
        const uint LOG_RECORD_TYPE_OPENING_8 = 24;// 0x18		
        /// <summary>
        /// Closing records 0x20 to 0x28 mirror the opening blocks. They fill the footer instead of
        /// the header.
        /// </summary>
        public const uint LOG_RECORD_TYPE_CLOSING_0 = 32;// 0x20		
        /// <summary>
        /// Closing types 0x21 through 0x28 run parallel to the opening types, block for block.
        /// </summary>
        const uint LOG_RECORD_TYPE_CLOSING_1 = 33;// 0x21		
        const uint LOG_RECORD_TYPE_CLOSING_2 = 34;// 0x22		
        const uint LOG_RECORD_TYPE_CLOSING_3 = 35;// 0x23		
        const uint LOG_RECORD_TYPE_CLOSING_4 = 36;// 0x24		
        const uint LOG_RECORD_TYPE_CLOSING_5 = 37;// 0x25		
        const uint LOG_RECORD_TYPE_CLOSING_6 = 38;// 0x26		
        const uint LOG_RECORD_TYPE_CLOSING_7 = 39;// 0x27		
        /// <summary>
        /// Closing record 8 is matched in the switch but skipped, so none of its bytes reach the
        /// footer.
        /// </summary>
        const uint LOG_RECORD_TYPE_CLOSING_8 = 40;// 0x28		
        /// <summary>
        /// Info events through the validity maps have named constants but no parser of their own.
        /// They reach the default path and are stored as raw-byte entries, and each one takes a
        /// sample time slot.
        /// </summary>
        const uint LOG_RECORD_TYPE_INFO_EVENT = 48;// 0x30		
        const uint LOG_RECORD_TYPE_DIVECAN_EVENT = 64;// 0x40		
        const uint LOG_RECORD_TYPE_BUTTON_PUSH = 80;// 0x50		
        const uint LOG_RECORD_TYPE_SURFACE_PPO2 = 96;// 0x60		
        const uint LOG_RECORD_TYPE_TISSUES_0 = 112;// 0x70		
        /// <summary>
        /// TISSUES_1 and TISSUES_4 are not among the case labels, yet they take the same default
        /// path as the listed types.
        /// </summary>
        const uint LOG_RECORD_TYPE_TISSUES_1 = 113;// 0x71		
        const uint LOG_RECORD_TYPE_TISSUES_4 = 116;// 0x74		
        const uint LOG_RECORD_TYPE_OPENING_0_VALIDITY_MAP = 128;// 0x80		
        const uint LOG_RECORD_TYPE_OPENING_7_VALIDITY_MAP = 135;// 0x87		
        const uint LOG_RECORD_TYPE_DIVE_SAMPLE_VALIDITY_MAP = 136;// 0x88		
        /// <summary>
        /// The final record is recognised only when 0xFF is followed by 0xFD in the next byte.
        /// </summary>
        const uint LOG_RECORD_TYPE_FINAL_LOG_BYTE_1 = 255;// 0xFF		
        /// <summary>
        /// The second marker byte is checked only at byte 1 of a record whose byte 0 is 0xFF.
        /// </summary>
        const uint LOG_RECORD_TYPE_FINAL_LOG_BYTE_2 = 253;// 0xFD

        /// <summary>
        /// The masks are applied after the flag byte has been shifted, so a one-bit mask of 1 picks
        /// out whichever bit the shift brought down to bit 0.
        /// </summary>
        private const uint CIRCUIT_MASK = 1;
        /// <summary>
        /// The gas-switch flag is bit 0 itself, so this mask is applied without any shift.
        /// </summary>
        private const uint GASSWITCH_MASK = 1;
        private const uint SETPOINTTYPE_MASK = 1;
        private const uint EXTERNALPPO2_MASK = 1;
        /// <summary>
        /// Two bits wide, so the solenoid count read from a sample is always in 0..3.
        /// </summary>
        private const uint SOLENOIDFIREDCOUNT_MASK = 3;
        private const uint BATTERYVOLTAGE_MASK = 255;
        //Message byte offset
        private const uint DIVE_SAMPLE_IDENTIFIER_OFFSET = 0;
        /// <summary>
        /// Depth is bytes 1 and 2, high first, in tenths. The free-dive subsample uses the same two
        /// positions within its 8-byte slot but keeps the value unscaled.
        /// </summary>
        private const uint DEPTH_1ST_BYTE_OFFSET = 1;
        private const uint DEPTH_2ND_BYTE_OFFSET = 2;
        /// <summary>
        /// The next stop depth is a whole-unit word. A value of zero makes parseDiveSample read
        /// byte 10 as the no-deco limit instead of the stop time.
        /// </summary>
        private const uint NEXTSTOPDEPTH_1ST_BYTE_OFFSET = 3;
        private const uint NEXTSTOPDEPTH_2ND_BYTE_OFFSET = 4;
        private const uint TIMETOSURFACE_1ST_BYTE_OFFSET = 5;
        private const uint TIMETOSURFACE_2ND_BYTE_OFFSET = 6;
        /// <summary>
        /// Average PPO2 is a single byte in hundredths, so its range is 0.00 to 2.55.
        /// </summary>
        private const uint AVERAGEPPO2_OFFSET = 7;
        private const uint CURRENTGASO2PERCENT_OFFSET = 8;
        private const uint CURRENTGASHEPERCENT_OFFSET = 9;
        private const uint CURRENTNODECOLIMIT_OFFSET = 10;
        private const uint BATTERY_PERCENT_REMAINING_OFFSET = 11;
        /// <summary>
        /// Byte 12 is read only as flag bits. The current gas mix itself comes from bytes 8 and 9.
        /// </summary>
        private const uint GAS_OFFSET = 12;
        private const uint SENSOR1MILLIVOLTS_OFFSET = 13;
        /// <summary>
        /// The temperature byte sits between the sensor 1 and sensor 2 millivolt bytes, so the
        /// three sensor offsets are not consecutive.
        /// </summary>
        private const uint WATERTEMPERATURE_OFFSET = 14;
        private const uint SENSOR2MILLIVOLTS_OFFSET = 15;
        private const uint SENSOR3MILLIVOLTS_OFFSET = 16;
        /// <summary>
        /// The battery word is assembled from byte 17 as the high byte and byte 18 as the low byte.
        /// </summary>
        private const uint BATTERYVOLTAGE_OFFSET_MSB = 17;
        private const uint BATTERYVOLTAGE_OFFSET_LSB = 18;
        /// <summary>
        /// The setpoint byte is copied into the sample without scaling.
        /// </summary>
        private const uint CURRENTPPO2SETPOINT_OFFSET = 19;
        /// <summary>
        /// Sensor 1's tank word is at bytes 20-21, while sensor 0's sits later at bytes 28-29.
        /// </summary>
        private const uint WAI_SENSOR_1_1ST_BYTE_OFFSET = 20;
        private const uint WAI_SENSOR_1_2ND_BYTE_OFFSET = 21;
        private const uint WAI_GAS_TIME_REMAIN_SENSOR_OFFSET = 22;
        private const uint WAI_SENSOR_0_1ST_BYTE_OFFSET = 28;
        private const uint WAI_SENSOR_0_2ND_BYTE_OFFSET = 29;
        /// <summary>
        /// Offsets in this group are not in byte order. CNS at 23 is declared after the sensor 0
        /// word at 28.
        /// </summary>
        private const uint CENTRALNERVOUSSYSTEMPERCENTAGE_OFFSET = 23;
        /// <summary>
        /// Two names share byte 24 and two more share byte 25. The header's deco model decides
        /// which pair of meanings parseDiveSample uses.
        /// </summary>
        private const uint DECOCEILING_OFFSET = 24;
        private const uint SAFE_ASCENT_DEPTH_INTEGER = 24;
        private const uint SAFE_ASCENT_DEPTH_FRACTION = 25;
        private const uint GF99_OFFSET = 25;
        /// <summary>
        /// AT+5 is bytes 26-27, combined with + instead of |. That gives the same result, because
        /// the high byte is shifted clear of the low byte.
        /// </summary>
        private const uint ATPLUSFIVE_1ST_BYTE_OFFSET = 26;
        private const uint ATPLUSFIVE_2ND_BYTE_OFFSET = 27;
        /// <summary>
        /// Bytes 30-31 form one word that parseDiveSample both decodes through ParseSacMessage and
        /// scales by 0.01.
        /// </summary>
        private const uint RESPIRATORY_MINUTE_VOLUME_1ST_BYTE_OFFSET = 30;
        private const uint RESPIRATORY_MINUTE_VOLUME_2ND_BYTE_OFFSET = 31;

        //Closing log message byte offsets
        private const uint FOOTER_DIVE_NUMBER_OFFSET_1ST_BYTE = 2;
        private const uint FOOTER_DIVE_NUMBER_OFFSET_2ND_BYTE = 3;
        private const uint FOOTER_MAX_DIVE_DEPTH_1ST_BYTE = 4;
        private const uint FOOTER_MAX_DIVE_DEPTH_2ND_BYTE = 5;
        /// <summary>
        /// The duration spans bytes 6-8, but only the low four bits of byte 6 are kept. That limits
        /// it to 20 bits, at most 1048575 seconds.
        /// </summary>
        private const uint FOOTER_DIVE_TIME_OFFSET_1ST_BYTE = 6;
        private const uint FOOTER_DIVE_TIME_OFFSET_2ND_BYTE = 7;
        private const uint FOOTER_DIVE_TIME_OFFSET_3RD_BYTE = 8;
        /// <summary>
        /// The footer battery byte is in tenths of a volt, the same scale as the header's byte 9.
        /// </summary>
        private const uint FOOTER_INTERNAL_BATTERY_VOLTAGE_OFFSET = 9;
        private const uint FOOTER_CNS_PERCENT_OFFSET_1ST_BYTE = 10;
        private const uint FOOTER_CNS_PERCENT_OFFSET_2ND_BYTE = 11;
        /// <summary>
        /// The end timestamp is four bytes, 12-15, and is shifted by applyMetaData together with
        /// the header start.
        /// </summary>
        private const uint FOOTER_TIME_STAMP_OFFSET_1ST_BYTE = 12;
        private const uint FOOTER_TIME_STAMP_OFFSET_2ND_BYTE = 13;
        private const uint FOOTER_TIME_STAMP_OFFSET_3RD_BYTE = 14;
        private const uint FOOTER_TIME_STAMP_OFFSET_4TH_BYTE = 15;
        /// <summary>
        /// The status byte uses bit 0, 1 and 2 for sensors 1, 2 and 3, as in the opening record.
        /// </summary>
        private const uint FOOTER_O2_SENSOR_STATUS_OFFSET = 16;
        private const uint FOOTER_LOW_PPO2_SET_POINT_OFFSET = 17;
        private const uint FOOTER_HIGH_PPO2_SET_POINT_OFFSET = 18;
        private const uint FOOTER_FIRMWARE_VERSION_OFFSET = 19;
        /// <summary>
        /// Bytes 20-31 hold the five OC O2 values, the five CC O2 values and then the first two OC
        /// He values. The rest of the He table is in closing record 1.
        /// </summary>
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
        /// The offsets restart here because these fields live in the next closing record. Each
        /// continuation record puts its type in byte 0, so its data starts at 1.
        /// </summary>
        private const uint FOOTER_OC_GAS_2_HEPERCENT_OFFSET = 1;
        private const uint FOOTER_OC_GAS_3_HEPERCENT_OFFSET = 2;
        private const uint FOOTER_OC_GAS_4_HEPERCENT_OFFSET = 3;
        private const uint FOOTER_CC_GAS_0_HEPERCENT_OFFSET = 4;
        private const uint FOOTER_CC_GAS_1_HEPERCENT_OFFSET = 5;
        private const uint FOOTER_CC_GAS_2_HEPERCENT_OFFSET = 6;
        private const uint FOOTER_CC_GAS_3_HEPERCENT_OFFSET = 7;
        private const uint FOOTER_CC_GAS_4_HEPERCENT_OFFSET = 8;
        /// <summary>
        /// Switch settings and depths are four raw bytes at 9-12, stored without scaling.
        /// </summary>
        private const uint FOOTER_SWITCH_UP_SETTING_OFFSET = 9;
        private const uint FOOTER_SWITCH_UP_DEPTH_OFFSET = 10;
        private const uint FOOTER_SWITCH_DOWN_SETTING_OFFSET = 11;
        private const uint FOOTER_SWITCH_DOWN_DEPTH_OFFSET = 12;
        private const uint FOOTER_O2_SENSOR_MODE_OFFSET = 13;
        /// <summary>
        /// The footer takes its gradient factors from bytes 14-15 of closing record 1. The header
        /// takes them from bytes 4-5 of opening record 0.
        /// </summary>
        private const uint FOOTER_GRADIENT_FACTOR_LOW = 14;
        private const uint FOOTER_GRADIENT_FACTOR_HIGH = 15;
        private const uint FOOTER_SURFACE_PRESSURE_1ST_BYTE_OFFSET = 16;
        private const uint FOOTER_SURFACE_PRESSURE_2ND_BYTE_OFFSET = 17;
        /// <summary>
        /// parseClosingRecord1 reads nothing from bytes 18 to 21. It goes from surface pressure
        /// straight to the rate words at 22.
        /// </summary>
        private const uint FOOTER_SERIAL_BYTE_1 = 18;
        private const uint FOOTER_SERIAL_BYTE_2 = 19;
        private const uint FOOTER_SERIAL_BYTE_3 = 20;
        private const uint FOOTER_SERIAL_BYTE_4 = 21;
        /// <summary>
        /// Four signed words fill bytes 22-29 in this order: max descent, average descent, max
        /// ascent, average ascent.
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
        /// These offsets restart at 1 for closing record 2. Four 32-bit groups sit at 1-16: flags
        /// 0, flags 1, acks 0 and acks 1.
        /// </summary>
        private const uint FOOTER_ERROR_FLAGS_0_1ST_BYTE_OFFSET = 1;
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
        /// Closing record 2 reads nothing at byte 17. Opening record 2 takes its product version
        /// from that position.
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
        /// <summary>
        /// The end-dive delay is a 16-bit word at 29-30, high first.
        /// </summary>
        private const uint FOOTER_END_DIVE_DELAY_1ST_BYTE_OFFSET = 29;
        private const uint FOOTER_END_DIVE_DELAY_2ND_BYTE_OFFSET = 30;
        private const uint FOOTER_CLOCK_FORMAT = 31;
        /// <summary>
        /// These offsets restart at 1 for closing record 3, which uses the same layout as opening
        /// record 3.
        /// </summary>
        private const uint FOOTER_TITLE_COLOUR = 1;
        private const uint FOOTER_SHOW_PPO2_IN_OC_MODE = 2;
        private const uint FOOTER_SALINITY_1ST_BYTE_OFFSET = 3;
        private const uint FOOTER_SALINITY_2ND_BYTE_OFFSET = 4;
        private const uint FOOTER_GFS_VALUE = 5;
        private const uint FOOTER_CALIBRATION_STATUS = 6;
        /// <summary>
        /// Each calibration value is a 16-bit word high first, three words in all at bytes 7-12.
        /// </summary>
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
        /// Six 16-bit minute counters fill bytes 20-31 in pairs.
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
        /// These offsets restart at 1 for closing record 4, which uses the same layout as opening
        /// record 4.
        /// </summary>
        private const uint FOOTER_O2_DECOMPRESSION_MODE = 1;
        private const uint FOOTER_REVO_CO2_TEMP_GENDER = 2;
        private const uint FOOTER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET = 3;
        private const uint FOOTER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET = 4;
        /// <summary>
        /// The battery word here is in hundredths of a volt, unlike closing record 0's single byte
        /// in tenths.
        /// </summary>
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
        /// <summary>
        /// The footer's log version is stored only in the footer. It is never copied into FinalLog.
        /// </summary>
        private const uint FOOTER_LOG_VERSION = 16;
        private const uint FOOTER_GAS_STATE_1ST_BYTE_OFFSET = 17;
        private const uint FOOTER_GAS_STATE_2ND_BYTE_OFFSET = 18;
        private const uint FOOTER_CURRENT_TEMPERATURE_UNITS = 19;
        /// <summary>
        /// Error flags 2 sit at 20-23 and acks 2 at 24-27, each group read with one call per byte.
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
        /// <summary>
        /// parseClosingRecord4 reads this byte into the footer's Oem, the same position opening
        /// record 4 reads as HEADER_OEM.
        /// </summary>
        private const uint FOOTER_UNUSED = 31;
        /// <summary>
        /// These offsets restart at 1 for closing record 5. T1 occupies bytes 1-9 and T2 occupies
        /// bytes 10-18.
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
        /// <summary>
        /// The average SAC word is at 19-20. parseClosingRecord5 divides it by 100.
        /// </summary>
        private const uint FOOTER_BLOCK5_AVERAGE_SAC_1ST_BYTE_OFFSET = 19;
        private const uint FOOTER_BLOCK5_AVERAGE_SAC_2ND_BYTE_OFFSET = 20;
        /// <summary>
        /// These offsets restart at 1 for closing record 6, which uses the same layout as opening
        /// record 6.
        /// </summary>
        private const uint FOOTER_TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1 = 1;
        private const uint FOOTER_TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2 = 2;
        private const uint FOOTER_REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1 = 3;
        private const uint FOOTER_REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2 = 4;
        private const uint FOOTER_OC_REC_SUBMODE_OFFSET = 5;
        /// <summary>
        /// The on-time counter is four bytes at 6-9, high first.
        /// </summary>
        private const uint FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_1 = 6;
        private const uint FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_2 = 7;
        private const uint FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_3 = 8;
        private const uint FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_4 = 9;
        private const uint FOOTER_DEPTH_ALERT_ENABLED_OFFSET = 10;
        /// <summary>
        /// The depth alert word is in tenths, as in opening record 6.
        /// </summary>
        private const uint FOOTER_DEPTH_ALERT_VALUE_OFFSET_BYTE_1 = 11;
        private const uint FOOTER_DEPTH_ALERT_VALUE_OFFSET_BYTE_2 = 12;
        private const uint FOOTER_TIME_ALERT_ENABLED_OFFSET = 13;
        private const uint FOOTER_TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1 = 14;
        private const uint FOOTER_TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2 = 15;
        private const uint FOOTER_LOW_NDL_ENABLED_OFFSET = 16;
        private const uint FOOTER_LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1 = 17;
        private const uint FOOTER_LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2 = 18;

        //Opening log message byte offsets
        private const int HEADER_DIVE_NUMBER_OFFSET_1ST_BYTE = 2;
        /// <summary>
        /// The header offsets are int while the record offset is uint. C# adds the two as long, and
        /// a long is accepted as an array index.
        /// </summary>
        private const int HEADER_DIVE_NUMBER_OFFSET_2ND_BYTE = 3;
        /// <summary>
        /// Gradient factors are single raw bytes at 4 and 5.
        /// </summary>
        private const int HEADER_GRADIENT_FACTOR_LOW_OFFSET = 4;
        private const int HEADER_GRADIENT_FACTOR_HIGH_OFFSET = 5;
        /// <summary>
        /// Surface time is a 16-bit word at bytes 6-7.
        /// </summary>
        private const int HEADER_SURFACE_TIME_OFFSET_1ST_BYTE = 6;
        private const int HEADER_SURFACE_TIME_OFFSET_2ND_BYTE = 7;
        /// <summary>
        /// The unit byte is used twice later. Opening record 4 falls back to it for
        /// DiveSampleUnitSystem, and free-dive samples use it as their temperature target.
        /// </summary>
        private const int HEADER_UNIT_SYSTEM_OFFSET = 8;
        private const int HEADER_INTERNAL_BATTERY_VOLTAGE_OFFSET = 9;
        /// <summary>
        /// CNS is a 16-bit word at 10-11, stored unscaled.
        /// </summary>
        private const int HEADER_CNS_PERCENT_OFFSET_1ST_BYTE = 10;
        private const int HEADER_CNS_PERCENT_OFFSET_2ND_BYTE = 11;
        private const int HEADER_TIME_STAMP_OFFSET_1ST_BYTE = 12;
        private const int HEADER_TIME_STAMP_OFFSET_2ND_BYTE = 13;
        private const int HEADER_TIME_STAMP_OFFSET_3RD_BYTE = 14;
        private const int HEADER_TIME_STAMP_OFFSET_4TH_BYTE = 15;
        private const int HEADER_O2_SENSOR_STATUS_OFFSET = 16;
        /// <summary>
        /// Both setpoints are single bytes in hundredths, divided by 100f when read.
        /// </summary>
        private const int HEADER_LOW_PPO2_SET_POINT_OFFSET = 17;
        private const int HEADER_HIGH_PPO2_SET_POINT_OFFSET = 18;
        /// <summary>
        /// This firmware byte is copied into FinalLog.SoftwareVersion as well as the header.
        /// </summary>
        private const int HEADER_FIRMWARE_VERSION_OFFSET = 19;
        /// <summary>
        /// The gas table uses the same positions as closing record 0: five OC O2 bytes, five CC O2
        /// bytes, then OC He for gases 0 and 1.
        /// </summary>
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
        /// These He offsets continue the gas table in opening record 1. The positions are counted
        /// from that record's own start.
        /// </summary>
        private const int HEADER_OC_GAS_2_HEPERCENT_OFFSET = 1;
        private const int HEADER_OC_GAS_3_HEPERCENT_OFFSET = 2;
        private const int HEADER_OC_GAS_4_HEPERCENT_OFFSET = 3;
        private const int HEADER_CC_GAS_0_HEPERCENT_OFFSET = 4;
        private const int HEADER_CC_GAS_1_HEPERCENT_OFFSET = 5;
        private const int HEADER_CC_GAS_2_HEPERCENT_OFFSET = 6;
        private const int HEADER_CC_GAS_3_HEPERCENT_OFFSET = 7;
        private const int HEADER_CC_GAS_4_HEPERCENT_OFFSET = 8;
        /// <summary>
        /// Switch settings and depths occupy bytes 9-12 of opening record 1.
        /// </summary>
        private const int HEADER_SWITCH_UP_SETTING_OFFSET = 9;
        private const int HEADER_SWITCH_UP_DEPTH_OFFSET = 10;
        private const int HEADER_SWITCH_DOWN_SETTING_OFFSET = 11;
        private const int HEADER_SWITCH_DOWN_DEPTH_OFFSET = 12;
        private const int HEADER_O2_SENSOR_MODE_OFFSET = 13;
        /// <summary>
        /// parseOpeningRecord1 does not read bytes 14 and 15. The header's gradient factors come
        /// from opening record 0.
        /// </summary>
        private const int HEADER_GRADIENT_FACTOR_LOW = 14;
        private const int HEADER_GRADIENT_FACTOR_HIGH = 15;
        private const int HEADER_SURFACE_PRESSURE_1ST_BYTE_OFFSET = 16;
        private const int HEADER_SURFACE_PRESSURE_2ND_BYTE_OFFSET = 17;
        /// <summary>
        /// The serial number takes four bytes, 18-21, combined high first into a uint.
        /// </summary>
        private const int HEADER_SERIAL_NUMBER_1ST_BYTE_OFFSET = 18;
        private const int HEADER_SERIAL_NUMBER_2ND_BYTE_OFFSET = 19;
        private const int HEADER_SERIAL_NUMBER_3RD_BYTE_OFFSET = 20;
        private const int HEADER_SERIAL_NUMBER_4TH_BYTE_OFFSET = 21;
        /// <summary>
        /// These sit at bytes 30 and 31 of opening record 1, after the serial number.
        /// </summary>
        private const int DIVE_AUTO_INC_VALUE_1ST_BYTE_OFFSET = 30;
        private const int DIVE_AUTO_INC_VALUE_2ND_BYTE_OFFSET = 31;
        /// <summary>
        /// These three share positions 19-21 with the HEADER_SERIAL_NUMBER 2nd to 4th byte offsets.
        /// </summary>
        private const int SERIALNUM_2ND_BYTE_OFFSET = 19;
        private const int SERIALNUM_3RD_BYTE_OFFSET = 20;
        private const int SERIALNUM_4TH_BYTE_OFFSET = 21;

        //Opening Record Block 2 offsets
        private const int HEADER_ERROR_FLAGS_0_1ST_BYTE_OFFSET = 1;
        /// <summary>
        /// Opening record 2 holds four 32-bit groups at 1-16: flags 0, flags 1, acks 0 and acks 1,
        /// each decoded one byte at a time.
        /// </summary>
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
        /// The product version is one raw byte at 17.
        /// </summary>
        private const int PRODUCT_VERSION_OFFSET = 17;
        private const int HEADER_DECO_MODEL = 18;
        private const int HEADER_VPMB_CONSERVATISM = 19;
        private const int HEADER_SOLENOID_DEPTH_COMPENSATION = 20;
        /// <summary>
        /// The OC and CC PPO2 limits are five consecutive bytes, 21-25.
        /// </summary>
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

        //Opening Record Block 3 offsets
        private const int HEADER_TITLE_COLOUR = 1;
        /// <summary>
        /// Opening record 3 starts its fields at byte 1, right after the type byte.
        /// </summary>
        private const int HEADER_SHOW_PPO2_IN_OC_MODE = 2;
        private const int HEADER_SALINITY_1ST_BYTE_OFFSET = 3;
        private const int HEADER_SALINITY_2ND_BYTE_OFFSET = 4;
        private const int HEADER_GFS_VALUE = 5;
        /// <summary>
        /// The calibration status byte uses the same per-sensor bit masks as the O2 status byte.
        /// </summary>
        private const int HEADER_CALIBRATION_STATUS = 6;
        private const int HEADER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 7;
        private const int HEADER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 8;
        private const int HEADER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 9;
        private const int HEADER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 10;
        private const int HEADER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 11;
        private const int HEADER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 12;
        /// <summary>
        /// The ADC offsets are three single raw bytes, 13-15.
        /// </summary>
        private const int HEADER_SENSOR_1_ADC_OFFSET = 13;
        private const int HEADER_SENSOR_2_ADC_OFFSET = 14;
        private const int HEADER_SENSOR_3_ADC_OFFSET = 15;
        /// <summary>
        /// Bytes 16-19 are four raw CO2 temperature status bytes.
        /// </summary>
        private const int HEADER_RMS_TEMP_ENABLED = 16;
        private const int HEADER_RMS_WARMUP_FLAGS = 17;
        private const int HEADER_RMS_READY_FLAGS = 18;
        private const int HEADER_RMS_SCRUBBER_STATE = 19;
        /// <summary>
        /// Six 16-bit counters fill 20-31: current RCT, current RST, minimum RCT, its dive minute,
        /// minimum RST, its dive minute.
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

        //Opening Record Block 4 offsets
        private const int HEADER_O2_DECOMPRESSION_MODE = 1;
        /// <summary>
        /// Opening record 4's mode byte at 1 also decides how DiveSampleUnitSystem is chosen.
        /// </summary>
        private const int HEADER_REVO_CO2_TEMP_GENDER = 2;
        private const int HEADER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET = 3;
        private const int HEADER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET = 4;
        /// <summary>
        /// The battery word at 5-6 is in hundredths of a volt.
        /// </summary>
        private const int HEADER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET = 5;
        private const int HEADER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET = 6;
        private const int HEADER_BATTERY_GUAGE_AVAILABLE = 7;
        private const int HEADER_BATTERY_PERCENTAGE = 8;
        private const int HEADER_BATTERY_TYPE = 9;
        private const int HEADER_BATTERY_TYPE_SETTING = 10;
        /// <summary>
        /// The warning and critical levels are 16-bit words at 11-12 and 13-14, stored unscaled.
        /// </summary>
        private const int HEADER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET = 11;
        private const int HEADER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET = 12;
        private const int HEADER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET = 13;
        private const int HEADER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET = 14;
        private const int HEADER_HSI_TRIM_LOCATION_SETTING = 15;
        /// <summary>
        /// The log version byte at 16 is copied into FinalLog as well as the header.
        /// </summary>
        private const int HEADER_LOG_VERSION = 16;
        private const int HEADER_GAS_STATE_1ST_BYTE_OFFSET = 17;
        private const int HEADER_GAS_STATE_2ND_BYTE_OFFSET = 18;
        /// <summary>
        /// The temperature unit byte is stored as TempUnitSystem.
        /// </summary>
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
        /// The AI mode at 28 is passed to every dive sample and extension parsed later.
        /// </summary>
        private const int HEADER_AI_MODE = 28;
        private const int HEADER_GTR_MODE = 29;
        private const int HEADER_AI_UNIT = 30;
        private const int HEADER_OEM = 31;

        //Opening Record Block 5 offsets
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
        /// Sample rate, time zone and language share opening record 5 with the tank settings.
        /// </summary>
        private const uint SAMPLE_RATE_OFFSET_1ST_BYTE = 23;
        private const uint SAMPLE_RATE_OFFSET_2ND_BYTE = 24;
        private const uint TIME_ZONE_OFFSET_BYTE_1 = 26;
        private const uint TIME_ZONE_OFFSET_BYTE_2 = 27;
        private const uint TIME_ZONE_OFFSET_BYTE_3 = 28;
        private const uint TIME_ZONE_OFFSET_BYTE_4 = 29;
        /// <summary>
        /// Any non-zero byte here means daylight saving is on.
        /// </summary>
        private const uint DAYLIGHT_SAVINGS = 30;
        private const uint HEADER_LANGUAGE = 31;

        //Opening Record Block 6 offsets
        private const uint TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1 = 1;
        /// <summary>
        /// Opening record 6 begins with two 16-bit stack timers in seconds at 1-4.
        /// </summary>
        private const uint TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2 = 2;
        private const uint REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1 = 3;
        private const uint REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2 = 4;
        private const uint OC_REC_SUBMODE_OFFSET = 5;
        /// <summary>
        /// The total on-time is four bytes at 6-9, high first.
        /// </summary>
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_1 = 6;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_2 = 7;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_3 = 8;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_4 = 9;
        /// <summary>
        /// Each alert has an enable byte followed by a 16-bit value.
        /// </summary>
        private const int DEPTH_ALERT_ENABLED_OFFSET = 10;
        private const int DEPTH_ALERT_VALUE_OFFSET_BYTE_1 = 11;
        private const int DEPTH_ALERT_VALUE_OFFSET_BYTE_2 = 12;
        private const int TIME_ALERT_ENABLED_OFFSET = 13;
        private const int TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1 = 14;
        private const int TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2 = 15;
        private const int LOW_NDL_ENABLED_OFFSET = 16;
        private const int LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1 = 17;
        private const int LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2 = 18;
        /// <summary>
        /// The T1 and T2 entries are each an on byte followed by a two-byte name.
        /// </summary>
        private const int BLOCK6_AI_T1_ON = 19;
        private const int BLOCK6_AI_T1_NAME_OFFSET_BYTE_1 = 20;
        private const int BLOCK6_AI_T1_NAME_OFFSET_BYTE_2 = 21;
        private const int BLOCK6_AI_T2_ON = 22;
        private const int BLOCK6_AI_T2_NAME_OFFSET_BYTE_1 = 23;
        private const int BLOCK6_AI_T2_NAME_OFFSET_BYTE_2 = 24;
        /// <summary>
        /// The T3 serial is bytes 25-27, written into hex last byte first like the T1 and T2
        /// serials.
        /// </summary>
        private const int BLOCK6_AI_T3_SERIALNUMBER_BYTE_1 = 25;
        private const int BLOCK6_AI_T3_SERIALNUMBER_BYTE_2 = 26;
        private const int BLOCK6_AI_T3_SERIALNUMBER_BYTE_3 = 27;
        /// <summary>
        /// Only the first offset of each pair is passed to ParseWord, which reads the word starting
        /// there.
        /// </summary>
        private const int BLOCK6_AI_T3_RATED_PRESSURE_BYTE_1 = 28;
        private const int BLOCK6_AI_T3_RATED_PRESSURE_BYTE_2 = 29;
        private const int BLOCK6_AI_T3_RESERVE_PRESSURE_BYTE_1 = 30;
        private const int BLOCK6_AI_T3_RESERVE_PRESSURE_BYTE_3 = 31;

        //Opening Record Block 7 Offsets
        private const int BLOCK7_AI_T3_ON = 1;
        /// <summary>
        /// Opening record 7 continues the tank list: T3 name, the full T4 entry, then sidemount
        /// pressure.
        /// </summary>
        private const int BLOCK7_AI_T3_NAME_OFFSET_BYTE_1 = 2;
        private const int BLOCK7_AI_T3_NAME_OFFSET_BYTE_2 = 3;
        private const int BLOCK7_AI_T4_SERIALNUMBER_BYTE_1 = 4;
        private const int BLOCK7_AI_T4_SERIALNUMBER_BYTE_2 = 5;
        private const int BLOCK7_AI_T4_SERIALNUMBER_BYTE_3 = 6;
        private const int BLOCK7_AI_T4_RATED_PRESSURE_BYTE_1 = 7;
        private const int BLOCK7_AI_T4_RATED_PRESSURE_BYTE_2 = 8;
        private const int BLOCK7_AI_T4_RESERVE_PRESSURE_BYTE_1 = 9;
        private const int BLOCK7_AI_T4_RESERVE_PRESSURE_BYTE_3 = 10;
        private const int BLOCK7_AI_T4_ON = 11;
        private const int BLOCK7_AI_T4_NAME_OFFSET_BYTE_1 = 12;
        private const int BLOCK7_AI_T4_NAME_OFFSET_BYTE_2 = 13;
        private const int BLOCK7_SIDEMOUNT_SWITCH_PRESSURE_BYTE_1 = 14;
        private const int BLOCK7_SIDEMOUNT_SWITCH_PRESSURE_BYTE_2 = 15;
        /// <summary>
        /// The third error group takes bytes 16-19 for flags and 20-23 for acks.
        /// </summary>
        private const int BLOCK7_ERROR_FLAGS3_BYTE_1 = 16;
        private const int BLOCK7_ERROR_FLAGS3_BYTE_2 = 17;
        private const int BLOCK7_ERROR_FLAGS3_BYTE_3 = 18;
        private const int BLOCK7_ERROR_FLAGS3_BYTE_4 = 19;
        private const int BLOCK7_ERROR_ACKS3_BYTE_1 = 20;
        private const int BLOCK7_ERROR_ACKS3_BYTE_2 = 21;
        private const int BLOCK7_ERROR_ACKS3_BYTE_3 = 22;
        private const int BLOCK7_ERROR_ACKS3_BYTE_4 = 23;
        /// <summary>
        /// Byte 24 is stored raw as ExtendedDiveSampleIndicator in both header and footer.
        /// </summary>
        private const int BLOCK7_EXTENDED_DIVE_SAMPLES_INDICATOR = 24;
        private const int BLOCK7_VIBRATION_ENABLED = 25;
        /// <summary>
        /// Neither record 7 parser reads bytes 26 to 31.
        /// </summary>
        private const int BLOCK7_VIBRATION_BATTERY_SUPPORT_INDICATOR = 26;
        private const int BLOCK7_SENSITIVITY_SETTING_BUTTON_LEFT = 27;
        private const int BLOCK7_SENSITIVITY_SETTING_BUTTON_RIGHT = 28;
        private const int BLOCK7_SHOW_CENTER_CONFIG_DISPLAY_VALUE_LEFT = 29;
        private const int BLOCK7_SHOW_CENTER_CONFIG_DISPLAY_VALUE_RIGHT = 30;
        private const int BLOCK7_SHOW_CENTER_CONFIG_DISPLAY_VALUE_MINI_1_TOP = 31;

        //Opening Record Block 8 Offsets
        private const int BLOCK8_SHOW_CENTER_CONFIG_DISPLAY_VALUE_MINI_1_CENTER = 1;
        /// <summary>
        /// parseOpeningRecord8 reads none of bytes 1 to 17.
        /// </summary>
        private const int BLOCK8_SHOW_CENTER_CONFIG_DISPLAY_VALUE_MINI_1_BOTTOM = 2;
        private const int BLOCK8_SHOW_CENTER_CONFIG_DISPLAY_VALUE_MINI_2_TOP = 3;
        private const int BLOCK8_SHOW_CENTER_CONFIG_DISPLAY_VALUE_MINI_2_CENTER = 4;
        private const int BLOCK8_SHOW_CENTER_CONFIG_DISPLAY_VALUE_MINI_2_BOTTOM = 5;
        private const int BLOCK8_ALTERNATIVE_NDL_TOP_DISPLAY_VALUE_MINI = 6;
        private const int BLOCK8_ALTERNATIVE_NDL_TOP_DISPLAY_VALUE_MINI_TOP = 7;
        private const int BLOCK8_ALTERNATIVE_NDL_TOP_DISPLAY_VALUE_MINI_CENTER = 8;
        private const int BLOCK8_ALTERNATIVE_NDL_TOP_DISPLAY_VALUE_MINI_BOTTOM = 9;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_BOTTOM_LEFT = 10;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_BOTTOM_RIGHT = 11;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_MINI_1_BOTTOM_TOP = 12;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_MINI_1_BOTTOM_CENTER = 13;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_MINI_1_BOTTOM_BOTTOM = 14;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_MINI_2_BOTTOM_TOP = 15;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_MINI_2_BOTTOM_CENTER = 16;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_MINI_2_BOTTOM_BOTTOM = 17;
        /// <summary>
        /// The part number spans bytes 18-25. ParseAsciiToString is given the first and last of
        /// these offsets.
        /// </summary>
        private const int BLOCK8_PART_NUMBER_1 = 18;
        private const int BLOCK8_PART_NUMBER_2 = 19;
        private const int BLOCK8_PART_NUMBER_3 = 20;
        private const int BLOCK8_PART_NUMBER_4 = 21;
        private const int BLOCK8_PART_NUMBER_5 = 22;
        private const int BLOCK8_PART_NUMBER_6 = 23;
        private const int BLOCK8_PART_NUMBER_7 = 24;
        private const int BLOCK8_PART_NUMBER_8 = 25;
        /// <summary>
        /// The display and MCU model bytes are read into locals only.
        /// </summary>
        private const int BLOCK8_DISPLAY_SCREEN_MODEL = 26;
        private const int BLOCK8_MCU_MODEL = 27;

        //Final Log Record Offsets
        private const int FINAL_LOG_RECORD_ID_1 = 0;
        /// <summary>
        /// Bytes 0 and 1 are the two marker bytes that the record loop checks before calling
        /// parseFinalLog.
        /// </summary>
        private const int FINAL_LOG_RECORD_ID_2 = 1;
        private const int FINAL_LOG_SERIAL_1 = 2;
        private const int FINAL_LOG_SERIAL_2 = 3;
        private const int FINAL_LOG_SERIAL_3 = 4;
        private const int FINAL_LOG_SERIAL_4 = 5;
        /// <summary>
        /// The next address spans three bytes, 6-8, shifted by 16, 8 and 0.
        /// </summary>
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_1 = 6;
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_2 = 7;
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_3 = 8;
        /// <summary>
        /// The checksum is one byte, copied into FinalLog.LogChecksum as read.
        /// </summary>
        private const int FINAL_LOG_CHECKSUM = 9;
        private const int FINAL_LOG_SOFTWARE_VERSION = 10;
        private const int FINAL_LOG_COMPUTER_MODEL = 11;
        private const int FINAL_LOG_LOG_VERSION = 12;
        private const int FINAL_LOG_PRODUCT = 13;
        /// <summary>
        /// The features value is two bytes, 14-15, combined high first into one int.
        /// </summary>
        private const int FINAL_LOG_FEATURES_1 = 14;
        private const int FINAL_LOG_FEATURES_2 = 15;

        /// <summary>
        /// Two uppercase hex digits per byte, so every serial byte gives exactly two characters,
        /// zero-padded, e.g. 0x0A gives "0A".
        /// </summary>
        const string HEXADECIMAL_FORMAT = "X2";

        private const uint DIVE_NUMBER_VALID = 255;

        //////////////////////////////////////////
        //  SELECTIVE LOG SPECIFICATION         //
        //  NOT EXIST V.13 SPECIFICATION        //
        //////////////////////////////////////////

        //Types
        private const uint SELECTIVE_LOG_DATA_LENGTH = 32;
        /// <summary>
        /// The final record spans four 32-byte slots, so the loop has to step over the three extra
        /// slots after parsing it.
        /// </summary>
        private const uint FINAL_RECORD_LENGTH = 128;
        private const uint INFO_EVENTS_LENGTH = 2560;
        private const int RECORD_TIME_INCREMENT = 10;

        /// <summary>
        /// Each mask picks one bit of a shared status byte. Convert.ToBoolean treats any non-zero
        /// result as true, so masks 2 and 4 give true when their bit is set.
        /// </summary>
        private const uint O2_SENSOR_1_MASK = 1;
        private const uint O2_SENSOR_2_MASK = 2;
        private const uint O2_SENSOR_3_MASK = 4;
        private const uint PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_1ST_BYTE_OFFSET = 16;
        private const uint PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_2ND_BYTE_OFFSET = 17;
        private const uint PREDATOR_FRMT_6_CIRCUIT_MASK = 1;
        /// <summary>
        /// Every record, known or not, is this many bytes. The main loop steps by this size.
        /// </summary>
        private const uint PNF_RECORD_SIZE = 32;

        //Dive Sample Extension offsets
        private const uint SAMPLE_EXT_WAI_SENSOR_2_1ST_BYTE_OFFSET = 1;
        /// <summary>
        /// ParseSampleExtension reads sensors 2 and 3 at literal offsets 1-2 and 3-4, the same
        /// positions as these constants.
        /// </summary>
        private const uint SAMPLE_EXT_WAI_SENSOR_2_2ST_BYTE_OFFSET = 2;
        private const uint SAMPLE_EXT_WAI_SENSOR_3_1ST_BYTE_OFFSET = 3;
        private const uint SAMPLE_EXT_WAI_SENSOR_3_2ST_BYTE_OFFSET = 4;
        /// <summary>
        /// The HP diluent word sits at 5-6 and the HP O2 word at 7-8. Both are read through the
        /// Pnf14 helpers.
        /// </summary>
        private const uint SAMPLE_EXT_HPDIL_1ST_BYTE_OFFSET = 5;
        private const uint SAMPLE_EXT_HPDIL_2ND_BYTE_OFFSET = 6;
        private const uint SAMPLE_EXT_HPO2_1ST_BYTE_OFFSET = 7;
        private const uint SAMPLE_EXT_HPO2_2ND_BYTE_OFFSET = 8;

        /// <summary>
        /// Only an exact PNFv13MetaData is accepted. A subclass fails the GetType comparison and is
        /// rejected like any other type. Always returns a list holding one log.
        /// </summary>
        public List<DiveLog.DataModel.DiveLog> GetDiveLogs(RawDiveLog rawDiveLog)
        {
            // The metadata is checked before any bytes are parsed, so a bad call never does
            // parsing work.
            IDiveLogMetaData metaData = rawDiveLog.MetaData;

            // A missing MetaData throws before the byte array is touched. A null rawDiveLog
            // already fails on the MetaData read above.
            if (metaData == null)
                throw new ArgumentNullException(nameof(metaData));

            // This compares exact runtime types. Anything other than PNFv13MetaData throws
            // ArgumentException, and the message names the type that was passed.
            if (metaData.GetType() != typeof(PNFv13MetaData))
                throw new ArgumentException("PNFv13 parser expects a PNFv13Metadata, but was handed a " + metaData.GetType());

            // The array is handed on unchanged. A null array fails at the Length test in the
            // record loop.
            byte[] diveLogBytes = rawDiveLog.DiveLogBytes;
            // Metadata is applied after parsing because it overwrites the dive number and start
            // time that the opening record set.
            DiveLog.DataModel.DiveLog log = GetDiveLog(diveLogBytes);
            // The cast cannot fail here, because the exact type was matched above.
            log = applyMetaData(log, (PNFv13MetaData)metaData);
            
            // The list always has exactly one element, even when no record in the bytes was
            // recognised.
            return new List<DiveLog.DataModel.DiveLog> { log };
        }
        /// <summary>
        /// Builds an empty header, footer and final log, then fills them from the records. Product
        /// -1 stays in place unless a final record replaces the whole FinalLog.
        /// </summary>
        public DiveLog.DataModel.DiveLog GetDiveLog(byte[] byteData)
        {
            // The header, footer and final log exist before any record is read, so each record
            // parser can write into them in whatever order the file presents.
            DiveLog.DataModel.DiveLog diveLog = new DiveLog.DataModel.DiveLog
            {
                DiveLogHeader = new DiveLogHeader(),
                FinalLog = new FinalLog
                {
                    Product = -1
                },
                DiveLogFooter = new DiveLogFooter()
            };
            // The log is passed by ref, and every record parser returns the same instance it was
            // given, so diveLog still refers to this object afterwards.
            this.PopulateDiveLogFromByteRecords(byteData, ref diveLog);
            return diveLog;
        }

        /// <summary>
        /// Walks the buffer one 32-byte record at a time and dispatches on the type byte. The
        /// header is filled as records arrive, so samples only see header values from opening
        /// records placed before them.
        /// </summary>
        private void PopulateDiveLogFromByteRecords(byte[] byteData, ref DiveLog.DataModel.DiveLog diveLog)
        {
            // Holds samples, free-dive subsamples and raw unknown records in file order. Its Count
            // sets the time of each new sample.
            List<DiveLogSample> diveLogRecords = new List<DiveLogSample>();
            // Counts only type 1 dive samples. Free-dive subsamples add entries without changing
            // this counter.
            int sampleCount = 0;
            // Counts default-path records, each of which also adds a raw entry to the list.
            int unknownCount = 0;
            // Counts loop iterations, so a final record counts once even though it spans four
            // slots.
            int parsedRowCount = 0;
            // The loop assumes the length is a multiple of 32. A trailing partial record makes the
            // field reads or the raw copy run past the end of the array.
            for (uint offset = 0; offset < byteData.Length; offset += PNF_RECORD_SIZE)
            {
                // Incremented before dispatch, so type 0, closing record 8 and lone 0xFF slots are
                // counted too.
                parsedRowCount++;
                // Only byte 0 selects the parser. The byte widens to uint to match the constants.
                uint recordType = byteData[offset + 0];
                DiveLogSample sample;
                switch (recordType)
                {
                    case LOG_RECORD_TYPE_OPENING_0:
                        // Each opening parser writes into diveLog.DiveLogHeader and returns the
                        // same log, so this reassignment leaves the ref target unchanged.
                        diveLog = parseOpeningRecord0(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_1:
                        diveLog = parseOpeningRecord1(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_2:
                        diveLog = parseOpeningRecord2(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_3:
                        diveLog = parseOpeningRecord3(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_4:
                        diveLog = parseOpeningRecord4(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_5:
                        diveLog = parseOpeningRecord5(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_6:
                        diveLog = parseOpeningRecord6(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_7:
                        diveLog = parseOpeningRecord7(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_OPENING_8:
                        // Record 8 leaves the header as it was, so this case has no visible effect
                        // on the log.
                        diveLog = parseOpeningRecord8(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_DIVE_SAMPLE:
                        // The sample time is the number of entries already in the list times the
                        // sample rate. Unknown raw records and free-dive subsamples also count, so
                        // each one moves later times forward. For example, 3 entries at 2000 ms
                        // gives 6000 ms. The rate, AI mode and deco model come from opening
                        // records 2, 4 and 5, so those must come earlier in the file.
                        sample = parseDiveSample(byteData, offset, diveLogRecords.Count * diveLog.DiveLogHeader.SampleRateMs, diveLog.DiveLogHeader.AI_Mode, diveLog.DiveLogHeader.DecoModel);
                        // The entry is added after its time is computed, so the next entry's time
                        // is one rate step later.
                        diveLogRecords.Add(sample);
                        // Only this case increments sampleCount.
                        sampleCount++;
                        break;
                    case LOG_RECORD_TYPE_FREEDIVE_SAMPLE:
                        // The free-dive parser adds up to four entries, and each one moves the
                        // time of the samples that follow.
                        diveLogRecords.AddRange(parseFreeDiveSample(byteData, offset, diveLogRecords.Count * diveLog.DiveLogHeader.SampleRateMs, diveLog.DiveLogHeader.SampleRateMs, diveLog.DiveLogHeader.DepthUnitSystem));
                        break;
                    case LOG_RECORD_TYPE_DIVE_SAMPLE_EXT:
                        // Replaces the last entry with the same sample, now enriched. This needs
                        // at least one entry already in the list, and whatever entry is last gets
                        // the pressures.
                        diveLogRecords[diveLogRecords.Count-1] = ParseSampleExtension(byteData, offset, diveLog.DiveLogHeader.AI_Mode, diveLogRecords[diveLogRecords.Count - 1]);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_0:
                        // Closing parsers write into the footer object held by the log and return
                        // the same log.
                        diveLog = parseClosingRecord0(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_1:
                        diveLog = parseClosingRecord1(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_2:
                        diveLog = parseClosingRecord2(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_3:
                        diveLog = parseClosingRecord3(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_4:
                        diveLog = parseClosingRecord4(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_5:
                        diveLog = parseClosingRecord5(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_6:
                        diveLog = parseClosingRecord6(byteData, offset, diveLog);
                        break;
                    case LOG_RECORD_TYPE_CLOSING_7:
                        diveLog = parseClosingRecord7(byteData, offset, diveLog);
                        break;

                    // Type 0 and closing record 8 are skipped outright. They add no entry and do
                    // not count as unknown.
                    case 0:
                    case LOG_RECORD_TYPE_CLOSING_8:
                        break;

                    case LOG_RECORD_TYPE_FINAL_LOG_BYTE_1:
                        // A 0xFF byte without 0xFD after it is skipped as a single 32-byte slot
                        // and nothing is recorded.
                        if (byteData[offset + 1] == LOG_RECORD_TYPE_FINAL_LOG_BYTE_2)
                        {
                            // parseFinalLog is the only parser here that creates a new sub-object
                            // instead of writing into an existing one.
                            diveLog = parseFinalLog(byteData, offset, diveLog);
                            // The jump is 96 here and the loop adds the other 32, moving the
                            // offset past the whole 128-byte record. For example, 1024 + 96 + 32 =
                            // 1152.
                            offset += FINAL_RECORD_LENGTH - PNF_RECORD_SIZE;
                            // continue still runs the loop increment, which completes the 128-byte
                            // step.
                            continue;
                        }
                        else
                            continue;

                    case LOG_RECORD_TYPE_INFO_EVENT:
                    case LOG_RECORD_TYPE_DIVECAN_EVENT:
                    case LOG_RECORD_TYPE_BUTTON_PUSH:
                    case LOG_RECORD_TYPE_SURFACE_PPO2:
                    case LOG_RECORD_TYPE_TISSUES_0:
                    case LOG_RECORD_TYPE_OPENING_0_VALIDITY_MAP:
                    case LOG_RECORD_TYPE_OPENING_7_VALIDITY_MAP:
                    case LOG_RECORD_TYPE_DIVE_SAMPLE_VALIDITY_MAP:
                    // The listed types share the default path. Each is stored as a sample holding
                    // only its raw bytes, so no record is lost, and each takes a time slot in the
                    // sample count.
                    default:
                        // The raw entry still raises the list count. For example, at 2000 ms, two
                        // samples followed by one raw record give the next sample 3 × 2000 = 6000
                        // ms, not 4000 ms.
                        diveLogRecords.Add(parseUnknownRecord(byteData, offset, PNF_RECORD_SIZE));
                        // Only default-path records count here. Skipped types and final records do
                        // not.
                        unknownCount++;
                        break;
                }
            }
            // The calculated row count is the length divided by 32. After a final record it
            // exceeds the parsed count, because the final record's extra slots are skipped.
            LogManager.Trace(string.Format("ParseLog calculatedRowCount[{0}] parsedRowCount[{1}] samples[{2}] unknown[{3}]", byteData.Length / PNF_RECORD_SIZE, parsedRowCount, sampleCount, unknownCount));
            // The list replaces any DiveLogRecords the log held before.
            diveLog.DiveLogRecords = diveLogRecords;
        }
        /// <summary>
        /// The device's dive number always replaces the one read from opening record 0. The start
        /// time and DbVersion change only when the metadata start time is non-zero.
        /// </summary>
        private DiveLog.DataModel.DiveLog applyMetaData(DiveLog.DataModel.DiveLog diveLog, PNFv13MetaData metaData)
        {
            // Assigned unconditionally, so a zero dive number from the metadata also replaces the
            // value from opening record 0.
            diveLog.DiveLogHeader.DiveNumber = (int)metaData.DiveNumber;

            // The delta is taken before the header timestamp is overwritten, so the footer keeps
            // its distance from the start. The uint arithmetic wraps both ways, so even a footer
            // earlier than the header comes back to the same offset. For example, header 1000 and
            // footer 4600 give a delta of 3600. A new start of 5000 then gives a footer of 8600.
            uint dlFooter2DlHeaderTimestampDelta = diveLog.DiveLogFooter.Timestamp - diveLog.DiveLogHeader.Timestamp;

            // A start time of 0 keeps the device's own timestamps and the existing DbVersion. The
            // dive number above is already applied.
            if (metaData.DiveStartTime == 0)
                return diveLog;

            // The header is set first, so the footer sum below starts from the new value.
            diveLog.DiveLogHeader.Timestamp = metaData.DiveStartTime;
            diveLog.DiveLogFooter.Timestamp = (diveLog.DiveLogHeader.Timestamp + dlFooter2DlHeaderTimestampDelta);
            diveLog.DbVersion = metaData.DbVersion;

            return diveLog;
        }

        /// <summary>
        /// Opening record 0 holds the dive number, gradient factors, unit system, battery, CNS,
        /// start timestamp, sensor status, setpoints, firmware and the first gas table entries.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord0(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // This record's fields start at byte 2. Byte 1 is not read.
            DiveLogHeader diveLogHeader = diveLog.DiveLogHeader;
            // Two bytes, high first. For example, 0x01, 0x2C gives 300.
            diveLogHeader.DiveNumber =
                Convert.ToInt32((logData[offset + HEADER_DIVE_NUMBER_OFFSET_1ST_BYTE] << 8) |
                                logData[offset + HEADER_DIVE_NUMBER_OFFSET_2ND_BYTE]);
            // The gradient factors are stored as raw bytes with no scaling, so 30 stays 30.
            diveLogHeader.GradientFactorLow = logData[offset + HEADER_GRADIENT_FACTOR_LOW_OFFSET];
            diveLogHeader.GradientFactorHigh = logData[offset + HEADER_GRADIENT_FACTOR_HIGH_OFFSET];
            // Two bytes high first. For example, 0x00, 0x5A gives 90.
            diveLogHeader.SurfaceTime =
                Convert.ToInt32((logData[offset + HEADER_SURFACE_TIME_OFFSET_1ST_BYTE] << 8) |
                                logData[offset + HEADER_SURFACE_TIME_OFFSET_2ND_BYTE]);
            // Stored raw and used later as the fallback in opening record 4 and as the free-dive
            // temperature target unit.
            diveLogHeader.DepthUnitSystem = logData[offset + HEADER_UNIT_SYSTEM_OFFSET];
            // The byte is in tenths of a volt. For example, 37 gives 3.7 V.
            diveLogHeader.InternalBatteryVoltage =
                 logData[offset + HEADER_INTERNAL_BATTERY_VOLTAGE_OFFSET] * 0.1f;
            // Two bytes high first, unscaled. For example, 0x00, 0x19 gives 25.
            diveLogHeader.CnsPercent =
                Convert.ToInt32((logData[offset + HEADER_CNS_PERCENT_OFFSET_1ST_BYTE] << 8) |
                                logData[offset + HEADER_CNS_PERCENT_OFFSET_2ND_BYTE]);
            // A 32-bit timestamp, high byte first. applyMetaData later replaces it when a start
            // time is supplied.
            diveLogHeader.Timestamp =
                ((uint)logData[offset + HEADER_TIME_STAMP_OFFSET_1ST_BYTE] << 24) |
                ((uint)logData[offset + HEADER_TIME_STAMP_OFFSET_2ND_BYTE] << 16) |
                ((uint)logData[offset + HEADER_TIME_STAMP_OFFSET_3RD_BYTE] << 8) |
                 logData[offset + HEADER_TIME_STAMP_OFFSET_4TH_BYTE];
            // One status byte carries all three sensors. Bit 0 is sensor 1, bit 1 is sensor 2 and
            // bit 2 is sensor 3. For example, 0b101 marks sensors 1 and 3.
            diveLogHeader.O2Sensor1Status = Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_1_MASK);
            diveLogHeader.O2Sensor2Status = Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_2_MASK);
            diveLogHeader.O2Sensor3Status = Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_3_MASK);
            // Divided by the float 100f, so the fraction is kept. For example, 70 gives 0.70 and
            // 130 gives 1.30.
            diveLogHeader.LowPPO2Setpoint =
                logData[offset + HEADER_LOW_PPO2_SET_POINT_OFFSET] / 100f;
            diveLogHeader.HighPPO2Setpoint =
                logData[offset + HEADER_HIGH_PPO2_SET_POINT_OFFSET] / 100f;
            // Kept as a number. No version string is formatted here.
            diveLogHeader.FirmwareVersion =
                logData[offset + HEADER_FIRMWARE_VERSION_OFFSET];
            // The firmware byte is copied into the FinalLog too, so it is still there when no
            // final record follows. A final record replaces the whole FinalLog and overwrites it.
            diveLog.FinalLog.SoftwareVersion = (int)diveLogHeader.FirmwareVersion;
            // Each gas entry is one whole-percent byte. For example, 32 means 32 % O2.
            diveLogHeader.OcGas0O2Percent =
                logData[offset + HEADER_OC_GAS_0_O2PERCENT_OFFSET];
            diveLogHeader.OcGas1O2Percent =
                logData[offset + HEADER_OC_GAS_1_O2PERCENT_OFFSET];
            diveLogHeader.OcGas2O2Percent =
                logData[offset + HEADER_OC_GAS_2_O2PERCENT_OFFSET];
            diveLogHeader.OcGas3O2Percent =
                logData[offset + HEADER_OC_GAS_3_O2PERCENT_OFFSET];
            diveLogHeader.OcGas4O2Percent =
                logData[offset + HEADER_OC_GAS_4_O2PERCENT_OFFSET];
            diveLogHeader.CcGas0O2Percent =
                logData[offset + HEADER_CC_GAS_0_O2PERCENT_OFFSET];
            diveLogHeader.CcGas1O2Percent =
                logData[offset + HEADER_CC_GAS_1_O2PERCENT_OFFSET];
            diveLogHeader.CcGas2O2Percent =
                logData[offset + HEADER_CC_GAS_2_O2PERCENT_OFFSET];
            diveLogHeader.CcGas3O2Percent =
                logData[offset + HEADER_CC_GAS_3_O2PERCENT_OFFSET];
            diveLogHeader.CcGas4O2Percent =
                logData[offset + HEADER_CC_GAS_4_O2PERCENT_OFFSET];
            // Only the He values for gases 0 and 1 fit in this record. Gases 2 to 4 continue in
            // opening record 1.
            diveLogHeader.OcGas0HePercent =
                logData[offset + HEADER_OC_GAS_0_HEPERCENT_OFFSET];
            diveLogHeader.OcGas1HePercent =
                logData[offset + HEADER_OC_GAS_1_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader = diveLogHeader;
            return diveLog;
        }
        /// <summary>
        /// Opening record 1 finishes the He table, then reads the gas switch settings, sensor mode,
        /// surface pressure, serial number and auto-increment value.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord1(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Bytes 1-3 hold OC He for gases 2-4 and bytes 4-8 hold CC He for gases 0-4. With
            // record 0, that gives each of the ten gases its He byte.
            diveLog.DiveLogHeader.OcGas2HePercent = logData[offset + HEADER_OC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.OcGas3HePercent = logData[offset + HEADER_OC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.OcGas4HePercent = logData[offset + HEADER_OC_GAS_4_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas0HePercent = logData[offset + HEADER_CC_GAS_0_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas1HePercent = logData[offset + HEADER_CC_GAS_1_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas2HePercent = logData[offset + HEADER_CC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas3HePercent = logData[offset + HEADER_CC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas4HePercent = logData[offset + HEADER_CC_GAS_4_HEPERCENT_OFFSET];
            // The switch settings and depths are stored raw without scaling.
            diveLog.DiveLogHeader.SwitchUpSetting = logData[offset + HEADER_SWITCH_UP_SETTING_OFFSET];
            diveLog.DiveLogHeader.SwitchUpDepth = logData[offset + HEADER_SWITCH_UP_DEPTH_OFFSET];
            diveLog.DiveLogHeader.SwitchDownSetting = logData[offset + HEADER_SWITCH_DOWN_SETTING_OFFSET];
            diveLog.DiveLogHeader.SwitchDownDepth = logData[offset + HEADER_SWITCH_DOWN_DEPTH_OFFSET];
            diveLog.DiveLogHeader.O2SensorMode = logData[offset + HEADER_O2_SENSOR_MODE_OFFSET];
            // Two bytes high first, combined with +. For example, 0x03, 0xF5 gives 1013.
            diveLog.DiveLogHeader.SurfacePressure = (logData[offset + HEADER_SURFACE_PRESSURE_1ST_BYTE_OFFSET] << 8) + logData[offset + HEADER_SURFACE_PRESSURE_2ND_BYTE_OFFSET];
            // The serial number is four bytes summed high first. Each byte sits in its own bit
            // range, so summing matches OR-ing. For example, 00 01 E2 40 gives 123456.
            diveLog.DiveLogHeader.ComputerSerialNumber = (uint)((logData[offset + HEADER_SERIAL_NUMBER_1ST_BYTE_OFFSET] << 24) + (logData[offset + HEADER_SERIAL_NUMBER_2ND_BYTE_OFFSET] << 16) + (logData[offset + HEADER_SERIAL_NUMBER_3RD_BYTE_OFFSET] << 8) + logData[offset + HEADER_SERIAL_NUMBER_4TH_BYTE_OFFSET]);
            // Two bytes high first. For example, 0x00, 0x07 gives 7. Bytes 22-29 of this record
            // are not read.
            diveLog.DiveLogHeader.DiveAutoIncValue = (logData[offset + DIVE_AUTO_INC_VALUE_1ST_BYTE_OFFSET] << 8) + (logData[offset + DIVE_AUTO_INC_VALUE_2ND_BYTE_OFFSET]);

            return diveLog;
        }
        /// <summary>
        /// Opening record 2 holds the error flags and acks, product version, deco model and PPO2
        /// limits. Each flags or acks list is rebuilt from scratch here, so parsing the record
        /// again does not stack up entries.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord2(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogHeader diveLogHeader = diveLog.DiveLogHeader;

            diveLogHeader.ErrorFlags0 = new List<bool>();
            // The flags are decoded one byte at a time, in the order the four bytes appear.
            diveLogHeader.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_1ST_BYTE_OFFSET));
            diveLogHeader.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_2ND_BYTE_OFFSET));
            diveLogHeader.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_3RD_BYTE_OFFSET));
            diveLogHeader.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_4TH_BYTE_OFFSET));

            // Flags 1 is rebuilt the same way from bytes 5-8.
            diveLogHeader.ErrorFlags1 = new List<bool>();
            diveLogHeader.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_1ST_BYTE_OFFSET));
            diveLogHeader.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_2ND_BYTE_OFFSET));
            diveLogHeader.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_3RD_BYTE_OFFSET));
            diveLogHeader.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_4TH_BYTE_OFFSET));

            // Acks 0 comes from bytes 9-12.
            diveLogHeader.ErrorAcks0 = new List<bool>();
            diveLogHeader.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_1ST_BYTE_OFFSET));
            diveLogHeader.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_2ND_BYTE_OFFSET));
            diveLogHeader.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_3RD_BYTE_OFFSET));
            diveLogHeader.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_4TH_BYTE_OFFSET));

            // Acks 1 comes from bytes 13-16, which completes the four groups.
            diveLogHeader.ErrorAcks1 = new List<bool>();
            diveLogHeader.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_1ST_BYTE_OFFSET));
            diveLogHeader.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_2ND_BYTE_OFFSET));
            diveLogHeader.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_3RD_BYTE_OFFSET));
            diveLogHeader.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_4TH_BYTE_OFFSET));

            // The product version is one raw byte at 17.
            diveLogHeader.ProductVersion = logData[offset + PRODUCT_VERSION_OFFSET];
            // The deco model read here decides how every later dive sample reads bytes 24 and 25.
            diveLogHeader.DecoModel = logData[offset + HEADER_DECO_MODEL];

            // The conservatism byte is stored raw in the header.
            diveLogHeader.VpmbConservatism = logData[offset + HEADER_VPMB_CONSERVATISM];
            // Any non-zero byte means enabled, so both 1 and 255 give true.
            diveLogHeader.SolenoidDepthCompensation = (logData[offset + HEADER_SOLENOID_DEPTH_COMPENSATION]) != 0 ? true : false;
            diveLogHeader.OcMinimumPPO2 = logData[offset + HEADER_OCSC_MINIMUM_PPO2] / 100;
            diveLogHeader.OcMaximumPPO2 = logData[offset + HEADER_OCSC_MAXIMUM_PPO2] / 100;
            diveLogHeader.OcDecoPPO2 = logData[offset + HEADER_OCSC_DECO_PPO2] / 100;
            diveLogHeader.CcMinimumPPO2 = logData[offset + HEADER_CC_MINIMUM_PPO2] / 100;
            diveLogHeader.CcMaximumPPO2 = logData[offset + HEADER_CC_MAXIMUM_PPO2] / 100;
            diveLogHeader.SensorDisplay = logData[offset + HEADER_SENSOR_DISPLAY];
            // This follows the same non-zero rule as above.
            diveLogHeader.DecoViolatedDisplayed = logData[offset + HEADER_DECO_VIOLATED_MESSAGE] != 0;
            diveLogHeader.LastStopDepth = logData[offset + HEADER_LAST_STOP_DEPTH];
            // Two bytes high first. For example, 0x00, 0x3C gives 60.
            diveLogHeader.EndDiveDelay = (logData[offset + HEADER_END_DIVE_DELAY_1ST_BYTE_OFFSET] << 8) + (logData[offset + HEADER_END_DIVE_DELAY_2ND_BYTE_OFFSET]);
            diveLogHeader.ClockFormat = logData[offset + HEADER_CLOCK_FORMAT];
            diveLog.DiveLogHeader = diveLogHeader;

            return diveLog;
        }
        /// <summary>
        /// Opening record 3 holds the display and salinity settings, sensor calibration and the CO2
        /// and temperature scrubber timers.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord3(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogHeader diveLogHeader = diveLog.DiveLogHeader;

            // Opening record 3 begins at byte 1, right after the type byte.
            diveLogHeader.TitleColor = logData[offset + HEADER_TITLE_COLOUR];
            // Any non-zero byte turns the option on.
            diveLogHeader.ShowOCOnlyPPO2 = logData[offset + HEADER_SHOW_PPO2_IN_OC_MODE] != 0;
            // Two bytes high first. For example, 0x03, 0xFF gives 1023.
            diveLogHeader.Salinity = (logData[offset + HEADER_SALINITY_1ST_BYTE_OFFSET] << 8) + logData[offset + HEADER_SALINITY_2ND_BYTE_OFFSET];
            // Stored as a raw byte.
            diveLogHeader.Gfs = logData[offset + HEADER_GFS_VALUE];
            // The calibration byte uses the same per-sensor bit positions as the O2 status byte.
            diveLogHeader.Sensor1Calibrated = Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & O2_SENSOR_1_MASK);
            diveLogHeader.Sensor2Calibrated = Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & O2_SENSOR_2_MASK);
            diveLogHeader.Sensor3Calibrated = Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & O2_SENSOR_3_MASK);
            // Each calibration value is a 16-bit word high first. For example, 0x01, 0x2C gives
            // 300.
            diveLogHeader.Sensor1CalibrationValue = (logData[offset + HEADER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) + logData[offset + HEADER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET];
            diveLogHeader.Sensor2CalibrationValue = (logData[offset + HEADER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) + logData[offset + HEADER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET];
            diveLogHeader.Sensor3CalibrationValue = (logData[offset + HEADER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) + logData[offset + HEADER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET];
            // Three single raw bytes, one per sensor.
            diveLogHeader.Sensor1ADCOffset = logData[offset + HEADER_SENSOR_1_ADC_OFFSET];
            diveLogHeader.Sensor2ADCOffset = logData[offset + HEADER_SENSOR_2_ADC_OFFSET];
            diveLogHeader.Sensor3ADCOffset = logData[offset + HEADER_SENSOR_3_ADC_OFFSET];
            // Four raw status bytes at 16-19, stored without interpretation.
            diveLogHeader.Co2TempEnabled = logData[offset + HEADER_RMS_TEMP_ENABLED];
            diveLogHeader.Co2TempWarmupFlags = logData[offset + HEADER_RMS_WARMUP_FLAGS];
            diveLogHeader.Co2TempReadyFlags = logData[offset + HEADER_RMS_READY_FLAGS];
            diveLogHeader.Co2TempScrubberState = logData[offset + HEADER_RMS_SCRUBBER_STATE];
            // Six counters read pairwise from bytes 20-31, each high byte first.
            diveLogHeader.Co2TempCurrentRct = System.Convert.ToInt32((logData[offset + HEADER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLogHeader.Co2TempCurrentRst = System.Convert.ToInt32((logData[offset + HEADER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLogHeader.Co2TempMinimumRct = System.Convert.ToInt32((logData[offset + HEADER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLogHeader.Co2TempMinimumRctDiveMinutes = System.Convert.ToInt32((logData[offset + HEADER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLogHeader.Co2TempMinimumRst = System.Convert.ToInt32((logData[offset + HEADER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLogHeader.Co2TempMinimumRstDiveMinutes = System.Convert.ToInt32((logData[offset + HEADER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader = diveLogHeader;

            return diveLog;
        }
        /// <summary>
        /// Opening record 4 holds the mode, battery details, log version, second error block and AI
        /// settings.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord4(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogHeader diveLogHeader = diveLog.DiveLogHeader;

            // Read first, because DiveSampleUnitSystem at the end of this method compares it with
            // AUTO_GAUGE_MODE.
            diveLogHeader.Mode = logData[offset + HEADER_O2_DECOMPRESSION_MODE];
            diveLogHeader.Co2TempGender = logData[offset + HEADER_REVO_CO2_TEMP_GENDER];
            // A 16-bit word high first, stored unscaled.
            diveLogHeader.Co2TempWeight = System.Convert.ToInt32((logData[offset + HEADER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET]);
            // The battery value is in hundredths of a volt. For example, 0x0172 (370) gives 3.70
            // V.
            diveLogHeader.InternalBatteryVoltage_d100 = UnitFormatter.Round2DecimalPlaces((logData[offset + HEADER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET]) * 0.01f);
            // Any non-zero byte means a gauge is available.
            diveLogHeader.BatteryGuageAvailable = (logData[offset + HEADER_BATTERY_GUAGE_AVAILABLE]) != 0 ? true : false;
            diveLogHeader.BatteryPercentage = logData[offset + HEADER_BATTERY_PERCENTAGE];
            diveLogHeader.BatteryType = logData[offset + HEADER_BATTERY_TYPE];
            diveLogHeader.BatterySetting = logData[offset + HEADER_BATTERY_TYPE_SETTING];
            // The warning and critical levels are stored as unscaled 16-bit words.
            diveLogHeader.BatteryWarningLevel = System.Convert.ToInt32((logData[offset + HEADER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET]);
            diveLogHeader.BatteryCriticalLevel = System.Convert.ToInt32((logData[offset + HEADER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET]);
            diveLogHeader.HSI_Trim_Location = logData[offset + HEADER_HSI_TRIM_LOCATION_SETTING];
            diveLogHeader.LogVersion = logData[offset + HEADER_LOG_VERSION];
            // The log version is copied into the FinalLog, like the firmware version, for logs
            // with no final record.
            diveLog.FinalLog.LogVersion = diveLogHeader.LogVersion;
            // A 16-bit word high first at 17-18.
            diveLogHeader.GasState = (logData[offset + HEADER_GAS_STATE_1ST_BYTE_OFFSET] << 8) | logData[offset + HEADER_GAS_STATE_2ND_BYTE_OFFSET];
            diveLogHeader.TempUnitSystem = logData[offset + HEADER_CURRENT_TEMPERATURE_UNITS];
            // Rebuilt like the record 2 lists: flags from bytes 20-23 here, and acks from 24-27
            // below.
            diveLogHeader.ErrorFlags2 = new List<bool>();
            diveLogHeader.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_1ST_BYTE_OFFSET));
            diveLogHeader.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_2ND_BYTE_OFFSET));
            diveLogHeader.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_3RD_BYTE_OFFSET));
            diveLogHeader.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_4TH_BYTE_OFFSET));
            diveLogHeader.ErrorAcks2 = new List<bool>();
            diveLogHeader.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_1ST_BYTE_OFFSET));
            diveLogHeader.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_2ND_BYTE_OFFSET));
            diveLogHeader.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_3RD_BYTE_OFFSET));
            diveLogHeader.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_4TH_BYTE_OFFSET));
            // The AI mode set here is passed to every dive sample and extension parsed after this
            // record.
            diveLogHeader.AI_Mode = logData[offset + HEADER_AI_MODE];
            diveLogHeader.GTR_Mode = logData[offset + HEADER_GTR_MODE];
            diveLogHeader.AI_Unit = logData[offset + HEADER_AI_UNIT];
            // Byte 31 is stored raw as Oem.
            diveLogHeader.Oem = logData[offset + HEADER_OEM];
            // Depends on Mode from this record and DepthUnitSystem from opening record 0. Record 0
            // must come first, or the fallback takes whatever unit value the header held.
            diveLogHeader.DiveSampleUnitSystem = diveLogHeader.Mode == (int)PnfNativeDiveMode.AUTO_GAUGE_MODE ? (int)CalraTo.SettingDefinitions.LengthUnits.DepthM : diveLogHeader.DepthUnitSystem;
            diveLog.DiveLogHeader = diveLogHeader;

            return diveLog;
        }
        /// <summary>
        /// Opening record 5 holds the tank settings for T1 and T2, the sample rate, time zone,
        /// daylight saving and language.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord5(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Opening record 5 writes the T1 and T2 entries first, then the sample rate and locale
            // bytes.
            DiveLogHeader diveLogHeader = diveLog.DiveLogHeader;

            // The three serial bytes are written last byte first. For example, bytes 12 34 56 give
            // "563412".
            diveLogHeader.AI_T1_SerialNumber =
                logData[offset + HEADER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +//big endian..
                logData[offset + HEADER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + HEADER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);

            // The tank words are 16-bit high first and unscaled. For example, 0x0B, 0xB8 gives
            // 3000.
            diveLogHeader.AI_T1_TankSize = (logData[offset + HEADER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET] << 8) + logData[offset + HEADER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET];
            diveLogHeader.AI_T1_MaxPressure = (logData[offset + HEADER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8) + logData[offset + HEADER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET];
            diveLogHeader.AI_T1_ReservePressure = (logData[offset + HEADER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8) + logData[offset + HEADER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET];
            diveLogHeader.AI_T2_SerialNumber =
                logData[offset + HEADER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +//big endian..
                logData[offset + HEADER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + HEADER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);

            // T2 repeats T1's layout nine bytes later, at 10-18.
            diveLogHeader.AI_T2_TankSize = (logData[offset + HEADER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET] << 8) + logData[offset + HEADER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET];
            diveLogHeader.AI_T2_MaxPressure = (logData[offset + HEADER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8) + logData[offset + HEADER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET];
            diveLogHeader.AI_T2_ReservePressure = (logData[offset + HEADER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8) + logData[offset + HEADER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET];
            // The interval in milliseconds that sets every sample's time. If it is 0, all samples
            // get time 0.
            diveLogHeader.SampleRateMs = System.Convert.ToInt32((logData[offset + SAMPLE_RATE_OFFSET_1ST_BYTE] << 8) + (logData[offset + SAMPLE_RATE_OFFSET_2ND_BYTE]));
            // Built from int shifts, so a set top bit gives a negative offset in minutes.
            diveLogHeader.TimeZoneOffsetInMinutes = (logData[offset + TIME_ZONE_OFFSET_BYTE_1] << 24) | (logData[offset + TIME_ZONE_OFFSET_BYTE_2] << 16) | (logData[offset + TIME_ZONE_OFFSET_BYTE_3] << 8) | logData[offset + TIME_ZONE_OFFSET_BYTE_4];
            diveLogHeader.DayLightSavings = logData[offset + DAYLIGHT_SAVINGS] > 0;
            // Bytes 19-22 and 25 of this record are not read.
            diveLogHeader.Language = logData[offset + HEADER_LANGUAGE];
            diveLog.DiveLogHeader = diveLogHeader;

            return diveLog;
        }
        /// <summary>
        /// Opening record 6 holds the stack and on-time counters, the alert settings, T1 and T2
        /// names and flags, and the T3 pressures.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord6(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogHeader diveLogHeader = diveLog.DiveLogHeader;

            // 16-bit seconds, high first. For example, 0x0E, 0x10 gives 3600.
            diveLogHeader.TotalStackTimeInSeconds = System.Convert.ToInt32((logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8) | logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLogHeader.RemainingStackTimeInSeconds = System.Convert.ToInt32((logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8) | logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            // The submode is a single raw byte.
            diveLogHeader.OCRecSubMode = System.Convert.ToInt32(logData[offset + OC_REC_SUBMODE_OFFSET]);
            // Four bytes high first. For example, 00 01 51 80 gives 86400.
            diveLogHeader.TotalOnTimeInSeconds = System.Convert.ToInt32((logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_1] << 24) | (logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_2] << 16) | (logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_3] << 8) | logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_4]);
            // The enable bytes are kept as ints, so the raw value survives instead of being
            // reduced to true or false.
            diveLogHeader.DepthAlertEnabled = System.Convert.ToInt32(logData[offset + DEPTH_ALERT_ENABLED_OFFSET]);
            // The depth alert is in tenths. For example, 0x01F4 (500) gives 50.0.
            diveLogHeader.DepthAlertValue = System.Convert.ToInt32((logData[offset + DEPTH_ALERT_VALUE_OFFSET_BYTE_1] << 8) | logData[offset + DEPTH_ALERT_VALUE_OFFSET_BYTE_2]) * 0.1f;
            diveLogHeader.TimeAlertEnabled = System.Convert.ToInt32(logData[offset + TIME_ALERT_ENABLED_OFFSET]);
            // The time alert value is a 16-bit minute count.
            diveLogHeader.TimeAlertValueInMinutes = System.Convert.ToInt32((logData[offset + TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8) | logData[offset + TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            diveLogHeader.LowNdlAlertEnabled = System.Convert.ToInt32(logData[offset + LOW_NDL_ENABLED_OFFSET]);
            diveLogHeader.LowNdlAlertValueInMinutes = System.Convert.ToInt32((logData[offset + LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8) | logData[offset + LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            // Any non-zero byte marks the tank as on.
            diveLogHeader.AI_T1_On = logData[offset + BLOCK6_AI_T1_ON] != 0 ? true : false;
            // The name comes from bytes 20-21. ParseAsciiToString gets the record offset plus the
            // first and last positions.
            diveLogHeader.AI_T1_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK6_AI_T1_NAME_OFFSET_BYTE_1, BLOCK6_AI_T1_NAME_OFFSET_BYTE_2);
            diveLogHeader.AI_T2_On = logData[offset + BLOCK6_AI_T2_ON] != 0 ? true : false;
            diveLogHeader.AI_T2_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK6_AI_T2_NAME_OFFSET_BYTE_1, BLOCK6_AI_T2_NAME_OFFSET_BYTE_2);
            // T3's serial uses the same reversed byte order as T1 and T2.
            diveLogHeader.AI_T3_SerialNumber =
                logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_3].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_2].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_1].ToString(HEXADECIMAL_FORMAT);
            // Only the first byte offset is passed. ParseWord reads both bytes from there.
            diveLogHeader.AI_T3_MaxPressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK6_AI_T3_RATED_PRESSURE_BYTE_1);
            // The reserve word starts at byte 30.
            diveLogHeader.AI_T3_ReservePressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK6_AI_T3_RESERVE_PRESSURE_BYTE_1);

            diveLog.DiveLogHeader = diveLogHeader;

            return diveLog;
        }
        /// <summary>
        /// Opening record 7 holds the T3 and T4 settings, sidemount pressure, the third error block
        /// and the extended-sample indicator.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord7(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogHeader diveLogHeader = diveLog.DiveLogHeader;

            // Any non-zero byte marks T3 as on.
            diveLogHeader.AI_T3_On = logData[offset + BLOCK7_AI_T3_ON] != 0 ? true : false;
            // The T3 name is bytes 2-3 of record 7.
            diveLogHeader.AI_T3_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK7_AI_T3_NAME_OFFSET_BYTE_1, BLOCK7_AI_T3_NAME_OFFSET_BYTE_2);
            diveLogHeader.AI_T4_SerialNumber =
                logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_3].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_2].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_1].ToString(HEXADECIMAL_FORMAT);
            // ParseWord reads the rated pressure from byte 7 and the reserve from byte 9.
            diveLogHeader.AI_T4_MaxPressure = (int)ParsingUtil.ParseWord(logData, (offset + BLOCK7_AI_T4_RATED_PRESSURE_BYTE_1));
            diveLogHeader.AI_T4_ReservePressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK7_AI_T4_RESERVE_PRESSURE_BYTE_1);
            // T4's on byte sits after its pressures, unlike T1 and T2, whose on byte comes first.
            diveLogHeader.AI_T4_On = logData[offset + BLOCK7_AI_T4_ON] != 0 ? true : false;
            diveLogHeader.AI_T4_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK7_AI_T4_NAME_OFFSET_BYTE_1, BLOCK7_AI_T4_NAME_OFFSET_BYTE_2);
            // The sidemount word starts at byte 14.
            diveLogHeader.SideMountSwitchPressure = (int)ParsingUtil.ParseWord(logData, (offset + BLOCK7_SIDEMOUNT_SWITCH_PRESSURE_BYTE_1));
            // Appends to the header's existing ErrorFlags3 list instead of creating a new one, so
            // that list must already exist. Parsing the record twice adds the bits again.
            diveLogHeader.ErrorFlags3.AddRange(DiveLogUtil.getErrorCodes(logData, offset + BLOCK7_ERROR_FLAGS3_BYTE_1));
            diveLogHeader.ErrorAcks3.AddRange(DiveLogUtil.getErrorCodes(logData, offset + BLOCK7_ERROR_ACKS3_BYTE_1));
            // Stored as read. The record loop handles extension records whether or not this is
            // set.
            diveLogHeader.ExtendedDiveSampleIndicator = logData[offset + BLOCK7_EXTENDED_DIVE_SAMPLES_INDICATOR];
            uint vibrationEnabled = logData[offset + BLOCK7_VIBRATION_ENABLED];

            diveLog.DiveLogHeader = diveLogHeader;

            return diveLog;
        }
        /// <summary>
        /// Opening record 8 is decoded into locals only. The header is reassigned unchanged.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord8(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogHeader diveLogHeader = diveLog.DiveLogHeader;

            string partNumber = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK8_PART_NUMBER_1, BLOCK8_PART_NUMBER_8);
            uint displayScreenModel = logData[offset + BLOCK8_DISPLAY_SCREEN_MODEL];
            uint mcuModel = logData[offset + BLOCK8_MCU_MODEL];

            diveLog.DiveLogHeader = diveLogHeader;

            return diveLog;
        }
        /// <summary>
        /// Decodes one 32-byte dive sample. The time is given by the caller, and the deco model
        /// picks how bytes 24 and 25 are read.
        /// </summary>
        private DiveLogSample parseDiveSample(byte[] logData, uint offset, int time, int headerAiMode, int headerDecoModel)
        {

            // A new object for each record, so a later extension record modifies only this one.
            DiveLogSample diveLogSample = new DiveLogSample();

            // The caller computes the time, so this method depends on no list state.
            diveLogSample.Time = time;
            // Fixed at 0 rather than read from byte 0, which is always type 1 on this path.
            diveLogSample.DiveSampleIdentifier = 0;
            // Depth is in tenths. For example, 0x01F4 (500) gives 50.0.
            diveLogSample.Depth =
                Convert.ToInt32((logData[offset + DEPTH_1ST_BYTE_OFFSET] << 8) | logData[offset + DEPTH_2ND_BYTE_OFFSET]) * 0.1f;
            // A 16-bit word stored unscaled, unlike Depth. Its zero test below decides how byte 10
            // is read.
            diveLogSample.NextStopDepth =
                Convert.ToInt32((logData[offset + NEXTSTOPDEPTH_1ST_BYTE_OFFSET] << 8) | logData[offset + NEXTSTOPDEPTH_2ND_BYTE_OFFSET]);
            // Time to surface is a 16-bit word high first, unscaled.
            diveLogSample.TimeToSurface =
                Convert.ToInt32((logData[offset + TIMETOSURFACE_1ST_BYTE_OFFSET] << 8) | logData[offset + TIMETOSURFACE_2ND_BYTE_OFFSET]);
            // PPO2 is in hundredths. For example, 130 gives 1.30.
            diveLogSample.AveragePPO2 =
                logData[offset + AVERAGEPPO2_OFFSET] * 0.01f;
            // O2 and He are whole-percent bytes 8 and 9. For example, 21 and 35.
            diveLogSample.CurrentGasO2Percent = logData[offset + CURRENTGASO2PERCENT_OFFSET];
            diveLogSample.CurrentGasHePercent = logData[offset + CURRENTGASHEPERCENT_OFFSET];
            // Bits of the gas byte: 0 switch needed, 1 external PPO2, 2 setpoint type, 3 circuit
            // switch, 4 circuit mode, 5 CCR mode, and 6-7 solenoid count. For example, 0x53 sets
            // bits 0, 1 and 4 and gives a count of 1.
            diveLogSample.GasSwitchNeeded = Convert.ToBoolean(logData[offset + GAS_OFFSET] & GASSWITCH_MASK);
            // Each flag is the gas byte shifted right by its bit position and masked with 1.
            diveLogSample.ExternalPPO2 = (int)((logData[offset + GAS_OFFSET] >> 1) & EXTERNALPPO2_MASK);
            diveLogSample.SetPointType = (int)((logData[offset + GAS_OFFSET] >> 2) & SETPOINTTYPE_MASK);
            // The top two bits give the count. For example, 0xC0 >> 6 gives 3.
            diveLogSample.SolenoidFiredCount = (int)((logData[offset + GAS_OFFSET] >> 6) & SOLENOIDFIREDCOUNT_MASK);
            // The raw byte is used with no conversion, unlike free-dive samples, which convert
            // from tenths of a degree.
            diveLogSample.WaterTemperature = logData[offset + WATERTEMPERATURE_OFFSET];
            diveLogSample.CircuitSwitchType = Convert.ToInt32((logData[offset + GAS_OFFSET] >> 3) & CIRCUIT_MASK);
            diveLogSample.CircuitSwitchType = (int)((logData[offset + GAS_OFFSET] >> 3) & CIRCUIT_MASK);
            // Bits 4 and 5 give circuit mode and CCR mode, each 0 or 1.
            diveLogSample.CircuitMode = (int)((logData[offset + GAS_OFFSET] >> 4) & CIRCUIT_MASK);
            diveLogSample.CcrMode = (int)((logData[offset + GAS_OFFSET] >> 5) & CIRCUIT_MASK);
            // The millivolt readings are single bytes 13, 15 and 16, so each lies in 0-255.
            diveLogSample.Sensor1Millivolts = logData[offset + SENSOR1MILLIVOLTS_OFFSET];
            diveLogSample.Sensor2Millivolts = logData[offset + SENSOR2MILLIVOLTS_OFFSET];
            diveLogSample.Sensor3Millivolts = logData[offset + SENSOR3MILLIVOLTS_OFFSET];
            //if no ndl then we should show the ndl value in the bottom display
            if (diveLogSample.NextStopDepth == 0)
            {
                // Byte 10 holds two things. With no stop depth it is the no-deco limit, otherwise
                // the next stop's time. Only one of the two fields is set per sample.
                diveLogSample.CurrentNoDecoLimit = logData[offset + CURRENTNODECOLIMIT_OFFSET];
            }
            else
            {
                diveLogSample.NextStopTime = logData[offset + CURRENTNODECOLIMIT_OFFSET];
            }
            // A single byte, so the percentage lies in 0-255 as stored.
            diveLogSample.BatteryPercentRemaining = Convert.ToInt32(logData[offset + BATTERY_PERCENT_REMAINING_OFFSET]);
            // Kept raw here, while opening record 0 divides its setpoints by 100.
            diveLogSample.CurrentPPO2SetPoint = logData[offset + CURRENTPPO2SETPOINT_OFFSET];
            // The CNS byte at 23 is stored unscaled.
            diveLogSample.CentralNervousSystemPercentage = logData[offset + CENTRALNERVOUSSYSTEMPERCENTAGE_OFFSET];

            // Hundredths of a volt, the same scale as opening record 4.
            diveLogSample.BatteryVoltage = (logData[offset + BATTERYVOLTAGE_OFFSET_MSB] << 8 | logData[offset + BATTERYVOLTAGE_OFFSET_LSB]) / 100f;

            // Under the GF model, bytes 24 and 25 are read as whole and hundredth parts. For
            // example, 12 and 50 give 12 - 0.50 = 11.5. Other models read them as the raw ceiling
            // and GF99.
            if (headerDecoModel == (int)DecoModel.DECO_MODEL_GF)//PNF GF99 Calculation
            {
                byte decoCeilingOffset = logData[offset + DECOCEILING_OFFSET];
                float gf99Offset = ((float)logData[offset + GF99_OFFSET]) / 100;
                diveLogSample.SafeAscentDepth = decoCeilingOffset - gf99Offset;
            }
            else
            {
                // Non-GF models keep both raw bytes and leave SafeAscentDepth at its default.
                diveLogSample.DecoCeiling = logData[offset + DECOCEILING_OFFSET];
                diveLogSample.Gf99 = logData[offset + GF99_OFFSET];
            }

            // Two bytes high first. For example, 0x00, 0x0F gives 15.
            diveLogSample.AtPlusFive = Convert.ToInt32((logData[offset + ATPLUSFIVE_1ST_BYTE_OFFSET] << 8) + logData[offset + ATPLUSFIVE_2ND_BYTE_OFFSET]);
            // Byte 22 is stored as an int and also handed to ParseGasTimeMessage.
            diveLogSample.WAISensorGasTimeRemaining = System.Convert.ToInt32(logData[offset + WAI_GAS_TIME_REMAIN_SENSOR_OFFSET]);
            diveLogSample.gasTimeData = DiveLogUtil.ParseGasTimeMessage(diveLogSample.WAISensorGasTimeRemaining);

            // Sensor 0 is in bytes 28-29 and sensor 1 in bytes 20-21. Each 16-bit word carries
            // battery bits and pressure together.
            int sensorData = System.Convert.ToInt32(logData[offset + WAI_SENSOR_0_1ST_BYTE_OFFSET] << 8 | logData[offset + WAI_SENSOR_0_2ND_BYTE_OFFSET]);
            // One word feeds three views: ParseTankMessage's decoding, the battery bits and the
            // doubled pressure.
            diveLogSample.sensor0_data = DiveLogUtil.ParseTankMessage(sensorData);
            diveLogSample.WAISensor0Battery = WAIExtractBattery(sensorData);
            diveLogSample.WAISensor0Pressure = WAIExtractPressure(sensorData);

            // Sensor 1 goes through the same three decoders, using bytes 20-21.
            sensorData = System.Convert.ToInt32(logData[offset + WAI_SENSOR_1_1ST_BYTE_OFFSET] << 8 | logData[offset + WAI_SENSOR_1_2ND_BYTE_OFFSET]);
            diveLogSample.sensor1_data = DiveLogUtil.ParseTankMessage(sensorData);
            diveLogSample.WAISensor1Battery = WAIExtractBattery(sensorData);
            diveLogSample.WAISensor1Pressure = WAIExtractPressure(sensorData);

            // Sensors 2 and 3 come with the sample extension record
            sensorData = 0xFFEF;
            // The fixed word goes through the same decoders, so sensors 2 and 3 hold values even
            // when no extension record follows.
            diveLogSample.sensor2_data = DiveLogUtil.ParseTankMessage(sensorData);
            diveLogSample.WAISensor2Battery = WAIExtractBattery(sensorData);
            diveLogSample.WAISensor2Pressure = WAIExtractPressure(sensorData);

            sensorData = 0xFFEF;
            diveLogSample.sensor3_data = DiveLogUtil.ParseTankMessage(sensorData);
            diveLogSample.WAISensor3Battery = WAIExtractBattery(sensorData);
            diveLogSample.WAISensor3Pressure = WAIExtractPressure(sensorData);

            // Bytes 30-31 high first form one word that is both decoded and scaled below.
            int sacData = System.Convert.ToInt32(logData[offset + RESPIRATORY_MINUTE_VOLUME_1ST_BYTE_OFFSET] << 8 | logData[offset + RESPIRATORY_MINUTE_VOLUME_2ND_BYTE_OFFSET]);
            diveLogSample.sac_data = DiveLogUtil.ParseSacMessage(sacData);
            // The SAC word is in hundredths. For example, 1250 gives 12.50.
            diveLogSample.SAC = sacData * 0.01f;

            return diveLogSample;
        }

        /// <summary>
        /// Keeps the top four bits in place without shifting. For example, 0xA123 gives 0xA000, not
        /// 0xA.
        /// </summary>
        private static int WAIExtractBattery(int sensorRangeData)
        {
            return sensorRangeData & 0xF000;
        }

        /// <summary>
        /// The low 12 bits doubled, so the result ranges from 0 to 8190 in steps of 2. For example,
        /// 0x123 (291) gives 582.
        /// </summary>
        private static int WAIExtractPressure(int sensorRangeData)
        {
            return (sensorRangeData & 0x0FFF) * 2; // NB: x2 to capture unit resolution
        }
        /// <summary>
        /// Changes the sample passed in and returns the same object. Existing sensor 0 and 1 values
        /// and all other fields stay as they are.
        /// </summary>
        static DiveLogSample ParseSampleExtension(byte[] logData, uint offset, int headerAiMode, DiveLogSample diveLogSample)
        {
            // Sensor 2's word is bytes 1-2 high first, decoded with the same three calls
            // parseDiveSample uses for sensors 0 and 1.
            int sample_ext = System.Convert.ToInt32(logData[offset + 1] << 8 | logData[offset + 2]);
            diveLogSample.sensor2_data = DiveLogUtil.ParseTankMessage(sample_ext);
            diveLogSample.WAISensor2Battery = WAIExtractBattery(sample_ext);
            diveLogSample.WAISensor2Pressure = WAIExtractPressure(sample_ext);

            // Sensor 3's word is bytes 3-4, decoded the same way, replacing the fixed word the
            // dive sample set.
            sample_ext = System.Convert.ToInt32(logData[offset + 3] << 8 | logData[offset + 4]);
            diveLogSample.sensor3_data = DiveLogUtil.ParseTankMessage(sample_ext);
            diveLogSample.WAISensor3Battery = WAIExtractBattery(sample_ext);
            diveLogSample.WAISensor3Pressure = WAIExtractPressure(sample_ext);
            // The HP words come from bytes 5-6 and 7-8 through the helpers below, each doubled and
            // then cast to int.
            diveLogSample.HpDilPressure = (int)Pnf14_GetHpDilPressure(logData, offset);
            diveLogSample.HpO2Pressure = (int)Pnf14_GetHpO2Pressure(logData, offset);

            return diveLogSample;
        }
        /// <summary>
        /// The HP words are doubled, like the tank pressures. For example, 1500 gives 3000.
        /// </summary>
        private static uint Pnf14_GetHpDilPressure(byte[] dataBytes, uint offset = 0)
        {
            return ParseWord(dataBytes, offset + SAMPLE_EXT_HPDIL_1ST_BYTE_OFFSET) * 2;
        }
        /// <summary>
        /// Same as the diluent helper, but from bytes 7-8. For example, a word of 100 gives 200.
        /// </summary>
        private static uint Pnf14_GetHpO2Pressure(byte[] dataBytes, uint offset = 0)
        {
            return ParseWord(dataBytes, offset + SAMPLE_EXT_HPO2_1ST_BYTE_OFFSET) * 2;
        }
        /// <summary>
        /// Up to four 8-byte subsamples sit in one 32-byte record. It stops early at the first
        /// subsample whose first byte is not the free-dive type, so the whole record only counts
        /// when the later slots repeat that byte.
        /// </summary>
        private IEnumerable<DiveLogSample> parseFreeDiveSample(byte[] logData, uint startingOffset, int startingTime, int sampleRate, int headingTemperatureUnit)
        {
            // Four 8-byte slots exactly cover one 32-byte record, so the loop stays inside it.
            uint subSampleSize = 8;
            // recordOffset walks the slots, while startingOffset stays at the record start.
            uint recordOffset = startingOffset;
            List<DiveLogSample> data = new List<DiveLogSample>();
            for (int i = 0; i < 4; i++)
            {
                // The first slot always passes, because the dispatcher matched type 2 at this
                // byte. For example, a record whose third slot starts with 0 gives two subsamples.
                if (logData[recordOffset] != LOG_RECORD_TYPE_FREEDIVE_SAMPLE)
                    break;
                // Only Time, Depth, WaterTemperature, AscentRate and BatteryVoltage are set. Other
                // fields keep their defaults.
                DiveLogSample fd = new DiveLogSample();
                // The subsamples are spaced one sample period apart from the starting time. For
                // example, a start of 6000 with 1000 ms gives 6000, 7000, 8000 and 9000.
                fd.Time = startingTime + (i * sampleRate);
                // The depth is stored unscaled, while dive sample depth is divided by ten.
                fd.Depth = Convert.ToInt32((logData[recordOffset + DEPTH_1ST_BYTE_OFFSET] << 8) | logData[recordOffset + DEPTH_2ND_BYTE_OFFSET]);
                // The temperature is in tenths of a °C, converted to the unit derived from the
                // header's unit system value passed in, then truncated to int. For example, 215
                // gives 21.5 °C before conversion.
                fd.WaterTemperature = (int)UnitConverter.ConvertTemperature(Convert.ToInt32((logData[recordOffset + 3] << 8) | logData[recordOffset + 4]) / 10f, CalraTo.SettingDefinitions.TemperatureUnits.Celcius, Settings.ToTemperatureUnits((CalraTo.SettingDefinitions.LengthUnits)headingTemperatureUnit));
                // A signed 16-bit word in tenths. For example, 0xFF9C gives -100 and so -10.0.
                fd.AscentRate = (short)((logData[recordOffset + 5] << 8) | logData[recordOffset + 6]) / 10f;

                // Tenths of a volt. For example, 37 gives 3.7.
                fd.BatteryVoltage = logData[recordOffset + 7] / 10f;

                data.Add(fd);
                // Each slot lays out type at 0, depth at 1-2, temperature at 3-4, ascent at 5-6
                // and voltage at 7.
                recordOffset += subSampleSize;
            }
            // Returned in slot order, so the caller's AddRange keeps the subsamples chronological.
            return data;
        }

        /// <summary>
        /// Closing record 0 holds the dive summary: max depth, duration, battery, CNS, end
        /// timestamp, sensor status, setpoints and the first gas entries.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord0(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Fields are written on the footer object the log holds, and nothing is reassigned.
            // Bytes 1-3 of this record are not read.
            DiveLogFooter diveLogFooter = diveLog.DiveLogFooter;

            diveLogFooter.DiveNumber = 0;// only to be set in metadata processing, because that's the dive number the device will have automatically assigned 
            // Max depth in tenths, the same scale as sample depth.
            diveLogFooter.MaxDiveDepth = Convert.ToInt32((logData[offset + FOOTER_MAX_DIVE_DEPTH_1ST_BYTE] << 8) | logData[offset + FOOTER_MAX_DIVE_DEPTH_2ND_BYTE]) * .1f;
            // A 20-bit duration, because only the low nibble of the first byte counts. For
            // example, 0x01, 0x02, 0x03 gives 66051 seconds.
            diveLogFooter.DiveTimeInSeconds = Convert.ToInt32((logData[offset + FOOTER_DIVE_TIME_OFFSET_3RD_BYTE] & 0xFF) + ((logData[offset + FOOTER_DIVE_TIME_OFFSET_2ND_BYTE] & 0xFF) << 8) + ((logData[offset + FOOTER_DIVE_TIME_OFFSET_1ST_BYTE] & 0x0F) << 16));
            // Tenths of a volt. For example, 38 gives 3.8.
            diveLogFooter.InternalBatteryVoltage = (logData[offset + FOOTER_INTERNAL_BATTERY_VOLTAGE_OFFSET]) * .1f;
            // Two bytes high first, unscaled.
            diveLogFooter.CnsPercent = Convert.ToInt32((logData[offset + FOOTER_CNS_PERCENT_OFFSET_1ST_BYTE] << 8) | logData[offset + FOOTER_CNS_PERCENT_OFFSET_2ND_BYTE]);
            // The end timestamp. applyMetaData shifts it by the same amount as the header start.
            diveLogFooter.Timestamp = (uint)((logData[offset + FOOTER_TIME_STAMP_OFFSET_1ST_BYTE] << 24) | (logData[offset + FOOTER_TIME_STAMP_OFFSET_2ND_BYTE] << 16) | (logData[offset + FOOTER_TIME_STAMP_OFFSET_3RD_BYTE] << 8) | logData[offset + FOOTER_TIME_STAMP_OFFSET_4TH_BYTE]);
            // The status bits follow the same layout as the opening record's status byte.
            diveLogFooter.O2Sensor1Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_1_MASK);
            diveLogFooter.O2Sensor2Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_2_MASK);
            diveLogFooter.O2Sensor3Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_3_MASK);
            // Hundredths. For example, 120 gives 1.20.
            diveLogFooter.LowPPO2Setpoint = logData[offset + FOOTER_LOW_PPO2_SET_POINT_OFFSET] / 100f;
            diveLogFooter.HighPPO2Setpoint = logData[offset + FOOTER_HIGH_PPO2_SET_POINT_OFFSET] / 100f;
            string firmwareVersion = "";
            // The footer firmware field is always an empty string. The firmware number comes only
            // from the opening record and the final record.
            diveLogFooter.FirmwareVersion = firmwareVersion;
            // The gas table sits in the same positions as opening record 0, bytes 20-31.
            diveLogFooter.OcGas0O2Percent = logData[offset + FOOTER_OC_GAS_0_O2PERCENT_OFFSET];
            diveLogFooter.OcGas1O2Percent = logData[offset + FOOTER_OC_GAS_1_O2PERCENT_OFFSET];
            diveLogFooter.OcGas2O2Percent = logData[offset + FOOTER_OC_GAS_2_O2PERCENT_OFFSET];
            diveLogFooter.OcGas3O2Percent = logData[offset + FOOTER_OC_GAS_3_O2PERCENT_OFFSET];
            diveLogFooter.OcGas4O2Percent = logData[offset + FOOTER_OC_GAS_4_O2PERCENT_OFFSET];
            diveLogFooter.CcGas0O2Percent = logData[offset + FOOTER_CC_GAS_0_O2PERCENT_OFFSET];
            diveLogFooter.CcGas1O2Percent = logData[offset + FOOTER_CC_GAS_1_O2PERCENT_OFFSET];
            diveLogFooter.CcGas2O2Percent = logData[offset + FOOTER_CC_GAS_2_O2PERCENT_OFFSET];
            diveLogFooter.CcGas3O2Percent = logData[offset + FOOTER_CC_GAS_3_O2PERCENT_OFFSET];
            diveLogFooter.CcGas4O2Percent = logData[offset + FOOTER_CC_GAS_4_O2PERCENT_OFFSET];
            diveLogFooter.OcGas0HePercent = logData[offset + FOOTER_OC_GAS_0_HEPERCENT_OFFSET];
            diveLogFooter.OcGas1HePercent = logData[offset + FOOTER_OC_GAS_1_HEPERCENT_OFFSET];
            return diveLog;
        }
        /// <summary>
        /// Closing record 1 follows opening record 1 for the He table, switch settings, sensor mode
        /// and surface pressure. It then reads gradient factors at 14-15 and signed rate words at
        /// 22-29, where opening record 1 has the serial and auto-increment value.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord1(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogFooter diveLogFooter = diveLog.DiveLogFooter;

            // He for OC gases 2-4 and CC gases 0-4 completes the footer's gas table.
            diveLogFooter.OcGas2HePercent = logData[offset + FOOTER_OC_GAS_2_HEPERCENT_OFFSET];
            diveLogFooter.OcGas3HePercent = logData[offset + FOOTER_OC_GAS_3_HEPERCENT_OFFSET];
            diveLogFooter.OcGas4HePercent = logData[offset + FOOTER_OC_GAS_4_HEPERCENT_OFFSET];
            diveLogFooter.CcGas0HePercent = logData[offset + FOOTER_CC_GAS_0_HEPERCENT_OFFSET];
            diveLogFooter.CcGas1HePercent = logData[offset + FOOTER_CC_GAS_1_HEPERCENT_OFFSET];
            diveLogFooter.CcGas2HePercent = logData[offset + FOOTER_CC_GAS_2_HEPERCENT_OFFSET];
            diveLogFooter.CcGas3HePercent = logData[offset + FOOTER_CC_GAS_3_HEPERCENT_OFFSET];
            diveLogFooter.CcGas4HePercent = logData[offset + FOOTER_CC_GAS_4_HEPERCENT_OFFSET];
            // The switch settings are stored raw.
            diveLogFooter.SwitchUpSetting = logData[offset + FOOTER_SWITCH_UP_SETTING_OFFSET];
            diveLogFooter.SwitchUpDepth = logData[offset + FOOTER_SWITCH_UP_DEPTH_OFFSET];
            diveLogFooter.SwitchDownSetting = logData[offset + FOOTER_SWITCH_DOWN_SETTING_OFFSET];
            diveLogFooter.SwitchDownDepth = logData[offset + FOOTER_SWITCH_DOWN_DEPTH_OFFSET];
            diveLogFooter.O2SensorMode = logData[offset + FOOTER_O2_SENSOR_MODE_OFFSET];
            // Raw bytes, with no scaling.
            diveLogFooter.GradientFactorLow = logData[offset + FOOTER_GRADIENT_FACTOR_LOW];
            diveLogFooter.GradientFactorHigh = logData[offset + FOOTER_GRADIENT_FACTOR_HIGH];
            // Two bytes high first. For example, 0x03, 0xF5 gives 1013.
            diveLogFooter.SurfacePressure = (logData[offset + FOOTER_SURFACE_PRESSURE_1ST_BYTE_OFFSET] << 8) + logData[offset + FOOTER_SURFACE_PRESSURE_2ND_BYTE_OFFSET];
            // The rate words are signed 16-bit. For example, 0xFF38 gives -200.
            diveLogFooter.MaxDescentMbarPerMinute = (short)((logData[offset + FOOTER_MAX_DESCENT_RATE_BYTE_1] << 8) | logData[offset + FOOTER_MAX_DESCENT_RATE_BYTE_2]);
            // Same signed rule as the max descent word. For example, 0x00, 0xC8 gives 200.
            diveLogFooter.AverageDescentMbarPerMinute = (short)((logData[offset + FOOTER_AVG_DESCENT_RATE_BYTE_1] << 8) | logData[offset + FOOTER_AVG_DESCENT_RATE_BYTE_2]);
            diveLogFooter.MaxAscentMbarPerMinute = (short)((logData[offset + FOOTER_MAX_ASCENT_RATE_BYTE_1] << 8) | logData[offset + FOOTER_MAX_ASCENT_RATE_BYTE_2]);
            diveLogFooter.AverageAscentMbarPerMinute = (short)((logData[offset + FOOTER_AVG_ASCENT_RATE_BYTE_1] << 8) | logData[offset + FOOTER_AVG_ASCENT_RATE_BYTE_2]);

            return diveLog;
        }
        /// <summary>
        /// Closing record 2 follows opening record 2 for the error groups and PPO2 limits. It reads
        /// no product version and leaves conservatism at 0.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord2(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogFooter diveLogFooter = diveLog.DiveLogFooter;

            // Rebuilt from bytes 1-4, one getErrorCodes call per byte.
            diveLogFooter.ErrorFlags0 = new List<bool>();
            diveLogFooter.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_1ST_BYTE_OFFSET));
            diveLogFooter.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_2ND_BYTE_OFFSET));
            diveLogFooter.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_3RD_BYTE_OFFSET));
            diveLogFooter.ErrorFlags0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_4TH_BYTE_OFFSET));

            // Flags 1 comes from bytes 5-8.
            diveLogFooter.ErrorFlags1 = new List<bool>();
            diveLogFooter.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_1ST_BYTE_OFFSET));
            diveLogFooter.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_2ND_BYTE_OFFSET));
            diveLogFooter.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_3RD_BYTE_OFFSET));
            diveLogFooter.ErrorFlags1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_4TH_BYTE_OFFSET));

            // Acks 0 comes from bytes 9-12.
            diveLogFooter.ErrorAcks0 = new List<bool>();
            diveLogFooter.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_1ST_BYTE_OFFSET));
            diveLogFooter.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_2ND_BYTE_OFFSET));
            diveLogFooter.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_3RD_BYTE_OFFSET));
            diveLogFooter.ErrorAcks0.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_4TH_BYTE_OFFSET));

            // Acks 1 comes from bytes 13-16.
            diveLogFooter.ErrorAcks1 = new List<bool>();
            diveLogFooter.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_1ST_BYTE_OFFSET));
            diveLogFooter.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_2ND_BYTE_OFFSET));
            diveLogFooter.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_3RD_BYTE_OFFSET));
            diveLogFooter.ErrorAcks1.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_4TH_BYTE_OFFSET));

            // Stored only in the footer. Sample parsing uses the header's deco model.
            diveLogFooter.DecoModel = logData[offset + FOOTER_DECO_MODEL];

            // The conservatism byte in this record is not read. The footer value is always 0.
            diveLogFooter.VpmbConservatism = 0;
            // Any non-zero byte means enabled.
            diveLogFooter.SolenoidDepthCompensation = (logData[offset + FOOTER_SOLENOID_DEPTH_COMPENSATION]) != 0 ? true : false;
            diveLogFooter.OcMinimumPPO2 = logData[offset + FOOTER_OCSC_MINIMUM_PPO2] / 100;
            diveLogFooter.OcMaximumPPO2 = logData[offset + FOOTER_OCSC_MAXIMUM_PPO2] / 100;
            diveLogFooter.OcDecoPPO2 = logData[offset + FOOTER_OCSC_DECO_PPO2] / 100;
            diveLogFooter.CcMinimumPPO2 = logData[offset + FOOTER_CC_MINIMUM_PPO2] / 100;
            diveLogFooter.CcMaximumPPO2 = logData[offset + FOOTER_CC_MAXIMUM_PPO2] / 100;
            diveLogFooter.SensorDisplay = logData[offset + FOOTER_SENSOR_DISPLAY];
            // Any non-zero byte gives true.
            diveLogFooter.DecoViolatedDisplayed = logData[offset + FOOTER_DECO_VIOLATED_MESSAGE] != 0;
            diveLogFooter.LastStopDepth = logData[offset + FOOTER_LAST_STOP_DEPTH];
            // Two bytes high first, combined with +.
            diveLogFooter.EndDiveDelay = (logData[offset + FOOTER_END_DIVE_DELAY_1ST_BYTE_OFFSET] << 8) + (logData[offset + FOOTER_END_DIVE_DELAY_2ND_BYTE_OFFSET]);
            diveLogFooter.ClockFormat = logData[offset + FOOTER_CLOCK_FORMAT];

            return diveLog;
        }
        /// <summary>
        /// Closing record 3 follows opening record 3 field for field, writing to the footer instead
        /// of the header.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord3(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogFooter diveLogFooter = diveLog.DiveLogFooter;

            diveLogFooter.TitleColor = logData[offset + FOOTER_TITLE_COLOUR];
            diveLogFooter.ShowOCOnlyPPO2 = logData[offset + FOOTER_SHOW_PPO2_IN_OC_MODE] != 0;
            // Two bytes high first, the same as the header salinity.
            diveLogFooter.Salinity = (logData[offset + FOOTER_SALINITY_1ST_BYTE_OFFSET] << 8) + logData[offset + FOOTER_SALINITY_2ND_BYTE_OFFSET];
            diveLogFooter.Gfs = logData[offset + FOOTER_GFS_VALUE];
            // The calibration bits use the same masks as the O2 status byte.
            diveLogFooter.Sensor1Calibrated = Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & O2_SENSOR_1_MASK);
            diveLogFooter.Sensor2Calibrated = Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & O2_SENSOR_2_MASK);
            diveLogFooter.Sensor3Calibrated = Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & O2_SENSOR_3_MASK);
            // Each value is a 16-bit word high first.
            diveLogFooter.Sensor1CalibrationValue = (logData[offset + FOOTER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) + logData[offset + FOOTER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET];
            diveLogFooter.Sensor2CalibrationValue = (logData[offset + FOOTER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) + logData[offset + FOOTER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET];
            diveLogFooter.Sensor3CalibrationValue = (logData[offset + FOOTER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8) + logData[offset + FOOTER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET];
            diveLogFooter.Sensor1ADCOffset = logData[offset + FOOTER_SENSOR_1_ADC_OFFSET];
            diveLogFooter.Sensor2ADCOffset = logData[offset + FOOTER_SENSOR_2_ADC_OFFSET];
            diveLogFooter.Sensor3ADCOffset = logData[offset + FOOTER_SENSOR_3_ADC_OFFSET];
            diveLogFooter.Co2TempEnabled = logData[offset + FOOTER_RMS_TEMP_ENABLED];
            diveLogFooter.Co2TempWarmupFlags = logData[offset + FOOTER_RMS_WARMUP_FLAGS];
            diveLogFooter.Co2TempReadyFlags = logData[offset + FOOTER_RMS_READY_FLAGS];
            diveLogFooter.Co2TempScrubberState = logData[offset + FOOTER_RMS_SCRUBBER_STATE];
            // Six counters read pairwise from bytes 20-31.
            diveLogFooter.Co2TempCurrentRct = System.Convert.ToInt32((logData[offset + FOOTER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLogFooter.Co2TempCurrentRst = System.Convert.ToInt32((logData[offset + FOOTER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLogFooter.Co2TempMinimumRct = System.Convert.ToInt32((logData[offset + FOOTER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLogFooter.Co2TempMinimumRctDiveMinutes = System.Convert.ToInt32((logData[offset + FOOTER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLogFooter.Co2TempMinimumRst = System.Convert.ToInt32((logData[offset + FOOTER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLogFooter.Co2TempMinimumRstDiveMinutes = System.Convert.ToInt32((logData[offset + FOOTER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET]);

            return diveLog;
        }
        /// <summary>
        /// Closing record 4 mirrors opening record 4. Its lists are rebuilt, so repeated parsing
        /// does not stack entries.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord4(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogFooter diveLogFooter = diveLog.DiveLogFooter;

            // The mode is stored, but unlike opening record 4, no DiveSampleUnitSystem is derived
            // from it here.
            diveLogFooter.Mode = logData[offset + FOOTER_O2_DECOMPRESSION_MODE];
            diveLogFooter.Co2TempGender = logData[offset + FOOTER_REVO_CO2_TEMP_GENDER];
            diveLogFooter.Co2TempWeight = System.Convert.ToInt32((logData[offset + FOOTER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET]);
            // Hundredths of a volt, the same as opening record 4.
            diveLogFooter.InternalBatteryVoltage_d100 = UnitFormatter.Round2DecimalPlaces((logData[offset + FOOTER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET]) * 0.01f);
            // Any non-zero byte means a gauge is available.
            diveLogFooter.BatteryGuageAvailable = (logData[offset + FOOTER_BATTERY_GUAGE_AVAILABLE]) != 0 ? true : false;
            diveLogFooter.BatteryPercentage = logData[offset + FOOTER_BATTERY_PERCENTAGE];
            diveLogFooter.BatteryType = logData[offset + FOOTER_BATTERY_TYPE];
            diveLogFooter.BatterySetting = logData[offset + FOOTER_BATTERY_TYPE_SETTING];
            diveLogFooter.BatteryWarningLevel = System.Convert.ToInt32((logData[offset + FOOTER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET]);
            diveLogFooter.BatteryCriticalLevel = System.Convert.ToInt32((logData[offset + FOOTER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET]);
            diveLogFooter.HSI_Trim_Location = logData[offset + FOOTER_HSI_TRIM_LOCATION_SETTING];
            // Not copied into FinalLog. Only opening record 4 and the final record set
            // FinalLog.LogVersion.
            diveLogFooter.LogVersion = logData[offset + FOOTER_LOG_VERSION];
            diveLogFooter.GasState = (logData[offset + FOOTER_GAS_STATE_1ST_BYTE_OFFSET] << 8) | logData[offset + FOOTER_GAS_STATE_2ND_BYTE_OFFSET];
            diveLogFooter.TempUnitSystem = logData[offset + FOOTER_CURRENT_TEMPERATURE_UNITS];
            // Rebuilt from bytes 20-23, then acks from 24-27 below.
            diveLogFooter.ErrorFlags2 = new List<bool>();
            diveLogFooter.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_1ST_BYTE_OFFSET));
            diveLogFooter.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_2ND_BYTE_OFFSET));
            diveLogFooter.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_3RD_BYTE_OFFSET));
            diveLogFooter.ErrorFlags2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_4TH_BYTE_OFFSET));

            diveLogFooter.ErrorAcks2 = new List<bool>();
            diveLogFooter.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_1ST_BYTE_OFFSET));
            diveLogFooter.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_2ND_BYTE_OFFSET));
            diveLogFooter.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_3RD_BYTE_OFFSET));
            diveLogFooter.ErrorAcks2.AddRange(DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_4TH_BYTE_OFFSET));

            // Stored only. Samples and extensions receive the header's AI mode.
            diveLogFooter.AI_Mode = logData[offset + FOOTER_AI_MODE];
            diveLogFooter.GTR_Mode = logData[offset + FOOTER_GTR_MODE];
            diveLogFooter.AI_Unit = logData[offset + FOOTER_AI_UNIT];
            // Byte 31 fills Oem, the position opening record 4 reads as HEADER_OEM.
            diveLogFooter.Oem = logData[offset + FOOTER_UNUSED];

            return diveLog;
        }
        /// <summary>
        /// Closing record 5 follows the T1 and T2 part of opening record 5, then reads an average
        /// SAC word and byte 31. The sample rate and time zone are not taken from this record.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord5(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogFooter diveLogFooter = diveLog.DiveLogFooter;

            // Hex digits are written last byte first, as in the header.
            diveLogFooter.AI_T1_SerialNumber =
                logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +//big endian..
                logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);

            // The tank words are 16-bit high first, unscaled.
            diveLogFooter.AI_T1_TankSize = (logData[offset + FOOTER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET] << 8) + logData[offset + FOOTER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET];
            diveLogFooter.AI_T1_MaxPressure = (logData[offset + FOOTER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8) + logData[offset + FOOTER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET];
            diveLogFooter.AI_T1_ReservePressure = (logData[offset + FOOTER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8) + logData[offset + FOOTER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET];
            diveLogFooter.AI_T2_SerialNumber =
                logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +//big endian..
                logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);

            diveLogFooter.AI_T2_TankSize = (logData[offset + FOOTER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET] << 8) + logData[offset + FOOTER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET];
            diveLogFooter.AI_T2_MaxPressure = (logData[offset + FOOTER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8) + logData[offset + FOOTER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET];
            diveLogFooter.AI_T2_ReservePressure = (logData[offset + FOOTER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8) + logData[offset + FOOTER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET];
            // The SAC value is read as two bytes from this offset and divided by 100. For
            // example, 1234 gives 12.34.
            diveLogFooter.AverageSacPSIPerMin = (int)ParsingUtil.ParseWord(logData, offset + FOOTER_BLOCK5_AVERAGE_SAC_1ST_BYTE_OFFSET) / 100f;
            // Read through the opening-block constant, which points at byte 31.
            diveLogFooter.Language = logData[offset + HEADER_LANGUAGE];

            return diveLog;
        }
        /// <summary>
        /// Closing record 6 reuses the block 6 offsets for the T1, T2 and T3 fields, since both
        /// blocks put them in the same positions.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord6(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogFooter diveLogFooter = diveLog.DiveLogFooter;

            // Stack times are 16-bit seconds, high first.
            diveLogFooter.TotalStackTimeInSeconds = System.Convert.ToInt32((logData[offset + FOOTER_TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8) | logData[offset + FOOTER_TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLogFooter.RemainingStackTimeInSeconds = System.Convert.ToInt32((logData[offset + FOOTER_REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8) | logData[offset + FOOTER_REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLogFooter.OCRecSubMode = System.Convert.ToInt32(logData[offset + FOOTER_OC_REC_SUBMODE_OFFSET]);
            // Four bytes high first at 6-9.
            diveLogFooter.TotalOnTimeInSeconds = System.Convert.ToInt32((logData[offset + FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_1] << 24) | (logData[offset + FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_2] << 16) | (logData[offset + FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_3] << 8) | logData[offset + FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_4]);
            diveLogFooter.DepthAlertEnabled = System.Convert.ToInt32(logData[offset + FOOTER_DEPTH_ALERT_ENABLED_OFFSET]);
            // Tenths. For example, 300 gives 30.0.
            diveLogFooter.DepthAlertValue = System.Convert.ToInt32((logData[offset + FOOTER_DEPTH_ALERT_VALUE_OFFSET_BYTE_1] << 8) | logData[offset + FOOTER_DEPTH_ALERT_VALUE_OFFSET_BYTE_2]) * 0.1f;
            diveLogFooter.TimeAlertEnabled = System.Convert.ToInt32(logData[offset + FOOTER_TIME_ALERT_ENABLED_OFFSET]);
            diveLogFooter.TimeAlertValueInMinutes = System.Convert.ToInt32((logData[offset + FOOTER_TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8) | logData[offset + FOOTER_TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            diveLogFooter.LowNdlAlertEnabled = System.Convert.ToInt32(logData[offset + FOOTER_LOW_NDL_ENABLED_OFFSET]);
            diveLogFooter.LowNdlAlertValueInMinutes = System.Convert.ToInt32((logData[offset + FOOTER_LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8) | logData[offset + FOOTER_LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            // The T1 and T2 flags and names use the BLOCK6 constants shared with opening record 6.
            diveLogFooter.AI_T1_On = logData[offset + BLOCK6_AI_T1_ON] != 0 ? true : false;
            diveLogFooter.AI_T1_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK6_AI_T1_NAME_OFFSET_BYTE_1, BLOCK6_AI_T1_NAME_OFFSET_BYTE_2);
            diveLogFooter.AI_T2_On = logData[offset + BLOCK6_AI_T2_ON] != 0 ? true : false;
            diveLogFooter.AI_T2_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK6_AI_T2_NAME_OFFSET_BYTE_1, BLOCK6_AI_T2_NAME_OFFSET_BYTE_2);

            diveLogFooter.AI_T3_SerialNumber =
                logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_3].ToString(HEXADECIMAL_FORMAT) +//big endian..
                logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_2].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_1].ToString(HEXADECIMAL_FORMAT);

            // ParseWord reads from bytes 28 and 30.
            diveLogFooter.AI_T3_MaxPressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK6_AI_T3_RATED_PRESSURE_BYTE_1);
            diveLogFooter.AI_T3_ReservePressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK6_AI_T3_RESERVE_PRESSURE_BYTE_1);

            return diveLog;
        }
        /// <summary>
        /// Closing record 7 follows opening record 7 on the footer: T3 and T4 settings, sidemount
        /// pressure, the third error group and the extended-sample indicator.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord7(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            DiveLogFooter diveLogFooter = diveLog.DiveLogFooter;

            diveLogFooter.AI_T3_On = logData[offset + BLOCK7_AI_T3_ON] != 0 ? true : false;
            diveLogFooter.AI_T3_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK7_AI_T3_NAME_OFFSET_BYTE_1, BLOCK7_AI_T3_NAME_OFFSET_BYTE_2);

            diveLogFooter.AI_T4_SerialNumber =
                logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_3].ToString(HEXADECIMAL_FORMAT) +//big endian..
                logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_2].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_1].ToString(HEXADECIMAL_FORMAT);

            // ParseWord reads from bytes 7 and 9, as in the opening record.
            diveLogFooter.AI_T4_MaxPressure = (int)ParsingUtil.ParseWord(logData, (offset + BLOCK7_AI_T4_RATED_PRESSURE_BYTE_1));
            diveLogFooter.AI_T4_ReservePressure = (int)ParsingUtil.ParseWord(logData, (offset + BLOCK7_AI_T4_RESERVE_PRESSURE_BYTE_1));
            diveLogFooter.AI_T4_On = logData[offset + BLOCK7_AI_T4_ON] != 0 ? true : false;
            diveLogFooter.AI_T4_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK7_AI_T4_NAME_OFFSET_BYTE_1, BLOCK7_AI_T4_NAME_OFFSET_BYTE_2);
            diveLogFooter.SideMountSwitchPressure = (int)ParsingUtil.ParseWord(logData, (offset + BLOCK7_SIDEMOUNT_SWITCH_PRESSURE_BYTE_1));
            // Appends to the footer's existing lists, like opening record 7, so they must exist
            // beforehand.
            diveLogFooter.ErrorFlags3.AddRange(DiveLogUtil.getErrorCodes(logData, offset + BLOCK7_ERROR_FLAGS3_BYTE_1));
            diveLogFooter.ErrorAcks3.AddRange(DiveLogUtil.getErrorCodes(logData, offset + BLOCK7_ERROR_ACKS3_BYTE_1));
            // Byte 24 is stored raw.
            diveLogFooter.ExtendedDiveSampleIndicator = logData[offset + BLOCK7_EXTENDED_DIVE_SAMPLES_INDICATOR];
            uint vibrationEnabled = logData[offset + BLOCK7_VIBRATION_ENABLED];

            return diveLog;
        }
        /// <summary>
        /// Replaces the whole FinalLog with a new object, so the Product -1 marker and the values
        /// copied from opening records 0 and 4 are all overwritten.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseFinalLog(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // A new FinalLog. Fields not set below keep their type defaults, not the values
            // GetDiveLog or the opening records placed.
            FinalLog finalLog = new FinalLog();
            // Serial decoding is delegated and given the record start offset.
            finalLog.ComputerSerialNum = ParseSWByteUtil.GetFinalLogSerialNumber(logData, offset);
            // The next address is 24 bits, high first. For example, 01 02 03 gives 66051.
            finalLog.NextEEPROMAddress = Convert.ToUInt32((logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_1] << 0x10) | (logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_2] << 0x8) | logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_3]);
            // Stored as read.
            finalLog.LogChecksum = logData[offset + FINAL_LOG_CHECKSUM];
            finalLog.SoftwareVersion = logData[offset + FINAL_LOG_SOFTWARE_VERSION];
            finalLog.ComputerModel = logData[offset + FINAL_LOG_COMPUTER_MODEL];
            finalLog.LogVersion = logData[offset + FINAL_LOG_LOG_VERSION];
            // A byte, so Product becomes 0-255 and is no longer -1. That difference shows a final
            // record was parsed.
            finalLog.Product = logData[offset + FINAL_LOG_PRODUCT];
            // Features is 16 bits, high first.
            finalLog.Features = Convert.ToInt32((logData[offset + FINAL_LOG_FEATURES_1] << 8) | logData[offset + FINAL_LOG_FEATURES_2]);
            // This swaps the log's FinalLog reference for the new object.
            diveLog.FinalLog = finalLog;

            return diveLog;
        }

        /// <summary>
        /// Keeps an unparsed record as a raw copy of its bytes. All other sample fields stay at
        /// their defaults except Time, which is left unset.
        /// </summary>
        private DiveLogSample parseUnknownRecord(byte[] logData, uint offset, uint recordSize)
        {
            DiveLogSample diveLogSample = new DiveLogSample();
            // The buffer is sized from recordSize, which the caller always passes as 32.
            diveLogSample.RawBytes = new byte[recordSize];
            // Copies exactly the requested number of bytes. When fewer remain before the end of
            // the buffer, Array.Copy throws.
            Array.Copy(logData, offset, diveLogSample.RawBytes, 0, recordSize);
            // The returned entry has only RawBytes set from the record.
            return diveLogSample;
        }
    }
}
