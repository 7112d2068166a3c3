using System;
using System.Linq;

namespace Assets.Scripts.Extensions
{
    public static class ByteExtensions
    {
        public static byte[] ToCompressedByteArray(this byte[] data) => ByteUtil.ToCompressedByteArray(data);

        public static byte[] FromCompressedByteArray(this byte[] compressed) => ByteUtil.FromCompressedByteArray(compressed);

        /// <summary>
        /// Two uppercase hex digits per byte, for example {0x0A, 0xFF} becomes "0A-FF".
        /// </summary>
        public static string ToHexString(this byte[] data, string separator = "-")
        {
            return String.Join(separator, data.Select(b => b.ToString("X2")));
        }
    }
}
