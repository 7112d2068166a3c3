namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Decider
{
    public enum RawDiveLogKind
    {
        PredatorStyle,
        PNFv11,
        PNFv12,
        PNFv13,
        PNFv14,
        PNFv15
    }

    /// <summary>
    /// Tells the layout of a decompressed log. A PNF log is a run of 32-byte records starting with
    /// opening record 0 (type 0x10); its log version is byte 16 of opening record 4 (type 0x14).
    /// Anything else is a Predator-style memory dump. Versions above 15 are read with the v15 layout.
    /// </summary>
    public static class RawDiveLogDescriminator
    {
        private const int PNF_RECORD_SIZE = 32;
        private const byte PNF_OPENING_RECORD_0 = 0x10;
        private const byte PNF_OPENING_RECORD_4 = 0x14;
        private const int PNF_OPENING_RECORD_4_LOG_VERSION = 16;

        public static RawDiveLogKind WhatKindIsThis(byte[] logBytes)
        {
            if (logBytes == null || logBytes.Length < PNF_RECORD_SIZE || logBytes[0] != PNF_OPENING_RECORD_0)
            {
                return RawDiveLogKind.PredatorStyle;
            }

            int logVersion = 0;
            for (int offset = 0; offset + PNF_RECORD_SIZE <= logBytes.Length; offset += PNF_RECORD_SIZE)
            {
                if (logBytes[offset] == PNF_OPENING_RECORD_4)
                {
                    logVersion = logBytes[offset + PNF_OPENING_RECORD_4_LOG_VERSION];
                    break;
                }
            }

            if (logVersion <= 11) return RawDiveLogKind.PNFv11;
            if (logVersion == 12) return RawDiveLogKind.PNFv12;
            if (logVersion == 13) return RawDiveLogKind.PNFv13;
            if (logVersion == 14) return RawDiveLogKind.PNFv14;
            return RawDiveLogKind.PNFv15;
        }
    }
}
