/*
 * Turns the raw bytes of one dive into a DiveLog with a header, a footer, final-log data and an
 * ordered list of per-record entries. GetDiveLogs requires metadata whose type is exactly
 * PNFv13MetaData. It calls GetDiveLog to walk the bytes as 32-byte records keyed by their first
 * byte, then applies the metadata's dive number and start time on top. Opening records 0–7 each
 * fill one block of header fields and closing records 0–7 fill the matching footer fields. Dive
 * samples, free-dive sub-samples, extension patches and raw unknown records all share one list,
 * whose length sets the time of each new sample. Sample decoding reads the header's sample rate,
 * AI mode and deco model as they stand when the sample is met, so opening records must come
 * earlier in the byte stream.
 */
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Metadata;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.PNF
{
    /// <summary>
    /// Implements IDiveLogParser for one log layout. Apart from constants the class has no fields,
    /// so all parsing state lives in GetDiveLog's locals and in the DiveLog object it hands from
    /// one record parser to the next. Each record parser takes the whole byte array, the absolute
    /// start offset of its record and the DiveLog, and returns that same DiveLog with its own
    /// fields filled in.
    /// </summary>
    public class PetrelNativeLogV13Parser : IDiveLogParser
    {
        #region Constants

        // log record types
        public const uint LOG_RECORD_TYPE_DIVE_SAMPLE = 0x01;
        /// <summary>
        /// Free-dive records pack up to four 8-byte sub-samples into one 32-byte slot, and each
        /// sub-sample begins with this same type byte. parseFreeDiveSample stops at the first slot
        /// that does not start with it.
        /// </summary>
        private const uint LOG_RECORD_TYPE_FREEDIVE_SAMPLE = 0x02;

        /// <summary>
        /// An extension record carries no sample of its own. GetDiveLog uses it to patch WAI
        /// sensors 2 and 3 into the list entry added just before it, so it has to follow its dive
        /// sample record in the byte stream.
        /// </summary>
        private const uint LOG_RECORD_TYPE_DIVE_SAMPLE_EXT = 0xE1;

        /// <summary>
        /// Opening types 0x10 to 0x17 select one of eight header blocks, and the low nibble is the
        /// block number. Field offsets for each block restart near 0x01 further down, because byte
        /// 0 of every record holds this type byte.
        /// </summary>
        private const uint LOG_RECORD_TYPE_OPENING_0 = 0x10;
        private const uint LOG_RECORD_TYPE_OPENING_1 = 0x11;
        private const uint LOG_RECORD_TYPE_OPENING_2 = 0x12;
        private const uint LOG_RECORD_TYPE_OPENING_3 = 0x13;
        private const uint LOG_RECORD_TYPE_OPENING_4 = 0x14;
        private const uint LOG_RECORD_TYPE_OPENING_5 = 0x15;
        private const uint LOG_RECORD_TYPE_OPENING_6 = 0x16;
        private const uint LOG_RECORD_TYPE_OPENING_7 = 0x17;
        /// <summary>
        /// Closing types 0x20 to 0x27 use the same block numbering as the opening types but write
        /// into the footer instead of the header. This constant and the dive sample type are
        /// public, so other classes can refer to them.
        /// </summary>
        public const uint LOG_RECORD_TYPE_CLOSING_0 = 0x20;
        private const uint LOG_RECORD_TYPE_CLOSING_1 = 0x21;
        private const uint LOG_RECORD_TYPE_CLOSING_2 = 0x22;
        private const uint LOG_RECORD_TYPE_CLOSING_3 = 0x23;
        private const uint LOG_RECORD_TYPE_CLOSING_4 = 0x24;
        private const uint LOG_RECORD_TYPE_CLOSING_5 = 0x25;
        private const uint LOG_RECORD_TYPE_CLOSING_6 = 0x26;
        private const uint LOG_RECORD_TYPE_CLOSING_7 = 0x27;

        /// <summary>
        /// These types, along with the three validity map types below, are recognised but not
        /// decoded. GetDiveLog keeps each of them as a raw 32-byte entry in the shared sample list.
        /// </summary>
        private const uint LOG_RECORD_TYPE_INFO_EVENT = 0x30;
        private const uint LOG_RECORD_TYPE_DIVECAN_EVENT = 0x40;
        private const uint LOG_RECORD_TYPE_BUTTON_PUSH = 0x50;
        private const uint LOG_RECORD_TYPE_SURFACE_PPO2 = 0x60;
        private const uint LOG_RECORD_TYPE_TISSUES_0 = 0x70;
        private const uint LOG_RECORD_TYPE_TISSUES_1 = 0x71;
        private const uint LOG_RECORD_TYPE_TISSUES_4 = 0x74;

        private const uint LOG_RECORD_TYPE_OPENING_0_VALIDITY_MAP = 0x80;
        private const uint LOG_RECORD_TYPE_OPENING_7_VALIDITY_MAP = 0x87;
        private const uint LOG_RECORD_TYPE_DIVE_SAMPLE_VALIDITY_MAP = 0x88;
        /// <summary>
        /// The final record is identified by this pair of bytes together, 0xFF in byte 0 and 0xFD
        /// in byte 1. GetDiveLog tests both before it treats a slot as the 128-byte final record.
        /// </summary>
        private const uint LOG_RECORD_TYPE_FINAL_LOG_BYTE_1 = 0xFF;
        private const uint LOG_RECORD_TYPE_FINAL_LOG_BYTE_2 = 0xFD;
        /// <summary>
        /// Each one-bit mask below is applied after the gas byte has been shifted right to the
        /// field's bit position. That is why one value of 0x01 can serve bits 0 through 5, while
        /// the solenoid mask keeps two bits after a shift of 6.
        /// </summary>
        private const uint CIRCUIT_MASK = 0x01;
        private const uint GASSWITCH_MASK = 0x01;
        private const uint SETPOINTTYPE_MASK = 0x01;
        private const uint EXTERNALPPO2_MASK = 0x01;
        private const uint SOLENOIDFIREDCOUNT_MASK = 0x03;
        private const uint BATTERYVOLTAGE_MASK = 0xFF;

        // dive sample offset indices
        private const uint DIVE_SAMPLE_IDENTIFIER_OFFSET = 0x00;
        /// <summary>
        /// Offsets in this group count from the start of a dive sample record, with byte 0 being
        /// the type byte. Two-byte fields are big-endian. For example, depth bytes 0x01 0x2C give
        /// 0x012C, which is 300 and becomes 30.0 after scaling by tenths.
        /// </summary>
        private const uint DEPTH_1ST_BYTE_OFFSET = 0x01;
        private const uint DEPTH_2ND_BYTE_OFFSET = 0x02;
        private const uint NEXTSTOPDEPTH_1ST_BYTE_OFFSET = 0x03;
        private const uint NEXTSTOPDEPTH_2ND_BYTE_OFFSET = 0x04;
        /// <summary>
        /// Time to surface is a big-endian word that is stored with no scaling.
        /// </summary>
        private const uint TIMETOSURFACE_1ST_BYTE_OFFSET = 0x05;
        private const uint TIMETOSURFACE_2ND_BYTE_OFFSET = 0x06;
        private const uint AVERAGEPPO2_OFFSET = 0x07;
        private const uint CURRENTGASO2PERCENT_OFFSET = 0x08;
        private const uint CURRENTGASHEPERCENT_OFFSET = 0x09;
        /// <summary>
        /// This single byte is read into one of two sample fields, depending on whether the next
        /// stop depth is zero.
        /// </summary>
        private const uint CURRENTNODECOLIMIT_OFFSET = 0x0A;
        private const uint BATTERY_PERCENT_REMAINING_OFFSET = 0x0B;
        /// <summary>
        /// The gas byte packs seven fields. Bits 0 to 5 are single flags, in this order: gas switch
        /// needed, external PPO2, setpoint type, circuit switch type, circuit mode and CcrMode.
        /// Bits 6 and 7 hold the solenoid count. For example, 0x55 gives the flags 1, 0, 1, 0, 1, 0
        /// and a solenoid count of 1.
        /// </summary>
        private const uint GAS_OFFSET = 0x0C;
        private const uint SENSOR1MILLIVOLTS_OFFSET = 0x0D;
        private const uint WATERTEMPERATURE_OFFSET = 0x0E;
        private const uint SENSOR2MILLIVOLTS_OFFSET = 0x0F;
        private const uint SENSOR3MILLIVOLTS_OFFSET = 0x10;
        
        /// <summary>
        /// Battery voltage is a word with its high byte at 0x11, unlike the single-byte fields
        /// around it. parseDiveSample divides it by 100.
        /// </summary>
        private const uint BATTERYVOLTAGE_OFFSET_MSB = 0x11;
        private const uint BATTERYVOLTAGE_OFFSET_LSB = 0x12;
        private const uint CURRENTPPO2SETPOINT_OFFSET = 0x13;
        /// <summary>
        /// Bytes 0x14 and 0x15 hold WAI sensor 1 in most AI modes. In AI mode 4, parseDiveSample
        /// reads the same two bytes as the dil pressure instead.
        /// </summary>
        private const uint WAI_SENSOR_1_1ST_BYTE_OFFSET = 0x14;
        private const uint WAI_SENSOR_1_2ND_BYTE_OFFSET = 0x15;
        private const uint WAI_GAS_TIME_REMAIN_SENSOR_OFFSET = 0x16;
        /// <summary>
        /// Sensor 0's word sits at 0x1C and 0x1D, after CNS, the ceiling bytes and AtPlusFive. In
        /// AI mode 4 these two bytes are read as the O2 pressure instead.
        /// </summary>
        private const uint WAI_SENSOR_0_1ST_BYTE_OFFSET = 0x1C;
        private const uint WAI_SENSOR_0_2ND_BYTE_OFFSET = 0x1D;
        private const uint CENTRALNERVOUSSYSTEMPERCENTAGE_OFFSET = 0x17;
        /// <summary>
        /// Offsets 0x18 and 0x19 each have two names because the record reuses them. With deco
        /// model Multi_Deco_0 they hold the safe ascent depth's integer and fraction bytes. With
        /// any other deco model they hold the deco ceiling and GF99.
        /// </summary>
        private const uint DECOCEILING_OFFSET = 0x18; 
        private const uint SAFE_ASCENT_DEPTH_INTEGER = 0x18;
        private const uint SAFE_ASCENT_DEPTH_FRACTION = 0x19;
        private const uint GF99_OFFSET = 0x19;
        /// <summary>
        /// AtPlusFive is a big-endian word at 0x1A and 0x1B. It is read in every mode and has no
        /// scaling.
        /// </summary>
        private const uint ATPLUSFIVE_1ST_BYTE_OFFSET = 0x1A;
        private const uint ATPLUSFIVE_2ND_BYTE_OFFSET = 0x1B;
        /// <summary>
        /// The last two bytes of the sample record hold the SAC word. It is read only when the AI
        /// mode is not 4, and mode 4 ignores these bytes.
        /// </summary>
        private const uint RESPIRATORY_MINUTE_VOLUME_1ST_BYTE_OFFSET = 0x1E;
        private const uint RESPIRATORY_MINUTE_VOLUME_2ND_BYTE_OFFSET = 0x1F;

        // footer log indicies
        private const uint FOOTER_DIVE_NUMBER_OFFSET_1ST_BYTE = 0x02;
        /// <summary>
        /// Footer offsets count from the start of a closing record. In closing record 0, max depth
        /// and dive time occupy bytes 0x04 to 0x08, which is where opening record 0 keeps the
        /// gradient factors, surface time and unit system.
        /// </summary>
        private const uint FOOTER_DIVE_NUMBER_OFFSET_2ND_BYTE = 0x03;
        private const uint FOOTER_MAX_DIVE_DEPTH_1ST_BYTE = 0x04;
        private const uint FOOTER_MAX_DIVE_DEPTH_2ND_BYTE = 0x05;
        private const uint FOOTER_DIVE_TIME_OFFSET_1ST_BYTE = 0x06;
        private const uint FOOTER_DIVE_TIME_OFFSET_2ND_BYTE = 0x07;
        private const uint FOOTER_DIVE_TIME_OFFSET_3RD_BYTE = 0x08;
        private const uint FOOTER_INTERNAL_BATTERY_VOLTAGE_OFFSET = 0x09;
        private const uint FOOTER_CNS_PERCENT_OFFSET_1ST_BYTE = 0x0A;
        private const uint FOOTER_CNS_PERCENT_OFFSET_2ND_BYTE = 0x0B;
        /// <summary>
        /// The footer timestamp uses the same 0x0C to 0x0F position as the header timestamp.
        /// applyMetaData takes the difference between the two as the length of the dive.
        /// </summary>
        private const uint FOOTER_TIME_STAMP_OFFSET_1ST_BYTE = 0x0C;
        private const uint FOOTER_TIME_STAMP_OFFSET_2ND_BYTE = 0x0D;
        private const uint FOOTER_TIME_STAMP_OFFSET_3RD_BYTE = 0x0E;
        private const uint FOOTER_TIME_STAMP_OFFSET_4TH_BYTE = 0x0F;
        private const uint FOOTER_O2_SENSOR_STATUS_OFFSET = 0x10;
        private const uint FOOTER_LOW_PPO2_SET_POINT_OFFSET = 0x11;
        private const uint FOOTER_HIGH_PPO2_SET_POINT_OFFSET = 0x12;
        private const uint FOOTER_FIRMWARE_VERSION_OFFSET = 0x13;
        private const uint FOOTER_OC_GAS_0_O2PERCENT_OFFSET = 0x14;
        private const uint FOOTER_OC_GAS_1_O2PERCENT_OFFSET = 0x15;
        private const uint FOOTER_OC_GAS_2_O2PERCENT_OFFSET = 0x16;
        private const uint FOOTER_OC_GAS_3_O2PERCENT_OFFSET = 0x17;
        private const uint FOOTER_OC_GAS_4_O2PERCENT_OFFSET = 0x18;
        private const uint FOOTER_CC_GAS_0_O2PERCENT_OFFSET = 0x19;
        private const uint FOOTER_CC_GAS_1_O2PERCENT_OFFSET = 0x1A;
        private const uint FOOTER_CC_GAS_2_O2PERCENT_OFFSET = 0x1B;
        private const uint FOOTER_CC_GAS_3_O2PERCENT_OFFSET = 0x1C;
        private const uint FOOTER_CC_GAS_4_O2PERCENT_OFFSET = 0x1D;
        private const uint FOOTER_OC_GAS_0_HEPERCENT_OFFSET = 0x1E;
        private const uint FOOTER_OC_GAS_1_HEPERCENT_OFFSET = 0x1F;
        /// <summary>
        /// Offsets restart at 0x01 here because helium for gases 2 to 4, and the fields after it,
        /// live in closing record 1, which is a separate 32-byte record.
        /// </summary>
        private const uint FOOTER_OC_GAS_2_HEPERCENT_OFFSET = 0x01;
        private const uint FOOTER_OC_GAS_3_HEPERCENT_OFFSET = 0x02;
        private const uint FOOTER_OC_GAS_4_HEPERCENT_OFFSET = 0x03;
        private const uint FOOTER_CC_GAS_0_HEPERCENT_OFFSET = 0x04;
        private const uint FOOTER_CC_GAS_1_HEPERCENT_OFFSET = 0x05;
        private const uint FOOTER_CC_GAS_2_HEPERCENT_OFFSET = 0x06;
        private const uint FOOTER_CC_GAS_3_HEPERCENT_OFFSET = 0x07;
        private const uint FOOTER_CC_GAS_4_HEPERCENT_OFFSET = 0x08;
        private const uint FOOTER_SWITCH_UP_SETTING_OFFSET = 0x09;
        private const uint FOOTER_SWITCH_UP_DEPTH_OFFSET = 0x0A;
        private const uint FOOTER_SWITCH_DOWN_SETTING_OFFSET = 0x0B;
        private const uint FOOTER_SWITCH_DOWN_DEPTH_OFFSET = 0x0C;
        private const uint FOOTER_O2_SENSOR_MODE_OFFSET = 0x0D;
        /// <summary>
        /// parseClosingRecord1 reads the footer's gradient factors from 0x0E and 0x0F of closing
        /// record 1. The header's gradient factors come from bytes 0x04 and 0x05 of opening record
        /// 0.
        /// </summary>
        private const uint FOOTER_GRADIENT_FACTOR_LOW = 0x0E;
        private const uint FOOTER_GRADIENT_FACTOR_HIGH = 0x0F;
        private const uint FOOTER_SURFACE_PRESSURE_1ST_BYTE_OFFSET = 0x10;
        private const uint FOOTER_SURFACE_PRESSURE_2ND_BYTE_OFFSET = 0x11;
        private const uint FOOTER_SERIAL_BYTE_1 = 0x12;
        private const uint FOOTER_SERIAL_BYTE_2 = 0x13;
        private const uint FOOTER_SERIAL_BYTE_3 = 0x14;
        private const uint FOOTER_SERIAL_BYTE_4 = 0x15;
        /// <summary>
        /// parseClosingRecord1 reads these four rate words as signed 16-bit values, so each byte
        /// pair can hold a negative rate.
        /// </summary>
        private const uint FOOTER_MAX_DESCENT_RATE_BYTE_1 = 0x16;
        private const uint FOOTER_MAX_DESCENT_RATE_BYTE_2 = 0x17;
        private const uint FOOTER_AVG_DESCENT_RATE_BYTE_1 = 0x18;
        private const uint FOOTER_AVG_DESCENT_RATE_BYTE_2 = 0x19;
        private const uint FOOTER_MAX_ASCENT_RATE_BYTE_1 = 0x1A;
        private const uint FOOTER_MAX_ASCENT_RATE_BYTE_2 = 0x1B;
        private const uint FOOTER_AVG_ASCENT_RATE_BYTE_1 = 0x1C;
        private const uint FOOTER_AVG_ASCENT_RATE_BYTE_2 = 0x1D;


        /// <summary>
        /// Closing record 2 starts with four 4-byte lists in this order: flags 0, flags 1, acks 0
        /// and acks 1, covering bytes 0x01 to 0x10.
        /// </summary>
        private const uint FOOTER_ERROR_FLAGS_0_1ST_BYTE_OFFSET = 0x01;
        private const uint FOOTER_ERROR_FLAGS_0_2ND_BYTE_OFFSET = 0x02;
        private const uint FOOTER_ERROR_FLAGS_0_3RD_BYTE_OFFSET = 0x03;
        private const uint FOOTER_ERROR_FLAGS_0_4TH_BYTE_OFFSET = 0x04;
        private const uint FOOTER_ERROR_FLAGS_1_1ST_BYTE_OFFSET = 0x05;
        private const uint FOOTER_ERROR_FLAGS_1_2ND_BYTE_OFFSET = 0x06;
        private const uint FOOTER_ERROR_FLAGS_1_3RD_BYTE_OFFSET = 0x07;
        private const uint FOOTER_ERROR_FLAGS_1_4TH_BYTE_OFFSET = 0x08;
        private const uint FOOTER_ERROR_ACKS_0_1ST_BYTE_OFFSET = 0x09;
        private const uint FOOTER_ERROR_ACKS_0_2ND_BYTE_OFFSET = 0x0A;
        private const uint FOOTER_ERROR_ACKS_0_3RD_BYTE_OFFSET = 0x0B;
        private const uint FOOTER_ERROR_ACKS_0_4TH_BYTE_OFFSET = 0x0C;
        private const uint FOOTER_ERROR_ACKS_1_1ST_BYTE_OFFSET = 0x0D;
        private const uint FOOTER_ERROR_ACKS_1_2ND_BYTE_OFFSET = 0x0E;
        private const uint FOOTER_ERROR_ACKS_1_3RD_BYTE_OFFSET = 0x0F;
        private const uint FOOTER_ERROR_ACKS_1_4TH_BYTE_OFFSET = 0x10;
        /// <summary>
        /// From 0x12 onwards, the footer's deco settings follow opening record 2's header layout
        /// byte for byte.
        /// </summary>
        private const uint FOOTER_DECO_MODEL = 0x12;
        private const uint FOOTER_VPMB_CONSERVATISM = 0x13;
        private const uint FOOTER_SOLENOID_DEPTH_COMPENSATION = 0x14;
        private const uint FOOTER_OCSC_MINIMUM_PPO2 = 0x15;
        private const uint FOOTER_OCSC_MAXIMUM_PPO2 = 0x16;
        private const uint FOOTER_OCSC_DECO_PPO2 = 0x17;
        private const uint FOOTER_CC_MINIMUM_PPO2 = 0x18;
        private const uint FOOTER_CC_MAXIMUM_PPO2 = 0x19;
        private const uint FOOTER_SENSOR_DISPLAY = 0x1A;
        private const uint FOOTER_DECO_VIOLATED_MESSAGE = 0x1B;
        private const uint FOOTER_LAST_STOP_DEPTH = 0x1C;
        private const uint FOOTER_END_DIVE_DELAY_1ST_BYTE_OFFSET = 0x1D;
        private const uint FOOTER_END_DIVE_DELAY_2ND_BYTE_OFFSET = 0x1E;
        private const uint FOOTER_CLOCK_FORMAT = 0x1F;
        /// <summary>
        /// Footer block 3 starts again at 0x01 and matches header block 3 offset for offset.
        /// </summary>
        private const uint FOOTER_TITLE_COLOUR = 0x01;
        private const uint FOOTER_SHOW_PPO2_IN_OC_MODE = 0x02;
        private const uint FOOTER_SALINITY_1ST_BYTE_OFFSET = 0x03;
        private const uint FOOTER_SALINITY_2ND_BYTE_OFFSET = 0x04;
        private const uint FOOTER_GFS_VALUE = 0x05;
        private const uint FOOTER_CALIBRATION_STATUS = 0x06;
        private const uint FOOTER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 0x07;
        private const uint FOOTER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 0x08;
        private const uint FOOTER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 0x09;
        private const uint FOOTER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 0x0A;
        private const uint FOOTER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 0x0B;
        private const uint FOOTER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 0x0C;
        private const uint FOOTER_SENSOR_1_ADC_OFFSET = 0x0D;
        private const uint FOOTER_SENSOR_2_ADC_OFFSET = 0x0E;
        private const uint FOOTER_SENSOR_3_ADC_OFFSET = 0x0F;
        private const uint FOOTER_RMS_TEMP_ENABLED = 0x10;
        private const uint FOOTER_RMS_WARMUP_FLAGS = 0x11;
        private const uint FOOTER_RMS_READY_FLAGS = 0x12;
        private const uint FOOTER_RMS_SCRUBBER_STATE = 0x13;
        private const uint FOOTER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 0x14;
        private const uint FOOTER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 0x15;
        private const uint FOOTER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET = 0x16;
        private const uint FOOTER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET = 0x17;
        private const uint FOOTER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 0x18;
        private const uint FOOTER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 0x19;
        private const uint FOOTER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 0x1A;
        private const uint FOOTER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 0x1B;
        private const uint FOOTER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET = 0x1C;
        private const uint FOOTER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET = 0x1D;
        private const uint FOOTER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET = 0x1E;
        private const uint FOOTER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET = 0x1F;
        /// <summary>
        /// Footer block 4 mirrors header block 4 offset for offset, from mode at 0x01 through the
        /// AI settings at 0x1C to 0x1E.
        /// </summary>
        private const uint FOOTER_O2_DECOMPRESSION_MODE = 0x01;
        private const uint FOOTER_REVO_CO2_TEMP_GENDER = 0x02;
        private const uint FOOTER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET = 0x03;
        private const uint FOOTER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET = 0x04;
        private const uint FOOTER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET = 0x05;
        private const uint FOOTER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET = 0x06;
        private const uint FOOTER_BATTERY_GUAGE_AVAILABLE = 0x07;
        private const uint FOOTER_BATTERY_PERCENTAGE = 0x08;
        private const uint FOOTER_BATTERY_TYPE = 0x09;
        private const uint FOOTER_BATTERY_TYPE_SETTING = 0x0A;
        private const uint FOOTER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET = 0x0B;
        private const uint FOOTER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET = 0x0C;
        private const uint FOOTER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET = 0x0D;
        private const uint FOOTER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET = 0x0E;
        private const uint FOOTER_HSI_TRIM_LOCATION_SETTING = 0x0F;
        private const uint FOOTER_LOG_VERSION = 0x10;
        private const uint FOOTER_GAS_STATE_1ST_BYTE_OFFSET = 0x11;
        private const uint FOOTER_GAS_STATE_2ND_BYTE_OFFSET = 0x12;
        private const uint FOOTER_CURRENT_TEMPERATURE_UNITS = 0x13;
        private const uint FOOTER_ERROR_FLAGS_2_1ST_BYTE_OFFSET = 0x14;
        private const uint FOOTER_ERROR_FLAGS_2_2ND_BYTE_OFFSET = 0x15;
        private const uint FOOTER_ERROR_FLAGS_2_3RD_BYTE_OFFSET = 0x16;
        private const uint FOOTER_ERROR_FLAGS_2_4TH_BYTE_OFFSET = 0x17;
        private const uint FOOTER_ERROR_ACKS_2_1ST_BYTE_OFFSET = 0x18;
        private const uint FOOTER_ERROR_ACKS_2_2ND_BYTE_OFFSET = 0x19;
        private const uint FOOTER_ERROR_ACKS_2_3RD_BYTE_OFFSET = 0x1A;
        private const uint FOOTER_ERROR_ACKS_2_4TH_BYTE_OFFSET = 0x1B;
        private const uint FOOTER_AI_MODE = 0x1C;
        private const uint FOOTER_GTR_MODE = 0x1D;
        private const uint FOOTER_AI_UNIT = 0x1E;
        private const uint FOOTER_UNUSED = 0x1F;
        /// <summary>
        /// Footer block 5 holds the first two AI tanks. Each serial's three bytes are joined in
        /// reverse order, the same way as in the header.
        /// </summary>
        private const uint FOOTER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET = 0x01;
        private const uint FOOTER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET = 0x02;
        private const uint FOOTER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET = 0x03;
        private const uint FOOTER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET = 0x04;
        private const uint FOOTER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET = 0x05;
        private const uint FOOTER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET = 0x06;
        private const uint FOOTER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET = 0x07;
        private const uint FOOTER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET = 0x08;
        private const uint FOOTER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET = 0x09;
        private const uint FOOTER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET = 0x0A;
        private const uint FOOTER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET = 0x0B;
        private const uint FOOTER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET = 0x0C;
        private const uint FOOTER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET = 0x0D;
        private const uint FOOTER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET = 0x0E;
        private const uint FOOTER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET = 0x0F;
        private const uint FOOTER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET = 0x10;
        private const uint FOOTER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET = 0x11;
        private const uint FOOTER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET = 0x12;
        /// <summary>
        /// The average SAC word at 0x13 and 0x14 exists only in the footer. parseClosingRecord5
        /// divides it by 100.
        /// </summary>
        private const uint FOOTER_BLOCK5_AVERAGE_SAC_1ST_BYTE_OFFSET = 0x13;
        private const uint FOOTER_BLOCK5_AVERAGE_SAC_2ND_BYTE_OFFSET = 0x14;
        /// <summary>
        /// These footer block 6 constants have the same values as the unprefixed block 6 constants
        /// further down. That means parseClosingRecord6 reads the same bytes whichever set of names
        /// it uses.
        /// </summary>
        private const uint FOOTER_TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1 = 0x01;
        private const uint FOOTER_TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2 = 0x02;
        private const uint FOOTER_REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1 = 0x03;
        private const uint FOOTER_REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2 = 0x04;
        private const uint FOOTER_OC_REC_SUBMODE_OFFSET = 0x05;
        private const uint FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_1 = 0x06;
        private const uint FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_2 = 0x07;
        private const uint FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_3 = 0x08;
        private const uint FOOTER_TOTAL_ON_TIME_OFFSET_BYTE_4 = 0x09;
        private const uint FOOTER_DEPTH_ALERT_ENABLED_OFFSET = 0x0A;
        private const uint FOOTER_DEPTH_ALERT_VALUE_OFFSET_BYTE_1 = 0x0B;
        private const uint FOOTER_DEPTH_ALERT_VALUE_OFFSET_BYTE_2 = 0x0C;
        private const uint FOOTER_TIME_ALERT_ENABLED_OFFSET = 0x0D;
        private const uint FOOTER_TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1 = 0x0E;
        private const uint FOOTER_TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2 = 0x0F;
        private const uint FOOTER_LOW_NDL_ENABLED_OFFSET = 0x10;
        private const uint FOOTER_LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1 = 0x11;
        private const uint FOOTER_LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2 = 0x12;

        // header log indicies
        private const int HEADER_DIVE_NUMBER_OFFSET_1ST_BYTE = 0x02;
        /// <summary>
        /// Header offsets count from the start of an opening record. The dive number is a
        /// big-endian word, so bytes 0x00 0x2A give 42.
        /// </summary>
        private const int HEADER_DIVE_NUMBER_OFFSET_2ND_BYTE = 0x03;
        private const int HEADER_GRADIENT_FACTOR_LOW_OFFSET = 0x04;
        private const int HEADER_GRADIENT_FACTOR_HIGH_OFFSET = 0x05;
        private const int HEADER_SURFACE_TIME_OFFSET_1ST_BYTE = 0x06;
        private const int HEADER_SURFACE_TIME_OFFSET_2ND_BYTE = 0x07;
        private const int HEADER_UNIT_SYSTEM_OFFSET = 0x08;
        private const int HEADER_INTERNAL_BATTERY_VOLTAGE_OFFSET = 0x09;
        private const int HEADER_CNS_PERCENT_OFFSET_1ST_BYTE = 0x0A;
        private const int HEADER_CNS_PERCENT_OFFSET_2ND_BYTE = 0x0B;
        /// <summary>
        /// The header timestamp is four bytes, most significant first. For example, 0x00 0x01 0x00
        /// 0x00 gives 65536.
        /// </summary>
        private const int HEADER_TIME_STAMP_OFFSET_1ST_BYTE = 0x0C;
        private const int HEADER_TIME_STAMP_OFFSET_2ND_BYTE = 0x0D;
        private const int HEADER_TIME_STAMP_OFFSET_3RD_BYTE = 0x0E;
        private const int HEADER_TIME_STAMP_OFFSET_4TH_BYTE = 0x0F;
        /// <summary>
        /// One status byte holds the three sensor flags in bits 0 to 2, and each flag is tested
        /// with its own O2_SENSOR mask.
        /// </summary>
        private const int HEADER_O2_SENSOR_STATUS_OFFSET = 0x10;
        private const int HEADER_LOW_PPO2_SET_POINT_OFFSET = 0x11;
        private const int HEADER_HIGH_PPO2_SET_POINT_OFFSET = 0x12;
        private const int HEADER_FIRMWARE_VERSION_OFFSET = 0x13;
        /// <summary>
        /// Ten O2 percentage bytes sit in a row: open-circuit gases 0 to 4 come first, followed by
        /// closed-circuit gases 0 to 4.
        /// </summary>
        private const int HEADER_OC_GAS_0_O2PERCENT_OFFSET = 0x14;
        private const int HEADER_OC_GAS_1_O2PERCENT_OFFSET = 0x15;
        private const int HEADER_OC_GAS_2_O2PERCENT_OFFSET = 0x16;
        private const int HEADER_OC_GAS_3_O2PERCENT_OFFSET = 0x17;
        private const int HEADER_OC_GAS_4_O2PERCENT_OFFSET = 0x18;
        private const int HEADER_CC_GAS_0_O2PERCENT_OFFSET = 0x19;
        private const int HEADER_CC_GAS_1_O2PERCENT_OFFSET = 0x1A;
        private const int HEADER_CC_GAS_2_O2PERCENT_OFFSET = 0x1B;
        private const int HEADER_CC_GAS_3_O2PERCENT_OFFSET = 0x1C;
        private const int HEADER_CC_GAS_4_O2PERCENT_OFFSET = 0x1D;
        private const int HEADER_OC_GAS_0_HEPERCENT_OFFSET = 0x1E;
        private const int HEADER_OC_GAS_1_HEPERCENT_OFFSET = 0x1F;
        /// <summary>
        /// Offsets restart at 0x01 for opening record 1, which continues the helium list from where
        /// opening record 0 ended.
        /// </summary>
        private const int HEADER_OC_GAS_2_HEPERCENT_OFFSET = 0x01;
        private const int HEADER_OC_GAS_3_HEPERCENT_OFFSET = 0x02;
        private const int HEADER_OC_GAS_4_HEPERCENT_OFFSET = 0x03;
        private const int HEADER_CC_GAS_0_HEPERCENT_OFFSET = 0x04;
        private const int HEADER_CC_GAS_1_HEPERCENT_OFFSET = 0x05;
        private const int HEADER_CC_GAS_2_HEPERCENT_OFFSET = 0x06;
        private const int HEADER_CC_GAS_3_HEPERCENT_OFFSET = 0x07;
        private const int HEADER_CC_GAS_4_HEPERCENT_OFFSET = 0x08;
        /// <summary>
        /// Each gas switch setting and depth is a single raw byte.
        /// </summary>
        private const int HEADER_SWITCH_UP_SETTING_OFFSET = 0x09;
        private const int HEADER_SWITCH_UP_DEPTH_OFFSET = 0x0A;
        private const int HEADER_SWITCH_DOWN_SETTING_OFFSET = 0x0B;
        private const int HEADER_SWITCH_DOWN_DEPTH_OFFSET = 0x0C;
        private const int HEADER_O2_SENSOR_MODE_OFFSET = 0x0D;
        private const int HEADER_GRADIENT_FACTOR_LOW = 0x0E;
        private const int HEADER_GRADIENT_FACTOR_HIGH = 0x0F;
        private const int HEADER_SURFACE_PRESSURE_1ST_BYTE_OFFSET = 0x10;
        private const int HEADER_SURFACE_PRESSURE_2ND_BYTE_OFFSET = 0x11;
        /// <summary>
        /// The computer serial number is four bytes at 0x12 to 0x15 of opening record 1, most
        /// significant first.
        /// </summary>
        private const int HEADER_SERIAL_NUMBER_1ST_BYTE_OFFSET = 0x12;
        private const int HEADER_SERIAL_NUMBER_2ND_BYTE_OFFSET = 0x13;
        private const int HEADER_SERIAL_NUMBER_3RD_BYTE_OFFSET = 0x14;
        private const int HEADER_SERIAL_NUMBER_4TH_BYTE_OFFSET = 0x15;

        // block 2 indicies
        private const int DIVE_AUTO_INC_VALUE_1ST_BYTE_OFFSET = 0x1E;
        private const int DIVE_AUTO_INC_VALUE_2ND_BYTE_OFFSET = 0x1F;

        private const int SERIALNUM_2ND_BYTE_OFFSET = 0x13;
        private const int SERIALNUM_3RD_BYTE_OFFSET = 0x14;
        private const int SERIALNUM_4TH_BYTE_OFFSET = 0x15;

        /// <summary>
        /// Opening record 2 starts with 16 bytes of error data: flags 0 at 0x01 to 0x04, flags 1 at
        /// 0x05 to 0x08, acks 0 at 0x09 to 0x0C and acks 1 at 0x0D to 0x10.
        /// </summary>
        private const int HEADER_ERROR_FLAGS_0_1ST_BYTE_OFFSET = 0x01;
        private const int HEADER_ERROR_FLAGS_0_2ND_BYTE_OFFSET = 0x02;
        private const int HEADER_ERROR_FLAGS_0_3RD_BYTE_OFFSET = 0x03;
        private const int HEADER_ERROR_FLAGS_0_4TH_BYTE_OFFSET = 0x04;
        private const int HEADER_ERROR_FLAGS_1_1ST_BYTE_OFFSET = 0x05;
        private const int HEADER_ERROR_FLAGS_1_2ND_BYTE_OFFSET = 0x06;
        private const int HEADER_ERROR_FLAGS_1_3RD_BYTE_OFFSET = 0x07;
        private const int HEADER_ERROR_FLAGS_1_4TH_BYTE_OFFSET = 0x08;
        private const int HEADER_ERROR_ACKS_0_1ST_BYTE_OFFSET = 0x09;
        private const int HEADER_ERROR_ACKS_0_2ND_BYTE_OFFSET = 0x0A;
        private const int HEADER_ERROR_ACKS_0_3RD_BYTE_OFFSET = 0x0B;
        private const int HEADER_ERROR_ACKS_0_4TH_BYTE_OFFSET = 0x0C;
        private const int HEADER_ERROR_ACKS_1_1ST_BYTE_OFFSET = 0x0D;
        private const int HEADER_ERROR_ACKS_1_2ND_BYTE_OFFSET = 0x0E;
        private const int HEADER_ERROR_ACKS_1_3RD_BYTE_OFFSET = 0x0F;
        private const int HEADER_ERROR_ACKS_1_4TH_BYTE_OFFSET = 0x10;
        /// <summary>
        /// The product version sits at 0x11 and the deco model at 0x12. The deco model later
        /// decides how parseDiveSample reads sample bytes 0x18 and 0x19.
        /// </summary>
        private const int PRODUCT_VERSION_OFFSET = 0x11;
        private const int HEADER_DECO_MODEL = 0x12;
        private const int HEADER_VPMB_CONSERVATISM = 0x13;
        private const int HEADER_SOLENOID_DEPTH_COMPENSATION = 0x14;
        private const int HEADER_OCSC_MINIMUM_PPO2 = 0x15;
        private const int HEADER_OCSC_MAXIMUM_PPO2 = 0x16;
        private const int HEADER_OCSC_DECO_PPO2 = 0x17;
        private const int HEADER_CC_MINIMUM_PPO2 = 0x18;
        private const int HEADER_CC_MAXIMUM_PPO2 = 0x19;
        private const int HEADER_SENSOR_DISPLAY = 0x1A;
        private const int HEADER_DECO_VIOLATED_MESSAGE = 0x1B;
        private const int HEADER_LAST_STOP_DEPTH = 0x1C;
        private const int HEADER_END_DIVE_DELAY_1ST_BYTE_OFFSET = 0x1D;
        private const int HEADER_END_DIVE_DELAY_2ND_BYTE_OFFSET = 0x1E;
        private const int HEADER_CLOCK_FORMAT = 0x1F;
        // block 3 indicies
        private const int HEADER_TITLE_COLOUR = 0x01;
        /// <summary>
        /// Opening record 3 holds display settings, sensor calibration and the Co2Temp fields. The
        /// three calibration flags share one byte at 0x06: bit 0 is sensor 1, bit 1 is sensor 2 and
        /// bit 2 is sensor 3.
        /// </summary>
        private const int HEADER_SHOW_PPO2_IN_OC_MODE = 0x02;
        private const int HEADER_SALINITY_1ST_BYTE_OFFSET = 0x03;
        private const int HEADER_SALINITY_2ND_BYTE_OFFSET = 0x04;
        private const int HEADER_GFS_VALUE = 0x05;
        private const int HEADER_CALIBRATION_STATUS = 0x06;
        private const int HEADER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 0x07;
        private const int HEADER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 0x08;
        private const int HEADER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 0x09;
        private const int HEADER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 0x0A;
        private const int HEADER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET = 0x0B;
        private const int HEADER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET = 0x0C;
        private const int HEADER_SENSOR_1_ADC_OFFSET = 0x0D;
        private const int HEADER_SENSOR_2_ADC_OFFSET = 0x0E;
        private const int HEADER_SENSOR_3_ADC_OFFSET = 0x0F;
        private const int HEADER_RMS_TEMP_ENABLED = 0x10;
        private const int HEADER_RMS_WARMUP_FLAGS = 0x11;
        private const int HEADER_RMS_READY_FLAGS = 0x12;
        private const int HEADER_RMS_SCRUBBER_STATE = 0x13;
        /// <summary>
        /// Six big-endian words fill bytes 0x14 to 0x1F. For RCT they are the current value, the
        /// minimum and the dive time at the minimum, and the RST values are interleaved with them.
        /// </summary>
        private const int HEADER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 0x14;
        private const int HEADER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 0x15;
        private const int HEADER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET = 0x16;
        private const int HEADER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET = 0x17;
        private const int HEADER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 0x18;
        private const int HEADER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 0x19;
        private const int HEADER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET = 0x1A;
        private const int HEADER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET = 0x1B;
        private const int HEADER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET = 0x1C;
        private const int HEADER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET = 0x1D;
        private const int HEADER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET = 0x1E;
        private const int HEADER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET = 0x1F;
        // block 4 indicies
        private const int HEADER_O2_DECOMPRESSION_MODE = 0x01;
        /// <summary>
        /// Opening record 4 holds the mode at 0x01, then battery data, log version, gas state, the
        /// second error lists and the AI settings. The AI mode at 0x1C feeds into every later dive
        /// sample.
        /// </summary>
        private const int HEADER_REVO_CO2_TEMP_GENDER = 0x02;
        private const int HEADER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET = 0x03;
        private const int HEADER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET = 0x04;
        /// <summary>
        /// This battery voltage word is in hundredths. Opening record 0's battery byte is in tenths
        /// instead.
        /// </summary>
        private const int HEADER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET = 0x05;
        private const int HEADER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET = 0x06;
        private const int HEADER_BATTERY_GUAGE_AVAILABLE = 0x07;
        private const int HEADER_BATTERY_PERCENTAGE = 0x08;
        private const int HEADER_BATTERY_TYPE = 0x09;
        private const int HEADER_BATTERY_TYPE_SETTING = 0x0A;
        private const int HEADER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET = 0x0B;
        private const int HEADER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET = 0x0C;
        private const int HEADER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET = 0x0D;
        private const int HEADER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET = 0x0E;
        private const int HEADER_HSI_TRIM_LOCATION_SETTING = 0x0F;
        private const int HEADER_LOG_VERSION = 0x10;
        private const int HEADER_GAS_STATE_1ST_BYTE_OFFSET = 0x11;
        private const int HEADER_GAS_STATE_2ND_BYTE_OFFSET = 0x12;
        private const int HEADER_CURRENT_TEMPERATURE_UNITS = 0x13;
        private const int HEADER_ERROR_FLAGS_2_1ST_BYTE_OFFSET = 0x14;
        private const int HEADER_ERROR_FLAGS_2_2ND_BYTE_OFFSET = 0x15;
        private const int HEADER_ERROR_FLAGS_2_3RD_BYTE_OFFSET = 0x16;
        private const int HEADER_ERROR_FLAGS_2_4TH_BYTE_OFFSET = 0x17;
        private const int HEADER_ERROR_ACKS_2_1ST_BYTE_OFFSET = 0x18;
        private const int HEADER_ERROR_ACKS_2_2ND_BYTE_OFFSET = 0x19;
        private const int HEADER_ERROR_ACKS_2_3RD_BYTE_OFFSET = 0x1A;
        private const int HEADER_ERROR_ACKS_2_4TH_BYTE_OFFSET = 0x1B;
        private const int HEADER_AI_MODE = 0x1C;
        private const int HEADER_GTR_MODE = 0x1D;
        private const int HEADER_AI_UNIT = 0x1E;
        private const int HEADER_OEM = 0x1F;
        // block 5 indicies
        private const int HEADER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET = 0x01;
        /// <summary>
        /// Opening record 5 holds AI tanks 1 and 2, followed by the sample rate, time zone,
        /// daylight savings flag and language.
        /// </summary>
        private const int HEADER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET = 0x02;
        private const int HEADER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET = 0x03;
        private const int HEADER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET = 0x04;
        private const int HEADER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET = 0x05;
        private const int HEADER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET = 0x06;
        private const int HEADER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET = 0x07;
        private const int HEADER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET = 0x08;
        private const int HEADER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET = 0x09;
        private const int HEADER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET = 0x0A;
        private const int HEADER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET = 0x0B;
        private const int HEADER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET = 0x0C;
        private const int HEADER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET = 0x0D;
        private const int HEADER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET = 0x0E;
        private const int HEADER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET = 0x0F;
        private const int HEADER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET = 0x10;
        private const int HEADER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET = 0x11;
        private const int HEADER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET = 0x12;
        // block 6 indicies
        private const uint SAMPLE_RATE_OFFSET_1ST_BYTE = 0x17;
        /// <summary>
        /// The sample rate word at 0x17 and 0x18 sets the time step between list entries in
        /// GetDiveLog. Samples parsed before opening record 5 use whatever SampleRateMs the new
        /// header starts with.
        /// </summary>
        private const uint SAMPLE_RATE_OFFSET_2ND_BYTE = 0x18;
        /// <summary>
        /// The time zone offset is in minutes, stored as four bytes with the high byte first.
        /// </summary>
        private const uint TIME_ZONE_OFFSET_BYTE_1 = 0x1A;
        private const uint TIME_ZONE_OFFSET_BYTE_2 = 0x1B;
        private const uint TIME_ZONE_OFFSET_BYTE_3 = 0x1C;
        private const uint TIME_ZONE_OFFSET_BYTE_4 = 0x1D;
        private const uint DAYLIGHT_SAVINGS = 0x1E;
        private const uint HEADER_LANGUAGE = 0x1F;
        /// <summary>
        /// Opening record 6 restarts at 0x01. It holds stack times, the OC submode, on-time and
        /// alert settings, then the on flags and names for AI tanks 1 and 2, and tank 3's serial
        /// and pressures.
        /// </summary>
        private const uint TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1 = 0x01;
        private const uint TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2 = 0x02;
        private const uint REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1 = 0x03;
        private const uint REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2 = 0x04;
        private const uint OC_REC_SUBMODE_OFFSET = 0x05;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_1 = 0x06;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_2 = 0x07;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_3 = 0x08;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_4 = 0x09;
        private const int DEPTH_ALERT_ENABLED_OFFSET = 0x0A;
        private const int DEPTH_ALERT_VALUE_OFFSET_BYTE_1 = 0x0B;
        private const int DEPTH_ALERT_VALUE_OFFSET_BYTE_2 = 0x0C;
        private const int TIME_ALERT_ENABLED_OFFSET = 0x0D;
        private const int TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1 = 0x0E;
        private const int TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2 = 0x0F;
        private const int LOW_NDL_ENABLED_OFFSET = 0x10;
        private const int LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1 = 0x11;
        private const int LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2 = 0x12;
        /// <summary>
        /// Each tank's on flag is a whole byte, and it counts as on for any non-zero value.
        /// </summary>
        private const int BLOCK6_AI_T1_ON = 0x13;
        private const int BLOCK6_AI_T1_NAME_OFFSET_BYTE_1 = 0x14;
        private const int BLOCK6_AI_T1_NAME_OFFSET_BYTE_2 = 0x15;
        private const int BLOCK6_AI_T2_ON = 0x16;
        private const int BLOCK6_AI_T2_NAME_OFFSET_BYTE_1 = 0x17;
        private const int BLOCK6_AI_T2_NAME_OFFSET_BYTE_2 = 0x18;
        /// <summary>
        /// Tank 3's serial starts in block 6 in the same reversed hex form as tanks 1 and 2, while
        /// its on flag and name are stored in block 7.
        /// </summary>
        private const int BLOCK6_AI_T3_SERIALNUMBER_BYTE_1 = 0x19;
        private const int BLOCK6_AI_T3_SERIALNUMBER_BYTE_2 = 0x1A;
        private const int BLOCK6_AI_T3_SERIALNUMBER_BYTE_3 = 0x1B;
        private const int BLOCK6_AI_T3_RATED_PRESSURE_BYTE_1 = 0x1C;
        private const int BLOCK6_AI_T3_RATED_PRESSURE_BYTE_2 = 0x1D;
        private const int BLOCK6_AI_T3_RESERVE_PRESSURE_BYTE_1 = 0x1E;
        private const int BLOCK6_AI_T3_RESERVE_PRESSURE_BYTE_3 = 0x1F;
        // block 7 indicies
        private const int BLOCK7_AI_T3_ON = 0x01;
        /// <summary>
        /// Opening record 7 holds tank 3's name, tank 4's data, the sidemount switch pressure,
        /// error flags 3, error acks 3 and the extended sample indicator.
        /// </summary>
        private const int BLOCK7_AI_T3_NAME_OFFSET_BYTE_1 = 0x02;
        private const int BLOCK7_AI_T3_NAME_OFFSET_BYTE_2 = 0x03;
        private const int BLOCK7_AI_T4_SERIALNUMBER_BYTE_1 = 0x04;
        private const int BLOCK7_AI_T4_SERIALNUMBER_BYTE_2 = 0x05;
        private const int BLOCK7_AI_T4_SERIALNUMBER_BYTE_3 = 0x06;
        private const int BLOCK7_AI_T4_RATED_PRESSURE_BYTE_1 = 0x07;
        private const int BLOCK7_AI_T4_RATED_PRESSURE_BYTE_2 = 0x08;
        private const int BLOCK7_AI_T4_RESERVE_PRESSURE_BYTE_1 = 0x09;
        private const int BLOCK7_AI_T4_RESERVE_PRESSURE_BYTE_3 = 0x0A;
        private const int BLOCK7_AI_T4_ON = 0x0B;
        private const int BLOCK7_AI_T4_NAME_OFFSET_BYTE_1 = 0x0C;
        private const int BLOCK7_AI_T4_NAME_OFFSET_BYTE_2 = 0x0D;
        private const int BLOCK7_SIDEMOUNT_SWITCH_PRESSURE_BYTE_1 = 0x0E;
        private const int BLOCK7_SIDEMOUNT_SWITCH_PRESSURE_BYTE_2 = 0x0F;
        /// <summary>
        /// Error flags 3 occupy bytes 0x10 to 0x13, and error acks 3 occupy bytes 0x14 to 0x17.
        /// </summary>
        private const int BLOCK7_ERROR_FLAGS3_BYTE_1 = 0x10;
        private const int BLOCK7_ERROR_FLAGS3_BYTE_2 = 0x11;
        private const int BLOCK7_ERROR_FLAGS3_BYTE_3 = 0x12;
        private const int BLOCK7_ERROR_FLAGS3_BYTE_4 = 0x13;
        private const int BLOCK7_ERROR_ACKS3_BYTE_1 = 0x14;
        private const int BLOCK7_ERROR_ACKS3_BYTE_2 = 0x15;
        private const int BLOCK7_ERROR_ACKS3_BYTE_3 = 0x16;
        private const int BLOCK7_ERROR_ACKS3_BYTE_4 = 0x17;
        /// <summary>
        /// The extended-sample indicator is only stored. GetDiveLog handles 0xE1 records the same
        /// way whatever this byte holds.
        /// </summary>
        private const int BLOCK7_EXTENDED_DIVE_SAMPLES_INDICATOR = 0x18;

        // final log record indices
        private const int FINAL_LOG_RECORD_ID_1 = 0;
        /// <summary>
        /// Final record offsets count from its 0xFF byte. Only the first 16 of its 128 bytes are
        /// given names here.
        /// </summary>
        private const int FINAL_LOG_RECORD_ID_2 = 1;
        private const int FINAL_LOG_SERIAL_1 = 2;
        private const int FINAL_LOG_SERIAL_2 = 3;
        private const int FINAL_LOG_SERIAL_3 = 4;
        private const int FINAL_LOG_SERIAL_4 = 5;
        /// <summary>
        /// The next EEPROM address is three bytes long, with the high byte first.
        /// </summary>
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_1 = 6;
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_2 = 7;
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_3 = 8;
        private const int FINAL_LOG_CHECKSUM = 9;
        private const int FINAL_LOG_SOFTWARE_VERSION = 10;
        private const int FINAL_LOG_COMPUTER_MODEL = 11;
        private const int FINAL_LOG_LOG_VERSION = 12;
        private const int FINAL_LOG_PRODUCT = 13;
        private const int FINAL_LOG_FEATURES_1 = 14;
        private const int FINAL_LOG_FEATURES_2 = 15;

        /// <summary>
        /// This format gives two upper-case hex digits per byte and is used to build the AI serial
        /// strings. For example, byte 0x0A becomes "0A".
        /// </summary>
        private const string HEXADECIMAL_FORMAT = "X2";
        private const uint DIVE_NUMBER_VALID = 0xFF;
        private const uint SELECTIVE_LOG_DATA_LENGTH = 0x0020u;
        /// <summary>
        /// The final record fills four 32-byte slots. After parsing it, GetDiveLog skips the three
        /// extra slots.
        /// </summary>
        private const uint FINAL_RECORD_LENGTH = 0x80u;
        private const uint INFO_EVENTS_LENGTH = 80u * 32u;
        private const int RECORD_TIME_INCREMENT = 10;
        /// <summary>
        /// These are the sensor 1, 2 and 3 status bits. For example, a status byte of 0x05 marks
        /// sensors 1 and 3 as on and sensor 2 as off.
        /// </summary>
        private const uint O2_SENSOR_1_MASK = 0x01u;
        private const uint O2_SENSOR_2_MASK = 0x02u;
        private const uint O2_SENSOR_3_MASK = 0x04u;
        private const uint PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_1ST_BYTE_OFFSET = 0x10;
        private const uint PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_2ND_BYTE_OFFSET = 0x11;
        private const uint PREDATOR_FRMT_6_CIRCUIT_MASK = 0x1;
        /// <summary>
        /// Every record except the final one is exactly this many bytes long, and GetDiveLog's loop
        /// advances by this step.
        /// </summary>
        private const uint PNF_RECORD_SIZE = 0x20;
        /// <summary>
        /// In an extension record the two WAI words come right after the type byte: sensor 2 at
        /// 0x01 and 0x02, and sensor 3 at 0x03 and 0x04.
        /// </summary>
        private const uint WAI_SENSOR_2_1ST_BYTE_OFFSET_EXT_SAMPLE = 0x01;
        private const uint WAI_SENSOR_2_2ST_BYTE_OFFSET_EXT_SAMPLE = 0x02;
        private const uint WAI_SENSOR_3_1ST_BYTE_OFFSET_EXT_SAMPLE = 0x03;
        private const uint WAI_SENSOR_3_2ST_BYTE_OFFSET_EXT_SAMPLE = 0x04;


        #endregion Constants

        #region IDiveLogParser Methods
        /// <summary>
        /// A raw log holds one dive, so the list always has exactly one entry.
        /// </summary>
        public List<Assets.Scripts.DiveLog.DataModel.DiveLog> GetDiveLogs(RawDiveLog rawDiveLog)
        {
            // Metadata is required, and a null value throws before any bytes are read.
            var metaData = rawDiveLog.MetaData;
            if (metaData == null) { throw new ArgumentNullException(nameof(metaData)); }
            var type = metaData.GetType();
            // The type check is exact, so a subclass of PNFv13MetaData is rejected too.
            if (type != typeof(PNFv13MetaData))
            {
                throw new ArgumentException($"PNFv13 parser expects a PNFv13Metadata, but was handed a {type}");
            }
            // The bytes are passed on without a length check. GetDiveLog walks whatever length the
            // array has.
            var bytes = rawDiveLog.DiveLogBytes;
            // Metadata is applied only after every record has been parsed, because it depends on
            // both the header and footer timestamps.
            var diveLog = GetDiveLog(bytes);
            diveLog = applyMetaData(diveLog, (PNFv13MetaData)metaData);
            return new List<Assets.Scripts.DiveLog.DataModel.DiveLog> { diveLog };
        }
        /// <summary>
        /// This public entry point parses bytes without any metadata, so the header keeps the dive
        /// number and timestamp read from opening record 0. It returns one DiveLog whose
        /// DiveLogRecords list holds samples, free-dive sub-samples and raw unknown records in file
        /// order.
        /// </summary>
        public Assets.Scripts.DiveLog.DataModel.DiveLog GetDiveLog(byte[] logData)
        {
            // Product stays at -1 unless a final record is parsed, because only that record sets
            // it.
            var diveLog = new Assets.Scripts.DiveLog.DataModel.DiveLog
            {
                DiveLogHeader = new Assets.Scripts.DiveLog.DataModel.DiveLogHeader(),
                FinalLog = new Assets.Scripts.DiveLog.DataModel.FinalLog{Product = -1 }, 
                DiveLogFooter = new Assets.Scripts.DiveLog.DataModel.DiveLogFooter(),
            };

            // One list holds every per-record entry. Its Count also serves as the sample index
            // used to work out each new sample's time.
            var diveLogSamples = new List<Assets.Scripts.DiveLog.DataModel.DiveLogSample>();

            int diveSampleRecordsRead = 0;
            int unkownRecordsRead = 0;

            int logRecordsReadTotal = 0;

            // The log is walked as fixed 32-byte records, and the first byte of each record
            // selects its type. Records are handled one at a time in file order. If an opening or
            // closing record appears twice, the later one overwrites the fields set by the earlier
            // one.
            for (uint i = 0; i < logData.Length; i += PNF_RECORD_SIZE)
            {
                logRecordsReadTotal++;
                // The type byte is cast to uint so it can match the uint constants. Most record
                // parsers read at fixed offsets up to 0x1F past i, so an array that ends partway
                // through a record makes the indexing throw IndexOutOfRangeException.
                switch ((uint)logData[i])
                {
                    // Opening records are dispatched on their exact type byte. Each one returns
                    // the same DiveLog with the fields of its own header block set.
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
                    case LOG_RECORD_TYPE_OPENING_7:
                        diveLog = parseOpeningRecord7(logData, i, diveLog);
                        break;
                    case LOG_RECORD_TYPE_DIVE_SAMPLE:
                        {
                            // A sample's time is the current list count multiplied by the header's
                            // sample rate. The count includes unknown-record entries and free-dive
                            // sub-samples, because they share the same list. The sample rate, AI
                            // mode and deco model come from opening records, so those records must
                            // be parsed before the samples for the values to apply.
                            Assets.Scripts.DiveLog.DataModel.DiveLogSample newDiveLogSample = parseDiveSample(logData, i, diveLogSamples.Count * diveLog.DiveLogHeader.SampleRateMs, diveLog.DiveLogHeader.AI_Mode, diveLog.DiveLogHeader.DecoModel);
                            // Entries are appended in file order, so the list order matches the
                            // order of the bytes.
                            diveLogSamples.Add(newDiveLogSample);
                            diveSampleRecordsRead++;
                        }
                        break;
                    case LOG_RECORD_TYPE_FREEDIVE_SAMPLE:
                        // One free-dive record can hold up to four 8-byte sub-samples. They all
                        // get times starting from the current list count times the sample rate.
                        // The depth unit system is passed in as the temperature unit selector.
                        diveLogSamples.AddRange(parseFreeDiveSample(logData, i, diveLogSamples.Count * diveLog.DiveLogHeader.SampleRateMs, diveLog.DiveLogHeader.SampleRateMs, diveLog.DiveLogHeader.DepthUnitSystem));
                        break;
                    // Closing records fill the footer in the same way the opening records fill the
                    // header, one block per type.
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
                    case LOG_RECORD_TYPE_CLOSING_7:
                        diveLog = parseClosingRecord7(logData, i, diveLog);
                        break;
                    // These known types are not decoded. Grouping them with the unknown types
                    // keeps their raw bytes in the list.
                    case LOG_RECORD_TYPE_INFO_EVENT:
                    case LOG_RECORD_TYPE_DIVECAN_EVENT:
                    case LOG_RECORD_TYPE_BUTTON_PUSH:
                    case LOG_RECORD_TYPE_SURFACE_PPO2:
                    case LOG_RECORD_TYPE_TISSUES_0:
                    case LOG_RECORD_TYPE_TISSUES_1:
                    case LOG_RECORD_TYPE_TISSUES_4:
                    case LOG_RECORD_TYPE_OPENING_0_VALIDITY_MAP:
                    case LOG_RECORD_TYPE_OPENING_7_VALIDITY_MAP:
                    case LOG_RECORD_TYPE_DIVE_SAMPLE_VALIDITY_MAP:
                        {
                            // Each raw entry takes up one list slot, which moves every later
                            // sample's time forward by one sample period.
                            diveLogSamples.Add(parseUnknownRecord(logData, i, PNF_RECORD_SIZE));
                            unkownRecordsRead++;
                        }
                        break;

                    case LOG_RECORD_TYPE_FINAL_LOG_BYTE_1:
                        // A 0xFF type byte counts as the final record only when the next byte is
                        // 0xFD. Any other 0xFF record is dropped without being added to the sample
                        // list and without counting as unknown.
                        if (logData[i + 1] == LOG_RECORD_TYPE_FINAL_LOG_BYTE_2)
                        {
                            diveLog = parseFinalLog(logData, i, diveLog);
                            // The final record is 128 bytes long, not 32. Here i is advanced by
                            // 96, and the `continue` still runs the loop's own `i += 32`, so the
                            // next read starts 128 bytes after the final record. For example, a
                            // final record at 0x400 moves the next read to 0x480.
                            i += FINAL_RECORD_LENGTH - PNF_RECORD_SIZE;
                            continue;
                        }
                        else { break; }
                    case LOG_RECORD_TYPE_DIVE_SAMPLE_EXT:
                        // If it's a dive sample extended type subpacket, just overwrite the right data.
                        diveLogSamples[diveLogSamples.Count - 1] = ParseSampleExtensionV13(logData, i, diveLogSamples[diveLogSamples.Count - 1]);
                        break;
                    // Zero-type records are skipped, and they add no list entry, so they do not
                    // move sample times forward.
                    case 0:
                        break;
                    // A type byte not listed above also becomes a raw entry, so an unrecognised
                    // type does not stop the walk and still advances later sample times.
                    default:
                        diveLogSamples.Add(parseUnknownRecord(logData, i, PNF_RECORD_SIZE));
                        unkownRecordsRead++;
                        break;
                }
            }

            // The list is attached once, after the walk has finished, so the DiveLog never holds a
            // partly built record list.
            diveLog.DiveLogRecords = diveLogSamples;


            return diveLog;
        }
        #endregion IDiveLogParser Methods

        #region Private Methods
        /// <summary>
        /// Applies the stored dive number, and the start time when one is stored, on top of the
        /// values parsed from the log.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog applyMetaData(
            Assets.Scripts.DiveLog.DataModel.DiveLog diveLog,
            PNFv13MetaData metaData
            )
        {
            // The dive number that opening record 0 parsed is discarded here, and the metadata's
            // number is the one kept.
            diveLog.DiveLogHeader.DiveNumber = (int)metaData.DiveNumber;
            // The start-to-end gap is taken before the header timestamp is replaced, so the dive's
            // length is kept. For example, header 1000 and footer 4600 with a stored start of
            // 50000 give a footer of 53600.
            var diff = diveLog.DiveLogFooter.Timestamp - diveLog.DiveLogHeader.Timestamp;
            // A stored start time of 0 keeps the log's own timestamps and leaves DbVersion unset.
            // The dive number above is applied either way.
            if (metaData.DiveStartTime == 0)
            {
                return diveLog;
            }
            // From here on the start time comes from the metadata, and the end time is moved by
            // the same amount as the start.
            diveLog.DiveLogHeader.Timestamp = metaData.DiveStartTime;
            diveLog.DiveLogFooter.Timestamp = diveLog.DiveLogHeader.Timestamp + diff;
            // DbVersion is copied only when a non-zero start time is stored.
            diveLog.DbVersion = metaData.DbVersion;
            return diveLog;
        }
        /// <summary>
        /// Opening records 0 to 7 fill the header in pieces. Each record sets only its own fields,
        /// and helium for gases 0–1 is set here while helium for gases 2–4 is set in record 1.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseOpeningRecord0(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            var diveLogHeader = diveLog.DiveLogHeader;

            // The dive number is read high byte first, so 0x00 0x2A gives 42. GetDiveLogs replaces
            // it afterwards with the number from the metadata.
            diveLogHeader.DiveNumber = Convert.ToInt32(logData[offset + HEADER_DIVE_NUMBER_OFFSET_1ST_BYTE] << 8 | logData[(offset) + HEADER_DIVE_NUMBER_OFFSET_2ND_BYTE]);
            // Each gradient factor is a single raw byte.
            diveLogHeader.GradientFactorLow = logData[offset + HEADER_GRADIENT_FACTOR_LOW_OFFSET];
            diveLogHeader.GradientFactorHigh = logData[offset + HEADER_GRADIENT_FACTOR_HIGH_OFFSET];
            // Surface time is a raw big-endian word, and no unit conversion happens here.
            diveLogHeader.SurfaceTime = Convert.ToInt32(logData[offset + HEADER_SURFACE_TIME_OFFSET_1ST_BYTE] << 8 | logData[offset + HEADER_SURFACE_TIME_OFFSET_2ND_BYTE]);
            // The unit system byte also sets the temperature unit for free-dive samples. Unless
            // the mode is 7, it also becomes the sample unit system in opening record 4.
            diveLogHeader.DepthUnitSystem = logData[offset + HEADER_UNIT_SYSTEM_OFFSET];
            // Voltage is in tenths. For example, 37 becomes 3.7.
            diveLogHeader.InternalBatteryVoltage = logData[offset + HEADER_INTERNAL_BATTERY_VOLTAGE_OFFSET] * 0.1f;
            // Both CNS bytes are combined, so values above 255 are kept.
            diveLogHeader.CnsPercent = Convert.ToInt32(logData[offset + HEADER_CNS_PERCENT_OFFSET_1ST_BYTE] << 8 | logData[offset + HEADER_CNS_PERCENT_OFFSET_2ND_BYTE]);
            // Each byte is shifted into place and cast to uint before the OR, which builds a
            // 32-bit big-endian value. applyMetaData measures the dive's length from this start
            // value.
            diveLogHeader.Timestamp =
                (uint)(logData[offset + HEADER_TIME_STAMP_OFFSET_1ST_BYTE] << 24)
                | (uint)(logData[offset + HEADER_TIME_STAMP_OFFSET_2ND_BYTE] << 16)
                | (uint)(logData[offset + HEADER_TIME_STAMP_OFFSET_3RD_BYTE] << 8)
                | logData[offset + HEADER_TIME_STAMP_OFFSET_4TH_BYTE];
            // Each flag tests one bit of the same byte. For example, 0x03 marks sensors 1 and 2
            // and leaves sensor 3 false.
            diveLogHeader.O2Sensor1Status = Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_1_MASK);
            diveLogHeader.O2Sensor2Status = Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_2_MASK);
            diveLogHeader.O2Sensor3Status = Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_3_MASK);
            // Setpoints are stored in hundredths and divided as floats. For example, 130 becomes
            // 1.30 and 70 becomes 0.70.
            diveLogHeader.LowPPO2Setpoint = (logData[offset + HEADER_LOW_PPO2_SET_POINT_OFFSET]) / 100f;
            diveLogHeader.HighPPO2Setpoint = (logData[offset + HEADER_HIGH_PPO2_SET_POINT_OFFSET]) / 100f;
            diveLogHeader.FirmwareVersion = logData[offset + HEADER_FIRMWARE_VERSION_OFFSET];
            // The final-log software version is filled in from the header, so it has a value even
            // when no final record is present. parseFinalLog replaces the whole FinalLog object
            // when that record is found.
            diveLog.FinalLog.SoftwareVersion = (int)diveLogHeader.FirmwareVersion;
            // Each O2 percentage byte is copied without scaling.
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
            diveLog.DiveLogHeader = diveLogHeader;

            return diveLog;
        }

        /// <summary>
        /// Reads the second header block: the remaining helium percentages, the gas switch
        /// settings, sensor mode, surface pressure, serial number and auto-increment value. It
        /// reads no other header field, so its position among the opening records does not change
        /// its result.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseOpeningRecord1(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogHeader.OcGas2HePercent = logData[offset + HEADER_OC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.OcGas3HePercent = logData[offset + HEADER_OC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.OcGas4HePercent = logData[offset + HEADER_OC_GAS_4_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas0HePercent = logData[offset + HEADER_CC_GAS_0_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas1HePercent = logData[offset + HEADER_CC_GAS_1_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas2HePercent = logData[offset + HEADER_CC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas3HePercent = logData[offset + HEADER_CC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas4HePercent = logData[offset + HEADER_CC_GAS_4_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.SwitchUpSetting = logData[offset + HEADER_SWITCH_UP_SETTING_OFFSET];
            diveLog.DiveLogHeader.SwitchUpDepth = logData[offset + HEADER_SWITCH_UP_DEPTH_OFFSET];
            diveLog.DiveLogHeader.SwitchDownSetting = logData[offset + HEADER_SWITCH_DOWN_SETTING_OFFSET];
            diveLog.DiveLogHeader.SwitchDownDepth = logData[offset + HEADER_SWITCH_DOWN_DEPTH_OFFSET];
            diveLog.DiveLogHeader.O2SensorMode = logData[offset + HEADER_O2_SENSOR_MODE_OFFSET];
            // Surface pressure is a raw big-endian word with no scaling.
            diveLog.DiveLogHeader.SurfacePressure = Convert.ToInt32(logData[offset + HEADER_SURFACE_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_SURFACE_PRESSURE_2ND_BYTE_OFFSET]);
            // The four serial bytes are combined as ints and then cast once to uint. This keeps
            // the full 32-bit pattern even when the top byte is 0x80 or more.
            diveLog.DiveLogHeader.ComputerSerialNumber = (uint)((logData[offset + HEADER_SERIAL_NUMBER_1ST_BYTE_OFFSET] << 24)
                | (logData[offset + HEADER_SERIAL_NUMBER_2ND_BYTE_OFFSET] << 16)
                | (logData[offset + HEADER_SERIAL_NUMBER_3RD_BYTE_OFFSET] << 8)
                | logData[offset + HEADER_SERIAL_NUMBER_4TH_BYTE_OFFSET]);

            // The auto-increment value comes from bytes 0x1E and 0x1F, high byte first.
            diveLog.DiveLogHeader.DiveAutoIncValue = Convert.ToInt32(logData[offset + DIVE_AUTO_INC_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + DIVE_AUTO_INC_VALUE_2ND_BYTE_OFFSET]);


            return diveLog;
        }

        /// <summary>
        /// Reads the third header block: the error flag and ack lists, product version, deco model,
        /// PPO2 limits and display settings. The deco model stored here controls how each later
        /// dive sample reads bytes 0x18 and 0x19.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseOpeningRecord2(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {

            diveLog.DiveLogHeader.ErrorFlags0 = new List<bool>();
            // Each error list is rebuilt from four consecutive bytes, appended in byte order. Any
            // earlier contents are discarded.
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
            // Product version is a header field. It is separate from FinalLog.Product, which only
            // the final record sets.
            diveLog.DiveLogHeader.ProductVersion = logData[offset + PRODUCT_VERSION_OFFSET];
            diveLog.DiveLogHeader.DecoModel = logData[offset + HEADER_DECO_MODEL];
            diveLog.DiveLogHeader.VpmbConservatism = logData[offset + HEADER_VPMB_CONSERVATISM];
            // Flag bytes are true for any non-zero value, so 0x01 and 0xFF both count as enabled.
            diveLog.DiveLogHeader.SolenoidDepthCompensation = logData[offset + HEADER_SOLENOID_DEPTH_COMPENSATION] != 0;
            diveLog.DiveLogHeader.OcMinimumPPO2 = (logData[offset + HEADER_OCSC_MINIMUM_PPO2]) / 100;
            diveLog.DiveLogHeader.OcMaximumPPO2 = (logData[offset + HEADER_OCSC_MAXIMUM_PPO2]) / 100;
            diveLog.DiveLogHeader.OcDecoPPO2 = (logData[offset + HEADER_OCSC_DECO_PPO2]) / 100;
            diveLog.DiveLogHeader.CcMinimumPPO2 = (logData[offset + HEADER_CC_MINIMUM_PPO2]) / 100;
            diveLog.DiveLogHeader.CcMaximumPPO2 = (logData[offset + HEADER_CC_MAXIMUM_PPO2]) / 100;
            // Sensor display is a raw selector byte, copied unchanged.
            diveLog.DiveLogHeader.SensorDisplay = logData[offset + HEADER_SENSOR_DISPLAY];
            diveLog.DiveLogHeader.DecoViolatedDisplayed = logData[offset + HEADER_DECO_VIOLATED_MESSAGE] != 0;
            diveLog.DiveLogHeader.LastStopDepth = logData[offset + HEADER_LAST_STOP_DEPTH];
            // End dive delay is a raw big-endian word.
            diveLog.DiveLogHeader.EndDiveDelay = Convert.ToInt32(logData[offset + HEADER_END_DIVE_DELAY_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_END_DIVE_DELAY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.ClockFormat = logData[offset + HEADER_CLOCK_FORMAT];

            return diveLog;
        }

        /// <summary>
        /// Reads the fourth header block, from title colour through the RCT and RST words. None of
        /// these fields is used by any other parsing step.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseOpeningRecord3(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogHeader.TitleColor = logData[offset + HEADER_TITLE_COLOUR];
            diveLog.DiveLogHeader.ShowOCOnlyPPO2 = logData[offset + HEADER_SHOW_PPO2_IN_OC_MODE] != 0;
                // Salinity is a raw big-endian word.
                diveLog.DiveLogHeader.Salinity = Convert.ToInt32(logData[offset + HEADER_SALINITY_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_SALINITY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Gfs = logData[offset + HEADER_GFS_VALUE];
            // The calibration flags are bits 0 to 2 of one byte. For example, 0x06 marks sensors 2
            // and 3 as calibrated and sensor 1 as not.
            diveLog.DiveLogHeader.Sensor1Calibrated = Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & 0x01);
            diveLog.DiveLogHeader.Sensor2Calibrated = Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & 0x02);
            diveLog.DiveLogHeader.Sensor3Calibrated = Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & 0x04);
            // Each calibration value is a raw big-endian word.
            diveLog.DiveLogHeader.Sensor1CalibrationValue = Convert.ToInt32(logData[offset + HEADER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Sensor2CalibrationValue = Convert.ToInt32(logData[offset + HEADER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Sensor3CalibrationValue = Convert.ToInt32(logData[offset + HEADER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            // Each ADC offset is a single byte.
            diveLog.DiveLogHeader.Sensor1ADCOffset  = logData[offset + HEADER_SENSOR_1_ADC_OFFSET];
            diveLog.DiveLogHeader.Sensor2ADCOffset = logData[offset + HEADER_SENSOR_2_ADC_OFFSET];
            diveLog.DiveLogHeader.Sensor3ADCOffset = logData[offset + HEADER_SENSOR_3_ADC_OFFSET];
            // The Co2Temp status bytes are copied unchanged.
            diveLog.DiveLogHeader.Co2TempEnabled = logData[offset + HEADER_RMS_TEMP_ENABLED];
            diveLog.DiveLogHeader.Co2TempWarmupFlags = logData[offset + HEADER_RMS_WARMUP_FLAGS];
            diveLog.DiveLogHeader.Co2TempReadyFlags = logData[offset + HEADER_RMS_READY_FLAGS];
            diveLog.DiveLogHeader.Co2TempScrubberState = logData[offset + HEADER_RMS_SCRUBBER_STATE];
            // The six RCT and RST minute values are raw big-endian words.
            diveLog.DiveLogHeader.Co2TempCurrentRct = Convert.ToInt32(logData[offset + HEADER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempCurrentRst = Convert.ToInt32(logData[offset + HEADER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRct = Convert.ToInt32(logData[offset + HEADER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRctDiveMinutes = Convert.ToInt32(logData[offset + HEADER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRst = Convert.ToInt32(logData[offset + HEADER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRstDiveMinutes = Convert.ToInt32(logData[offset + HEADER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET]);

            return diveLog;
        }

        /// <summary>
        /// Reads the fifth header block: mode, battery, log version, gas state, the second error
        /// lists and the AI settings. Opening record 0 must run first for the sample unit system to
        /// be set, and this record must come before the dive samples for the AI mode to reach them.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseOpeningRecord4(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            // Mode is checked against 7 at the end of this method to choose the sample unit
            // system.
            diveLog.DiveLogHeader.Mode = logData[offset + HEADER_O2_DECOMPRESSION_MODE];
            diveLog.DiveLogHeader.Co2TempGender = logData[offset + HEADER_REVO_CO2_TEMP_GENDER];
            diveLog.DiveLogHeader.Co2TempWeight = Convert.ToInt32(logData[offset + HEADER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET]);
            // Voltage is stored in hundredths and rounded to two places. For example, 0x0186 (390)
            // becomes 3.90.
            diveLog.DiveLogHeader.InternalBatteryVoltage_d100 = UnitFormatter.Round2DecimalPlaces((logData[offset + HEADER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET]) * 0.01f);
            // The battery gauge flag is true for any non-zero byte.
            diveLog.DiveLogHeader.BatteryGuageAvailable = logData[offset + HEADER_BATTERY_GUAGE_AVAILABLE] != 0;
            diveLog.DiveLogHeader.BatteryPercentage = logData[offset + HEADER_BATTERY_PERCENTAGE];
            diveLog.DiveLogHeader.BatteryType = logData[offset + HEADER_BATTERY_TYPE];
            diveLog.DiveLogHeader.BatterySetting = logData[offset + HEADER_BATTERY_TYPE_SETTING];
            // The warning and critical levels are raw big-endian words.
            diveLog.DiveLogHeader.BatteryWarningLevel = Convert.ToInt32(logData[offset + HEADER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.BatteryCriticalLevel = Convert.ToInt32(logData[offset + HEADER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.HSI_Trim_Location = logData[offset + HEADER_HSI_TRIM_LOCATION_SETTING];
            diveLog.DiveLogHeader.LogVersion = logData[offset + HEADER_LOG_VERSION];
            // The final-log version is copied for the same reason as the software version, so it
            // exists when no final record is found.
            diveLog.FinalLog.LogVersion = diveLog.DiveLogHeader.LogVersion;

            // Gas state is a raw 16-bit value.
            diveLog.DiveLogHeader.GasState = Convert.ToInt32(logData[offset + HEADER_GAS_STATE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_GAS_STATE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.TempUnitSystem = logData[offset + HEADER_CURRENT_TEMPERATURE_UNITS];
            // Error flags 2 and acks 2 are built as new lists, the same way as the lists in
            // opening record 2.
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

            // Every later dive sample reads this AI mode, and the value 4 selects the pressure
            // layout.
            diveLog.DiveLogHeader.AI_Mode = logData[offset + HEADER_AI_MODE];
            diveLog.DiveLogHeader.GTR_Mode = logData[offset + HEADER_GTR_MODE];
            diveLog.DiveLogHeader.AI_Unit = logData[offset + HEADER_AI_UNIT];
            diveLog.DiveLogHeader.Oem = logData[offset + HEADER_OEM];
            // Mode 7 forces imperial units for the samples, whatever the header's depth unit
            // system says. This relies on record 0 having set DepthUnitSystem already.
            diveLog.DiveLogHeader.DiveSampleUnitSystem = diveLog.DiveLogHeader.Mode == 7 ? (int)CalraTo.SettingDefinitions.LengthUnits.Imperial : diveLog.DiveLogHeader.DepthUnitSystem;

            return diveLog;
        }

        /// <summary>
        /// Reads the sixth header block: AI tanks 1 and 2, the sample rate, time zone, daylight
        /// savings and language. The sample rate set here spaces the times of every later sample
        /// entry.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseOpeningRecord5(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            // The three serial bytes are written as hex in reverse order. For example, bytes 0x12
            // 0x34 0x56 give "563412".
            diveLog.DiveLogHeader.AI_T1_SerialNumber = logData[offset + HEADER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) + logData[offset + HEADER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) + logData[offset + HEADER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            // Tank size and the pressures are raw big-endian words.
            diveLog.DiveLogHeader.AI_T1_TankSize = Convert.ToInt32(logData[offset + HEADER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T1_MaxPressure = Convert.ToInt32(logData[offset + HEADER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T1_ReservePressure = Convert.ToInt32(logData[offset + HEADER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T2_SerialNumber = logData[offset + HEADER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) + logData[offset + HEADER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) + logData[offset + HEADER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            diveLog.DiveLogHeader.AI_T2_TankSize = Convert.ToInt32(logData[offset + HEADER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T2_MaxPressure = Convert.ToInt32(logData[offset + HEADER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T2_ReservePressure = Convert.ToInt32(logData[offset + HEADER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + HEADER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);

            // SampleRateMs is a raw big-endian word. For example, bytes 0x03 0xE8 give 1000.
            diveLog.DiveLogHeader.SampleRateMs = Convert.ToInt32(logData[offset + SAMPLE_RATE_OFFSET_1ST_BYTE] << 8 | logData[offset + SAMPLE_RATE_OFFSET_2ND_BYTE]);
            // The time zone offset is a big-endian 32-bit value. Because the shift is done in int,
            // a set top bit makes the offset negative.
            diveLog.DiveLogHeader.TimeZoneOffsetInMinutes = (logData[offset + TIME_ZONE_OFFSET_BYTE_1] << 24) | (logData[offset + TIME_ZONE_OFFSET_BYTE_2] << 16) | (logData[offset + TIME_ZONE_OFFSET_BYTE_3] << 8) | logData[offset + TIME_ZONE_OFFSET_BYTE_4];
            // Any non-zero byte means daylight savings is on.
            diveLog.DiveLogHeader.DayLightSavings = logData[offset + DAYLIGHT_SAVINGS] > 0;
            diveLog.DiveLogHeader.Language = logData[offset + HEADER_LANGUAGE];

            return diveLog;
        }

        /// <summary>
        /// Reads the seventh header block: stack times, OC submode, on-time, alert settings, the
        /// flags and names for AI tanks 1 and 2, and tank 3's serial and pressures.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseOpeningRecord6(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            // The stack times are raw big-endian words.
            diveLog.DiveLogHeader.TotalStackTimeInSeconds =
                Convert.ToInt32(logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8 | logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLog.DiveLogHeader.RemainingStackTimeInSeconds =
                Convert.ToInt32(logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8 | logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLog.DiveLogHeader.OCRecSubMode = Convert.ToInt32(logData[offset + OC_REC_SUBMODE_OFFSET]);
            // On-time is a 32-bit big-endian value, built from four shifted bytes.
            diveLog.DiveLogHeader.TotalOnTimeInSeconds =
                Convert.ToInt32(logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_1] << 24 | logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_2] << 16 | logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_3] << 8 | logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_4]);
            // The alert enabled fields are stored as ints rather than bools, so the raw byte value
            // is kept.
            diveLog.DiveLogHeader.DepthAlertEnabled = Convert.ToInt32(logData[offset + DEPTH_ALERT_ENABLED_OFFSET]);
            // The alert depth is in tenths. For example, 0x0190 (400) becomes 40.0.
            diveLog.DiveLogHeader.DepthAlertValue = Convert.ToInt32(logData[offset + DEPTH_ALERT_VALUE_OFFSET_BYTE_1] << 8 | logData[offset + DEPTH_ALERT_VALUE_OFFSET_BYTE_2]) * 0.1f;
            diveLog.DiveLogHeader.TimeAlertEnabled = Convert.ToInt32(logData[offset + TIME_ALERT_ENABLED_OFFSET]);
            // The time alert and NDL alert values are raw big-endian minute counts.
            diveLog.DiveLogHeader.TimeAlertValueInMinutes = Convert.ToInt32(logData[offset + TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8 | logData[offset + TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            diveLog.DiveLogHeader.LowNdlAlertEnabled = Convert.ToInt32(logData[offset + LOW_NDL_ENABLED_OFFSET]);
            diveLog.DiveLogHeader.LowNdlAlertValueInMinutes = Convert.ToInt32(logData[offset + LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8 | logData[offset + LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2]);

            diveLog.DiveLogHeader.AI_T1_On = logData[offset + BLOCK6_AI_T1_ON] != 0;
            // ParsingUtil.ParseAsciiToString receives the record start and the two name offsets,
            // 0x14 and 0x15. That helper decides how those bytes become text.
            diveLog.DiveLogHeader.AI_T1_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK6_AI_T1_NAME_OFFSET_BYTE_1, BLOCK6_AI_T1_NAME_OFFSET_BYTE_2);
            diveLog.DiveLogHeader.AI_T2_On = logData[offset + BLOCK6_AI_T2_ON] != 0;
            diveLog.DiveLogHeader.AI_T2_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK6_AI_T2_NAME_OFFSET_BYTE_1, BLOCK6_AI_T2_NAME_OFFSET_BYTE_2);
            // Tank 3's serial is printed with the highest offset first, the same reversal used for
            // tanks 1 and 2.
            diveLog.DiveLogHeader.AI_T3_SerialNumber = logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_3].ToString(HEXADECIMAL_FORMAT) + logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_2].ToString(HEXADECIMAL_FORMAT) + logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_1].ToString(HEXADECIMAL_FORMAT);
            // ParseWord receives the absolute position of the word's first byte. The byte order of
            // the word is decided inside ParsingUtil.
            diveLog.DiveLogHeader.AI_T3_MaxPressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK6_AI_T3_RATED_PRESSURE_BYTE_1);
            diveLog.DiveLogHeader.AI_T3_ReservePressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK6_AI_T3_RESERVE_PRESSURE_BYTE_1);

            return diveLog;
        }

        /// <summary>
        /// Reads the eighth header block: tank 3's name and flag, tank 4's data, the sidemount
        /// switch pressure, error flags 3, error acks 3 and the extended sample indicator.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseOpeningRecord7(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogHeader.AI_T3_On = logData[offset + BLOCK7_AI_T3_ON] != 0;
            diveLog.DiveLogHeader.AI_T3_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK7_AI_T3_NAME_OFFSET_BYTE_1, BLOCK7_AI_T3_NAME_OFFSET_BYTE_2);

            diveLog.DiveLogHeader.AI_T4_SerialNumber = logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_3].ToString(HEXADECIMAL_FORMAT)
                    + logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_2].ToString(HEXADECIMAL_FORMAT)
                    + logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_1].ToString(HEXADECIMAL_FORMAT);
            // The rated pressure is stored as AI_T4_MaxPressure, matching how tank 3 is handled in
            // opening record 6.
            diveLog.DiveLogHeader.AI_T4_MaxPressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK7_AI_T4_RATED_PRESSURE_BYTE_1);

            diveLog.DiveLogHeader.AI_T4_ReservePressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK7_AI_T4_RESERVE_PRESSURE_BYTE_1);

            diveLog.DiveLogHeader.AI_T4_On = logData[offset + BLOCK7_AI_T4_ON] != 0;
            diveLog.DiveLogHeader.AI_T4_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK7_AI_T4_NAME_OFFSET_BYTE_1, BLOCK7_AI_T4_NAME_OFFSET_BYTE_2);

            // The sidemount switch pressure is one word read through ParseWord.
            diveLog.DiveLogHeader.SideMountSwitchPressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK7_SIDEMOUNT_SWITCH_PRESSURE_BYTE_1);

            // Unlike the other error lists, this one is appended to rather than created new here.
            // That means the list must already exist, and each time the record is parsed it adds
            // more entries.
            diveLog.DiveLogHeader.ErrorFlags3.AddRange(DiveLogUtil.getErrorCodes(logData, offset + BLOCK7_ERROR_FLAGS3_BYTE_1));

            diveLog.DiveLogHeader.ErrorAcks3.AddRange(DiveLogUtil.getErrorCodes(logData, offset + BLOCK7_ERROR_ACKS3_BYTE_1));

            diveLog.DiveLogHeader.ExtendedDiveSampleIndicator = logData[offset + BLOCK7_EXTENDED_DIVE_SAMPLES_INDICATOR];

            return diveLog;

        }

        /// <summary>
        /// Builds one sample from a standard 32-byte dive sample record. The time is supplied by
        /// the caller, not read from the record.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLogSample parseDiveSample(byte[] logData, uint offset, int time, int headerAiMode, int headerDecoModel)
        {
            // A new sample is created for each record. Fields not set below keep the DiveLogSample
            // defaults.
            var diveLogSample = new Assets.Scripts.DiveLog.DataModel.DiveLogSample();

            diveLogSample.Time = time;

            // The identifier is set to 0 here. The record's own type byte is not copied into it.
            diveLogSample.DiveSampleIdentifier = 0;

            // Depth is stored in tenths. For example, 0x04D2 (1234) becomes 123.4.
            diveLogSample.Depth = Convert.ToInt32(logData[offset + DEPTH_1ST_BYTE_OFFSET] << 8 | logData[offset + DEPTH_2ND_BYTE_OFFSET]) * 0.1f;

            // Next stop depth is a raw big-endian word, not scaled like Depth. Its zero test below
            // chooses how byte 0x0A is read.
            diveLogSample.NextStopDepth = Convert.ToInt32(logData[offset + NEXTSTOPDEPTH_1ST_BYTE_OFFSET] << 8 | logData[offset + NEXTSTOPDEPTH_2ND_BYTE_OFFSET]);

            // Time to surface is a raw big-endian word.
            diveLogSample.TimeToSurface = Convert.ToInt32(logData[offset + TIMETOSURFACE_1ST_BYTE_OFFSET] << 8 | logData[offset + TIMETOSURFACE_2ND_BYTE_OFFSET]);

            // Average PPO2 is in hundredths. For example, 130 becomes 1.30.
            diveLogSample.AveragePPO2 = logData[offset + AVERAGEPPO2_OFFSET]*0.01f;

            // The current gas O2 and He values are unscaled bytes.
            diveLogSample.CurrentGasO2Percent = logData[offset + CURRENTGASO2PERCENT_OFFSET];

            diveLogSample.CurrentGasHePercent = logData[offset + CURRENTGASHEPERCENT_OFFSET];

            // Bit 0 of the gas byte, where 0x01 gives true.
            diveLogSample.GasSwitchNeeded = Convert.ToBoolean(logData[offset + GAS_OFFSET] & GASSWITCH_MASK);

            // Bit 1 of the gas byte, stored as 0 or 1.
            diveLogSample.ExternalPPO2 = (int)((logData[offset + GAS_OFFSET] >> 1) & EXTERNALPPO2_MASK);

            // Bit 2 of the gas byte, stored as 0 or 1.
            diveLogSample.SetPointType = (int)((logData[offset + GAS_OFFSET] >> 2) & SETPOINTTYPE_MASK);

            // The top two bits of the gas byte hold the solenoid count, from 0 to 3.
            diveLogSample.SolenoidFiredCount = (int)((logData[offset + GAS_OFFSET] >> 6) & SOLENOIDFIREDCOUNT_MASK);

            // Water temperature is a raw byte here with no unit conversion, unlike in free-dive
            // samples.
            diveLogSample.WaterTemperature = logData[offset + WATERTEMPERATURE_OFFSET];

            diveLogSample.CircuitSwitchType = Convert.ToInt32((logData[offset + GAS_OFFSET] >> 3) & CIRCUIT_MASK);

            diveLogSample.CircuitSwitchType = ((logData[offset + GAS_OFFSET] >> 3) & 0x01);

            // Bit 4 of the gas byte is the circuit mode.
            diveLogSample.CircuitMode = ((logData[offset + GAS_OFFSET] >> 4) & 0x01);

            // Bit 5 of the gas byte is the CcrMode flag.
            diveLogSample.CcrMode = ((logData[offset + GAS_OFFSET] >> 5) & 0x01);

            // Each sensor millivolt value is one byte. Sensor 1 is at 0x0D, while sensors 2 and 3
            // come after water temperature, at 0x0F and 0x10.
            diveLogSample.Sensor1Millivolts = logData[offset + SENSOR1MILLIVOLTS_OFFSET];

            diveLogSample.Sensor2Millivolts = logData[offset + SENSOR2MILLIVOLTS_OFFSET];

            diveLogSample.Sensor3Millivolts = logData[offset + SENSOR3MILLIVOLTS_OFFSET];

            // Byte 0x0A holds the no-deco limit when there is no next stop. When a stop depth is
            // present, it holds the stop time instead.
            if (diveLogSample.NextStopDepth == 0)
            {
                diveLogSample.CurrentNoDecoLimit = logData[offset + CURRENTNODECOLIMIT_OFFSET];
            }
            else
            {
                diveLogSample.NextStopTime = logData[offset + CURRENTNODECOLIMIT_OFFSET];
            }

            // Battery percent is a single unscaled byte.
            diveLogSample.BatteryPercentRemaining = Convert.ToInt32(logData[offset + BATTERY_PERCENT_REMAINING_OFFSET]);

            // The setpoint is kept as the raw byte, not divided like the header setpoints.
            diveLogSample.CurrentPPO2SetPoint = logData[offset + CURRENTPPO2SETPOINT_OFFSET];

            diveLogSample.CentralNervousSystemPercentage = (logData[offset + CENTRALNERVOUSSYSTEMPERCENTAGE_OFFSET]) ;

            // Battery voltage is in hundredths. For example, 0x0172 (370) becomes 3.70.
            diveLogSample.BatteryVoltage = (logData[offset + BATTERYVOLTAGE_OFFSET_MSB] << 8 | logData[offset + BATTERYVOLTAGE_OFFSET_LSB]) / 100.0f;

            // Bytes 0x18 and 0x19 mean different things depending on the deco model. With
            // Multi_Deco_0 they hold the safe ascent depth; otherwise they hold the deco ceiling
            // and GF99.
            if (headerDecoModel == (int)DecoModel.Multi_Deco_0)
            {
                var safeAscentInteger = (int)(logData[offset + SAFE_ASCENT_DEPTH_INTEGER]);
                var safeAscentFraction = logData[offset + SAFE_ASCENT_DEPTH_FRACTION] / 100.0f;
                // The fraction is subtracted, not added. For example, integer 12 and fraction 25
                // give 11.75.
                diveLogSample.SafeAscentDepth = safeAscentInteger - safeAscentFraction;
            }
            else
            {
                diveLogSample.DecoCeiling = (logData[offset + DECOCEILING_OFFSET]);
                diveLogSample.Gf99 = logData[offset + GF99_OFFSET];
            }           
          
            // AtPlusFive is read the same way for every deco model and AI mode.
            diveLogSample.AtPlusFive = Convert.ToInt32(logData[offset + ATPLUSFIVE_1ST_BYTE_OFFSET] << 8 | logData[offset + ATPLUSFIVE_2ND_BYTE_OFFSET]);

            // In AI mode 4, bytes 20–21 and 28–29 are read as two pressures, each doubled. In
            // other modes the same bytes hold WAI sensor data. For example, 0x03E8 (1000) becomes
            // 2000.
            if(headerAiMode == 4)
            {
                // Bytes 20–21 are read here as the dil pressure.
                diveLogSample.HpDilPressure = Convert.ToInt32(logData[offset + 20] << 8 | logData[offset + 21]) * 2;
                diveLogSample.HpO2Pressure = Convert.ToInt32(logData[offset + 28] << 8 | logData[offset + 29]) * 2;
            }
            else
            {
                // Byte 0x16 is passed raw to DiveLogUtil.ParseGasTimeMessage and is also stored
                // unparsed.
                int gasTimeRemaining = Convert.ToInt32(logData[offset + WAI_GAS_TIME_REMAIN_SENSOR_OFFSET]);
                diveLogSample.gasTimeData = DiveLogUtil.ParseGasTimeMessage(gasTimeRemaining);
                diveLogSample.WAISensorGasTimeRemaining = gasTimeRemaining;

                // Sensor 0 comes from bytes 0x1C and 0x1D. The same word feeds the tank message
                // parser and both helpers that split out battery and pressure.
                int s0 = Convert.ToInt32(logData[offset + WAI_SENSOR_0_1ST_BYTE_OFFSET] << 8  | logData[offset + WAI_SENSOR_0_2ND_BYTE_OFFSET]);
                diveLogSample.sensor0_data = DiveLogUtil.ParseTankMessage(s0);
                diveLogSample.WAISensor0Battery = WAIExtractBattery(s0);
                diveLogSample.WAISensor0Pressure = WAIExtractPressure(s0);

                // Sensor 1 comes from bytes 0x14 and 0x15, the same bytes that AI mode 4 reads as
                // the dil pressure.
                int s1 =Convert.ToInt32(logData[offset + WAI_SENSOR_1_1ST_BYTE_OFFSET] << 8 | logData[offset + WAI_SENSOR_1_2ND_BYTE_OFFSET]);
                diveLogSample.sensor1_data = DiveLogUtil.ParseTankMessage(s1);
                diveLogSample.WAISensor1Battery = WAIExtractBattery(s1);
                diveLogSample.WAISensor1Pressure = WAIExtractPressure(s1);

                // The sample record itself has no data for WAI sensors 2 and 3, so both start from
                // this fixed word. An extended sample record that follows replaces them.
                int invalidPressure = 0xFFEF;

                int s2 = Convert.ToInt32(invalidPressure);
                diveLogSample.sensor2_data = DiveLogUtil.ParseTankMessage(s2);
                diveLogSample.WAISensor2Battery = WAIExtractBattery(s2);
                diveLogSample.WAISensor2Pressure = WAIExtractPressure(s2);

                int s3 = Convert.ToInt32(invalidPressure);
                diveLogSample.sensor3_data = DiveLogUtil.ParseTankMessage(s3);
                diveLogSample.WAISensor3Battery = WAIExtractBattery(s3);
                diveLogSample.WAISensor3Pressure = WAIExtractPressure(s3);

                // The SAC word at 0x1E and 0x1F is used twice: DiveLogUtil turns it into a
                // message, and it is also scaled and stored below.
                int sac = Convert.ToInt32(logData[offset + RESPIRATORY_MINUTE_VOLUME_1ST_BYTE_OFFSET] << 8 | logData[offset + RESPIRATORY_MINUTE_VOLUME_2ND_BYTE_OFFSET]);
                diveLogSample.sac_data = DiveLogUtil.ParseSacMessage(sac);
                // The SAC value is in hundredths. For example, 0x04B0 (1200) becomes 12.00.
                diveLogSample.SAC = sac * 0.01f;
            }
            
            return diveLogSample;
        }

        /// <summary>
        /// The sensor word's top nibble is battery status and its low 12 bits are pressure, as
        /// split by these two helpers.
        /// </summary>
        private static int WAIExtractBattery(int sensorRangeData)
        {
            // The battery value is the top nibble masked in place and not shifted down. For
            // example, 0x1320 gives 0x1000.
            return sensorRangeData & 0xF000;
        }

        private static int WAIExtractPressure(int sensorRangeData)
        {
            // The pressure is the low 12 bits doubled. For example, 0x1320 gives 0x320, which is
            // 800, and doubles to 1600.
            return (sensorRangeData & 0xFFF) * 2;
        }

        /**
         * This record only overwrites specific fields in the log record.
         */
        private static Assets.Scripts.DiveLog.DataModel.DiveLogSample ParseSampleExtensionV13(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLogSample diveLogSample)
        {
            // Sensor 2's word is read from bytes 0x01 and 0x02 of the extension record and split
            // the same way as in parseDiveSample. For example, 0x2064 gives battery 0x2000 and
            // pressure 100 doubled to 200.
            int s2 = Convert.ToInt32(logData[offset + WAI_SENSOR_2_1ST_BYTE_OFFSET_EXT_SAMPLE] << 8 | logData[offset + WAI_SENSOR_2_2ST_BYTE_OFFSET_EXT_SAMPLE]);
            diveLogSample.sensor2_data = DiveLogUtil.ParseTankMessage(s2);
            diveLogSample.WAISensor2Battery = WAIExtractBattery(s2);
            diveLogSample.WAISensor2Pressure = WAIExtractPressure(s2);

            // Sensor 3 comes next, at 0x03 and 0x04. The sample's other fields stay as
            // parseDiveSample set them.
            int s3 = Convert.ToInt32(logData[offset + WAI_SENSOR_3_1ST_BYTE_OFFSET_EXT_SAMPLE] << 8 | logData[offset + WAI_SENSOR_3_2ST_BYTE_OFFSET_EXT_SAMPLE]);
            diveLogSample.sensor3_data = DiveLogUtil.ParseTankMessage(s3);
            diveLogSample.WAISensor3Battery = WAIExtractBattery(s3);
            diveLogSample.WAISensor3Pressure = WAIExtractPressure(s3);

            // The same sample object is returned, and GetDiveLog stores it back into the last list
            // slot.
            return diveLogSample;
        }

        /// <summary>
        /// Splits one free-dive record into up to four sub-samples spaced 8 bytes apart. Each
        /// sub-sample gets only depth, temperature, ascent rate and battery voltage. The caller
        /// passes the starting time from the list count and the header's depth unit system as the
        /// last argument.
        /// </summary>
        private IEnumerable<Assets.Scripts.DiveLog.DataModel.DiveLogSample> parseFreeDiveSample(byte[] logData, uint startingOffset, int startingTime, int sampleRate, int headingTemperatureUnit)
        {
            var samples = new List<Assets.Scripts.DiveLog.DataModel.DiveLogSample>();
            // Four 8-byte sub-samples fill exactly one 32-byte record.
            var subRecordSize = 8U;
            // offSet moves through the sub-samples, while startingOffset itself stays unchanged.
            var offSet = startingOffset;
            // The four passes read from offsets +0, +8, +16 and +24 inside the 32-byte record.
            for (var i = 0; i < 4; i++)
            {
                // The loop stops at the first sub-slot whose type byte is not the free-dive type,
                // so a partly filled record yields fewer than four samples.
                if (logData[offSet] != LOG_RECORD_TYPE_FREEDIVE_SAMPLE) break;

                var diveLogSample = new Assets.Scripts.DiveLog.DataModel.DiveLogSample();
                // Sub-samples are one sample period apart. For example, a starting time of 5000
                // with a rate of 1000 gives 5000, 6000, 7000 and 8000. When all four are present
                // the list grows by four, so the next record continues at 9000.
                diveLogSample.Time = startingTime + (i * sampleRate);

                // Free-dive depth is taken as the raw 16-bit value, with no scaling applied.
                diveLogSample.Depth = Convert.ToInt32((logData[offSet + DEPTH_1ST_BYTE_OFFSET] << 8) | logData[offSet + DEPTH_2ND_BYTE_OFFSET]);

                // Temperature is stored in tenths of a degree Celsius and converted to the unit
                // implied by the passed unit system. For example, 0x00FA (250) is 25.0 °C before
                // conversion, and the result is then truncated to an int.
                var tempSystem = UnitConverter.ConvertTemperature(Convert.ToInt32((logData[offSet + 3] << 8) | logData[offSet + 4]) / 10f, CalraTo.SettingDefinitions.TemperatureUnits.Celcius, Settings.ToTemperatureUnits((CalraTo.SettingDefinitions.LengthUnits)headingTemperatureUnit));
                diveLogSample.WaterTemperature = (int)tempSystem;
                // The cast to Int16 keeps the ascent rate signed. For example, 0xFFF6 becomes -10,
                // which gives -1.0.
                diveLogSample.AscentRate = (Int16)((logData[offSet + 5] << 8) | logData[offSet + 6])/ 10.0f;
                // Free-dive battery voltage is in tenths. For example, 37 becomes 3.7.
                diveLogSample.BatteryVoltage = logData[offSet + 7] / 10.0f;
                samples.Add(diveLogSample);
                offSet += subRecordSize;
            }
            return samples;
        }

        /// <summary>
        /// Closing records mirror the opening layout but fill the footer. The footer dive number is
        /// always set to 0 here.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseClosingRecord0(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.DiveNumber = 0;
            // Maximum depth is in tenths, the same as the sample depth.
            diveLog.DiveLogFooter.MaxDiveDepth = Convert.ToInt32(logData[offset + FOOTER_MAX_DIVE_DEPTH_1ST_BYTE] << 8 | logData[offset + FOOTER_MAX_DIVE_DEPTH_2ND_BYTE])*0.1f;
            // Dive time is a 20-bit big-endian value; only the low nibble of the first byte is
            // used. For example, bytes 0x01 0x02 0x03 give 0x010203, which is 66051 seconds.
            diveLog.DiveLogFooter.DiveTimeInSeconds = Convert.ToInt32((logData[offset + FOOTER_DIVE_TIME_OFFSET_3RD_BYTE] & 0xFF) | (logData[offset + FOOTER_DIVE_TIME_OFFSET_2ND_BYTE] & 0xFF) << 8 | (logData[offset + FOOTER_DIVE_TIME_OFFSET_1ST_BYTE] & 0x0F) << 16);
            // Voltage is in tenths, the same as the header field.
            diveLog.DiveLogFooter.InternalBatteryVoltage = logData[offset + FOOTER_INTERNAL_BATTERY_VOLTAGE_OFFSET] * 0.1f;
            // CNS percent is a raw big-endian word, the same as in the header.
            diveLog.DiveLogFooter.CnsPercent = Convert.ToInt32(logData[offset + FOOTER_CNS_PERCENT_OFFSET_1ST_BYTE] << 8 | logData[offset + FOOTER_CNS_PERCENT_OFFSET_2ND_BYTE]);

            // The footer timestamp is built the same way as the header's. applyMetaData uses the
            // two together to keep the dive's length when it moves the start time.
            diveLog.DiveLogFooter.Timestamp =
                (uint)(logData[offset + FOOTER_TIME_STAMP_OFFSET_1ST_BYTE] << 24)
                | (uint)(logData[offset + FOOTER_TIME_STAMP_OFFSET_2ND_BYTE] << 16)
                | (uint)(logData[offset + FOOTER_TIME_STAMP_OFFSET_3RD_BYTE] << 8)
                | logData[offset + FOOTER_TIME_STAMP_OFFSET_4TH_BYTE];

            // The sensor status bits use the same masks and byte layout as the header.
            diveLog.DiveLogFooter.O2Sensor1Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_1_MASK);
            diveLog.DiveLogFooter.O2Sensor2Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_2_MASK);
            diveLog.DiveLogFooter.O2Sensor3Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_3_MASK);
            // Footer setpoints are hundredths divided as floats, the same as the header's.
            diveLog.DiveLogFooter.LowPPO2Setpoint = (logData[offset + FOOTER_LOW_PPO2_SET_POINT_OFFSET]) / 100f;
            diveLog.DiveLogFooter.HighPPO2Setpoint = (logData[offset + FOOTER_HIGH_PPO2_SET_POINT_OFFSET]) / 100f;
            // The footer firmware version is set to an empty string, and no byte is read for it.
            diveLog.DiveLogFooter.FirmwareVersion = "";

            // The footer gas percentages follow the header's byte layout.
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
        /// Fills the footer's helium values, gas switch settings, sensor mode, gradient factors,
        /// surface pressure and four signed rate words from the second closing record.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseClosingRecord1(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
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
            // The footer's gradient factors come from bytes 0x0E and 0x0F of this record.
            diveLog.DiveLogFooter.GradientFactorLow = logData[offset + FOOTER_GRADIENT_FACTOR_LOW];
            diveLog.DiveLogFooter.GradientFactorHigh = logData[offset + FOOTER_GRADIENT_FACTOR_HIGH];
            diveLog.DiveLogFooter.SurfacePressure = Convert.ToInt32(logData[offset + FOOTER_SURFACE_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_SURFACE_PRESSURE_2ND_BYTE_OFFSET]);
            // The cast to short makes the rate a signed 16-bit value. For example, 0xFF9C becomes
            // -100.
            diveLog.DiveLogFooter.MaxDescentMbarPerMinute = (short)((logData[offset + FOOTER_MAX_DESCENT_RATE_BYTE_1] << 8) | logData[offset + FOOTER_MAX_DESCENT_RATE_BYTE_2]);
            // Each of these rates is cast to short in the same way as the max descent rate above.
            diveLog.DiveLogFooter.AverageDescentMbarPerMinute = (short)((logData[offset + FOOTER_AVG_DESCENT_RATE_BYTE_1] << 8) | logData[offset + FOOTER_AVG_DESCENT_RATE_BYTE_2]);
            diveLog.DiveLogFooter.MaxAscentMbarPerMinute = (short)((logData[offset + FOOTER_MAX_ASCENT_RATE_BYTE_1] << 8) | logData[offset + FOOTER_MAX_ASCENT_RATE_BYTE_2]);
            diveLog.DiveLogFooter.AverageAscentMbarPerMinute = (short)((logData[offset + FOOTER_AVG_ASCENT_RATE_BYTE_1] << 8) | logData[offset + FOOTER_AVG_ASCENT_RATE_BYTE_2]);

            return diveLog;
        }

        /// <summary>
        /// Fills the footer's error lists and deco settings from the third closing record. Lists
        /// from an earlier closing record 2 are replaced, not added to.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseClosingRecord2(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {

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

            // The footer's deco model is only stored. Sample decoding uses the header's deco
            // model.
            diveLog.DiveLogFooter.DecoModel = logData[offset + FOOTER_DECO_MODEL];
            diveLog.DiveLogFooter.VpmbConservatism = 0;
            // Any non-zero byte means compensation is on.
            diveLog.DiveLogFooter.SolenoidDepthCompensation = logData[offset + FOOTER_SOLENOID_DEPTH_COMPENSATION] == 0 ? false : true;
            diveLog.DiveLogFooter.OcMinimumPPO2 = (logData[offset + FOOTER_OCSC_MINIMUM_PPO2]) / 100;
            diveLog.DiveLogFooter.OcMaximumPPO2 = (logData[offset + FOOTER_OCSC_MAXIMUM_PPO2]) / 100;
            diveLog.DiveLogFooter.OcDecoPPO2 = (logData[offset + FOOTER_OCSC_DECO_PPO2]) / 100;
            diveLog.DiveLogFooter.CcMinimumPPO2 = (logData[offset + FOOTER_CC_MINIMUM_PPO2]) / 100;
            diveLog.DiveLogFooter.CcMaximumPPO2 = (logData[offset + FOOTER_CC_MAXIMUM_PPO2]) / 100;
            diveLog.DiveLogFooter.SensorDisplay = logData[offset + FOOTER_SENSOR_DISPLAY];
            diveLog.DiveLogFooter.DecoViolatedDisplayed = logData[offset + FOOTER_DECO_VIOLATED_MESSAGE] != 0;
            diveLog.DiveLogFooter.LastStopDepth = logData[offset + FOOTER_LAST_STOP_DEPTH];
            // End dive delay is a raw big-endian word.
            diveLog.DiveLogFooter.EndDiveDelay = Convert.ToInt32(logData[offset + FOOTER_END_DIVE_DELAY_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_END_DIVE_DELAY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.ClockFormat = logData[offset + FOOTER_CLOCK_FORMAT];

            return diveLog;
        }

        /// <summary>
        /// Fills the footer's copy of the header block 3 fields from the fourth closing record.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseClosingRecord3(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.TitleColor = logData[offset + FOOTER_TITLE_COLOUR];
            diveLog.DiveLogFooter.ShowOCOnlyPPO2 = logData[offset + FOOTER_SHOW_PPO2_IN_OC_MODE] != 0;
            diveLog.DiveLogFooter.Salinity = Convert.ToInt32(logData[offset + FOOTER_SALINITY_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_SALINITY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Gfs = logData[offset + FOOTER_GFS_VALUE];

            // The calibration flags are bits 0 to 2, the same as in the header.
            diveLog.DiveLogFooter.Sensor1Calibrated = Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & 0x01);
            diveLog.DiveLogFooter.Sensor2Calibrated = Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & 0x02);
            diveLog.DiveLogFooter.Sensor3Calibrated = Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & 0x04);
            diveLog.DiveLogFooter.Sensor1CalibrationValue = Convert.ToInt32(logData[offset + FOOTER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Sensor2CalibrationValue = Convert.ToInt32(logData[offset + FOOTER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Sensor3CalibrationValue = Convert.ToInt32(logData[offset + FOOTER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Sensor1ADCOffset = logData[offset + FOOTER_SENSOR_1_ADC_OFFSET];
            diveLog.DiveLogFooter.Sensor2ADCOffset = logData[offset + FOOTER_SENSOR_2_ADC_OFFSET];
            diveLog.DiveLogFooter.Sensor3ADCOffset = logData[offset + FOOTER_SENSOR_3_ADC_OFFSET];

            // The Co2Temp bytes are copied unchanged.
            diveLog.DiveLogFooter.Co2TempEnabled = logData[offset + FOOTER_RMS_TEMP_ENABLED];
            diveLog.DiveLogFooter.Co2TempWarmupFlags = logData[offset + FOOTER_RMS_WARMUP_FLAGS];
            diveLog.DiveLogFooter.Co2TempReadyFlags = logData[offset + FOOTER_RMS_READY_FLAGS];
            diveLog.DiveLogFooter.Co2TempScrubberState = logData[offset + FOOTER_RMS_SCRUBBER_STATE];
            diveLog.DiveLogFooter.Co2TempCurrentRct = Convert.ToInt32(logData[offset + FOOTER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempCurrentRst = Convert.ToInt32(logData[offset + FOOTER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRct = Convert.ToInt32(logData[offset + FOOTER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRctDiveMinutes = Convert.ToInt32(logData[offset + FOOTER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRst = Convert.ToInt32(logData[offset + FOOTER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRstDiveMinutes = Convert.ToInt32(logData[offset + FOOTER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET]);

            return diveLog;
        }

        /// <summary>
        /// Fills the footer's block 4 fields. Unlike opening record 4, it sets no FinalLog value
        /// and no sample unit system.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseClosingRecord4(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.Mode = logData[offset + FOOTER_O2_DECOMPRESSION_MODE];
            diveLog.DiveLogFooter.Co2TempGender = logData[offset + FOOTER_REVO_CO2_TEMP_GENDER];
            diveLog.DiveLogFooter.Co2TempWeight = Convert.ToInt32(logData[offset + FOOTER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET]);
            // Same as the header: hundredths rounded to two places.
            diveLog.DiveLogFooter.InternalBatteryVoltage_d100 = UnitFormatter.Round2DecimalPlaces((logData[offset + FOOTER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET]) * 0.01f);
            diveLog.DiveLogFooter.BatteryGuageAvailable = logData[offset + FOOTER_BATTERY_GUAGE_AVAILABLE] != 0;
            diveLog.DiveLogFooter.BatteryPercentage = logData[offset + FOOTER_BATTERY_PERCENTAGE];
            diveLog.DiveLogFooter.BatteryType = logData[offset + FOOTER_BATTERY_TYPE];
            diveLog.DiveLogFooter.BatterySetting = logData[offset + FOOTER_BATTERY_TYPE_SETTING];
            diveLog.DiveLogFooter.BatteryWarningLevel = Convert.ToInt32(logData[offset + FOOTER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.BatteryCriticalLevel = Convert.ToInt32(logData[offset + FOOTER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.HSI_Trim_Location = logData[offset + FOOTER_HSI_TRIM_LOCATION_SETTING];
            // The footer's log version is kept only in the footer. FinalLog keeps the header's
            // value unless a final record replaces it.
            diveLog.DiveLogFooter.LogVersion = logData[offset + FOOTER_LOG_VERSION];

            diveLog.DiveLogFooter.GasState = Convert.ToInt32(logData[offset + FOOTER_GAS_STATE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_GAS_STATE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.TempUnitSystem = logData[offset + FOOTER_CURRENT_TEMPERATURE_UNITS];
            // Error lists 2 are created new, so a repeated closing record 4 replaces them.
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

            // The footer's AI mode is only stored. Sample decoding uses the header's AI mode.
            diveLog.DiveLogFooter.AI_Mode = logData[offset + FOOTER_AI_MODE];
            diveLog.DiveLogFooter.GTR_Mode = logData[offset + FOOTER_GTR_MODE];
            diveLog.DiveLogFooter.AI_Unit = logData[offset + FOOTER_AI_UNIT];
            diveLog.DiveLogFooter.Oem = logData[offset + FOOTER_UNUSED];


            return diveLog;
        }

        /// <summary>
        /// Fills the footer's data for AI tanks 1 and 2, and the average SAC, from the sixth
        /// closing record.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseClosingRecord5(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.AI_T1_SerialNumber = logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT)
                + logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT)
                + logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);

            // Tank size and the pressures are raw big-endian words.
            diveLog.DiveLogFooter.AI_T1_TankSize = Convert.ToInt32(logData[offset + FOOTER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T1_MaxPressure = Convert.ToInt32(logData[offset + FOOTER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T1_ReservePressure = Convert.ToInt32(logData[offset + FOOTER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);

            diveLog.DiveLogFooter.AI_T2_SerialNumber = logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT)
                + logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT)
                + logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            diveLog.DiveLogFooter.AI_T2_TankSize = Convert.ToInt32(logData[offset + FOOTER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T2_MaxPressure = Convert.ToInt32(logData[offset + FOOTER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T2_ReservePressure = Convert.ToInt32(logData[offset + FOOTER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8 | logData[offset + FOOTER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);
            // The two bytes are read as one value and divided by 100 as a float.
            diveLog.DiveLogFooter.AverageSacPSIPerMin = (int)ParsingUtil.ParseWord(logData, offset + FOOTER_BLOCK5_AVERAGE_SAC_1ST_BYTE_OFFSET) / 100f;

            diveLog.DiveLogFooter.Language = logData[offset + HEADER_LANGUAGE];
            return diveLog;
        }

        /// <summary>
        /// Fills the footer's block 6 fields: stack times, submode, on-time, alerts, the on flags
        /// and names for tanks 1 and 2, and tank 3's serial and pressures.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseClosingRecord6(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.TotalStackTimeInSeconds =
                Convert.ToInt32(logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8 | logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLog.DiveLogFooter.RemainingStackTimeInSeconds =
                Convert.ToInt32(logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8 | logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLog.DiveLogFooter.OCRecSubMode = Convert.ToInt32(logData[offset + OC_REC_SUBMODE_OFFSET]);
            // On-time is four bytes with the high byte first, the same as in the header.
            diveLog.DiveLogFooter.TotalOnTimeInSeconds =
                Convert.ToInt32(logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_1] << 24 | logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_2] << 16 | logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_3] << 8 | logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_4]);
            diveLog.DiveLogFooter.DepthAlertEnabled = Convert.ToInt32(logData[offset + FOOTER_DEPTH_ALERT_ENABLED_OFFSET]);
            // The alert depth is in tenths, the same as the header.
            diveLog.DiveLogFooter.DepthAlertValue = Convert.ToInt32(logData[offset + FOOTER_DEPTH_ALERT_VALUE_OFFSET_BYTE_1] << 8 | logData[offset + FOOTER_DEPTH_ALERT_VALUE_OFFSET_BYTE_2]) * 0.1f;
            diveLog.DiveLogFooter.TimeAlertEnabled = Convert.ToInt32(logData[offset + FOOTER_TIME_ALERT_ENABLED_OFFSET]);
            diveLog.DiveLogFooter.TimeAlertValueInMinutes = Convert.ToInt32(logData[offset + FOOTER_TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8 | logData[offset + FOOTER_TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            diveLog.DiveLogFooter.LowNdlAlertEnabled = Convert.ToInt32(logData[offset + FOOTER_LOW_NDL_ENABLED_OFFSET]);
            diveLog.DiveLogFooter.LowNdlAlertValueInMinutes = Convert.ToInt32(logData[offset + FOOTER_LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8 | logData[offset + FOOTER_LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2]);

            // The AI tank flags and names use the block 6 constants that the header also uses.
            diveLog.DiveLogFooter.AI_T1_On = logData[offset + BLOCK6_AI_T1_ON] != 0;
            diveLog.DiveLogFooter.AI_T1_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK6_AI_T1_NAME_OFFSET_BYTE_1, BLOCK6_AI_T1_NAME_OFFSET_BYTE_2);
            diveLog.DiveLogFooter.AI_T2_On = logData[offset + BLOCK6_AI_T2_ON] != 0;
            diveLog.DiveLogFooter.AI_T2_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK6_AI_T2_NAME_OFFSET_BYTE_1, BLOCK6_AI_T2_NAME_OFFSET_BYTE_2);

            diveLog.DiveLogFooter.AI_T3_SerialNumber = logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_3].ToString(HEXADECIMAL_FORMAT)
                    + logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_2].ToString(HEXADECIMAL_FORMAT)
                    + logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_1].ToString(HEXADECIMAL_FORMAT);
            diveLog.DiveLogFooter.AI_T3_MaxPressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK6_AI_T3_RATED_PRESSURE_BYTE_1);

            diveLog.DiveLogFooter.AI_T3_ReservePressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK6_AI_T3_RESERVE_PRESSURE_BYTE_1);

            return diveLog;
        }

        /// <summary>
        /// Fills the footer's block 7 fields from the last closing record.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseClosingRecord7(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            diveLog.DiveLogFooter.AI_T3_On = logData[offset + BLOCK7_AI_T3_ON] != 0;
            diveLog.DiveLogFooter.AI_T3_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK7_AI_T3_NAME_OFFSET_BYTE_1, BLOCK7_AI_T3_NAME_OFFSET_BYTE_2);

            diveLog.DiveLogFooter.AI_T4_SerialNumber = logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_3].ToString(HEXADECIMAL_FORMAT)
                    + logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_2].ToString(HEXADECIMAL_FORMAT)
                    + logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_1].ToString(HEXADECIMAL_FORMAT);
            diveLog.DiveLogFooter.AI_T4_MaxPressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK7_AI_T4_RATED_PRESSURE_BYTE_1);

            diveLog.DiveLogFooter.AI_T4_ReservePressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK7_AI_T4_RESERVE_PRESSURE_BYTE_1);

            diveLog.DiveLogFooter.AI_T4_On = logData[offset + BLOCK7_AI_T4_ON] != 0;
            diveLog.DiveLogFooter.AI_T4_Name = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK7_AI_T4_NAME_OFFSET_BYTE_1, BLOCK7_AI_T4_NAME_OFFSET_BYTE_2);

            diveLog.DiveLogFooter.SideMountSwitchPressure = (int)ParsingUtil.ParseWord(logData, offset + BLOCK7_SIDEMOUNT_SWITCH_PRESSURE_BYTE_1);

            // This appends to the existing footer list, the same way as in the matching opening
            // record.
            diveLog.DiveLogFooter.ErrorFlags3.AddRange(DiveLogUtil.getErrorCodes(logData, offset + BLOCK7_ERROR_FLAGS3_BYTE_1));

            diveLog.DiveLogFooter.ErrorAcks3.AddRange(DiveLogUtil.getErrorCodes(logData, offset + BLOCK7_ERROR_ACKS3_BYTE_1));

            // This value is stored for the footer only.
            diveLog.DiveLogFooter.ExtendedDiveSampleIndicator = logData[offset + BLOCK7_EXTENDED_DIVE_SAMPLES_INDICATOR];

            return diveLog;
        }

        /// <summary>
        /// The final record is parsed from its own 128-byte layout at fixed offsets counted from
        /// the 0xFF 0xFD marker.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLog parseFinalLog(byte[] logData, uint offset, Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
        {
            // A new FinalLog replaces the one built in GetDiveLog. That overwrites the Product
            // default of -1 and the versions copied from the header.
            var finalLog = new Assets.Scripts.DiveLog.DataModel.FinalLog();

            // The serial number comes from ParseSWByteUtil, which is given the record start.
            finalLog.ComputerSerialNum = ParseSWByteUtil.GetFinalLogSerialNumber(logData, offset);
            // The next address is a 24-bit big-endian value.
            finalLog.NextEEPROMAddress = Convert.ToUInt32((logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_1] << 16) | (logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_2] << 8) | (logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_3]));
            finalLog.LogChecksum = logData[offset + FINAL_LOG_CHECKSUM];
            finalLog.SoftwareVersion = logData[offset + FINAL_LOG_SOFTWARE_VERSION];
            finalLog.ComputerModel = logData[offset + FINAL_LOG_COMPUTER_MODEL];
            finalLog.LogVersion = logData[offset + FINAL_LOG_LOG_VERSION];
            // Product is a single byte, so from here on it is between 0 and 255 and is no longer
            // -1.
            finalLog.Product = logData[offset + FINAL_LOG_PRODUCT];
            // The features field is a 16-bit big-endian value.
            finalLog.Features = Convert.ToInt32((logData[offset + FINAL_LOG_FEATURES_1] << 8) | (logData[offset + FINAL_LOG_FEATURES_2]));

            diveLog.FinalLog = finalLog;

            return diveLog;

        }

        /// <summary>
        /// The record's bytes are kept as they are, so types with no decoder still take up a slot
        /// in the sample list. Array.Copy throws if fewer than recordSize bytes remain.
        /// </summary>
        private Assets.Scripts.DiveLog.DataModel.DiveLogSample parseUnknownRecord(byte[] logData, uint offset, uint recordSize)
        {
            // Unknown entries carry only RawBytes, and their other sample fields keep their
            // defaults.
            var diveLogSample = new Assets.Scripts.DiveLog.DataModel.DiveLogSample();

            // A new array is made for each record, so the entry does not share storage with
            // logData.
            diveLogSample.RawBytes = new byte[recordSize];
            Array.Copy(logData, offset, diveLogSample.RawBytes, 0, recordSize);

            return diveLogSample;
        }

#endregion Private Methods

    }
}
