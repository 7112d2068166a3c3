/*
 * Classifies the log bytes with RawDiveLogDescriminator and returns a new parser instance for that
 * kind, so no parser state is shared between calls.
 */
using Assets.Scripts.FileFormats.Import.DiveLogParser.PNF;

namespace Assets.Scripts.FileFormats.Import.DiveLogParser.Decider
{
    /// <summary>
    /// The parser for a decompressed log's layout and PNF version.
    /// </summary>
    public static class RawDiveLogParserDecider
    {
        public static IDiveLogParser Decide(byte[] logBytes)
        {
            switch (RawDiveLogDescriminator.WhatKindIsThis(logBytes))
            {
                case RawDiveLogKind.PNFv11:
                    return new PetrelNativeLogV11Parser();
                case RawDiveLogKind.PNFv12:
                    return new PetrelNativeLogV12Parser();
                case RawDiveLogKind.PNFv13:
                    return new PetrelNativeLogV13Parser();
                case RawDiveLogKind.PNFv14:
                    return new PetrelNativeLogV14Parser();
                case RawDiveLogKind.PNFv15:
                    return new PetrelNativeLogV15Parser();
                // Predator-style logs and any kind not listed above fall through to the
                // predator-style parser.
                default:
                    return new PredatorStyleLogParser();
            }
        }
    }
}
