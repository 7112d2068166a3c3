/*
 * Cuts manifest bytes into fixed-size records, 32 bytes by default, and skips blank slots. Each
 * remaining slot goes to the parser that ManifestRecordParserDecider picks, and the slot's bytes
 * are kept on the parsed record. The outcome is reported through a result code. The first record
 * that fails stops the whole parse, and no partial list is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Utility
{
    /// <summary>
    /// Splits a manifest read from a dive computer (or saved from one) into its records and parses
    /// each with the parser of its version. Slots that hold no record (all bytes 0x00 or 0xFF, as an
    /// unused or erased slot reads) are skipped.
    /// </summary>
    public class ManifestParser
    {
        public const uint RECORD_SIZE = 32;

        private readonly byte[] _data;
        private readonly uint _recordSize;

        public ManifestParser(byte[] data) : this(data, RECORD_SIZE)
        {
        }

        public ManifestParser(byte[] data, uint recordSize)
        {
            _data = data;
            _recordSize = recordSize;
        }

        public static ManifestParserResult Parse(byte[] data, uint recordSize)
        {
            return new ManifestParser(data, recordSize).GetManifestRecords();
        }

        public ManifestParserResult GetManifestRecords()
        {
            // A null buffer, a zero record size, or a length that is not a whole number of records
            // gives BadLength. For example, 96 bytes yield three 32-byte records, while 100 bytes
            // fail.
            if (_data == null || _recordSize == 0 || _data.Length % _recordSize != 0)
            {
                return new ManifestParserResult { ResultCode = ManifestParserResult.ResultCodes.BadLength };
            }

            var records = new List<global::ManifestRecordParsers.ManifestRecord>();
            for (int offset = 0; offset < _data.Length; offset += (int)_recordSize)
            {
                // Each slot is copied into its own array, so the RawBytes of different records
                // never share a buffer.
                var bytes = _data.Skip(offset).Take((int)_recordSize).ToArray();
                // Skipped slots leave no entry, so a position in the records array does not
                // correspond to a slot position in the data.
                if (bytes.All(b => b == 0x00) || bytes.All(b => b == 0xFF))
                {
                    continue;
                }

                try
                {
                    var record = ManifestRecordParserDecider.Decide(bytes).GetManifestRecord(bytes);
                    record.RawBytes = bytes;
                    records.Add(record);
                }
                catch (NotSupportedException)
                {
                    return new ManifestParserResult { ResultCode = ManifestParserResult.ResultCodes.UnknownVersion };
                }
                catch (Exception)
                {
                    return new ManifestParserResult { ResultCode = ManifestParserResult.ResultCodes.ParseError };
                }
            }

            return new ManifestParserResult { ResultCode = ManifestParserResult.ResultCodes.ParseOk, ManifestRecords = records.ToArray() };
        }

        public class ManifestParserResult : Communication.DeviceCommunication.Helpers.IResponseDTO
        {
            public static class ResultCodes
            {
                public const int ParseOk = 0;
                public const int UnknownVersion = 1;
                public const int BadLength = 2;
                public const int ParseError = 3;
            }

            public int ResultCode;
            /// <summary>
            /// Setting Success to false stores ParseError, which overwrites a more specific code
            /// such as BadLength.
            /// </summary>
            public bool Success { get => ResultCode == ResultCodes.ParseOk; set => ResultCode = value ? ResultCodes.ParseOk : ResultCodes.ParseError; }
            /// <summary>
            /// ErrorCode is another view of ResultCode; both read and write the same field.
            /// </summary>
            public int ErrorCode { get => ResultCode; set => ResultCode = value; }
            public string ErrorMessage { get; set; }
            /// <summary>
            /// Starts as an empty array, so a failed result still has a non-null record list.
            /// </summary>
            public global::ManifestRecordParsers.ManifestRecord[] ManifestRecords = new global::ManifestRecordParsers.ManifestRecord[0];
        }
    }
}
