/*
 * Turns one downloaded dive log, a byte array of fixed 32-byte rows, into a DiveLog with a header,
 * a footer, a final log and one ordered list of sample entries. GetDiveLogs requires metadata
 * whose type is exactly PNFv13MetaData. It parses the bytes through GetDiveLog, then applyMetaData
 * overwrites the dive number and, when the metadata gives one, the start time.
 * PopulateDiveLogFromByteRecords dispatches on the first byte of each row: opening rows fill the
 * header, closing rows fill the footer, the 0xFF 0xFD marker fills FinalLog, and sample and
 * unrecognised rows go into the list. Samples depend on header state set by earlier rows
 * (SampleRateMs, AI_Mode, DecoModel), so the opening rows have to come before the samples they
 * govern. Most multi-byte fields are put together high byte first, while tank transmitter serials
 * are printed with their bytes in reverse order.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Metadata;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using UnityEngine;
using DiveLogUtil = Assets.Scripts.FileFormats.Import.DiveLogParser.Utility.DiveLogUtil;
using ParsingUtil = Assets.Scripts.FileFormats.Import.DiveLogParser.Utility.ParsingUtil;
using UnitFormatter = Assets.Scripts.Utility.UnitFormatter;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.PNF
{
    /// <summary>
    /// This Pnf parser supports DB Versions 1.4-1.5, it does not parse older DB versions.
    /// </summary>
    public class PetrelNativeLogV15Parser : IDiveLogParser
    {
        #region Legacy Destktop log toekns

        /// <summary>
        /// Record type codes. Each is compared with the first byte of a 32-byte row in
        /// PopulateDiveLogFromByteRecords. A 0x01 row becomes one full dive sample, a 0x02 row is
        /// split into up to four free-dive sub-samples, and a 0xE1 row amends whichever list entry
        /// was added just before it.
        /// </summary>
        public const uint LOG_RECORD_TYPE_DIVE_SAMPLE = 0x01;
        private const uint LOG_RECORD_TYPE_FREEDIVE_SAMPLE = 0x02;
        private const uint LOG_RECORD_TYPE_DIVE_SAMPLE_EXT = 0xE1;

        /// <summary>
        /// Opening codes 0x10 through 0x18 fill the header through parseOpeningRecord0 to
        /// parseOpeningRecord8, one parser per code. Each parser reads positions relative to the
        /// start of its own row, which is why the header offset tables below restart at 0x01 for
        /// each record after the first.
        /// </summary>
        private const uint LOG_RECORD_TYPE_OPENING_0 = 0x10;
        private const uint LOG_RECORD_TYPE_OPENING_1 = 0x11;
        private const uint LOG_RECORD_TYPE_OPENING_2 = 0x12;
        private const uint LOG_RECORD_TYPE_OPENING_3 = 0x13;
        private const uint LOG_RECORD_TYPE_OPENING_4 = 0x14;
        private const uint LOG_RECORD_TYPE_OPENING_5 = 0x15;
        private const uint LOG_RECORD_TYPE_OPENING_6 = 0x16;
        private const uint LOG_RECORD_TYPE_OPENING_7 = 0x17;
        private const uint LOG_RECORD_TYPE_OPENING_8 = 0x18;

        /// <summary>
        /// Closing codes 0x20 through 0x27 fill the footer through parseClosingRecord0 to
        /// parseClosingRecord7. A 0x28 row is matched in the switch, but nothing is read from it
        /// and no list entry is added.
        /// </summary>
        public const uint LOG_RECORD_TYPE_CLOSING_0 = 0x20;
        private const uint LOG_RECORD_TYPE_CLOSING_1 = 0x21;
        private const uint LOG_RECORD_TYPE_CLOSING_2 = 0x22;
        private const uint LOG_RECORD_TYPE_CLOSING_3 = 0x23;
        private const uint LOG_RECORD_TYPE_CLOSING_4 = 0x24;
        private const uint LOG_RECORD_TYPE_CLOSING_5 = 0x25;
        private const uint LOG_RECORD_TYPE_CLOSING_6 = 0x26;
        private const uint LOG_RECORD_TYPE_CLOSING_7 = 0x27;
        private const uint LOG_RECORD_TYPE_CLOSING_8 = 0x28;

        /// <summary>
        /// Info, DiveCAN and button rows are copied raw into the sample list. Each of them
        /// therefore takes a slot and shifts the time of every later dive sample by one interval.
        /// </summary>
        private const uint LOG_RECORD_TYPE_INFO_EVENT = 0x30;
        private const uint LOG_RECORD_TYPE_DIVECAN_EVENT = 0x40;
        private const uint LOG_RECORD_TYPE_BUTTON_PUSH = 0x50;

        /// <summary>
        /// The surface PPO2 and tissue codes have no case of their own in the switch. Such rows
        /// reach the default branch and are kept as raw 32-byte entries.
        /// </summary>
        private const uint LOG_RECORD_TYPE_SURFACE_PPO2 = 0x60;
        private const uint LOG_RECORD_TYPE_TISSUES_0 = 0x70;
        private const uint LOG_RECORD_TYPE_TISSUES_1 = 0x71;
        private const uint LOG_RECORD_TYPE_TISSUES_4 = 0x74;

        /// <summary>
        /// Validity-map codes share the default branch with unknown codes, so they also end up as
        /// raw entries that count toward the sample time base.
        /// </summary>
        private const uint LOG_RECORD_TYPE_OPENING_0_VALIDITY_MAP = 0x80;
        private const uint LOG_RECORD_TYPE_OPENING_7_VALIDITY_MAP = 0x87;

        private const uint LOG_RECORD_TYPE_DIVE_SAMPLE_VALIDITY_MAP = 0x88;

        /// <summary>
        /// The final log is recognised only by this two-byte pair at the start of a row. A 0xFF
        /// followed by any other byte is consumed and dropped.
        /// </summary>
        private const uint LOG_RECORD_TYPE_FINAL_LOG_BYTE_1 = 0xff;
        private const uint LOG_RECORD_TYPE_FINAL_LOG_BYTE_2 = 0xfd;

        // Dive sample masks

        private const uint CIRCUIT_MASK = 0x01;
        /// <summary>
        /// One-bit masks, applied after byte 12 of a dive sample has been shifted right to bring
        /// the wanted flag down to bit 0. Several flags reuse the same mask, so the shift amount
        /// alone picks the flag.
        /// </summary>
        private const uint GASSWITCH_MASK = 0x01;
        private const uint SETPOINTTYPE_MASK = 0x01;
        private const uint EXTERNALPPO2_MASK = 0x01;
        /// <summary>
        /// A two-bit mask for the solenoid count taken from bits 6–7 of byte 12, which gives values
        /// 0 to 3.
        /// </summary>
        private const uint SOLENOIDFIREDCOUNT_MASK = 0x03;

        private const uint BATTERYVOLTAGE_MASK = 0xFF;

        // Dive sample offsets

        private const uint DIVE_SAMPLE_IDENTIFIER_OFFSET = 0;
        /// <summary>
        /// Byte positions inside a 0x01 dive sample row, counted from the row start, where byte 0
        /// is the type code. Depth, next stop depth and time to surface are each 16 bits, high byte
        /// first.
        /// </summary>
        private const uint DEPTH_1ST_BYTE_OFFSET = 1;
        private const uint DEPTH_2ND_BYTE_OFFSET = 2;
        private const uint NEXTSTOPDEPTH_1ST_BYTE_OFFSET = 3;
        private const uint NEXTSTOPDEPTH_2ND_BYTE_OFFSET = 4;
        private const uint TIMETOSURFACE_1ST_BYTE_OFFSET = 5;
        private const uint TIMETOSURFACE_2ND_BYTE_OFFSET = 6;
        private const uint AVERAGEPPO2_OFFSET = 7;
        private const uint CURRENTGASO2PERCENT_OFFSET = 8;
        private const uint CURRENTGASHEPERCENT_OFFSET = 9;
        private const uint CURRENTNODECOLIMIT_OFFSET = 10;
        /// <summary>
        /// Battery percent at byte 11 is one plain byte, copied as an int with no scaling.
        /// </summary>
        private const uint BATTERY_PERCENT_REMAINING_OFFSET = 11;
        /// <summary>
        /// Byte 12 is a flag byte rather than a gas index. parseDiveSample pulls eight bits out of
        /// it using shifts and the masks above.
        /// </summary>
        private const uint GAS_OFFSET = 12;
        private const uint SENSOR1MILLIVOLTS_OFFSET = 13;
        /// <summary>
        /// Water temperature at byte 14 is one raw byte. Full dive samples copy it without unit
        /// conversion, unlike free-dive sub-samples.
        /// </summary>
        private const uint WATERTEMPERATURE_OFFSET = 14;
        private const uint SENSOR2MILLIVOLTS_OFFSET = 15;
        private const uint SENSOR3MILLIVOLTS_OFFSET = 16;
        /// <summary>
        /// Battery voltage spans bytes 17–18, high byte first, and is divided by 100 as a float.
        /// </summary>
        private const uint BATTERYVOLTAGE_OFFSET_MSB = 17;
        private const uint BATTERYVOLTAGE_OFFSET_LSB = 18;
        /// <summary>
        /// The setpoint at byte 19 is copied raw, without the division by 100 applied to the header
        /// setpoints.
        /// </summary>
        private const uint CURRENTPPO2SETPOINT_OFFSET = 19;
        /// <summary>
        /// Tank sensor 1 occupies bytes 20–21 and sensor 0 occupies bytes 28–29. Both are 16-bit
        /// words that go through the same three decoders in parseDiveSample.
        /// </summary>
        private const uint WAI_SENSOR_1_1ST_BYTE_OFFSET = 20;
        private const uint WAI_SENSOR_1_2ND_BYTE_OFFSET = 21;
        /// <summary>
        /// Byte 22 holds one gas-time-remaining value. Each sample keeps it both raw and decoded.
        /// </summary>
        private const uint WAI_GAS_TIME_REMAIN_SENSOR_OFFSET = 22;
        /// <summary>
        /// Sensor 0's offsets come after sensor 1's within the record.
        /// </summary>
        private const uint WAI_SENSOR_0_1ST_BYTE_OFFSET = 28;
        private const uint WAI_SENSOR_0_2ND_BYTE_OFFSET = 29;
        /// <summary>
        /// CNS percentage at byte 23 is a single byte here, although the header and footer CNS
        /// values are 16 bits.
        /// </summary>
        private const uint CENTRALNERVOUSSYSTEMPERCENTAGE_OFFSET = 23;
        private const uint DECOCEILING_OFFSET = 24;
        /// <summary>
        /// This shares byte 24 with DECOCEILING_OFFSET. The deco model decides which reading
        /// applies.
        /// </summary>
        private const uint SAFE_ASCENT_DEPTH_INTEGER = 24;
        private const uint SAFE_ASCENT_DEPTH_FRACTION = 25;
        /// <summary>
        /// This shares byte 25 with SAFE_ASCENT_DEPTH_FRACTION.
        /// </summary>
        private const uint GF99_OFFSET = 25;
        /// <summary>
        /// Bytes 26–27 form a 16-bit value that is copied to AtPlusFive without scaling.
        /// </summary>
        private const uint ATPLUSFIVE_1ST_BYTE_OFFSET = 26;
        private const uint ATPLUSFIVE_2ND_BYTE_OFFSET = 27;
        /// <summary>
        /// Bytes 30–31 form the SAC word, the last two bytes of the row. SAC stores it divided by
        /// 100, and ParseSacMessage gets it raw.
        /// </summary>
        private const uint RESPIRATORY_MINUTE_VOLUME_1ST_BYTE_OFFSET = 30;
        private const uint RESPIRATORY_MINUTE_VOLUME_2ND_BYTE_OFFSET = 31;

        // Dive summary identifier
        private const uint DIVE_NUMBER_VALID = 0xff;

        // Opening summary log record offsets
        private const uint FOOTER_DIVE_NUMBER_OFFSET_1ST_BYTE = 2;
        /// <summary>
        /// Footer offsets into a 0x20 closing row. Positions 2–3 are defined for the dive number,
        /// but parseClosingRecord0 sets the footer dive number to 0 instead of reading them.
        /// </summary>
        private const uint FOOTER_DIVE_NUMBER_OFFSET_2ND_BYTE = 3;
        private const uint FOOTER_MAX_DIVE_DEPTH_1ST_BYTE = 4;
        private const uint FOOTER_MAX_DIVE_DEPTH_2ND_BYTE = 5;
        /// <summary>
        /// Dive time uses bytes 6–8. Only the low nibble of byte 6 is kept, which gives a 20-bit
        /// count of seconds.
        /// </summary>
        private const uint FOOTER_DIVE_TIME_OFFSET_1ST_BYTE = 6;
        private const uint FOOTER_DIVE_TIME_OFFSET_2ND_BYTE = 7;
        private const uint FOOTER_DIVE_TIME_OFFSET_3RD_BYTE = 8;
        private const uint FOOTER_INTERNAL_BATTERY_VOLTAGE_OFFSET = 9;
        private const uint FOOTER_CNS_PERCENT_OFFSET_1ST_BYTE = 10;
        private const uint FOOTER_CNS_PERCENT_OFFSET_2ND_BYTE = 11;
        /// <summary>
        /// The footer timestamp is 32 bits, high byte first. applyMetaData pairs it with the header
        /// timestamp to keep the dive duration.
        /// </summary>
        private const uint FOOTER_TIME_STAMP_OFFSET_1ST_BYTE = 12;
        private const uint FOOTER_TIME_STAMP_OFFSET_2ND_BYTE = 13;
        private const uint FOOTER_TIME_STAMP_OFFSET_3RD_BYTE = 14;
        private const uint FOOTER_TIME_STAMP_OFFSET_4TH_BYTE = 15;
        private const uint FOOTER_O2_SENSOR_STATUS_OFFSET = 16;
        private const uint FOOTER_LOW_PPO2_SET_POINT_OFFSET = 17;
        private const uint FOOTER_HIGH_PPO2_SET_POINT_OFFSET = 18;
        private const uint FOOTER_FIRMWARE_VERSION_OFFSET = 19;
        /// <summary>
        /// Five open-circuit oxygen percentages, then five closed-circuit ones, one byte each at
        /// 20–29. Helium for the first two open-circuit gases fills bytes 30–31, the end of the
        /// row.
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

        // Closing original summary log record offsets -- Redefinitions to support cleaner code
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
        private const uint FOOTER_GRADIENT_FACTOR_LOW = 0x0E;
        private const uint FOOTER_GRADIENT_FACTOR_HIGH = 0x0F;
        /// <summary>
        /// Surface pressure is 16 bits at 0x10–0x11. The serial positions 0x12–0x15 are not read by
        /// parseClosingRecord1.
        /// </summary>
        private const uint FOOTER_SURFACE_PRESSURE_1ST_BYTE_OFFSET = 0x10;
        private const uint FOOTER_SURFACE_PRESSURE_2ND_BYTE_OFFSET = 0x11;
        private const uint FOOTER_SERIAL_BYTE_1 = 0x12;
        private const uint FOOTER_SERIAL_BYTE_2 = 0x13;
        private const uint FOOTER_SERIAL_BYTE_3 = 0x14;
        private const uint FOOTER_SERIAL_BYTE_4 = 0x15;
        /// <summary>
        /// Ascent and descent rates are 16-bit words cast to short, so a word with its top bit set
        /// comes out negative.
        /// </summary>
        private const uint FOOTER_MAX_DESCENT_RATE_BYTE_1 = 0x16;
        private const uint FOOTER_MAX_DESCENT_RATE_BYTE_2 = 0x17;
        private const uint FOOTER_AVG_DESCENT_RATE_BYTE_1 = 0x18;
        private const uint FOOTER_AVG_DESCENT_RATE_BYTE_2 = 0x19;
        private const uint FOOTER_MAX_ASCENT_RATE_BYTE_1 = 0x1A;
        private const uint FOOTER_MAX_ASCENT_RATE_BYTE_2 = 0x1B;
        private const uint FOOTER_AVG_ASCENT_RATE_BYTE_1 = 0x1C;
        private const uint FOOTER_AVG_ASCENT_RATE_BYTE_2 = 0x1D;

        // Dorrilix Closing log record offsets -- Redefinitions to support cleaner code
        private const uint FOOTER_ERROR_FLAGS_0_1ST_BYTE_OFFSET = 0x01;
        /// <summary>
        /// Offsets into the 0x22 row: four bytes each of error flags 0, error flags 1, acks 0 and
        /// acks 1, then deco settings from 0x12 on. Position 0x11 has no footer constant.
        /// </summary>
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
        /// The deco model at 0x12 is stored on the footer only. Sample parsing takes its deco model
        /// from the header, never from this value.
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

        // Dorrilix Closing log record offsets -- Redefinitions to support cleaner code
        private const uint FOOTER_TITLE_COLOUR = 0x01;
        /// <summary>
        /// Offsets into the 0x23 row, laid out the same way as the opening record 3 table further
        /// down.
        /// </summary>
        private const uint FOOTER_SHOW_PPO2_IN_OC_MODE = 0x02;
        private const uint FOOTER_SALINITY_1ST_BYTE_OFFSET = 0x03;
        private const uint FOOTER_SALINITY_2ND_BYTE_OFFSET = 0x04;
        private const uint FOOTER_GFS_VALUE = 0x05;
        private const uint FOOTER_CALIBRATION_STATUS = 0x06;
        /// <summary>
        /// Three 16-bit calibration values, high byte first, followed by one ADC offset byte per
        /// sensor at 0x0D–0x0F.
        /// </summary>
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
        /// <summary>
        /// Six 16-bit minute values for the current, minimum and dive-time readings. They run, high
        /// byte first, to the end of the row at 0x1F.
        /// </summary>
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

        // Rebreather Closing log record offsets -- Redefinitions to support cleaner code
        private const uint FOOTER_O2_DECOMPRESSION_MODE = 0x01;
        /// <summary>
        /// Offsets into the 0x24 row, laid out the same way as the opening record 4 table.
        /// </summary>
        private const uint FOOTER_DORRILIX_CO2_TEMP_GENDER = 0x02;
        private const uint FOOTER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET = 0x03;
        private const uint FOOTER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET = 0x04;
        /// <summary>
        /// The battery voltage word at 0x05–0x06 is multiplied by 0.01 and rounded to two decimal
        /// places by UnitFormatter.
        /// </summary>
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
        /// <summary>
        /// Log version byte at 0x10. Unlike the header value, the footer value is not mirrored into
        /// FinalLog.
        /// </summary>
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
        /// <summary>
        /// Byte 0x1F is read into the footer Oem field, the same position the header takes its Oem
        /// from.
        /// </summary>
        private const uint FOOTER_UNUSED = 0x1F;

        // Air Integration redefinitions
        private const uint FOOTER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET = 0x01;
        /// <summary>
        /// Offsets into the 0x25 row: tank 1, then tank 2. Each has a three-byte serial and three
        /// 16-bit words for tank size, maximum pressure and reserve pressure.
        /// </summary>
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
        /// The average SAC word at 0x13–0x14 is passed to ParseWord by its first offset, and the
        /// result is divided by 100.
        /// </summary>
        private const uint FOOTER_BLOCK5_AVERAGE_SAC_1ST_BYTE_OFFSET = 0x13;
        private const uint FOOTER_BLOCK5_AVERAGE_SAC_2ND_BYTE_OFFSET = 0x14;

        // Closing block 6 redefinitions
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

        // Sensor WAI redefinitions of diveSample
        private const uint SAMPLE_RATE_OFFSET_1ST_BYTE = 0x17; // slot1 value
        /// <summary>
        /// parseOpeningRecord5 reads these positions from the 0x15 opening row. The sample rate is
        /// 16 bits at 0x17–0x18, high byte first, and becomes the time step for every sample parsed
        /// after that row.
        /// </summary>
        private const uint SAMPLE_RATE_OFFSET_2ND_BYTE = 0x18; // slot2 value
        /// <summary>
        /// The time zone offset is four bytes at 0x1A–0x1D, combined high byte first into a signed
        /// int of minutes.
        /// </summary>
        private const uint TIME_ZONE_OFFSET_BYTE_1 = 0x1A;
        private const uint TIME_ZONE_OFFSET_BYTE_2 = 0x1B;
        private const uint TIME_ZONE_OFFSET_BYTE_3 = 0x1C;
        private const uint TIME_ZONE_OFFSET_BYTE_4 = 0x1D;
        private const uint DAYLIGHT_SAVINGS = 0x1E;
        /// <summary>
        /// Language at 0x1F is read from the 0x15 opening row for the header and from the 0x25
        /// closing row for the footer.
        /// </summary>
        private const uint HEADER_LANGUAGE = 0x1F;

        // Redefinitions used for extra log records from info events 
        private const uint TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1 = 0x01;
        /// <summary>
        /// parseOpeningRecord6 and parseClosingRecord6 both use these, so the 0x16 and 0x26 rows
        /// share one layout: two 16-bit stack times, a sub-mode byte and a 32-bit on-time.
        /// </summary>
        private const uint TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2 = 0x02;
        private const uint REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1 = 0x03;
        private const uint REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2 = 0x04;
        private const uint OC_REC_SUBMODE_OFFSET = 0x05;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_1 = 0x06;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_2 = 0x07;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_3 = 0x08;
        private const uint TOTAL_ON_TIME_OFFSET_BYTE_4 = 0x09;
        /// <summary>
        /// Offsets into a 0xE1 extension row: tank sensors 2 and 3 as 16-bit words at 1–4, then the
        /// HP diluent and HP oxygen words at 5 and 7. The Pnf14 helpers read those two by literal
        /// offset.
        /// </summary>
        private const uint SAMPLE_EXT_WAI_SENSOR_2_1ST_BYTE_OFFSET = 0x01;
        private const uint SAMPLE_EXT_WAI_SENSOR_2_2ST_BYTE_OFFSET = 0x02;
        private const uint SAMPLE_EXT_WAI_SENSOR_3_1ST_BYTE_OFFSET = 0x03;
        private const uint SAMPLE_EXT_WAI_SENSOR_3_2ST_BYTE_OFFSET = 0x04;
        private const uint SAMPLE_EXT_HPDIL_1ST_BYTE_OFFSET = 0x05;
        private const uint SAMPLE_EXT_HPDIL_2ND_BYTE_OFFSET = 0x06;
        private const uint SAMPLE_EXT_HPO2_1ST_BYTE_OFFSET = 0x07;
        private const uint SAMPLE_EXT_HPO2_2ND_BYTE_OFFSET = 0x08;
        /// <summary>
        /// Alert offsets for the record-6 layout. Each of depth, time and low NDL has an enabled
        /// byte followed by a 16-bit value.
        /// </summary>
        private const int DEPTH_ALERT_ENABLED_OFFSET = 0x0A;
        private const int DEPTH_ALERT_VALUE_OFFSET_BYTE_1 = 0x0B;
        private const int DEPTH_ALERT_VALUE_OFFSET_BYTE_2 = 0x0C;
        private const int TIME_ALERT_ENABLED_OFFSET = 0x0D;
        private const int TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1 = 0x0E;
        private const int TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2 = 0x0F;
        private const int LOW_NDL_ENABLED_OFFSET = 0x10;
        private const int LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1 = 0x11;
        private const int LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2 = 0x12;

        // Mask for sensors in use
        private const uint O2_SENSOR_1_MASK = 0x01;
        /// <summary>
        /// Applied to the O2 sensor status byte in both opening record 0 and closing record 0, one
        /// bit per sensor.
        /// </summary>
        private const uint O2_SENSOR_2_MASK = 0x02;
        private const uint O2_SENSOR_3_MASK = 0x04;

        private const uint PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_1ST_BYTE_OFFSET = 0x10;
        private const uint PREDATOR_FRMT_6_SELECTIVE_BATTERYVOLTAGE_2ND_BYTE_OFFSET = 0x11;
        private const uint PREDATOR_FRMT_6_CIRCUIT_MASK = 0x01;

        #region SwC_Console device tokens

        // Modified versions for the SwC_Console device which is still in testing.

        private const int HEADER_DIVE_NUMBER_OFFSET_1ST_BYTE = 0x02;
        /// <summary>
        /// Offsets into the 0x10 opening row read by parseOpeningRecord0. Byte 0 is the type code
        /// and byte 1 is not read.
        /// </summary>
        private const int HEADER_DIVE_NUMBER_OFFSET_2ND_BYTE = 0x03;
        private const int HEADER_GRADIENT_FACTOR_LOW_OFFSET = 0x04;
        private const int HEADER_GRADIENT_FACTOR_HIGH_OFFSET = 0x05;
        private const int HEADER_SURFACE_TIME_OFFSET_1ST_BYTE = 0x06;
        private const int HEADER_SURFACE_TIME_OFFSET_2ND_BYTE = 0x07;
        /// <summary>
        /// The unit system at byte 8 becomes DepthUnitSystem. That value later feeds
        /// DiveSampleUnitSystem and the free-dive temperature conversion.
        /// </summary>
        private const int HEADER_UNIT_SYSTEM_OFFSET = 0x08;
        private const int HEADER_INTERNAL_BATTERY_VOLTAGE_OFFSET = 0x09;
        private const int HEADER_CNS_PERCENT_OFFSET_1ST_BYTE = 0x0A;
        private const int HEADER_CNS_PERCENT_OFFSET_2ND_BYTE = 0x0B;
        /// <summary>
        /// The start timestamp fills 0x0C–0x0F as four bytes, high byte first.
        /// </summary>
        private const int HEADER_TIME_STAMP_OFFSET_1ST_BYTE = 0x0C;
        private const int HEADER_TIME_STAMP_OFFSET_2ND_BYTE = 0x0D;
        private const int HEADER_TIME_STAMP_OFFSET_3RD_BYTE = 0x0E;
        private const int HEADER_TIME_STAMP_OFFSET_4TH_BYTE = 0x0F;
        private const int HEADER_O2_SENSOR_STATUS_OFFSET = 0x10;
        private const int HEADER_LOW_PPO2_SET_POINT_OFFSET = 0x11;
        private const int HEADER_HIGH_PPO2_SET_POINT_OFFSET = 0x12;
        private const int HEADER_FIRMWARE_VERSION_OFFSET = 0x13;
        /// <summary>
        /// Oxygen percentages for five open-circuit and five closed-circuit gases. The first two
        /// helium bytes follow at 0x1E–0x1F.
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


        // Open original summary log record offsets -- Redefinitions to support cleaner code
        private const int HEADER_OC_GAS_2_HEPERCENT_OFFSET = 0x01;
        /// <summary>
        /// Offsets into the 0x11 opening row: the remaining eight helium bytes, then switch
        /// settings, sensor mode, surface pressure, serial number and auto-increment value.
        /// </summary>
        private const int HEADER_OC_GAS_3_HEPERCENT_OFFSET = 0x02;
        private const int HEADER_OC_GAS_4_HEPERCENT_OFFSET = 0x03;
        private const int HEADER_CC_GAS_0_HEPERCENT_OFFSET = 0x04;
        private const int HEADER_CC_GAS_1_HEPERCENT_OFFSET = 0x05;
        private const int HEADER_CC_GAS_2_HEPERCENT_OFFSET = 0x06;
        private const int HEADER_CC_GAS_3_HEPERCENT_OFFSET = 0x07;
        private const int HEADER_CC_GAS_4_HEPERCENT_OFFSET = 0x08;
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
        /// Four serial bytes at 0x12–0x15, combined high byte first into ComputerSerialNumber.
        /// </summary>
        private const int HEADER_SERIAL_NUMBER_1ST_BYTE_OFFSET = 0x12;
        private const int HEADER_SERIAL_NUMBER_2ND_BYTE_OFFSET = 0x13;
        private const int HEADER_SERIAL_NUMBER_3RD_BYTE_OFFSET = 0x14;
        private const int HEADER_SERIAL_NUMBER_4TH_BYTE_OFFSET = 0x15;

        /// <summary>
        /// The auto-increment value sits in the last two bytes of the 0x11 row, high byte first.
        /// </summary>
        private const int DIVE_AUTO_INC_VALUE_1ST_BYTE_OFFSET = 0x1E;
        private const int DIVE_AUTO_INC_VALUE_2ND_BYTE_OFFSET = 0x1F;

        private const int SERIALNUM_2ND_BYTE_OFFSET = 0x13;
        private const int SERIALNUM_3RD_BYTE_OFFSET = 0x14;
        private const int SERIALNUM_4TH_BYTE_OFFSET = 0x15;


        // Dorrilix Open summary log record offsets -- Redefinitions to support cleaner code
        private const int HEADER_ERROR_FLAGS_0_1ST_BYTE_OFFSET = 0x01;
        /// <summary>
        /// Offsets into the 0x12 opening row: four bytes each of error flags 0 and 1 and of acks 0
        /// and 1, the product version at 0x11, then the deco settings.
        /// </summary>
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
        private const int PRODUCT_VERSION_OFFSET = 0x11;
        /// <summary>
        /// Deco model byte. A value of 3 switches how bytes 24–25 of every dive sample parsed later
        /// are read.
        /// </summary>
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

        // Dorrilix Open summary log record offsets -- Redefinitions to support cleaner code
        private const int HEADER_TITLE_COLOUR = 0x01;
        /// <summary>
        /// Offsets into the 0x13 opening row, at the same positions as the 0x23 closing row.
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

        // Rebreather Open summary log record offsets -- Redefinitions to support cleaner code
        private const int HEADER_O2_DECOMPRESSION_MODE = 0x01;
        /// <summary>
        /// Offsets into the 0x14 opening row. The AI mode at 0x1C is stored on the header and
        /// handed to each later sample parser.
        /// </summary>
        private const int HEADER_DORRILIX_CO2_TEMP_GENDER = 0x02;
        private const int HEADER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET = 0x03;
        private const int HEADER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET = 0x04;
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

        // Air Integration redefinitions
        private const int HEADER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET = 0x01;
        /// <summary>
        /// Offsets into the 0x15 opening row. Tank serials are three bytes each and are printed in
        /// reverse byte order.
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

        /// <summary>
        /// Record-6 positions from 0x13 on: on-flags and two-byte name spans for tanks 1 and 2,
        /// then tank 3's serial and pressures.
        /// </summary>
        private const int BLOCK6_AI_T1_ON = 0x13;
        private const int BLOCK6_AI_T1_NAME_OFFSET_BYTE_1 = 0x14;
        private const int BLOCK6_AI_T1_NAME_OFFSET_BYTE_2 = 0x15;
        private const int BLOCK6_AI_T2_ON = 0x16;
        private const int BLOCK6_AI_T2_NAME_OFFSET_BYTE_1 = 0x17;
        private const int BLOCK6_AI_T2_NAME_OFFSET_BYTE_2 = 0x18;
        /// <summary>
        /// The tank 3 serial is three bytes at 0x19–0x1B, printed from the third byte back to the
        /// first.
        /// </summary>
        private const int BLOCK6_AI_T3_SERIALNUMBER_BYTE_1 = 0x19;
        private const int BLOCK6_AI_T3_SERIALNUMBER_BYTE_2 = 0x1A;
        private const int BLOCK6_AI_T3_SERIALNUMBER_BYTE_3 = 0x1B;
        /// <summary>
        /// The rated and reserve pressures are read by passing only the offset of their first byte
        /// to ParseWord.
        /// </summary>
        private const int BLOCK6_AI_T3_RATED_PRESSURE_BYTE_1 = 0x1C;
        private const int BLOCK6_AI_T3_RATED_PRESSURE_BYTE_2 = 0x1D;
        private const int BLOCK6_AI_T3_RESERVE_PRESSURE_BYTE_1 = 0x1E;
        private const int BLOCK6_AI_T3_RESERVE_PRESSURE_BYTE_3 = 0x1F;


        // Dorrilix Open redefinitions for BLOCK7
        private const int BLOCK7_AI_T3_ON = 0x01;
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

        /// <summary>
        /// The sidemount switch pressure is a word at 0x0E, read with ParseWord from its first
        /// offset.
        /// </summary>
        private const int BLOCK7_SIDEMOUNT_SWITCH_PRESSURE_BYTE_1 = 0x0E;
        private const int BLOCK7_SIDEMOUNT_SWITCH_PRESSURE_BYTE_2 = 0x0F;

        /// <summary>
        /// The third error-flag and ack sets start at 0x10 and 0x14. Only each first offset is
        /// passed to getErrorCodes.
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
        /// The extended-sample indicator at 0x18 is stored on the header from the 0x17 row and on
        /// the footer from the 0x27 row.
        /// </summary>
        private const int BLOCK7_EXTENDED_DIVE_SAMPLES_INDICATOR = 0x18;
        private const int BLOCK7_VIBRATION_ENABLED = 0x19;
        private const int BLOCK7_VIBRATION_BATTERY_SUPPORT_INDICATOR = 0x1A;
        private const int BLOCK7_SENSITIVITY_SETTING_BUTTON_LEFT = 0x1B;
        private const int BLOCK7_SENSITIVITY_SETTING_BUTTON_RIGHT = 0x1C;
        private const int BLOCK7_SHOW_CENTER_CONFIG_DISPLAY_VALUE_LEFT = 0x1D;
        private const int BLOCK7_SHOW_CENTER_CONFIG_DISPLAY_VALUE_RIGHT = 0x1E;
        private const int BLOCK7_SHOW_CENTER_CONFIG_DISPLAY_VALUE_MINI_1_TOP = 0x1F;

        // Dorrilix Open redefinitions for BLOCK8
        private const int BLOCK8_SHOW_CENTER_CONFIG_DISPLAY_VALUE_MINI_1_CENTER = 0x01;
        private const int BLOCK8_SHOW_CENTER_CONFIG_DISPLAY_VALUE_MINI_1_BOTTOM = 0x02;
        private const int BLOCK8_SHOW_CENTER_CONFIG_DISPLAY_VALUE_MINI_2_TOP = 0x03;
        private const int BLOCK8_SHOW_CENTER_CONFIG_DISPLAY_VALUE_MINI_2_CENTER = 0x04;
        private const int BLOCK8_SHOW_CENTER_CONFIG_DISPLAY_VALUE_MINI_2_BOTTOM = 0x05;
        private const int BLOCK8_ALTERNATIVE_NDL_TOP_DISPLAY_VALUE_MINI = 0x06;
        private const int BLOCK8_ALTERNATIVE_NDL_TOP_DISPLAY_VALUE_MINI_TOP = 0x07;
        private const int BLOCK8_ALTERNATIVE_NDL_TOP_DISPLAY_VALUE_MINI_CENTER = 0x08;
        private const int BLOCK8_ALTERNATIVE_NDL_TOP_DISPLAY_VALUE_MINI_BOTTOM = 0x09;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_BOTTOM_LEFT = 0x0A;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_BOTTOM_RIGHT = 0x0B;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_MINI_1_BOTTOM_TOP = 0x0C;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_MINI_1_BOTTOM_CENTER = 0x0D;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_MINI_1_BOTTOM_BOTTOM = 0x0E;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_MINI_2_BOTTOM_TOP = 0x0F;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_MINI_2_BOTTOM_CENTER = 0x10;
        private const int BLOCK8_OC_REC_CONFIGURABLE_DISPLAY_VALUE_MINI_2_BOTTOM_BOTTOM = 0x11;
        /// <summary>
        /// The part number spans 0x12–0x19 and is handed to ParseAsciiToString as a first and a
        /// last position.
        /// </summary>
        private const int BLOCK8_PART_NUMBER_1 = 0x12;
        private const int BLOCK8_PART_NUMBER_2 = 0x13;
        private const int BLOCK8_PART_NUMBER_3 = 0x14;
        private const int BLOCK8_PART_NUMBER_4 = 0x15;
        private const int BLOCK8_PART_NUMBER_5 = 0x16;
        private const int BLOCK8_PART_NUMBER_6 = 0x17;
        private const int BLOCK8_PART_NUMBER_7 = 0x18;
        private const int BLOCK8_PART_NUMBER_8 = 0x19;
        /// <summary>
        /// The display model and MCU model bytes follow directly after the part number.
        /// </summary>
        private const int BLOCK8_DISPLAY_SCREEN_MODEL = 0x1A;
        private const int BLOCK8_MCU_MODEL = 0x1B;

        // Final Log redefinitions
        private const int FINAL_LOG_RECORD_ID_1 = 0x00;
        /// <summary>
        /// Offsets into the final-log block, counted from its first row. Bytes 0–1 hold the 0xFF,
        /// 0xFD marker that selected the block.
        /// </summary>
        private const int FINAL_LOG_RECORD_ID_2 = 0x01;
        private const int FINAL_LOG_SERIAL_1 = 0x02;
        private const int FINAL_LOG_SERIAL_2 = 0x03;
        private const int FINAL_LOG_SERIAL_3 = 0x04;
        private const int FINAL_LOG_SERIAL_4 = 0x05;
        /// <summary>
        /// The next EEPROM address is three bytes, high byte first, masked with 0xFF and combined
        /// into a 24-bit value.
        /// </summary>
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_1 = 0x06;
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_2 = 0x07;
        private const int FINAL_LOG_NEXT_EEPROM_ADDRESS_3 = 0x08;
        /// <summary>
        /// Checksum, software version, computer model, log version and product are one byte each,
        /// at 0x09–0x0D.
        /// </summary>
        private const int FINAL_LOG_CHECKSUM = 0x09;
        private const int FINAL_LOG_SOFTWARE_VERSION = 0x0A;
        private const int FINAL_LOG_COMPUTER_MODEL = 0x0B;
        private const int FINAL_LOG_LOG_VERSION = 0x0C;
        private const int FINAL_LOG_PRODUCT = 0x0D;
        /// <summary>
        /// Features is a 16-bit value at 0x0E–0x0F, high byte first.
        /// </summary>
        private const int FINAL_LOG_FEATURES_1 = 0x0E;
        private const int FINAL_LOG_FEATURES_2 = 0x0F;

        /// <summary>
        /// Every row is stepped over in units of this size, apart from the extra skip for the final
        /// log.
        /// </summary>
        private const uint PNF_RECORD_SIZE = 32;

        #endregion

        #region Formatting strings

        /// <summary>
        /// The standard .NET format string for two uppercase hexadecimal digits with zero padding,
        /// so each serial byte adds exactly two characters.
        /// </summary>
        private const string HEXADECIMAL_FORMAT = "X2";

        #endregion

        // Override the default sample rate in selective downloads
        private const uint SELECTIVE_LOG_DATA_LENGTH = 32;

        /// <summary>
        /// The final log takes four rows. The parser skips the three extra rows after reading it.
        /// </summary>
        private const uint FINAL_RECORD_LENGTH = 128;

        // the length of info events store
        private const uint INFO_EVENTS_LENGTH = 2560;

        // the increment is 10 seconds for the Petrel Native Log
        private const int RECORD_TIME_INCREMENT = 10;

        #endregion

        /// <summary>
        /// Entry point for a raw download. It always returns a list with exactly one dive log,
        /// built from the bytes and then adjusted by the metadata.
        /// </summary>
        public List<DiveLog.DataModel.DiveLog> GetDiveLogs(RawDiveLog rawDiveLog)
        {
            // The metadata is read before any check. A null rawDiveLog therefore fails here with a
            // NullReferenceException rather than an argument exception.
            var metaData = rawDiveLog.MetaData;

            if (metaData == null)
            {
                // The parameter name reported is that of the local variable, since rawDiveLog
                // itself was not null.
                throw new ArgumentNullException(nameof(metaData));
            }

            // This is an exact type match, so a subclass of PNFv13MetaData is rejected here as
            // well.
            if (metaData.GetType() != typeof(PNFv13MetaData))
            {
                // The message includes the actual runtime type, which helps to show which parser
                // the metadata was meant for.
                throw new ArgumentException(
                    "PNFv13 parser expects a PNFv13Metadata, but was handed a " + metaData.GetType());
            }

            // The bytes are passed on unchecked. A null array fails when the row loop first reads
            // its Length.
            byte[] diveLogBytes = rawDiveLog.DiveLogBytes;

            // The bytes are parsed first and the metadata is applied second. The metadata dive
            // number, and a non-zero start time, therefore win over the values parsed from the
            // bytes.
            var diveLog = GetDiveLog(diveLogBytes);
            // The cast cannot fail here, because the exact type check above has already passed.
            diveLog = applyMetaData(diveLog, (PNFv13MetaData) metaData);

            // The list always holds exactly this one log. No path in the method returns an empty
            // list.
            return new List<DiveLog.DataModel.DiveLog> {diveLog};
        }

        /// <summary>
        /// Parses the bytes alone, without metadata. The header, footer and final log are created
        /// up front because a log that lacks the matching records would otherwise leave them null.
        /// </summary>
        public DiveLog.DataModel.DiveLog GetDiveLog(byte[] byteData)
        {
            //Initialize a divelog with all the objects it needs, because we cannot guarenetee logs will create them.
            var diveLog = new DiveLog.DataModel.DiveLog
            {
                DiveLogHeader = new DiveLog.DataModel.DiveLogHeader(),
                FinalLog = new DiveLog.DataModel.FinalLog {Product = -1},
                DiveLogFooter = new DiveLog.DataModel.DiveLogFooter()
            };

            // FinalLog.Product stays -1 only when no final-log row is parsed, because
            // parseFinalLog replaces the whole FinalLog object.
            PopulateDiveLogFromByteRecords(byteData, ref diveLog);
            return diveLog;
        }

        /// <summary>
        /// Walks the data in fixed 32-byte records and dispatches on the first byte of each one.
        /// Header and footer records fill fields on diveLog. Sample records, and every record not
        /// otherwise handled, are appended in file order to one list, which becomes DiveLogRecords
        /// at the end.
        /// </summary>
        private void PopulateDiveLogFromByteRecords(byte[] byteData, ref DiveLog.DataModel.DiveLog diveLog)
        {
            // Dive samples, free-dive sub-samples and raw rows share this one list. Its current
            // count, times SampleRateMs, is the time given to the next sample.
            var diveLogSampleList = new List<DiveLog.DataModel.DiveLogSample>();
            // The three counters feed only the trace line after the loop and do not affect the
            // parsed result.
            int parsedRecordCount = 0;
            int unknownRecordCount = 0;
            int parsedRowCount = 0;

            // The offset only ever moves in whole records. A trailing partial record is still
            // entered, and any read past the end of the array throws.
            for (uint loggDataOffset = 0; loggDataOffset < byteData.Length; loggDataOffset += PNF_RECORD_SIZE)
            {
                // Counts every row entered, including the first row of a final log but not the
                // three rows skipped after it.
                parsedRowCount++;

                // The type byte is widened to uint to match the uint case constants. For a
                // trailing partial row, this byte is still read.
                switch ((uint) byteData[loggDataOffset])
                {
                    case LOG_RECORD_TYPE_OPENING_0:
                        // Each record parser returns the dive log it was given, and the loop
                        // stores that return value. The ref parameter therefore keeps pointing at
                        // the log being filled.
                        diveLog = parseOpeningRecord0(byteData, loggDataOffset, diveLog);
                        break;

                    // The 0x11 row needs no earlier record, because it only writes header fields.
                    case LOG_RECORD_TYPE_OPENING_1:
                        diveLog = parseOpeningRecord1(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_OPENING_2:
                        diveLog = parseOpeningRecord2(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_OPENING_3:
                        diveLog = parseOpeningRecord3(byteData, loggDataOffset, diveLog);
                        break;

                    // Opening record 4 copies DepthUnitSystem, so a 0x10 row placed after it
                    // leaves DiveSampleUnitSystem computed from the earlier value.
                    case LOG_RECORD_TYPE_OPENING_4:
                        diveLog = parseOpeningRecord4(byteData, loggDataOffset, diveLog);
                        break;

                    // After this row, SampleRateMs is non-zero if the stored rate is, and every
                    // later sample gets a real time.
                    case LOG_RECORD_TYPE_OPENING_5:
                        diveLog = parseOpeningRecord5(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_OPENING_6:
                        diveLog = parseOpeningRecord6(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_OPENING_7:
                        diveLog = parseOpeningRecord7(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_OPENING_8:
                        diveLog = parseOpeningRecord8(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_DIVE_SAMPLE:
                        // A sample's time is the list count times SampleRateMs. Unknown, info,
                        // DiveCAN and button records are added to the same list, so each of them
                        // advances later sample times by one interval. SampleRateMs comes from
                        // opening record 5, so samples that come before it, or logs without it,
                        // get time 0.
                        DiveLog.DataModel.DiveLogSample diveLogSample = parseDiveSample(
                            byteData,
                            loggDataOffset,
                            diveLogSampleList.Count * diveLog.DiveLogHeader.SampleRateMs,
                            diveLog.DiveLogHeader.AI_Mode,
                            diveLog.DiveLogHeader.DecoModel);
                        // The sample is added after its time was computed, so the next sample sees
                        // a count one higher.
                        diveLogSampleList.Add(diveLogSample);
                        // Only 0x01 rows increment this counter. Free-dive sub-samples and raw
                        // entries are not counted as samples in the trace.
                        parsedRecordCount++;
                        break;

                    case LOG_RECORD_TYPE_FREEDIVE_SAMPLE:
                        // One free-dive record can add up to four samples. Each of them advances
                        // the time base of later records.
                        diveLogSampleList.AddRange(parseFreeDiveSample(
                            byteData,
                            loggDataOffset,
                            diveLogSampleList.Count * diveLog.DiveLogHeader.SampleRateMs,
                            diveLog.DiveLogHeader.SampleRateMs,
                            diveLog.DiveLogHeader.DepthUnitSystem));
                        // The depth unit system is passed as the last argument, and
                        // parseFreeDiveSample uses it to choose the temperature unit.
                        break;

                    case LOG_RECORD_TYPE_DIVE_SAMPLE_EXT: // extension sample support
                        // An extension record overwrites fields of the most recently added list
                        // entry, whatever kind of entry that is. With an empty list, the index is
                        // -1 and the indexer throws.
                        diveLogSampleList[diveLogSampleList.Count - 1] = ParseSampleExtension(byteData, loggDataOffset, diveLog.DiveLogHeader.AI_Mode, diveLogSampleList[diveLogSampleList.Count - 1]);
                        // The result is written back into the same slot. The change therefore
                        // holds whether the sample is updated in place or returned as a modified
                        // copy.
                        break;

                    case LOG_RECORD_TYPE_CLOSING_0:
                        // Closing rows write only footer fields and FinalLog is untouched, so
                        // their position relative to samples does not change sample times.
                        diveLog = parseClosingRecord0(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_1:
                        diveLog = parseClosingRecord1(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_2:
                        diveLog = parseClosingRecord2(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_3:
                        diveLog = parseClosingRecord3(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_4:
                        diveLog = parseClosingRecord4(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_5:
                        diveLog = parseClosingRecord5(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_6:
                        diveLog = parseClosingRecord6(byteData, loggDataOffset, diveLog);
                        break;

                    case LOG_RECORD_TYPE_CLOSING_7:
                        // The 0x27 row appends to the footer error lists rather than replacing
                        // them. A second 0x27 row doubles their contents.
                        diveLog = parseClosingRecord7(byteData, loggDataOffset, diveLog);
                        break;

                    // A zero type byte and closing record 8 are consumed without adding anything,
                    // so they do not advance sample time.
                    case 0:
                    case LOG_RECORD_TYPE_CLOSING_8:
                        // Nothing is added to the list here, so the time base of later samples is
                        // unaffected.
                        break;

                    // The byte after the marker is read even in the last row. If the 0xFF is the
                    // array's final byte, this read throws IndexOutOfRangeException.
                    case LOG_RECORD_TYPE_FINAL_LOG_BYTE_1:
                        // 0xFF counts as the final log only when the next byte is 0xFD. Otherwise
                        // the record is dropped, with no entry added.
                        if (byteData[loggDataOffset + 1] == LOG_RECORD_TYPE_FINAL_LOG_BYTE_2)
                        {
                            diveLog = parseFinalLog(byteData, loggDataOffset, diveLog);
                            // The final log spans 128 bytes. Adding 96 here, plus the loop's own
                            // 32, moves the offset past all four of its 32-byte rows.
                            loggDataOffset += FINAL_RECORD_LENGTH - PNF_RECORD_SIZE;
                        }

                        // A 0xFF row with no matching second byte ends here without a list entry
                        // or a change to the log.
                        break;
                    // Info events are kept as raw 32-byte entries in the sample list. They also
                    // count toward the sample time base.
                    case LOG_RECORD_TYPE_INFO_EVENT: // technically this should be followed by the previously handled switch statments and these are case keys to cancel fall through.
                        // we may not count the info event tags in a PNF log the way they do in PNF else our count will be off for the next line
                        diveLogSampleList.Add(parseUnknownRecord(
                            byteData,
                            loggDataOffset,
                            PNF_RECORD_SIZE));
                        // Info rows count as unknown in the trace even though they have a case of
                        // their own.
                        unknownRecordCount++;
                        break;

                    case LOG_RECORD_TYPE_DIVECAN_EVENT: // technically this should be followed by the previously handled switch statments and these are case keys to cancel fall through.
                        diveLogSampleList.Add(parseUnknownRecord(
                            byteData,
                            loggDataOffset,
                            PNF_RECORD_SIZE));
                        // DiveCAN rows are stored the same way as info rows: one raw 32-byte entry
                        // each.
                        unknownRecordCount++;
                        break;
                    case LOG_RECORD_TYPE_BUTTON_PUSH: // technically this should be followed by the previously handled switch statments and these are case keys to cancel fall through.
                        diveLogSampleList.Add(parseUnknownRecord(
                            byteData,
                            loggDataOffset,
                            PNF_RECORD_SIZE));
                        // Button rows are also raw entries and count toward both the unknown tally
                        // and the sample time base.
                        unknownRecordCount++;
                        break;

                    // Validity maps and any unlisted type are kept as raw entries rather than
                    // dropped, so their bytes stay available downstream.
                    case LOG_RECORD_TYPE_OPENING_0_VALIDITY_MAP:
                    case LOG_RECORD_TYPE_OPENING_7_VALIDITY_MAP:
                    case LOG_RECORD_TYPE_DIVE_SAMPLE_VALIDITY_MAP: // technically this should be followed by the previously handled switch statments and these are case keys to cancel fall through.
                    default:
                        diveLogSampleList.Add(parseUnknownRecord(
                            byteData,
                            loggDataOffset,
                            PNF_RECORD_SIZE));
                        // parseUnknownRecord copies a full 32 bytes, so an unknown type in a
                        // trailing partial row throws from Array.Copy.
                        unknownRecordCount++;
                        break;
                }
            }


            // The calculated row count uses integer division, so a trailing partial record makes
            // it one less than parsedRowCount.
            LogManager.Trace(string.Format("ParseLog calculatedRowCount[{0}] parsedRowCount[{1}] samples[{2}] unknown[{3}]", byteData.Length / PNF_RECORD_SIZE, parsedRowCount, parsedRecordCount, unknownRecordCount));


            // The list replaces DiveLogRecords outright. Input with no rows still produces an
            // empty list rather than null.
            diveLog.DiveLogRecords = diveLogSampleList;
        }

        /// <summary>
        /// Replaces the header dive number with the metadata one in every case. The start time is
        /// moved only when the metadata supplies one, and the footer timestamp is shifted by the
        /// same amount so that the dive duration is kept.
        /// </summary>
        private DiveLog.DataModel.DiveLog applyMetaData(DiveLog.DataModel.DiveLog diveLog, PNFv13MetaData metaData)
        {
            // Applied before the start-time check, so it takes effect even when the start time is
            // zero. The metadata value is cast to int.
            diveLog.DiveLogHeader.DiveNumber = (int) metaData.DiveNumber;
            // The duration has to be taken before the header timestamp is overwritten below. For
            // example, header 1000 and footer 4600 give 3600, so a new start of 5000 yields a
            // footer of 8600.
            var durationSeconds = diveLog.DiveLogFooter.Timestamp - diveLog.DiveLogHeader.Timestamp;
            // A start time of zero leaves both timestamps and DbVersion as parsed. The dive number
            // above has already been applied.
            if (metaData.DiveStartTime == 0)
            {
                return diveLog;
            }

            // The header start becomes the metadata value. Any timestamp from opening record 0 is
            // discarded here.
            diveLog.DiveLogHeader.Timestamp = metaData.DiveStartTime;
            diveLog.DiveLogFooter.Timestamp = diveLog.DiveLogHeader.Timestamp + durationSeconds;

            diveLog.DbVersion = metaData.DbVersion;

            return diveLog;
        }

        #region Log Opening Record Parsing Utilities

        /// <summary>
        /// Opening record 0 reads dive number, gradient factors, units, the start timestamp, sensor
        /// status, setpoints, firmware and the first gas bytes. Multi-byte fields are big-endian.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord0(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // The header object already exists from GetDiveLog. Fields are written into it
            // directly and it is stored back at the end.
            var diveLogHeader = diveLog.DiveLogHeader;
            // Two bytes, high byte first. For example, 0x01 then 0x2C gives 300.
            diveLogHeader.DiveNumber =
                Convert.ToInt32(logData[offset + HEADER_DIVE_NUMBER_OFFSET_1ST_BYTE] << 8 |
                                logData[offset + HEADER_DIVE_NUMBER_OFFSET_2ND_BYTE]);
            // Gradient factors are stored as their raw byte values, 0 to 255, with no scaling.
            diveLogHeader.GradientFactorLow = logData[offset + HEADER_GRADIENT_FACTOR_LOW_OFFSET];
            diveLogHeader.GradientFactorHigh = logData[offset + HEADER_GRADIENT_FACTOR_HIGH_OFFSET];
            // Surface time is a 16-bit word at bytes 6–7. For example, 0x00,0x78 gives 120.
            diveLogHeader.SurfaceTime =
                Convert.ToInt32(logData[offset + HEADER_SURFACE_TIME_OFFSET_1ST_BYTE] << 8 |
                                logData[offset + HEADER_SURFACE_TIME_OFFSET_2ND_BYTE]);
            // DepthUnitSystem is later used by opening record 4 and by free-dive samples, so this
            // record needs to come before them.
            diveLogHeader.DepthUnitSystem = logData[offset + HEADER_UNIT_SYSTEM_OFFSET];
            // Stored in tenths of a volt. For example, 37 gives 3.7.
            diveLogHeader.InternalBatteryVoltage = logData[offset + HEADER_INTERNAL_BATTERY_VOLTAGE_OFFSET] * 0.1f;
            // CNS percent is a 16-bit word here, unlike the single CNS byte in each dive sample.
            diveLogHeader.CnsPercent = Convert.ToInt32(logData[offset + HEADER_CNS_PERCENT_OFFSET_1ST_BYTE] << 8 |
                                                       logData[offset + HEADER_CNS_PERCENT_OFFSET_2ND_BYTE]);
            // A 32-bit big-endian timestamp. applyMetaData subtracts it from the footer timestamp
            // to get the duration.
            diveLogHeader.Timestamp = (uint) (logData[offset + HEADER_TIME_STAMP_OFFSET_1ST_BYTE] << 24 |
                                              logData[offset + HEADER_TIME_STAMP_OFFSET_2ND_BYTE] << 16 |
                                              logData[offset + HEADER_TIME_STAMP_OFFSET_3RD_BYTE] << 8 |
                                              logData[offset + HEADER_TIME_STAMP_OFFSET_4TH_BYTE]);
            // Bit 0, bit 1 and bit 2 of the same byte mark sensors 1, 2 and 3.
            diveLogHeader.O2Sensor1Status =
                Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_1_MASK);
            // Same status byte as sensor 1. A status of 0x05 marks sensors 1 and 3 as true and
            // sensor 2 as false.
            diveLogHeader.O2Sensor2Status =
                Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_2_MASK);
            diveLogHeader.O2Sensor3Status =
                Convert.ToBoolean(logData[offset + HEADER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_3_MASK);
            // Setpoints are divided by 100 as floats. For example, a byte of 130 gives 1.3.
            diveLogHeader.LowPPO2Setpoint =
                logData[offset + HEADER_LOW_PPO2_SET_POINT_OFFSET] / 100f;
            diveLogHeader.HighPPO2Setpoint = logData[offset + HEADER_HIGH_PPO2_SET_POINT_OFFSET] / 100f;
            // The firmware version is the raw byte. It is also copied below into FinalLog as an
            // int.
            diveLogHeader.FirmwareVersion = logData[offset + HEADER_FIRMWARE_VERSION_OFFSET];
            // Copied into FinalLog so the version is available even when the log has no final
            // record. A later final log overwrites it.
            diveLog.FinalLog.SoftwareVersion = (int) diveLogHeader.FirmwareVersion;
            // Each gas percentage is one raw byte at consecutive positions 0x14 to 0x1F. Helium
            // for the remaining gases continues in the 0x11 row.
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
            // Stores the same header reference back. The parser keeps no other copy of it.
            diveLog.DiveLogHeader = diveLogHeader;
            return diveLog;
        }

        /// <summary>
        /// Opening record 1 holds the remaining helium percentages, setpoint switch settings,
        /// surface pressure, the serial number and the auto-increment value at bytes 0x1E–0x1F.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord1(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Helium percentages continue here for open-circuit gases 2–4 and closed-circuit gases
            // 0–4, one raw byte each.
            diveLog.DiveLogHeader.OcGas2HePercent = logData[offset + HEADER_OC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.OcGas3HePercent = logData[offset + HEADER_OC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.OcGas4HePercent = logData[offset + HEADER_OC_GAS_4_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas0HePercent = logData[offset + HEADER_CC_GAS_0_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas1HePercent = logData[offset + HEADER_CC_GAS_1_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas2HePercent = logData[offset + HEADER_CC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas3HePercent = logData[offset + HEADER_CC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogHeader.CcGas4HePercent = logData[offset + HEADER_CC_GAS_4_HEPERCENT_OFFSET];
            // Switch-up and switch-down settings and depths are single raw bytes at 0x09–0x0C.
            diveLog.DiveLogHeader.SwitchUpSetting = logData[offset + HEADER_SWITCH_UP_SETTING_OFFSET];
            diveLog.DiveLogHeader.SwitchUpDepth = logData[offset + HEADER_SWITCH_UP_DEPTH_OFFSET];
            diveLog.DiveLogHeader.SwitchDownSetting = logData[offset + HEADER_SWITCH_DOWN_SETTING_OFFSET];
            diveLog.DiveLogHeader.SwitchDownDepth = logData[offset + HEADER_SWITCH_DOWN_DEPTH_OFFSET];
            // The O2 sensor mode is one raw byte at 0x0D.
            diveLog.DiveLogHeader.O2SensorMode = logData[offset + HEADER_O2_SENSOR_MODE_OFFSET];
            // Surface pressure is 16 bits, high byte first. For example, 0x03,0xF5 gives 1013.
            diveLog.DiveLogHeader.SurfacePressure =
                Convert.ToInt32(logData[offset + HEADER_SURFACE_PRESSURE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_SURFACE_PRESSURE_2ND_BYTE_OFFSET]);
            // The top byte shifted by 24 is an int and can turn negative when it is 0x80 or more.
            // The final cast to uint restores the full unsigned value.
            diveLog.DiveLogHeader.ComputerSerialNumber = (uint) (logData[offset + HEADER_SERIAL_NUMBER_1ST_BYTE_OFFSET] << 24 |
                                                                 logData[offset + HEADER_SERIAL_NUMBER_2ND_BYTE_OFFSET] << 16 |
                                                                 logData[offset + HEADER_SERIAL_NUMBER_3RD_BYTE_OFFSET] << 8 |
                                                                 logData[offset + HEADER_SERIAL_NUMBER_4TH_BYTE_OFFSET]);
            // Read from the last two bytes of the row. For example, 0x00,0x2A gives 42.
            diveLog.DiveLogHeader.DiveAutoIncValue =
                Convert.ToInt32(logData[offset + DIVE_AUTO_INC_VALUE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + DIVE_AUTO_INC_VALUE_2ND_BYTE_OFFSET]);
            return diveLog;
        }

        /// <summary>
        /// Opening record 2 holds error flags and acks and the deco settings. Each list is rebuilt
        /// from scratch, so a repeated record replaces earlier values instead of appending.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord2(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Each list gets four getErrorCodes results appended, one per byte, in byte order from
            // first to fourth.
            diveLog.DiveLogHeader.ErrorFlags0 = new List<bool>();
            diveLog.DiveLogHeader.ErrorFlags0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_0_4TH_BYTE_OFFSET));
            // Error flags 1 follow at 0x05–0x08, built the same way as error flags 0.
            diveLog.DiveLogHeader.ErrorFlags1 = new List<bool>();
            diveLog.DiveLogHeader.ErrorFlags1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_1_4TH_BYTE_OFFSET));
            // Acks 0 and acks 1 occupy 0x09–0x10 and are built the same way as the flag lists.
            diveLog.DiveLogHeader.ErrorAcks0 = new List<bool>();
            diveLog.DiveLogHeader.ErrorAcks0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_0_4TH_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks1 = new List<bool>();
            diveLog.DiveLogHeader.ErrorAcks1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_1_4TH_BYTE_OFFSET));
            // The product version at 0x11 is read only for the header; the closing row has no
            // matching read.
            diveLog.DiveLogHeader.ProductVersion = logData[offset + PRODUCT_VERSION_OFFSET];
            // DecoModel decides, for each following sample, whether bytes 24–25 are read as a safe
            // ascent depth or as a ceiling and GF99.
            diveLog.DiveLogHeader.DecoModel = logData[offset + HEADER_DECO_MODEL];
            diveLog.DiveLogHeader.VpmbConservatism = logData[offset + HEADER_VPMB_CONSERVATISM];
            // Any non-zero byte counts as enabled.
            diveLog.DiveLogHeader.SolenoidDepthCompensation =
                logData[offset + HEADER_SOLENOID_DEPTH_COMPENSATION] != 0;
            diveLog.DiveLogHeader.OcMinimumPPO2 = logData[offset + HEADER_OCSC_MINIMUM_PPO2] / 100;
            diveLog.DiveLogHeader.OcMaximumPPO2 = logData[offset + HEADER_OCSC_MAXIMUM_PPO2] / 100;
            diveLog.DiveLogHeader.OcDecoPPO2 = logData[offset + HEADER_OCSC_DECO_PPO2] / 100;
            diveLog.DiveLogHeader.CcMinimumPPO2 = logData[offset + HEADER_CC_MINIMUM_PPO2] / 100;
            diveLog.DiveLogHeader.CcMaximumPPO2 = logData[offset + HEADER_CC_MAXIMUM_PPO2] / 100;
            // The sensor display setting is stored as its raw byte.
            diveLog.DiveLogHeader.SensorDisplay = logData[offset + HEADER_SENSOR_DISPLAY];
            // Any non-zero byte marks the violation message as displayed.
            diveLog.DiveLogHeader.DecoViolatedDisplayed =
                logData[offset + HEADER_DECO_VIOLATED_MESSAGE] != 0;
            diveLog.DiveLogHeader.LastStopDepth = logData[offset + HEADER_LAST_STOP_DEPTH];
            // The end-dive delay is 16 bits at 0x1D–0x1E. For example, 0x00,0x3C gives 60.
            diveLog.DiveLogHeader.EndDiveDelay =
                Convert.ToInt32(logData[offset + HEADER_END_DIVE_DELAY_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_END_DIVE_DELAY_2ND_BYTE_OFFSET]);
            // The clock format is the last byte of the row, stored raw.
            diveLog.DiveLogHeader.ClockFormat = logData[offset + HEADER_CLOCK_FORMAT];
            return diveLog;
        }

        /// <summary>
        /// Opening record 3 holds display, salinity, calibration and CO2/temperature monitor
        /// fields. Calibration bits 0–2 map to sensors 1–3.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord3(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // The title colour is stored as its raw byte.
            diveLog.DiveLogHeader.TitleColor = logData[offset + HEADER_TITLE_COLOUR];
            // Any non-zero byte sets ShowOCOnlyPPO2.
            diveLog.DiveLogHeader.ShowOCOnlyPPO2 = logData[offset + HEADER_SHOW_PPO2_IN_OC_MODE] != 0;
            // Salinity is a 16-bit word at 0x03–0x04. For example, 0x04,0x00 gives 1024.
            diveLog.DiveLogHeader.Salinity =
                Convert.ToInt32(logData[offset + HEADER_SALINITY_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_SALINITY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Gfs = logData[offset + HEADER_GFS_VALUE];
            // A calibration byte of 0x03 marks sensors 1 and 2 as calibrated and sensor 3 as not
            // calibrated.
            diveLog.DiveLogHeader.Sensor1Calibrated =
                Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & 0x01);
            diveLog.DiveLogHeader.Sensor2Calibrated =
                Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & 0x02);
            diveLog.DiveLogHeader.Sensor3Calibrated =
                Convert.ToBoolean(logData[offset + HEADER_CALIBRATION_STATUS] & 0x04);
            // Each calibration value is 16 bits, high byte first, and is not scaled.
            diveLog.DiveLogHeader.Sensor1CalibrationValue =
                Convert.ToInt32(logData[offset + HEADER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Sensor2CalibrationValue =
                Convert.ToInt32(logData[offset + HEADER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Sensor3CalibrationValue =
                Convert.ToInt32(logData[offset + HEADER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            // ADC offsets are one raw byte per sensor at 0x0D–0x0F.
            diveLog.DiveLogHeader.Sensor1ADCOffset = logData[offset + HEADER_SENSOR_1_ADC_OFFSET];
            diveLog.DiveLogHeader.Sensor2ADCOffset = logData[offset + HEADER_SENSOR_2_ADC_OFFSET];
            diveLog.DiveLogHeader.Sensor3ADCOffset = logData[offset + HEADER_SENSOR_3_ADC_OFFSET];
            // Enabled, warm-up, ready and scrubber-state bytes are stored raw, with no bit
            // splitting.
            diveLog.DiveLogHeader.Co2TempEnabled = logData[offset + HEADER_RMS_TEMP_ENABLED];
            diveLog.DiveLogHeader.Co2TempWarmupFlags = logData[offset + HEADER_RMS_WARMUP_FLAGS];
            diveLog.DiveLogHeader.Co2TempReadyFlags = logData[offset + HEADER_RMS_READY_FLAGS];
            diveLog.DiveLogHeader.Co2TempScrubberState = logData[offset + HEADER_RMS_SCRUBBER_STATE];
            // The six minute counts are each read as 16 bits, high byte first.
            diveLog.DiveLogHeader.Co2TempCurrentRct =
                Convert.ToInt32(logData[offset + HEADER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempCurrentRst =
                Convert.ToInt32(logData[offset + HEADER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRct =
                Convert.ToInt32(logData[offset + HEADER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRctDiveMinutes =
                Convert.ToInt32(logData[offset + HEADER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRst =
                Convert.ToInt32(logData[offset + HEADER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.Co2TempMinimumRstDiveMinutes =
                Convert.ToInt32(logData[offset + HEADER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            return diveLog;
        }

        /// <summary>
        /// Opening record 4 holds mode, battery, log version, units, further error flags and
        /// air-integration settings.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord4(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Mode is stored raw. It is compared with 7 at the end of this method to pick the
            // sample unit system.
            diveLog.DiveLogHeader.Mode = logData[offset + HEADER_O2_DECOMPRESSION_MODE];
            diveLog.DiveLogHeader.Co2TempGender = logData[offset + HEADER_DORRILIX_CO2_TEMP_GENDER];
            diveLog.DiveLogHeader.Co2TempWeight =
                Convert.ToInt32(logData[offset + HEADER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET]);
            // Battery voltage in hundredths of a volt. For example, 0x01,0x72 is 370, which
            // becomes 3.70.
            diveLog.DiveLogHeader.InternalBatteryVoltage_d100 =
                UnitFormatter.Round2DecimalPlaces((logData[offset + HEADER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET] << 8 |
                                                   logData[offset + HEADER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET]) * 0.01f);
            // Any non-zero byte means the battery gauge is available.
            diveLog.DiveLogHeader.BatteryGuageAvailable = logData[offset + HEADER_BATTERY_GUAGE_AVAILABLE] != 0;
            diveLog.DiveLogHeader.BatteryPercentage = logData[offset + HEADER_BATTERY_PERCENTAGE];
            diveLog.DiveLogHeader.BatteryType = logData[offset + HEADER_BATTERY_TYPE];
            diveLog.DiveLogHeader.BatterySetting = logData[offset + HEADER_BATTERY_TYPE_SETTING];
            // The warning and critical levels are 16-bit words, stored unscaled.
            diveLog.DiveLogHeader.BatteryWarningLevel =
                Convert.ToInt32(logData[offset + HEADER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.BatteryCriticalLevel =
                Convert.ToInt32(logData[offset + HEADER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.HSI_Trim_Location = logData[offset + HEADER_HSI_TRIM_LOCATION_SETTING];
            // The log version is read from byte 0x10 of this row.
            diveLog.DiveLogHeader.LogVersion = logData[offset + HEADER_LOG_VERSION];
            // Kept in FinalLog as well, for logs without a final record.
            diveLog.FinalLog.LogVersion = diveLog.DiveLogHeader.LogVersion;
            // The gas state is a 16-bit word at 0x11–0x12, stored without splitting it into bits.
            diveLog.DiveLogHeader.GasState =
                Convert.ToInt32(logData[offset + HEADER_GAS_STATE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_GAS_STATE_2ND_BYTE_OFFSET]);
            // The temperature unit byte is stored raw on the header.
            diveLog.DiveLogHeader.TempUnitSystem = logData[offset + HEADER_CURRENT_TEMPERATURE_UNITS];
            // ErrorFlags2 is rebuilt from scratch, so a repeated 0x14 row replaces it rather than
            // appending.
            diveLog.DiveLogHeader.ErrorFlags2 = new List<bool>();
            diveLog.DiveLogHeader.ErrorFlags2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorFlags2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_FLAGS_2_4TH_BYTE_OFFSET));
            // ErrorAcks2 is built the same way from bytes 0x18–0x1B.
            diveLog.DiveLogHeader.ErrorAcks2 = new List<bool>();
            diveLog.DiveLogHeader.ErrorAcks2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_1ST_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_2ND_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_3RD_BYTE_OFFSET));
            diveLog.DiveLogHeader.ErrorAcks2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + HEADER_ERROR_ACKS_2_4TH_BYTE_OFFSET));
            // AI_Mode is handed to every dive sample and extension parsed after this record.
            diveLog.DiveLogHeader.AI_Mode = logData[offset + HEADER_AI_MODE];
            diveLog.DiveLogHeader.GTR_Mode = logData[offset + HEADER_GTR_MODE];
            diveLog.DiveLogHeader.AI_Unit = logData[offset + HEADER_AI_UNIT];
            // The statement after this reads Mode from the top of this record and DepthUnitSystem
            // from opening record 0. When Mode is 7 the sample unit system is 2, and otherwise it
            // is whatever record 0 stored.
            diveLog.DiveLogHeader.Oem = logData[offset + HEADER_OEM];

    // in newer logs mode is outdated. sample level unit is overridden with a setting of header
            diveLog.DiveLogHeader.DiveSampleUnitSystem = diveLog.DiveLogHeader.Mode == 7 ? 2 : diveLog.DiveLogHeader.DepthUnitSystem;
            return diveLog;
        }

        /// <summary>
        /// Opening record 5 holds tank 1 and 2 transmitter settings, the sample rate, the time zone
        /// and language.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord5(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // The serial is written as hex with the byte order reversed. For example, bytes
            // 0x12,0x34,0x56 read as "563412".
            diveLog.DiveLogHeader.AI_T1_SerialNumber =
                logData[offset + HEADER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + HEADER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + HEADER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            // Tank sizes and pressures are 16-bit words, high byte first, and are stored unscaled.
            diveLog.DiveLogHeader.AI_T1_TankSize =
                Convert.ToInt32(logData[offset + HEADER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T1_MaxPressure =
                Convert.ToInt32(logData[offset + HEADER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T1_ReservePressure =
                Convert.ToInt32(logData[offset + HEADER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);
            // The tank 2 serial is built the same way as tank 1, from the third byte back to the
            // first.
            diveLog.DiveLogHeader.AI_T2_SerialNumber =
                logData[offset + HEADER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + HEADER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + HEADER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            diveLog.DiveLogHeader.AI_T2_TankSize =
                Convert.ToInt32(logData[offset + HEADER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T2_MaxPressure =
                Convert.ToInt32(logData[offset + HEADER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogHeader.AI_T2_ReservePressure =
                Convert.ToInt32(logData[offset + HEADER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + HEADER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);
            // This interval drives the time of every sample parsed afterwards. It stays 0 until
            // this record is seen.
            diveLog.DiveLogHeader.SampleRateMs =
                Convert.ToInt32(logData[offset + SAMPLE_RATE_OFFSET_1ST_BYTE] << 8 |
                                logData[offset + SAMPLE_RATE_OFFSET_2ND_BYTE]);
            // Four bytes, big-endian, combined as an int, so a high top byte yields a negative
            // offset.
            diveLog.DiveLogHeader.TimeZoneOffsetInMinutes = logData[offset + TIME_ZONE_OFFSET_BYTE_1] << 24 |
                                                            logData[offset + TIME_ZONE_OFFSET_BYTE_2] << 16 |
                                                            logData[offset + TIME_ZONE_OFFSET_BYTE_3] << 8 |
                                                            logData[offset + TIME_ZONE_OFFSET_BYTE_4];
            // Any non-zero byte turns daylight savings on.
            diveLog.DiveLogHeader.DayLightSavings = logData[offset + DAYLIGHT_SAVINGS] > 0;
            // Language is the last byte of the row, stored raw.
            diveLog.DiveLogHeader.Language = logData[offset + HEADER_LANGUAGE];
            return diveLog;
        }

        /// <summary>
        /// Opening record 6 holds stack time, on-time, alert settings and tank 1–3 transmitter
        /// details. It shares its offsets with closing record 6.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord6(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Total and remaining stack times are 16-bit second counts, high byte first.
            diveLog.DiveLogHeader.TotalStackTimeInSeconds =
                Convert.ToInt32(logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8 |
                                logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLog.DiveLogHeader.RemainingStackTimeInSeconds =
                Convert.ToInt32(logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8 |
                                logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            // The sub-mode is one byte, converted to int.
            diveLog.DiveLogHeader.OCRecSubMode = Convert.ToInt32(logData[offset + OC_REC_SUBMODE_OFFSET]);
            // The four on-time bytes are combined into an int. A first byte of 0x80 or more makes
            // the total negative.
            diveLog.DiveLogHeader.TotalOnTimeInSeconds =
                Convert.ToInt32(
                    logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_1] << 24 |
                    logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_2] << 16 |
                    logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_3] << 8 |
                    logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_4]);
            // The alert enabled bytes are stored as ints, not as booleans.
            diveLog.DiveLogHeader.DepthAlertEnabled = Convert.ToInt32(logData[offset + DEPTH_ALERT_ENABLED_OFFSET]);
            // Stored in tenths. For example, 0x00,0x64 is 100, which becomes 10.0.
            diveLog.DiveLogHeader.DepthAlertValue =
                Convert.ToInt32(logData[offset + DEPTH_ALERT_VALUE_OFFSET_BYTE_1] << 8 |
                                logData[offset + DEPTH_ALERT_VALUE_OFFSET_BYTE_2]) * 0.1f;
            // The time alert value is a 16-bit count of minutes, unscaled.
            diveLog.DiveLogHeader.TimeAlertEnabled = Convert.ToInt32(logData[offset + TIME_ALERT_ENABLED_OFFSET]);
            diveLog.DiveLogHeader.TimeAlertValueInMinutes =
                Convert.ToInt32(logData[offset + TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8 |
                                logData[offset + TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            // The low NDL alert follows the same enabled-byte and 16-bit value pattern as the time
            // alert.
            diveLog.DiveLogHeader.LowNdlAlertEnabled = Convert.ToInt32(logData[offset + LOW_NDL_ENABLED_OFFSET]);
            diveLog.DiveLogHeader.LowNdlAlertValueInMinutes =
                Convert.ToInt32(logData[offset + LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8 |
                                logData[offset + LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            // Any non-zero byte turns the tank on.
            diveLog.DiveLogHeader.AI_T1_On = logData[offset + BLOCK6_AI_T1_ON] != 0;
            // The name is decoded from the row by ParseAsciiToString, using two byte positions
            // relative to the row offset.
            diveLog.DiveLogHeader.AI_T1_Name =
                ParsingUtil.ParseAsciiToString(logData, offset, BLOCK6_AI_T1_NAME_OFFSET_BYTE_1,
                    BLOCK6_AI_T1_NAME_OFFSET_BYTE_2);
            diveLog.DiveLogHeader.AI_T2_On = logData[offset + BLOCK6_AI_T2_ON] != 0;
            diveLog.DiveLogHeader.AI_T2_Name =
                ParsingUtil.ParseAsciiToString(logData, offset, BLOCK6_AI_T2_NAME_OFFSET_BYTE_1,
                    BLOCK6_AI_T2_NAME_OFFSET_BYTE_2);
            // The tank 3 serial is printed from byte 0x1B back to 0x19, two hex digits per byte.
            diveLog.DiveLogHeader.AI_T3_SerialNumber =
                logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_3].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_2].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_1].ToString(HEXADECIMAL_FORMAT);
            // ParseWord is given the absolute index of the first byte, and its result is cast to
            // int.
            diveLog.DiveLogHeader.AI_T3_MaxPressure =
                (int) ParsingUtil.ParseWord(logData, offset + BLOCK6_AI_T3_RATED_PRESSURE_BYTE_1);
            diveLog.DiveLogHeader.AI_T3_ReservePressure =
                (int) ParsingUtil.ParseWord(logData, offset + BLOCK6_AI_T3_RESERVE_PRESSURE_BYTE_1);
            return diveLog;
        }

        /// <summary>
        /// Opening record 7 holds tank 3–4 transmitter details, sidemount pressure, the third error
        /// set and the extended-sample indicator.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord7(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Any non-zero byte turns tank 3 on.
            diveLog.DiveLogHeader.AI_T3_On = logData[offset + BLOCK7_AI_T3_ON] != 0;
            diveLog.DiveLogHeader.AI_T3_Name = ParsingUtil.ParseAsciiToString(logData, offset,
                BLOCK7_AI_T3_NAME_OFFSET_BYTE_1,
                BLOCK7_AI_T3_NAME_OFFSET_BYTE_2);
            // The tank 4 serial is printed from byte 0x06 back to 0x04.
            diveLog.DiveLogHeader.AI_T4_SerialNumber =
                logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_3].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_2].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_1].ToString(HEXADECIMAL_FORMAT);
            // The tank 4 pressures use ParseWord from 0x07 and 0x09.
            diveLog.DiveLogHeader.AI_T4_MaxPressure =
                (int) ParsingUtil.ParseWord(logData, offset + BLOCK7_AI_T4_RATED_PRESSURE_BYTE_1);
            diveLog.DiveLogHeader.AI_T4_ReservePressure =
                (int) ParsingUtil.ParseWord(logData, offset + BLOCK7_AI_T4_RESERVE_PRESSURE_BYTE_1);
            // Tank 4's on-flag comes after its pressures, at 0x0B.
            diveLog.DiveLogHeader.AI_T4_On = logData[offset + BLOCK7_AI_T4_ON] != 0;
            diveLog.DiveLogHeader.AI_T4_Name =
                ParsingUtil.ParseAsciiToString(logData, offset, BLOCK7_AI_T4_NAME_OFFSET_BYTE_1,
                    BLOCK7_AI_T4_NAME_OFFSET_BYTE_2);
            // The sidemount switch pressure is one ParseWord read at 0x0E, cast to int.
            diveLog.DiveLogHeader.SideMountSwitchPressure =
                (int) ParsingUtil.ParseWord(logData, offset + BLOCK7_SIDEMOUNT_SWITCH_PRESSURE_BYTE_1);
            // These lists are appended to, not recreated, so they must already exist on the
            // header, and a repeated record adds its bits again.
            diveLog.DiveLogHeader.ErrorFlags3.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + BLOCK7_ERROR_FLAGS3_BYTE_1));
            diveLog.DiveLogHeader.ErrorAcks3.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + BLOCK7_ERROR_ACKS3_BYTE_1));
            // The indicator is stored as its raw byte.
            diveLog.DiveLogHeader.ExtendedDiveSampleIndicator =
                logData[offset + BLOCK7_EXTENDED_DIVE_SAMPLES_INDICATOR];
            var vibrationEnabled =
                logData[offset + BLOCK7_VIBRATION_ENABLED];
            return diveLog;
        }

        /// <summary>
        /// Opening record 8 is read but stores nothing on the dive log.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseOpeningRecord8(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            //Block8 backtrack error skipping
            string partNumber = ParsingUtil.ParseAsciiToString(logData, offset, BLOCK8_PART_NUMBER_1, BLOCK8_PART_NUMBER_8);

            var displayScreenModel = logData[offset + BLOCK8_DISPLAY_SCREEN_MODEL];
            var mcuModel = logData[offset + BLOCK8_MCU_MODEL];

            return diveLog;
        }

        /// <summary>
        /// Decodes one 32-byte dive sample. The time comes from the caller, and the header deco
        /// model selects how bytes 24–25 are read.
        /// </summary>
        private DiveLog.DataModel.DiveLogSample parseDiveSample(byte[] logData, uint offset, int time, int headerAiMode,
            int headerDecoModel)
        {
            // A fresh sample is created for each 0x01 row and nothing carries over from the
            // previous one. Tank slots 2 and 3 and the HP pressures get readings from the row data
            // only if a 0xE1 row follows.
            var diveLogSample = new DiveLog.DataModel.DiveLogSample();
            diveLogSample.Time = time;
            // standard definitions used for all first 16 bytes of the 32 byte log record.
            diveLogSample.DiveSampleIdentifier = (int) DIVE_SAMPLE_IDENTIFIER_OFFSET;
            // Depth is stored in tenths. For example, 0x01,0x2C is 300, which becomes 30.0.
            diveLogSample.Depth = Convert.ToInt32(logData[offset + DEPTH_1ST_BYTE_OFFSET] << 8 |
                                                  logData[offset + DEPTH_2ND_BYTE_OFFSET]) * 0.1f;
            // The next stop depth keeps the raw 16-bit value, without the tenths scaling used for
            // depth. Whether it is zero decides below which field byte 10 fills.
            diveLogSample.NextStopDepth = Convert.ToInt32(logData[offset + NEXTSTOPDEPTH_1ST_BYTE_OFFSET] << 8 |
                                                          logData[offset + NEXTSTOPDEPTH_2ND_BYTE_OFFSET]);
            // Time to surface is 16 bits, high byte first, copied unscaled.
            diveLogSample.TimeToSurface = Convert.ToInt32(logData[offset + TIMETOSURFACE_1ST_BYTE_OFFSET] << 8 |
                                                          logData[offset + TIMETOSURFACE_2ND_BYTE_OFFSET]);
            // Stored in hundredths. For example, 130 becomes 1.30.
            diveLogSample.AveragePPO2 = logData[offset + AVERAGEPPO2_OFFSET] * 0.01f;
            // The current gas oxygen and helium percentages are single raw bytes at 8 and 9.
            diveLogSample.CurrentGasO2Percent = logData[offset + CURRENTGASO2PERCENT_OFFSET];
            diveLogSample.CurrentGasHePercent = logData[offset + CURRENTGASHEPERCENT_OFFSET];
            // Byte 12 packs several flags: bit 0 gas switch, bit 1 external PPO2, bit 2 setpoint
            // type, bit 3 circuit switch, bit 4 circuit mode, bit 5 CCR mode, and bits 6–7 the
            // solenoid count (0–3).
            diveLogSample.GasSwitchNeeded = Convert.ToBoolean(logData[offset + GAS_OFFSET] & GASSWITCH_MASK);
            // For example, byte 12 = 0x4A (binary 01001010) gives GasSwitchNeeded false,
            // ExternalPPO2 1, SetPointType 0, CircuitSwitchType 1, CircuitMode 0, CcrMode 0 and a
            // solenoid count of 1.
            diveLogSample.ExternalPPO2 = (int) ((logData[offset + GAS_OFFSET] >> 1) & EXTERNALPPO2_MASK);
            diveLogSample.SetPointType = (int) ((logData[offset + GAS_OFFSET] >> 2) & SETPOINTTYPE_MASK);
            diveLogSample.SolenoidFiredCount = (int) ((logData[offset + GAS_OFFSET] >> 6) & SOLENOIDFIREDCOUNT_MASK);
            // Water temperature is copied as the raw byte at 14.
            diveLogSample.WaterTemperature = logData[offset + WATERTEMPERATURE_OFFSET];
            diveLogSample.CircuitSwitchType = Convert.ToInt32(logData[offset + GAS_OFFSET] >> 3 & CIRCUIT_MASK);
            diveLogSample.CircuitSwitchType = (int) ((logData[offset + GAS_OFFSET] >> 3) & CIRCUIT_MASK);
            // Bit 4 gives CircuitMode and bit 5 gives CcrMode, each 0 or 1.
            diveLogSample.CircuitMode = (int) ((logData[offset + GAS_OFFSET] >> 4) & CIRCUIT_MASK);
            diveLogSample.CcrMode = (int) ((logData[offset + GAS_OFFSET] >> 5) & CIRCUIT_MASK);
            // The millivolt readings are one byte each at 13, 15 and 16. Byte 14 between them is
            // water temperature.
            diveLogSample.Sensor1Millivolts = logData[offset + SENSOR1MILLIVOLTS_OFFSET];
            diveLogSample.Sensor2Millivolts = logData[offset + SENSOR2MILLIVOLTS_OFFSET];
            diveLogSample.Sensor3Millivolts = logData[offset + SENSOR3MILLIVOLTS_OFFSET];
            // Byte 10 is the no-deco limit when there is no next stop. Otherwise it is the next
            // stop time, and only one of the two fields is set.
            if (diveLogSample.NextStopDepth == 0)
            {
                diveLogSample.CurrentNoDecoLimit = logData[offset + CURRENTNODECOLIMIT_OFFSET];
            }
            else
            {
                diveLogSample.NextStopTime = logData[offset + CURRENTNODECOLIMIT_OFFSET];
            }

            // Battery percent is the raw byte at 11.
            diveLogSample.BatteryPercentRemaining =
                Convert.ToInt32(logData[offset + BATTERY_PERCENT_REMAINING_OFFSET]);
            // The raw byte at 19, not divided by 100 as the header setpoints are.
            diveLogSample.CurrentPPO2SetPoint = logData[offset + CURRENTPPO2SETPOINT_OFFSET];
            // CNS is the single byte at 23.
            diveLogSample.CentralNervousSystemPercentage =
                logData[offset + CENTRALNERVOUSSYSTEMPERCENTAGE_OFFSET];
            // Stored in hundredths of a volt. For example, 0x01,0x72 becomes 3.70.
            diveLogSample.BatteryVoltage = (logData[offset + BATTERYVOLTAGE_OFFSET_MSB] << 8 |
                                            logData[offset + BATTERYVOLTAGE_OFFSET_LSB]) / 100f;
            // Time to rethink how Petrel displays computer calculated deco:
            // For all decomodel comptaibiltiy with Guide, we should not be showing decoCeiling and gf99 
            // but showing the safe ascent depth for Guide.
            // This change Introduced a bit of complexity.
            if (headerDecoModel == 3)
            {
                // Bytes 24 and 25 are shared. Under deco model 3 they form a safe ascent depth of
                // integer minus fraction/100; for example, 12 and 25 give 11.75. Under any other
                // model they are the ceiling and GF99.
                int safeAscentDepthInteger = logData[offset + SAFE_ASCENT_DEPTH_INTEGER];
                float safeAscentDepthFraction = logData[offset + SAFE_ASCENT_DEPTH_FRACTION] / 100.0f;
                diveLogSample.SafeAscentDepth = safeAscentDepthInteger - safeAscentDepthFraction;
            }
            else
            {
                // non Guide ddecoCeiling gf99:
                diveLogSample.DecoCeiling = logData[offset + DECOCEILING_OFFSET];
                // Ceiling and GF99 are single raw bytes. On this path SafeAscentDepth is left
                // unset, and under model 3 these two fields are left unset instead.
                diveLogSample.Gf99 = logData[offset + GF99_OFFSET];
            }

            // AtPlusFive is a 16-bit word at 26–27, unscaled.
            diveLogSample.AtPlusFive = Convert.ToInt32(logData[offset + ATPLUSFIVE_1ST_BYTE_OFFSET] << 8 |
                                                       logData[offset + ATPLUSFIVE_2ND_BYTE_OFFSET]);

            // One byte holds the gas-time-remaining value. It is kept both decoded and raw.
            var gasTimeRemainSensor = Convert.ToInt32(logData[offset + WAI_GAS_TIME_REMAIN_SENSOR_OFFSET]);
            // ParseGasTimeMessage receives the byte as an int. How it decodes that value is
            // defined in DiveLogUtil.
            diveLogSample.gasTimeData = DiveLogUtil.ParseGasTimeMessage(gasTimeRemainSensor);
            diveLogSample.WAISensorGasTimeRemaining = gasTimeRemainSensor;

            //sensor 0 data 
            var wai_sensor_0 = Convert.ToInt32(logData[offset + WAI_SENSOR_0_1ST_BYTE_OFFSET] << 8 |
                                               logData[offset + WAI_SENSOR_0_2ND_BYTE_OFFSET]);
            // The same word feeds three fields: a decoded message from ParseTankMessage, the top
            // nibble from WAIExtractBattery and the doubled low 12 bits from WAIExtractPressure.
            diveLogSample.sensor0_data = DiveLogUtil.ParseTankMessage(wai_sensor_0);
            diveLogSample.WAISensor0Battery = WAIExtractBattery(wai_sensor_0);
            diveLogSample.WAISensor0Pressure = WAIExtractPressure(wai_sensor_0);

            //sensor 1 data
            var wai_sensor_1 = Convert.ToInt32(logData[offset + WAI_SENSOR_1_1ST_BYTE_OFFSET] << 8 |
                                               logData[offset + WAI_SENSOR_1_2ND_BYTE_OFFSET]);
            // Sensor 1 uses bytes 20–21 and goes through the same three decoders as sensor 0.
            diveLogSample.sensor1_data = DiveLogUtil.ParseTankMessage(wai_sensor_1);
            diveLogSample.WAISensor1Battery = WAIExtractBattery(wai_sensor_1);
            diveLogSample.WAISensor1Pressure = WAIExtractPressure(wai_sensor_1);

            //slot2 has no sensor so default to 65519
            var wai_sensor_slot2 = Convert.ToInt32(65519);
            // Slots 2 and 3 are filled from the fixed word 65519, not from row bytes. A following
            // 0xE1 row replaces all three fields of each slot.
            diveLogSample.sensor2_data = DiveLogUtil.ParseTankMessage(wai_sensor_slot2);
            diveLogSample.WAISensor2Battery = WAIExtractBattery(wai_sensor_slot2);
            diveLogSample.WAISensor2Pressure = WAIExtractPressure(wai_sensor_slot2);

            //slot3 has no senor by default
            var wai_sensor_slot3 = Convert.ToInt32(65519);
            // Slot 3 gets the same fixed word and the same three decoders as slot 2.
            diveLogSample.sensor3_data = DiveLogUtil.ParseTankMessage(wai_sensor_slot3);
            diveLogSample.WAISensor3Battery = WAIExtractBattery(wai_sensor_slot3);
            diveLogSample.WAISensor3Pressure = WAIExtractPressure(wai_sensor_slot3);


            // Stored in hundredths. For example, 1250 gives 12.5.
            var sacData = Convert.ToInt32(logData[offset + RESPIRATORY_MINUTE_VOLUME_1ST_BYTE_OFFSET] << 8 |
                                          logData[offset + RESPIRATORY_MINUTE_VOLUME_2ND_BYTE_OFFSET]);
            // ParseSacMessage receives the raw word, while SAC below keeps the scaled number.
            diveLogSample.sac_data = DiveLogUtil.ParseSacMessage(sacData);
            diveLogSample.SAC = sacData * 0.01f;

            return diveLogSample;
        }

        /// <summary>
        /// Keeps the top 4 bits in place without shifting. For example, 0x3123 gives 0x3000, not 3.
        /// </summary>
        private static int WAIExtractBattery(int sensorRangeData)
        {
            // The result is one of sixteen values from 0x0000 to 0xF000, in steps of 0x1000.
            return sensorRangeData & 0xF000;
        }

        /// <summary>
        /// The low 12 bits, doubled. For example, 0x3123 gives 0x123 × 2 = 582.
        /// </summary>
        private static int WAIExtractPressure(int sensorRangeData)
        {
            // The result runs from 0 to 8190 and is always even.
            return (sensorRangeData & 0x0FFF) * 2;
        }

        /// <summary>
        /// Adds tank slots 2 and 3 and the HP diluent and O2 pressures to an existing sample,
        /// replacing the 65519 values set by parseDiveSample.
        /// </summary>
        private static DiveLog.DataModel.DiveLogSample ParseSampleExtension(byte[] logData, uint offset, int headerAiMode, DiveLog.DataModel.DiveLogSample diveLogSample)
        {
            // New in V1.5: WAI Sensors 2&3
            //sensor 2 data
            var wai_sensor_2 = Convert.ToInt32(logData[offset + SAMPLE_EXT_WAI_SENSOR_2_1ST_BYTE_OFFSET] << 8 |
                                               logData[offset + SAMPLE_EXT_WAI_SENSOR_2_2ST_BYTE_OFFSET]);
            // The sensor 2 word from bytes 1–2 of the extension row goes through the same three
            // decoders as sensors 0 and 1.
            diveLogSample.sensor2_data = DiveLogUtil.ParseTankMessage(wai_sensor_2);
            diveLogSample.WAISensor2Battery = WAIExtractBattery(wai_sensor_2);
            diveLogSample.WAISensor2Pressure = WAIExtractPressure(wai_sensor_2);

            //sensor 3 data
            var wai_sensor_3 = Convert.ToInt32(logData[offset + SAMPLE_EXT_WAI_SENSOR_3_1ST_BYTE_OFFSET] << 8 |
                                               logData[offset + SAMPLE_EXT_WAI_SENSOR_3_2ST_BYTE_OFFSET]);

            // The sensor 3 word from bytes 3–4 replaces all three slot-3 fields set by
            // parseDiveSample.
            diveLogSample.sensor3_data = DiveLogUtil.ParseTankMessage(wai_sensor_3);
            diveLogSample.WAISensor3Battery = WAIExtractBattery(wai_sensor_3);
            diveLogSample.WAISensor3Pressure = WAIExtractPressure(wai_sensor_3);

            // New in V1.5: Rebreather WAI HPDil / HPO2
            diveLogSample.HpDilPressure = (int) Pnf14_GetHpDilPressure(logData, offset);
            // HpO2 reads the word at bytes 7–8 of the extension row, doubled and cast to int like
            // the diluent value before it.
            diveLogSample.HpO2Pressure = (int) Pnf14_GetHpO2Pressure(logData, offset);

            // Returns the sample it was given, so the caller can write it back into the same list
            // slot.
            return diveLogSample;
        }

        /// <summary>
        /// A free-dive record packs up to four 8-byte samples into one 32-byte row. It stops early
        /// at the first sub-sample whose first byte is not the free-dive type, so it can return
        /// fewer than four.
        /// </summary>
        private IEnumerable<DiveLog.DataModel.DiveLogSample> parseFreeDiveSample(byte[] logData, uint startingOffset, int startingTime, int sampleRate, int headingTemperatureUnit)
        {
            // Coming from the dispatch loop, the list cannot be empty: the first sub-sample starts
            // at the row's own type byte, which is 0x02.
            var diveLogSamples = new List<DiveLog.DataModel.DiveLogSample>();
            // Four 8-byte sub-samples fill one 32-byte row exactly. The last byte read is byte 31
            // of the row.
            const uint sampleSize = 8;
            var offset = startingOffset;
            for (var recordId = 0; recordId < 4; recordId++)
            {
                // Sub-samples 2–4 each start with their own type byte. The first one that is not
                // 0x02 ends the row, so a row holding two sub-samples yields two entries.
                if (logData[offset] != LOG_RECORD_TYPE_FREEDIVE_SAMPLE)
                {
                    break;
                }
                // With a time base of 3000 and a sample rate of 1000, the sub-samples get 3000,
                // 4000, 5000 and 6000.
                var diveLogSample = new DiveLog.DataModel.DiveLogSample();
                // Sub-samples are spaced one sample interval apart, starting from the caller's
                // time base.
                diveLogSample.Time = startingTime + (recordId * sampleRate);

                // Depth is the raw 16-bit word at bytes 1–2 of the sub-sample, without the tenths
                // scaling used for a full dive sample.
                diveLogSample.Depth =
                    Convert.ToInt32(logData[offset + DEPTH_1ST_BYTE_OFFSET] << 8 |
                                    logData[offset + DEPTH_2ND_BYTE_OFFSET]);
                // Temperature is stored in tenths of a degree Celsius and converted to the unit
                // passed in.
                var waterTemperature =
                    Convert.ToInt32(logData[offset + 3] << 8 |
                                    logData[offset + 4]);
                // The header unit value is cast to LengthUnits and mapped to a temperature unit by
                // Settings.ToTemperatureUnits. For example, a stored 215 becomes 21.5 °C, and the
                // int cast then turns a Fahrenheit result of 70.7 into 70.
                diveLogSample.WaterTemperature = (int) UnitConverter.ConvertTemperature(
                    waterTemperature / 10.0f,
                    CalraTo.SettingDefinitions.TemperatureUnits.Celcius,
                    Settings.ToTemperatureUnits((CalraTo.SettingDefinitions.LengthUnits) headingTemperatureUnit));
                // A signed 16-bit value in tenths, so a descent reads as negative. For example,
                // 0xFF,0x38 is -200, which becomes -20.0.
                diveLogSample.AscentRate =
                    (short) (logData[offset + 5] << 8 |
                             logData[offset + 6]) / 10f;
                // Byte 7 of each sub-sample is reached through the dive-sample constant with the
                // same value, then divided by 10. For example, 38 gives 3.8.
                diveLogSample.BatteryVoltage = logData[offset + AVERAGEPPO2_OFFSET] / 10f;
                diveLogSamples.Add(diveLogSample);
                // Moves to the next 8-byte sub-sample, so offsets run start, start+8, start+16 and
                // start+24.
                offset += sampleSize;
            }

            // Returns between one and four samples in row order, and the caller appends them all
            // at once.
            return diveLogSamples;
        }

        #endregion

        #region Log Closing Record Parsing Utilities

        /// <summary>
        /// Closing record 0 holds the end-of-dive summary. Its timestamp is the one applyMetaData
        /// uses, together with the header one, to keep the dive duration.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord0(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // The footer already exists from GetDiveLog, and fields are written straight into it.
            var diveLogFooter = diveLog.DiveLogFooter;
            // The footer dive number is forced to 0. The header and the metadata carry the dive
            // number instead.
            diveLogFooter.DiveNumber = 0; // dont parse void if valid
            // Maximum depth is in tenths. For example, 0x01,0xF4 is 500, stored as 50.0.
            diveLogFooter.MaxDiveDepth =
                Convert.ToInt32(logData[offset + FOOTER_MAX_DIVE_DEPTH_1ST_BYTE] << 8 |
                                logData[offset + FOOTER_MAX_DIVE_DEPTH_2ND_BYTE]) * 0.1f;
            // Dive time is 20 bits. Only the low nibble of the first byte is used. For example,
            // 0x01,0x02,0x03 gives 0x010203 = 66051 seconds.
            diveLogFooter.DiveTimeInSeconds = Convert.ToInt32(
                logData[offset + FOOTER_DIVE_TIME_OFFSET_3RD_BYTE] & 0xff |
                (logData[offset + FOOTER_DIVE_TIME_OFFSET_2ND_BYTE] & 0xff) << 8 |
                (logData[offset + FOOTER_DIVE_TIME_OFFSET_1ST_BYTE] & 0x0f) << 16);
            // One byte in tenths of a volt. For example, 38 gives 3.8.
            diveLogFooter.InternalBatteryVoltage = logData[offset + FOOTER_INTERNAL_BATTERY_VOLTAGE_OFFSET] * 0.1f;
            // The footer CNS is 16 bits, high byte first, matching the header layout.
            diveLogFooter.CnsPercent = Convert.ToInt32(logData[offset + FOOTER_CNS_PERCENT_OFFSET_1ST_BYTE] << 8 |
                                                       logData[offset + FOOTER_CNS_PERCENT_OFFSET_2ND_BYTE]);
            // Four bytes, high byte first. The uint cast keeps values whose top byte is 0x80 or
            // more positive.
            diveLogFooter.Timestamp = (uint) (logData[offset + FOOTER_TIME_STAMP_OFFSET_1ST_BYTE] << 24 |
                                              logData[offset + FOOTER_TIME_STAMP_OFFSET_2ND_BYTE] << 16 |
                                              logData[offset + FOOTER_TIME_STAMP_OFFSET_3RD_BYTE] << 8 |
                                              logData[offset + FOOTER_TIME_STAMP_OFFSET_4TH_BYTE]);
            // The same bit masks as the header: bit 0 is sensor 1, bit 1 is sensor 2 and bit 2 is
            // sensor 3.
            diveLogFooter.O2Sensor1Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_1_MASK);
            diveLogFooter.O2Sensor2Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_2_MASK);
            diveLogFooter.O2Sensor3Status = Convert.ToBoolean(logData[offset + FOOTER_O2_SENSOR_STATUS_OFFSET] & O2_SENSOR_3_MASK);
            // Setpoints are divided by 100 as floats. For example, 130 gives 1.3.
            diveLogFooter.LowPPO2Setpoint = logData[offset + FOOTER_LOW_PPO2_SET_POINT_OFFSET] / 100f;
            diveLogFooter.HighPPO2Setpoint = logData[offset + FOOTER_HIGH_PPO2_SET_POINT_OFFSET] / 100f;
            // The footer firmware version is set to an empty string, and the byte at 19 is not
            // read.
            diveLogFooter.FirmwareVersion = "";
            // Gas percentages are single raw bytes at 20–31, in the same order as the header.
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
        /// Closing record 1 holds the remaining helium percentages, setpoint switch settings,
        /// gradient factors, surface pressure and ascent/descent rates.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord1(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Helium percentages continue here from the end of closing record 0, one raw byte
            // each.
            diveLog.DiveLogFooter.OcGas2HePercent = logData[offset + FOOTER_OC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.OcGas3HePercent = logData[offset + FOOTER_OC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.OcGas4HePercent = logData[offset + FOOTER_OC_GAS_4_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas0HePercent = logData[offset + FOOTER_CC_GAS_0_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas1HePercent = logData[offset + FOOTER_CC_GAS_1_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas2HePercent = logData[offset + FOOTER_CC_GAS_2_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas3HePercent = logData[offset + FOOTER_CC_GAS_3_HEPERCENT_OFFSET];
            diveLog.DiveLogFooter.CcGas4HePercent = logData[offset + FOOTER_CC_GAS_4_HEPERCENT_OFFSET];
            // The switch settings and depths are single raw bytes at 0x09–0x0C.
            diveLog.DiveLogFooter.SwitchUpSetting = logData[offset + FOOTER_SWITCH_UP_SETTING_OFFSET];
            diveLog.DiveLogFooter.SwitchUpDepth = logData[offset + FOOTER_SWITCH_UP_DEPTH_OFFSET];
            diveLog.DiveLogFooter.SwitchDownSetting = logData[offset + FOOTER_SWITCH_DOWN_SETTING_OFFSET];
            diveLog.DiveLogFooter.SwitchDownDepth = logData[offset + FOOTER_SWITCH_DOWN_DEPTH_OFFSET];
            diveLog.DiveLogFooter.O2SensorMode = logData[offset + FOOTER_O2_SENSOR_MODE_OFFSET];
            // The footer gradient factors come from this row, while the header takes its values
            // from opening record 0.
            diveLog.DiveLogFooter.GradientFactorLow = logData[offset + FOOTER_GRADIENT_FACTOR_LOW];
            diveLog.DiveLogFooter.GradientFactorHigh = logData[offset + FOOTER_GRADIENT_FACTOR_HIGH];
            // Surface pressure is 16 bits, high byte first. For example, 0x03,0xF5 gives 1013.
            diveLog.DiveLogFooter.SurfacePressure =
                Convert.ToInt32(logData[offset + FOOTER_SURFACE_PRESSURE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_SURFACE_PRESSURE_2ND_BYTE_OFFSET]);
            // skip the computer serial as it is not current to the device, unlike V13Desktop DB where there are offsets in final log to resolve serial number
            diveLog.DiveLogFooter.MaxDescentMbarPerMinute =
                (short) (logData[offset + FOOTER_MAX_DESCENT_RATE_BYTE_1] << 8 |
                         logData[offset + FOOTER_MAX_DESCENT_RATE_BYTE_2]);
            // For example, 0xFF,0x9C becomes -100, because the short cast keeps the sign.
            diveLog.DiveLogFooter.AverageDescentMbarPerMinute =
                (short) (logData[offset + FOOTER_AVG_DESCENT_RATE_BYTE_1] << 8 |
                         logData[offset + FOOTER_AVG_DESCENT_RATE_BYTE_2]);
            // Ascent rates use the same signed 16-bit reading as the descent rates.
            diveLog.DiveLogFooter.MaxAscentMbarPerMinute =
                (short) (logData[offset + FOOTER_MAX_ASCENT_RATE_BYTE_1] << 8 |
                         logData[offset + FOOTER_MAX_ASCENT_RATE_BYTE_2]);
            diveLog.DiveLogFooter.AverageAscentMbarPerMinute =
                (short) (logData[offset + FOOTER_AVG_ASCENT_RATE_BYTE_1] << 8 |
                         logData[offset + FOOTER_AVG_ASCENT_RATE_BYTE_2]);
            return diveLog;
        }


        /// <summary>
        /// Closing record 2 holds the footer error flags, error acks and deco settings. The lists
        /// are rebuilt on every call.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord2(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Works on the footer reference already held by the dive log, so no reassignment is
            // needed at the end.
            var diveLogFooter = diveLog.DiveLogFooter;
            diveLogFooter.ErrorFlags0 = new List<bool>();
            diveLogFooter.ErrorFlags0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_1ST_BYTE_OFFSET));
            diveLogFooter.ErrorFlags0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_2ND_BYTE_OFFSET));
            diveLogFooter.ErrorFlags0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_3RD_BYTE_OFFSET));
            diveLogFooter.ErrorFlags0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_0_4TH_BYTE_OFFSET));
            diveLogFooter.ErrorFlags1 = new List<bool>();
            diveLogFooter.ErrorFlags1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_1ST_BYTE_OFFSET));
            diveLogFooter.ErrorFlags1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_2ND_BYTE_OFFSET));
            diveLogFooter.ErrorFlags1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_3RD_BYTE_OFFSET));
            diveLogFooter.ErrorFlags1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_1_4TH_BYTE_OFFSET));
            diveLogFooter.ErrorAcks0 = new List<bool>();
            diveLogFooter.ErrorAcks0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_1ST_BYTE_OFFSET));
            diveLogFooter.ErrorAcks0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_2ND_BYTE_OFFSET));
            diveLogFooter.ErrorAcks0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_3RD_BYTE_OFFSET));
            diveLogFooter.ErrorAcks0.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_0_4TH_BYTE_OFFSET));
            diveLogFooter.ErrorAcks1 = new List<bool>();
            diveLogFooter.ErrorAcks1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_1ST_BYTE_OFFSET));
            diveLogFooter.ErrorAcks1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_2ND_BYTE_OFFSET));
            diveLogFooter.ErrorAcks1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_3RD_BYTE_OFFSET));
            diveLogFooter.ErrorAcks1.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_1_4TH_BYTE_OFFSET));
            // The footer deco model is stored raw and has no effect on sample decoding.
            diveLogFooter.DecoModel = logData[offset + FOOTER_DECO_MODEL];
            // VpmbConservatism is set to 0, not read, unlike the header value from opening record
            // 2.
            diveLogFooter.VpmbConservatism = 0; // unknown
            // Any non-zero byte counts as enabled.
            diveLogFooter.SolenoidDepthCompensation =
                logData[offset + FOOTER_SOLENOID_DEPTH_COMPENSATION] != 0;
            diveLogFooter.OcMinimumPPO2 = logData[offset + FOOTER_OCSC_MINIMUM_PPO2] / 100;
            diveLogFooter.OcMaximumPPO2 = logData[offset + FOOTER_OCSC_MAXIMUM_PPO2] / 100;
            diveLogFooter.OcDecoPPO2 = logData[offset + FOOTER_OCSC_DECO_PPO2] / 100;
            diveLogFooter.CcMinimumPPO2 = logData[offset + FOOTER_CC_MINIMUM_PPO2] / 100;
            diveLogFooter.CcMaximumPPO2 = logData[offset + FOOTER_CC_MAXIMUM_PPO2] / 100;
            // The sensor display setting is stored as its raw byte.
            diveLogFooter.SensorDisplay = logData[offset + FOOTER_SENSOR_DISPLAY];
            diveLogFooter.DecoViolatedDisplayed = logData[offset + FOOTER_DECO_VIOLATED_MESSAGE] != 0;
            diveLogFooter.LastStopDepth = logData[offset + FOOTER_LAST_STOP_DEPTH];
            // The end-dive delay is 16 bits at 0x1D–0x1E, high byte first.
            diveLogFooter.EndDiveDelay =
                Convert.ToInt32(logData[offset + FOOTER_END_DIVE_DELAY_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_END_DIVE_DELAY_2ND_BYTE_OFFSET]);
            // The clock format is the last byte of the row.
            diveLogFooter.ClockFormat = logData[offset + FOOTER_CLOCK_FORMAT];
            return diveLog;
        }

        /// <summary>
        /// Closing record 3 mirrors the layout of opening record 3 for the footer.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord3(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // The title colour is stored raw, and any non-zero byte below sets ShowOCOnlyPPO2.
            diveLog.DiveLogFooter.TitleColor = logData[offset + FOOTER_TITLE_COLOUR];
            diveLog.DiveLogFooter.ShowOCOnlyPPO2 = logData[offset + FOOTER_SHOW_PPO2_IN_OC_MODE] != 0;
            // Salinity is 16 bits, high byte first, and unscaled.
            diveLog.DiveLogFooter.Salinity =
                Convert.ToInt32(logData[offset + FOOTER_SALINITY_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_SALINITY_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Gfs = logData[offset + FOOTER_GFS_VALUE];
            // A calibration byte of 0x06 marks sensors 2 and 3 as calibrated and sensor 1 as not
            // calibrated.
            diveLog.DiveLogFooter.Sensor1Calibrated =
                Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & 0x01);
            diveLog.DiveLogFooter.Sensor2Calibrated =
                Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & 0x02);
            diveLog.DiveLogFooter.Sensor3Calibrated =
                Convert.ToBoolean(logData[offset + FOOTER_CALIBRATION_STATUS] & 0x04);
            // Calibration values are 16-bit words, stored unscaled.
            diveLog.DiveLogFooter.Sensor1CalibrationValue =
                Convert.ToInt32(logData[offset + FOOTER_SENSOR_1_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_SENSOR_1_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Sensor2CalibrationValue =
                Convert.ToInt32(logData[offset + FOOTER_SENSOR_2_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_SENSOR_2_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Sensor3CalibrationValue =
                Convert.ToInt32(logData[offset + FOOTER_SENSOR_3_CALIBRATION_VALUE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_SENSOR_3_CALIBRATION_VALUE_2ND_BYTE_OFFSET]);
            // ADC offsets are one raw byte per sensor.
            diveLog.DiveLogFooter.Sensor1ADCOffset = logData[offset + FOOTER_SENSOR_1_ADC_OFFSET];
            diveLog.DiveLogFooter.Sensor2ADCOffset = logData[offset + FOOTER_SENSOR_2_ADC_OFFSET];
            diveLog.DiveLogFooter.Sensor3ADCOffset = logData[offset + FOOTER_SENSOR_3_ADC_OFFSET];
            // The CO2 and temperature monitor flags are stored as raw bytes.
            diveLog.DiveLogFooter.Co2TempEnabled = logData[offset + FOOTER_RMS_TEMP_ENABLED];
            diveLog.DiveLogFooter.Co2TempWarmupFlags = logData[offset + FOOTER_RMS_WARMUP_FLAGS];
            diveLog.DiveLogFooter.Co2TempReadyFlags = logData[offset + FOOTER_RMS_READY_FLAGS];
            diveLog.DiveLogFooter.Co2TempScrubberState = logData[offset + FOOTER_RMS_SCRUBBER_STATE];
            // The six minute counts are 16 bits each, high byte first.
            diveLog.DiveLogFooter.Co2TempCurrentRct =
                Convert.ToInt32(logData[offset + FOOTER_CURRENT_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_CURRENT_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempCurrentRst =
                Convert.ToInt32(logData[offset + FOOTER_CURRENT_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_CURRENT_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRct =
                Convert.ToInt32(logData[offset + FOOTER_MINIMUM_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_MINIMUM_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRctDiveMinutes =
                Convert.ToInt32(logData[offset + FOOTER_DIVE_TIME_RCT_IN_MINUTES_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_DIVE_TIME_RCT_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRst =
                Convert.ToInt32(logData[offset + FOOTER_MINIMUM_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_MINIMUM_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.Co2TempMinimumRstDiveMinutes =
                Convert.ToInt32(logData[offset + FOOTER_DIVE_TIME_RST_IN_MINUTES_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_DIVE_TIME_RST_IN_MINUTES_2ND_BYTE_OFFSET]);
            return diveLog;
        }

        /// <summary>
        /// Closing record 4 mirrors the layout of opening record 4, but does not recompute the
        /// sample unit system.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord4(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Mode is stored on the footer only. DiveSampleUnitSystem is not touched here.
            diveLog.DiveLogFooter.Mode = logData[offset + FOOTER_O2_DECOMPRESSION_MODE];
            diveLog.DiveLogFooter.Co2TempGender = logData[offset + FOOTER_DORRILIX_CO2_TEMP_GENDER];
            diveLog.DiveLogFooter.Co2TempWeight =
                Convert.ToInt32(logData[offset + FOOTER_CO2_TEMP_WEIGHT_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_CO2_TEMP_WEIGHT_2ND_BYTE_OFFSET]);
            // For example, 0x01,0x72 is 370 and becomes 3.70 after rounding to two decimal places.
            diveLog.DiveLogFooter.InternalBatteryVoltage_d100 = 
                UnitFormatter.Round2DecimalPlaces((logData[offset + FOOTER_BATTERY_VOLTAGE_1ST_BYTE_OFFSET] << 8 |
                                                   logData[offset + FOOTER_BATTERY_VOLTAGE_2ND_BYTE_OFFSET]) * 0.01f);
            // Any non-zero byte means the battery gauge is available.
            diveLog.DiveLogFooter.BatteryGuageAvailable = logData[offset + FOOTER_BATTERY_GUAGE_AVAILABLE] != 0;
            diveLog.DiveLogFooter.BatteryPercentage = logData[offset + FOOTER_BATTERY_PERCENTAGE];
            diveLog.DiveLogFooter.BatteryType = logData[offset + FOOTER_BATTERY_TYPE];
            diveLog.DiveLogFooter.BatterySetting = logData[offset + FOOTER_BATTERY_TYPE_SETTING];
            // The warning and critical levels are 16-bit words, stored unscaled.
            diveLog.DiveLogFooter.BatteryWarningLevel =
                Convert.ToInt32(logData[offset + FOOTER_BATTERY_WARNING_LEVEL_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_BATTERY_WARNING_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.BatteryCriticalLevel =
                Convert.ToInt32(logData[offset + FOOTER_BATTERY_CRITICAL_LEVEL_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_BATTERY_CRITICAL_LEVEL_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.HSI_Trim_Location = logData[offset + FOOTER_HSI_TRIM_LOCATION_SETTING];
            // The footer log version stays on the footer. FinalLog.LogVersion is set only from the
            // header or from a final log row.
            diveLog.DiveLogFooter.LogVersion = logData[offset + FOOTER_LOG_VERSION];
            diveLog.DiveLogFooter.GasState =
                Convert.ToInt32(logData[offset + FOOTER_GAS_STATE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_GAS_STATE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.TempUnitSystem = logData[offset + FOOTER_CURRENT_TEMPERATURE_UNITS];
            // Rebuilt from scratch, so a repeated 0x24 row replaces the list rather than appending
            // to it.
            diveLog.DiveLogFooter.ErrorFlags2 = new List<bool>();
            diveLog.DiveLogFooter.ErrorFlags2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorFlags2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_FLAGS_2_4TH_BYTE_OFFSET));
            // ErrorAcks2 is built the same way from bytes 0x18–0x1B.
            diveLog.DiveLogFooter.ErrorAcks2 = new List<bool>();
            diveLog.DiveLogFooter.ErrorAcks2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_1ST_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_2ND_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_3RD_BYTE_OFFSET));
            diveLog.DiveLogFooter.ErrorAcks2.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + FOOTER_ERROR_ACKS_2_4TH_BYTE_OFFSET));
            // The footer AI mode is not passed to samples. Sample parsing uses the header AI mode.
            diveLog.DiveLogFooter.AI_Mode = logData[offset + FOOTER_AI_MODE];
            diveLog.DiveLogFooter.GTR_Mode = logData[offset + FOOTER_GTR_MODE];
            diveLog.DiveLogFooter.AI_Unit = logData[offset + FOOTER_AI_UNIT];
            // Oem comes from byte 0x1F, the same position the header reads its Oem from.
            diveLog.DiveLogFooter.Oem = logData[offset + FOOTER_UNUSED];
            return diveLog;
        }

        /// <summary>
        /// Closing record 5 mirrors the tank 1–2 layout of opening record 5, plus the average SAC
        /// and language.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord5(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // The tank 1 serial is printed from byte 0x03 back to 0x01, two hex digits per byte.
            diveLog.DiveLogFooter.AI_T1_SerialNumber =
                logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + FOOTER_AI_T1_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            // Tank sizes and pressures are 16 bits, high byte first, and unscaled.
            diveLog.DiveLogFooter.AI_T1_TankSize =
                Convert.ToInt32(logData[offset + FOOTER_AI_T1_TANK_SIZE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_AI_T1_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T1_MaxPressure =
                Convert.ToInt32(logData[offset + FOOTER_AI_T1_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_AI_T1_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T1_ReservePressure =
                Convert.ToInt32(logData[offset + FOOTER_AI_T1_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_AI_T1_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);
            // The tank 2 serial is printed from byte 0x0C back to 0x0A.
            diveLog.DiveLogFooter.AI_T2_SerialNumber =
                logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_3RD_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_2ND_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + FOOTER_AI_T2_SERIAL_NUMBER_1ST_BYTE_OFFSET].ToString(HEXADECIMAL_FORMAT);
            diveLog.DiveLogFooter.AI_T2_TankSize =
                Convert.ToInt32(logData[offset + FOOTER_AI_T2_TANK_SIZE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_AI_T2_TANK_SIZE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T2_MaxPressure =
                Convert.ToInt32(logData[offset + FOOTER_AI_T2_MAX_PRESSURE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_AI_T2_MAX_PRESSURE_2ND_BYTE_OFFSET]);
            diveLog.DiveLogFooter.AI_T2_ReservePressure =
                Convert.ToInt32(logData[offset + FOOTER_AI_T2_RESERVE_PRESSURE_1ST_BYTE_OFFSET] << 8 |
                                logData[offset + FOOTER_AI_T2_RESERVE_PRESSURE_2ND_BYTE_OFFSET]);
            // ParseWord starts at 0x13, and the result is divided by 100. For example, 1250 gives
            // 12.5.
            diveLog.DiveLogFooter.AverageSacPSIPerMin =
                (int) ParsingUtil.ParseWord(logData, offset + FOOTER_BLOCK5_AVERAGE_SAC_1ST_BYTE_OFFSET) / 100f;
            // Reads byte 0x1F of this record, the same position as the header language.
            diveLog.DiveLogFooter.Language = logData[offset + HEADER_LANGUAGE];
            // Returns the same dive log, with only footer fields changed.
            return diveLog;
        }

        /// <summary>
        /// Closing record 6 uses the same offsets as opening record 6.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord6(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Stack times are 16-bit second counts, at the same positions as opening record 6.
            diveLog.DiveLogFooter.TotalStackTimeInSeconds =
                Convert.ToInt32(logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8 |
                                logData[offset + TOTAL_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            diveLog.DiveLogFooter.RemainingStackTimeInSeconds =
                Convert.ToInt32(logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_1] << 8 |
                                logData[offset + REMAINING_STACK_TIME_IN_SECONDS_OFFSET_BYTE_2]);
            // The sub-mode byte is converted to int.
            diveLog.DiveLogFooter.OCRecSubMode = Convert.ToInt32(logData[offset + OC_REC_SUBMODE_OFFSET]);
            // The four on-time bytes are combined into an int. A first byte of 0x80 or more makes
            // the total negative.
            diveLog.DiveLogFooter.TotalOnTimeInSeconds =
                Convert.ToInt32(
                    logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_1] << 24 |
                    logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_2] << 16 |
                    logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_3] << 8 |
                    logData[offset + TOTAL_ON_TIME_OFFSET_BYTE_4]);
            // The enabled bytes are stored as ints. The depth alert value is in tenths, as in the
            // header.
            diveLog.DiveLogFooter.DepthAlertEnabled = Convert.ToInt32(logData[offset + DEPTH_ALERT_ENABLED_OFFSET]);
            diveLog.DiveLogFooter.DepthAlertValue =
                Convert.ToInt32(logData[offset + DEPTH_ALERT_VALUE_OFFSET_BYTE_1] << 8 |
                                logData[offset + DEPTH_ALERT_VALUE_OFFSET_BYTE_2]) * 0.1f;
            diveLog.DiveLogFooter.TimeAlertEnabled = Convert.ToInt32(logData[offset + TIME_ALERT_ENABLED_OFFSET]);
            diveLog.DiveLogFooter.TimeAlertValueInMinutes =
                Convert.ToInt32(logData[offset + TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8 |
                                logData[offset + TIME_ALERT_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            // The low NDL alert follows the same enabled-byte and 16-bit value pattern as the time
            // alert.
            diveLog.DiveLogFooter.LowNdlAlertEnabled = Convert.ToInt32(logData[offset + LOW_NDL_ENABLED_OFFSET]);
            diveLog.DiveLogFooter.LowNdlAlertValueInMinutes =
                Convert.ToInt32(logData[offset + LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_1] << 8 |
                                logData[offset + LOW_NDL_VALUE_IN_MINUTES_OFFSET_BYTE_2]);
            // Any non-zero byte turns the tank on, and the names come from ParseAsciiToString.
            diveLog.DiveLogFooter.AI_T1_On = logData[offset + BLOCK6_AI_T1_ON] != 0;
            diveLog.DiveLogFooter.AI_T1_Name =
                ParsingUtil.ParseAsciiToString(logData, offset, BLOCK6_AI_T1_NAME_OFFSET_BYTE_1,
                    BLOCK6_AI_T1_NAME_OFFSET_BYTE_2);
            diveLog.DiveLogFooter.AI_T2_On = logData[offset + BLOCK6_AI_T2_ON] != 0;
            diveLog.DiveLogFooter.AI_T2_Name =
                ParsingUtil.ParseAsciiToString(logData, offset, BLOCK6_AI_T2_NAME_OFFSET_BYTE_1,
                    BLOCK6_AI_T2_NAME_OFFSET_BYTE_2);
            // The tank 3 serial is printed from byte 0x1B back to 0x19.
            diveLog.DiveLogFooter.AI_T3_SerialNumber =
                logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_3].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_2].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK6_AI_T3_SERIALNUMBER_BYTE_1].ToString(HEXADECIMAL_FORMAT);
            // Pressures are ParseWord reads from their first byte offsets, cast to int.
            diveLog.DiveLogFooter.AI_T3_MaxPressure =
                (int) ParsingUtil.ParseWord(logData, offset + BLOCK6_AI_T3_RATED_PRESSURE_BYTE_1);
            diveLog.DiveLogFooter.AI_T3_ReservePressure =
                (int) ParsingUtil.ParseWord(logData, offset + BLOCK6_AI_T3_RESERVE_PRESSURE_BYTE_1);
            return diveLog;
        }

        /// <summary>
        /// Closing record 7 uses the same offsets as opening record 7. Its error lists are appended
        /// to, so they must already exist on the footer.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseClosingRecord7(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // Tank 3 and 4 fields are read exactly as in parseOpeningRecord7, but stored on the
            // footer.
            diveLog.DiveLogFooter.AI_T3_On = logData[offset + BLOCK7_AI_T3_ON] != 0;
            diveLog.DiveLogFooter.AI_T3_Name = ParsingUtil.ParseAsciiToString(logData, offset,
                BLOCK7_AI_T3_NAME_OFFSET_BYTE_1,
                BLOCK7_AI_T3_NAME_OFFSET_BYTE_2);
            // The tank 4 serial is printed from byte 0x06 back to 0x04.
            diveLog.DiveLogFooter.AI_T4_SerialNumber =
                logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_3].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_2].ToString(HEXADECIMAL_FORMAT) +
                logData[offset + BLOCK7_AI_T4_SERIALNUMBER_BYTE_1].ToString(HEXADECIMAL_FORMAT);
            // Tank 4 pressures use ParseWord from 0x07 and 0x09.
            diveLog.DiveLogFooter.AI_T4_MaxPressure =
                (int) ParsingUtil.ParseWord(logData, offset + BLOCK7_AI_T4_RATED_PRESSURE_BYTE_1);
            diveLog.DiveLogFooter.AI_T4_ReservePressure =
                (int) ParsingUtil.ParseWord(logData, offset + BLOCK7_AI_T4_RESERVE_PRESSURE_BYTE_1);
            diveLog.DiveLogFooter.AI_T4_On = logData[offset + BLOCK7_AI_T4_ON] != 0;
            diveLog.DiveLogFooter.AI_T4_Name =
                ParsingUtil.ParseAsciiToString(logData, offset, BLOCK7_AI_T4_NAME_OFFSET_BYTE_1,
                    BLOCK7_AI_T4_NAME_OFFSET_BYTE_2);
            // The sidemount switch pressure is one ParseWord read at 0x0E.
            diveLog.DiveLogFooter.SideMountSwitchPressure =
                (int) ParsingUtil.ParseWord(logData, offset + BLOCK7_SIDEMOUNT_SWITCH_PRESSURE_BYTE_1);
            // Appended, not recreated. A second 0x27 row adds its bits after the first row's bits.
            diveLog.DiveLogFooter.ErrorFlags3.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + BLOCK7_ERROR_FLAGS3_BYTE_1));
            diveLog.DiveLogFooter.ErrorAcks3.AddRange(
                DiveLogUtil.getErrorCodes(logData, offset + BLOCK7_ERROR_ACKS3_BYTE_1));
            // The indicator is stored as its raw byte.
            diveLog.DiveLogFooter.ExtendedDiveSampleIndicator =
                logData[offset + BLOCK7_EXTENDED_DIVE_SAMPLES_INDICATOR];
            var vibrationEnabled =
                logData[offset + BLOCK7_VIBRATION_ENABLED];
            return diveLog;
        }

        #endregion

        #region Final Log Parsing Utilities

        /// <summary>
        /// Builds a fresh FinalLog from the 128-byte final record. This discards the Product marker
        /// and the versions copied in from the opening records.
        /// </summary>
        private DiveLog.DataModel.DiveLog parseFinalLog(byte[] logData, uint offset, DiveLog.DataModel.DiveLog diveLog)
        {
            // A new object, so no field of the previous FinalLog survives this call, including
            // Product -1.
            var finalLog = new DiveLog.DataModel.FinalLog();
            // The serial number is delegated to ParseSWByteUtil with the block's start offset.
            finalLog.ComputerSerialNum = ParseSWByteUtil.GetFinalLogSerialNumber(logData, offset);
            // A 24-bit big-endian address. For example, 0x01,0x00,0x20 gives 65568.
            finalLog.NextEEPROMAddress = Convert.ToUInt32(
                (logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_1] & 0xFF) << 16 |
                (logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_2] & 0xFF) << 8 |
                (logData[offset + FINAL_LOG_NEXT_EEPROM_ADDRESS_3] & 0xFF));
            // The checksum is stored as read. Nothing here compares it with the data.
            finalLog.LogChecksum = logData[offset + FINAL_LOG_CHECKSUM];
            // Software version, computer model, log version and product are single raw bytes at
            // 0x0A–0x0D.
            finalLog.SoftwareVersion = logData[offset + FINAL_LOG_SOFTWARE_VERSION];
            finalLog.ComputerModel = logData[offset + FINAL_LOG_COMPUTER_MODEL];
            finalLog.LogVersion = logData[offset + FINAL_LOG_LOG_VERSION];
            finalLog.Product = logData[offset + FINAL_LOG_PRODUCT];
            // For example, 0x01,0x02 gives 258.
            finalLog.Features = Convert.ToInt32(
                (logData[offset + FINAL_LOG_FEATURES_1] & 0xFF) << 8 |
                (logData[offset + FINAL_LOG_FEATURES_2] & 0xFF));
            // The ASCII model number is delegated to V15ParseLib with the block's start offset.
            finalLog.ModelNumberAscii = V15ParseLib.ModelNumberAscii(logData, offset);
            // Replaces the FinalLog set up in GetDiveLog or by an earlier final log row, so the
            // last final log in the data wins.
            diveLog.FinalLog = finalLog;
            return diveLog;
        }

        /// <summary>
        /// Keeps the record's bytes verbatim. Array.Copy throws if fewer than recordSize bytes
        /// remain from offset.
        /// </summary>
        private DiveLog.DataModel.DiveLogSample parseUnknownRecord(byte[] logData, uint offset, uint recordSize)
        {
            // Only RawBytes is filled. Time and every decoded field keep their defaults.
            var diveLogSample = new DiveLog.DataModel.DiveLogSample();
            // The buffer length always equals recordSize, which every caller passes as 32.
            diveLogSample.RawBytes = new byte[recordSize];
            // A copy, not a view. Later changes to the source array do not reach the stored entry.
            Array.Copy(logData, offset, diveLogSample.RawBytes, 0, recordSize);
            return diveLogSample;
        }

        #endregion

        #region 140x Firmware General Token Fetchers & Devjce specific Parsers

        #region Predator redefinitions

        // No redefinitions specific to the Predator at this time are required yet we need
        // to double check the mapping of Petrel 1 definitions vs Predator definitions..

        #endregion

        #region Petrel2 redefinitions

        // No redefinitions specific to the Predator at this time are required yet we need
        // to double check the mapping of Petrel 1 definitions vs Petrel2 definitions..

        #endregion

        #region HP-Dil & HPO2 Pressures

        private static uint Pnf14_GetHpDilPressure(byte[] dataBytes, uint offset = 0)
        {
            // A word at byte 5 of the extension record, doubled. For example, 100 becomes 200.
            return ParsingUtil.ParseWord(dataBytes, 5 + offset) * 2;
        }

        /// <summary>
        /// Reads a word at byte 7 of the extension row and doubles it, so results are always even.
        /// It is called only from ParseSampleExtension with the row's start offset.
        /// </summary>
        private static uint Pnf14_GetHpO2Pressure(byte[] dataBytes, uint offset = 0)
        {
            // A word at byte 7 of the extension record, doubled, on the same scale as the HP
            // diluent pressure.
            return ParsingUtil.ParseWord(dataBytes, 7 + offset) * 2;
        }

        #endregion

        #endregion
    }
}
