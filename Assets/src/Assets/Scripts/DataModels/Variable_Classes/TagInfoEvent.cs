/*
 * Parses a fixed-layout binary tag record into a TagInfoEvent and turns its numeric tag type into
 * localized text for display and logging. ParseTagInfoEvent checks the length and two leading
 * marker bytes. It then reads the serial number, Unix timestamp, compass heading and tag type at
 * fixed offsets.
 */
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using System;
using I2.Loc;

namespace Assets.Scripts.DataModels.Variable_Classes
{
    public class TagInfoEvent
    {
        public const uint COMPASS_DISABLED = 0xffffffff;

        public uint EventSerialNumber;
        public DateTime TimeStamp;
        public uint CompassHeading;
        public uint TagType;

        /// <summary>
        /// Only tag types 0 through 5 have names. Any other value, for example 6, returns the
        /// localized not-applicable abbreviation rather than throwing.
        /// </summary>
        public static string TagTypeToFriendlyName(uint tagType)
        {
            switch (tagType)
            {
                case (0):  return ScriptLocalization.dive_computer.tag_info_event_interest;
                case (1):  return ScriptLocalization.dive_computer.tag_info_event_nav_point;
                case (2):  return ScriptLocalization.dive_computer.tag_info_event_danger;
                case (3):  return ScriptLocalization.dive_computer.tag_info_event_animal;
                case (4):  return ScriptLocalization.dive_computer.tag_info_event_issue;
                case (5):  return ScriptLocalization.dive_computer.tag_info_event_injury;
                default:   return ScriptLocalization.dive_computer.not_applicable_abbreviation;
            }
        }

        public override string ToString()
        {
            // Shows both the raw tag number and its localized name, so tag type 2 prints as
            // "Tag:2-" followed by the danger text.
            return string.Format("Tag:{0}-{1}, Timestamp:'{2}', Compass Heading: {3}, EventSerialNumber:{4}",
                TagType, TagTypeToFriendlyName(TagType), TimeStamp, CompassHeading, EventSerialNumber);
        }

        /// <summary>
        /// The time an event record (tag or partner event) was written: Unix seconds at offset 4.
        /// </summary>
        public static DateTime GetEventDataTime(byte[] rawBytes)
        {
            return DateTimeOffset.FromUnixTimeSeconds(ParsingUtil.ParseQuad(rawBytes, 4)).DateTime;
        }

        public static TagInfoEvent ParseTagInfoEvent(byte[] rawBytes)
        {
            // The length is checked before any field is read. A short array, like a wrong marker
            // byte below, yields null rather than an exception, so callers must check the result
            // for null.
            if (rawBytes.Length < 16){
                return null;
            }

            if (rawBytes[0] != 0x30)
            {
                return null;
            }

            if (rawBytes[1] != 0x26)
            {
                return null;
            }

            uint eventSerialNumber = ParsingUtil.ParseWord(rawBytes, 2);
            // Seconds since the Unix epoch become a UTC time with DateTimeKind Unspecified, so a
            // value of 86400 reads as one day after the epoch.
            DateTime timestamp = DateTimeOffset.FromUnixTimeSeconds(ParsingUtil.ParseQuad(rawBytes, 4)).DateTime;
            uint compassHeading = ParsingUtil.ParseQuad(rawBytes, 8);
            uint eventType = ParsingUtil.ParseQuad(rawBytes, 12);

            return new TagInfoEvent()
            {
                EventSerialNumber = eventSerialNumber,
                TimeStamp = timestamp,
                CompassHeading = compassHeading,
                TagType = eventType
            };
        }
    }
}
