using System;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Xunit;

namespace Enterprise.Tests
{
    public class DiveLogDataTests
    {
        // A version 2 manifest record: dive 7, 2024-01-01 00:00:00 UTC to one hour later,
        // 42.5 m, log from 0x100 to 0x1E0, mode 1.
        private static byte[] ManifestRecordV2()
        {
            var bytes = new byte[32];
            void Word(int offset, uint value) { bytes[offset] = (byte)(value >> 8); bytes[offset + 1] = (byte)value; }
            void Quad(int offset, uint value) { Word(offset, value >> 16); Word(offset + 2, value & 0xFFFF); }
            Word(2, 7);
            Quad(4, 1704067200);
            Quad(8, 1704070800);
            Quad(12, 3600);
            Word(16, 425);
            Quad(20, 0x100);
            Quad(24, 0x1E0);
            bytes[30] = 1;
            bytes[31] = 2;
            return bytes;
        }

        [Fact]
        public void ManifestRecordIsParsedByTheParserOfItsVersion()
        {
            var bytes = ManifestRecordV2();

            var record = ManifestRecordParserDecider.Decide(bytes).GetManifestRecord(bytes);

            Assert.Equal(7u, record.DiveNumber);
            Assert.Equal(1704067200u, record.StartTime);
            Assert.Equal(3600u, record.DiveTimeInSeconds);
            Assert.Equal(42.5, record.MaxDepth, 3);
            Assert.Equal(1, record.Mode);
            Assert.Equal(0x1E0u - 0x100u + 32u, record.MemorySize);
        }

        [Fact]
        public void ManifestOfAnUnknownVersionIsRefused()
        {
            var bytes = ManifestRecordV2();
            bytes[31] = 9;

            Assert.Throws<NotSupportedException>(() => ManifestRecordParserDecider.Decide(bytes));
        }
    }
}
