/*
 * Builds a splash-screen payload for the dive computer from an image file or a Unity texture. Each
 * entry point passes the texture to TextureScale.Point with a 320x240 target. It packs the
 * resulting pixels into 16-bit RGB565 values, which are emitted column by column. A 16-byte
 * header, with fields written most significant byte first, goes in front, and a 4-byte CRC
 * computed over header plus pixels goes at the end. LoadTexture is a separate loader that returns
 * null when the file is missing or cannot be decoded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Mapbox.Utils;
using UnityEngine;

namespace Assets.Scripts.Communication.DeviceCommunication.Helpers
{
    public static class SplashScreenHelper
    {
        private const byte PETREL2_IMAGE_FORMAT = 0x01;
        private const byte PERDIX_IMAGE_FORMAT = 0x02;
        private const int PETREL2_LUT_SIZE = 1024;
        private const int PERDIX_LUT_SIZE = 0;

        // Petrel 1 and 2   = 192(W) * 128(H) [4^(14+1) 14-bit LUT*2Byte/entries]
        // perdix 1         = 320(W) * 240(H) [up to 12-bit color, but specific format]
        public const int DIVECOMPUTER_STARTUP_IMAGE_WIDTH = 320;
        public const int DIVECOMPUTER_STARTUP_IMAGE_HEIGHT = 240;

        /// <summary>
        /// The header holds three zero bytes, the format byte, 16-bit width and height, then a
        /// 32-bit total size and a 32-bit LUT size.
        /// </summary>
        private const int IMAGE_HEADER_SIZE = 16;

        public static byte[] GetUpdateImageFromFile(string filepath, byte splashScreenFormat = PERDIX_IMAGE_FORMAT)
        {
            var resizedTexture = PasswordHashing.TextureScale.Point(LoadImageFromFile(filepath), DIVECOMPUTER_STARTUP_IMAGE_WIDTH, DIVECOMPUTER_STARTUP_IMAGE_HEIGHT);

            var fullImageData = FormatImageForDiveComputer(resizedTexture.GetPixels32(), splashScreenFormat);

            // The CRC covers header and pixels together, so a 320x240 payload is 16 + 153600 + 4 =
            // 153620 bytes.
            return fullImageData.Concat(CalculateImageFileCRC(fullImageData)).ToArray();
        }

        public static byte[] GetUpdateImageFromTexture(Texture2D tex, byte splashScreenFormat = PERDIX_IMAGE_FORMAT)
        {
            var resizedTexture = PasswordHashing.TextureScale.Point(tex, DIVECOMPUTER_STARTUP_IMAGE_WIDTH, DIVECOMPUTER_STARTUP_IMAGE_HEIGHT);

            var fullImageData = FormatImageForDiveComputer(resizedTexture.GetPixels32(), splashScreenFormat);

            return fullImageData.Concat(CalculateImageFileCRC(fullImageData)).ToArray();
        }

        private static Texture2D LoadImageFromFile(string filePath)
        {
            if (!File.Exists(filePath))
                return null;


            byte[] imageData = File.ReadAllBytes(filePath);
            // The 320x240 size is only a starting size; LoadImage resizes the texture to the
            // decoded image's own dimensions.
            Texture2D texture = new Texture2D(DIVECOMPUTER_STARTUP_IMAGE_WIDTH, DIVECOMPUTER_STARTUP_IMAGE_HEIGHT);
            texture.LoadImage(imageData);
            return texture;
        }

        private static byte[] FormatImageForDiveComputer(Color32[] bitmapData, byte splashScreenFormat)
        {
            var rawImgBytes  = ConvertToShearwaterBitmap(bitmapData);
            int lutSize = 0;
            int imgSize = 76800; // 320 X 240

            // Format 0x02 doubles imgSize to 153600, two bytes per pixel, which matches what
            // ColourConvertToShearwaterDC emits; an unrecognised format byte leaves lutSize 0 and
            // imgSize 76800.
            switch (splashScreenFormat)
            {
                case PETREL2_IMAGE_FORMAT:
                    lutSize = PETREL2_LUT_SIZE;
                    break;

                case PERDIX_IMAGE_FORMAT:
                    lutSize = PERDIX_LUT_SIZE;
                    imgSize *= 2; // 12bit data
                    break;
            }

            byte[] header = new byte[IMAGE_HEADER_SIZE];

            byte[] xBytes = BitConverter.GetBytes(DIVECOMPUTER_STARTUP_IMAGE_WIDTH);
            byte[] yBytes = BitConverter.GetBytes(DIVECOMPUTER_STARTUP_IMAGE_HEIGHT);
            // For format 0x02 the total is 153600 + 16 + 0 = 153616 = 0x00025810, written to
            // header[8..11] as 00 02 58 10.
            byte[] sizeBytes = BitConverter.GetBytes(imgSize + IMAGE_HEADER_SIZE + lutSize);
            byte[] lutSizeBytes = BitConverter.GetBytes(lutSize);

            header[0] = 0x00; // Strange as this should have ended up as the padding but image can shift by one pixel when sent on USB
            header[1] = 0x00;
            header[2] = 0x00;
            header[3] = splashScreenFormat;

            // Indexing the little-endian GetBytes arrays backwards writes each field most
            // significant byte first; width and height keep only their low two bytes, so 320 =
            // 0x0140 becomes 01 40.
            header[4] = xBytes[1];
            header[5] = xBytes[0];
            header[6] = yBytes[1];
            header[7] = yBytes[0];
            header[8] = sizeBytes[3];
            header[9] = sizeBytes[2];
            header[10] = sizeBytes[1];
            header[11] = sizeBytes[0];
            header[12] = lutSizeBytes[3];
            header[13] = lutSizeBytes[2];
            header[14] = lutSizeBytes[1];
            header[15] = lutSizeBytes[0];

            
            var fullImageData = new byte[header.Length + rawImgBytes.Length];
            header.CopyTo(fullImageData, 0);
            rawImgBytes.CopyTo(fullImageData, header.Length);
            return fullImageData;

        }

        private static byte[] ConvertToShearwaterBitmap(Color32[] pixels)
        {
            return ColourConvertToShearwaterDC(pixels, DIVECOMPUTER_STARTUP_IMAGE_WIDTH, DIVECOMPUTER_STARTUP_IMAGE_HEIGHT);
        }



        /// <summary>
        /// Storing each row at height-(y+1) and reading it back at height-j-1 cancel out, so column
        /// x yields pixels[x], pixels[x+width], pixels[x+2*width] and so on, two bytes each.
        /// </summary>
        public static byte[] ColourConvertToShearwaterDC(Color32[] pixels, int width, int height)
        {
            uint[,] imageArr1 = new uint[height, width];
            int index = 0;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {

                    // With fewer than width*height pixels the remaining entries stay 0 (black);
                    // extra pixels are ignored.
                    if (index < pixels.Length)
                    {
                        byte red = pixels[index].r;
                        int green = pixels[index].g;
                        int blue = pixels[index].b;

                        red >>= 3; // 5 bits
                        green >>= 2; // 6 bits
                        blue >>= 3; // 5 bits

                        // For example, r=255, g=128, b=0 shift to 31, 32, 0 and pack to 0xFC00.
                        int concatenateColour16bit = red << 11 | green << 5 | blue << 0;

                        byte[] bytes = BitConverter.GetBytes(concatenateColour16bit);

                        imageArr1[height - (y + 1), x] = (System.BitConverter.ToUInt16(bytes, 0));
                    }
                    index++;
                }
            }

            index = 0;

            List<byte> finalArr = new List<byte>();
            for (int i = 0; i < width; i++)
            {
                for (int j = 0; j < height; j++)
                {
                    try
                    {
                        int splicedHeight = height - j - 1;
                        byte[] temp2 = BitConverter.GetBytes(imageArr1[splicedHeight, i]);
                        // Only the low two bytes of each value are written, low byte first on a
                        // little-endian machine, so 0xFC00 goes out as 00 FC.
                        finalArr.Add(temp2[0]);
                        finalArr.Add(temp2[1]);
                        index++;
                    }
                    catch (Exception ex)
                    {
                        LogManager.Trace(ex.Message);
                    }
                }
            }

            return finalArr.ToArray();
        }

        /// <summary>
        /// Computes a 32-bit CRC over the data one four-byte word at a time, starting from
        /// 0xFFFFFFFF, and returns it most significant byte first.
        /// </summary>
        private static byte[] CalculateImageFileCRC(byte[] inputImageBytes)
        {
            try
            {
                uint[] crc_lookup_table = {
            0, 79764919, 159529838, 222504665, 319059676, 398814059, 445009330, 507990021,
            638119352, 583659535, 797628118, 726387553, 890018660, 835552979, 1015980042, 944750013};
                int dataPos = 0;

                uint INIT = 0xffffffff;
                uint XOROT = 0xffffffff;

                uint crc = INIT;
                int len = inputImageBytes.Length;

                // Bytes past the last whole word are not covered; a 153616-byte buffer is exactly
                // 38404 words.
                len = len / 4; /*convert from bytes to dwords*/

                uint GET_DWORD_FROM_DATA(int pos)
                {
                    // need to use correct indian order to get the byte order correct
                    return BitConverter.ToUInt32(new[] { inputImageBytes[pos + 0], inputImageBytes[pos + 1], inputImageBytes[pos + 2], inputImageBytes[pos + 3] }, 0);
                }

                while (len > 0)
                {
                    uint dw = GET_DWORD_FROM_DATA(dataPos);
                    crc = crc ^ dw;
                    // Each step shifts the CRC left by 4 and XORs in the table entry picked by the
                    // top nibble of the value before the shift, so eight steps consume one word.
                    // Because & binds tighter than ^ and ANDing with XOROT leaves a uint
                    // unchanged, no final XOR is applied.
                    crc = (crc << 4 & XOROT) ^ (crc_lookup_table[(int)(crc >> 28)]) & XOROT;
                    crc = (crc << 4 & XOROT) ^ (crc_lookup_table[(int)(crc >> 28)]) & XOROT;
                    crc = (crc << 4 & XOROT) ^ (crc_lookup_table[(int)(crc >> 28)]) & XOROT;
                    crc = (crc << 4 & XOROT) ^ (crc_lookup_table[(int)(crc >> 28)]) & XOROT;
                    crc = (crc << 4 & XOROT) ^ (crc_lookup_table[(int)(crc >> 28)]) & XOROT;
                    crc = (crc << 4 & XOROT) ^ (crc_lookup_table[(int)(crc >> 28)]) & XOROT;
                    crc = (crc << 4 & XOROT) ^ (crc_lookup_table[(int)(crc >> 28)]) & XOROT;
                    crc = (crc << 4 & XOROT) ^ (crc_lookup_table[(int)(crc >> 28)]) & XOROT;

                    len--;
                    dataPos += 4;
                }

                // Reversing the little-endian bytes gives the same most-significant-first order as
                // the header fields.
                return BitConverter.GetBytes(crc).Reverse().ToArray();

            }
            catch (Exception ex)
            {
                // On any exception the result is null rather than four bytes.
                LogManager.Trace("Exception caught in process: " + ex);
                return null;
            }
        }

        public static Texture2D LoadTexture(string FilePath)
        {
            // Load a PNG or JPG file from disk to a Texture2D
            // Returns null if load fails
            if (!File.Exists(FilePath))
            {
                return null;
            }

            var fileData = File.ReadAllBytes(FilePath);
            // The 2x2 size is a placeholder; LoadImage replaces it with the decoded size and
            // returns false for data it cannot decode.
            var tex = new Texture2D(2, 2);

            if (tex.LoadImage(fileData))
                return tex;

            return null;                     // Return null if load failed
        }
    }
}
