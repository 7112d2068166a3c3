/*
 * Compresses byte arrays into a length-prefixed gzip format and back. The format is four
 * BitConverter bytes holding the original length, in the machine's byte order, followed by the
 * gzip stream. The public pair mixes implementations: it compresses with System.IO.Compression and
 * decompresses with SharpZipLib, which works because both write and read gzip data. The other two
 * methods are the matching opposite halves. Decompression relies on the prefix to cut its output
 * back to the original size.
 */
using System.Linq;
using System.IO.Compression;
using System.IO;
using System;

namespace Assets.Scripts.Extensions
{
    public static class ByteUtil
    {
        /// <summary>
        /// Output from this method is what FromCompressedByteArray expects; e.g. 1000 input bytes
        /// that gzip to 200 come back as 204 bytes, and the first four encode 1000.
        /// </summary>
        public static byte[] ToCompressedByteArray(byte[] data) => ToCompressedByteArrayDotNet(data);
        public static byte[] FromCompressedByteArray(byte[] compressed) => FromCompressedByteArraySharpZipLib(compressed);


        public static byte[] ToCompressedByteArraySharpZipLib(byte[] data, int level = 6)
        {
            byte[] uncompressed = new byte[0];
            byte[] compressed = new byte[0];
            using (MemoryStream uncompressedStream = new MemoryStream(data))
            {
                using (MemoryStream compressedStream = new MemoryStream())
                {
                    // The true lets SharpZipLib close the streams, 512 is its copy buffer size,
                    // and level is its compression level, which is 6 unless the caller passes
                    // another.
                    ICSharpCode.SharpZipLib.GZip.GZip.Compress(uncompressedStream, compressedStream, true, 512, level);
                    compressed = compressedStream.GetBuffer();
                    uncompressed = new byte[compressed.Length + 4];
                }
            }
            System.Buffer.BlockCopy(compressed, 0, uncompressed, 4, compressed.Length);
            // The prefix is written last and fills bytes 0-3, which the payload copy above leaves
            // untouched.
            System.Buffer.BlockCopy(BitConverter.GetBytes(data.Length), 0, uncompressed, 0, 4);
            return uncompressed;
        }

        public static byte[] FromCompressedByteArraySharpZipLib(byte[] compressed)
        {
            // Read the first 4 bytes to know the uncompressed length.
            byte[] compressedArray = compressed;
            // Input shorter than four bytes makes BitConverter.ToInt32 throw before any
            // decompression starts.
            int length = BitConverter.ToInt32(compressedArray, 0);
            byte[] uncompressed = new byte[length];

            // Decompress without the first four bytes.
            using (MemoryStream compressedStream = new MemoryStream(compressedArray, 4, compressedArray.Length - 4))
            {
                using (MemoryStream uncompressedStream = new MemoryStream())
                {
                    ICSharpCode.SharpZipLib.GZip.GZip.Decompress(compressedStream, uncompressedStream, true);
                    // GetBuffer returns the stream's whole internal array, which can be longer
                    // than the bytes written. The prefix length is what trims it, e.g. 1000 data
                    // bytes sitting in a 1024-byte buffer.
                    uncompressed = uncompressedStream.GetBuffer();
                    // Trim the array when we're done.
                    uncompressed = uncompressed.Take(length).ToArray();
                }
            }

            return uncompressed;
        }



        public static byte[] ToCompressedByteArrayDotNet(byte[] data)
        {
            byte[] uncompressed = new byte[0];
            byte[] compressed = new byte[0];
            using (MemoryStream uncompressedStream = new MemoryStream(data))
            {
                using (MemoryStream compressedStream = new MemoryStream())
                {
                    // The compressor must be disposed before ToArray, because the gzip trailer is
                    // only written to compressedStream when the compressor closes.
                    using (GZipStream compressor = new GZipStream(compressedStream, CompressionMode.Compress))
                    {
                        uncompressedStream.CopyTo(compressor);
                    }
                    compressed = compressedStream.ToArray();
                    uncompressed = new byte[compressed.Length + 4];
                }
            }
            Buffer.BlockCopy(compressed, 0, uncompressed, 4, compressed.Length);
            Buffer.BlockCopy(BitConverter.GetBytes(data.Length), 0, uncompressed, 0, 4);
            return uncompressed;
        }

        public static byte[] FromCompressedByteArrayDotNet(byte[] compressed)
        {
            // Read the first 4 bytes to know the uncompressed length.
            byte[] compressedArray = compressed;
            int length = BitConverter.ToInt32(compressedArray, 0);
            byte[] uncompressed = new byte[length];

            // Decompress without the first four bytes.
            using (MemoryStream compressedStream = new MemoryStream(compressedArray, 4, compressedArray.Length - 4))
            {
                using (MemoryStream uncompressedStream = new MemoryStream())
                {
                    using (GZipStream decompressor = new GZipStream(compressedStream, CompressionMode.Decompress))
                    {
                        decompressor.CopyTo(uncompressedStream); ;
                    }
                    // As in the SharpZipLib variant, trimming to length removes the unused buffer
                    // capacity.
                    uncompressed = uncompressedStream.GetBuffer();
                    // Trim the array when we're done.
                    uncompressed = uncompressed.Take(length).ToArray();
                }
            }

            return uncompressed;
        }

        /// <summary>
        /// Produces the same format as ToHexString with its default separator.
        /// </summary>
        public static string ToDeveloperHex(byte[] bytes)
        {
            var s = bytes.Select(x => x.ToString("X2"));
            return string.Join("-", s);
        }
    }
}
