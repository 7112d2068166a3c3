/*
 * Encodes and decodes SLIP framing. Encode replaces 0xc0 with db dc and 0xdb with db dd, then adds
 * one 0xc0 at the end; no leading end byte is written. For example, [01 c0 02] becomes [01 db dc
 * 02 c0]. Decode returns the first complete frame and ignores anything after it. It skips 0xc0
 * bytes that come before any data, and copies any byte that follows ESC unchanged unless it is one
 * of the two escape codes. Decode returns null for null or empty input, for a trailing ESC, and
 * when no end byte follows the data, including input made only of end bytes.
 */
using System;

namespace Assets.Scripts.Communication.DeviceCommunication.DataLink.Helpers.SLIP
{
    public class SLIPUtil
    {
        const int END = 0xc0;
        const int ESC = 0xdb;
        const int ESC_END = 0xdc;
        const int ESC_ESC = 0xdd;

        public static byte[] Encode(byte[] data)
        {
            // 2n+1 fits the worst case, where every byte is escaped, plus the end byte. The array
            // is trimmed afterwards.
            byte[] encodedBytes = new byte[data.Length * 2 + 1];
            int encodedBytesIdx = 0;

            for (int i = 0; i < data.Length; i++)
            {
                switch (data[i])
                {
                    case END:
                        encodedBytes[encodedBytesIdx++] = ESC;
                        encodedBytes[encodedBytesIdx++] = ESC_END;
                        break;
                    case ESC:
                        encodedBytes[encodedBytesIdx++] = ESC;
                        encodedBytes[encodedBytesIdx++] = ESC_ESC;
                        break;
                    default:
                        encodedBytes[encodedBytesIdx++] = data[i];
                        break;
                }
            }

            encodedBytes[encodedBytesIdx++] = END;

            Array.Resize(ref encodedBytes, encodedBytesIdx);

            return encodedBytes;
        }

        public static byte[] Decode(byte[] data)
        {
            if (data == null || data.Length < 1)
            {
                return null;
            }

            // Decoding never makes the data longer, so the input length is always enough.
            byte[] decodedBytes = new byte[data.Length];
            int decodedBytesIdx = 0;
            for (int i = 0; i < data.Length; i++)
            {
                byte b = data[i];
                switch (b)
                {
                    case END:
                        // An end byte with nothing decoded yet is a leading delimiter and is
                        // skipped.
                        if (decodedBytesIdx > 0)
                        {
                            Array.Resize(ref decodedBytes, decodedBytesIdx);
                            return decodedBytes;
                        }
                        break;
                    case ESC:
                        i++;
                        if (i >= data.Length)
                        {
                            return null;
                        }
                        switch (data[i])
                        {
                            case ESC_END:
                                decodedBytes[decodedBytesIdx++] = END;
                                break;
                            case ESC_ESC:
                                decodedBytes[decodedBytesIdx++] = ESC;
                                break;
                            default:
                                decodedBytes[decodedBytesIdx++] = data[i];
                                break;
                        }
                        break;
                    default:
                        decodedBytes[decodedBytesIdx++] = data[i];
                        break;
                }
            }
            // Reached when the data ends without a closing end byte after the payload.
            return null;
        }
    }
}
