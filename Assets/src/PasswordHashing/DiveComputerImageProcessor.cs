/*
 * Converts an image file into a fixed 320x240 RGB565 upload payload whose layout depends on the
 * device response, and saves it with a trailing checksum. GetUpdateImageForFile drives the flow.
 * It loads the image, scales it with TextureScale.Point and writes a debug PNG. It then asks
 * ConfigureImageData for the header-plus-pixels buffer, which calls SaveBitmap to reorder and pack
 * the pixels. That buffer is written to IMAGE_DATA_PATH before CalculateImageFileCRC reads the
 * same file back and appends four bytes, so the write must come first. ByteArrayToFile truncates
 * on every write, which resets the file for the next run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace PasswordHashing
{
    /*
    ------------------------- Description -------------------------
    Format: 320 x 240 pixels.
    Transfer type: little-endian words
    Colors used: 65536 colors. RRRRRGGGGGGBBBBB

    The most significant bits are the red channel; followed by the green and then the blue.

    The pixels are sent column by column, each column from the bottom row upwards.

    --------------------------Image header format-------------------------

    Image Header:     16 bytes

    [0..2]   Status / Flags
    [3]      Format
    [4..5]   Image Width  (big-endian)
    [6..7]   Image Height (big-endian)
    [8..11]  Response length (big-endian)
    [12..15] LUT length (big-endian)

    ----------------------- Petrel2 format --------------------------

    The header reports a 1024 byte Color-Lookup-Table.

	---------------------      Perdix format -----------------------

    The header reports no Color-Lookup-Table and twice the pixel data size.
    */
    public class DiveComputerImageProcessor
    {
        /// <summary>
        /// Byte 0 of the device response must equal this value, and as a format code it selects the
        /// 1024-byte lookup-table length in the header.
        /// </summary>
        private const byte PETREL2_IMAGE_FORMAT = 0x01;
        private const byte PERDIX_IMAGE_FORMAT = 0x02;
        private const int PETREL2_LUT_SIZE = 1024;
        private const int PERDIX_LUT_SIZE = 0;
        private const int DIVECOMPUTER_STARTUP_IMAGE_WIDTH = 320;
        private const int DIVECOMPUTER_STARTUP_IMAGE_HEIGHT = 240;
        private const int IMAGE_HEADER_SIZE = 16;

        /// <summary>
        /// The CRC step both reads and appends to this file, so after a full run it holds header,
        /// pixel words and checksum.
        /// </summary>
        public static readonly string IMAGE_DATA_PATH = Application.persistentDataPath + Path.DirectorySeparatorChar + "splashScreen";
        public static readonly string DEBUG_PNG_DATA_PATH = Application.persistentDataPath + Path.DirectorySeparatorChar + "splashScreen.png"; // Debugging purposes


        public static Texture2D GetUpdateImageForFile(String filepath, byte[] diveComputerResponse)
        {
            // Returns null when the file is missing; the texture is then resized to the fixed
            // 320x240 before its pixels are read.
            Texture2D image = LoadImageFromFile(filepath); // Load the image

            // Downscale to strict dimensions
            image =  TextureScale.Point(image, DIVECOMPUTER_STARTUP_IMAGE_WIDTH, DIVECOMPUTER_STARTUP_IMAGE_HEIGHT);

            // Unity returns these row by row starting at the bottom-left, 320 per row, which is
            // the order SaveBitmap reads them in.
            Color32[] pix = image.GetPixels32();


            byte[] imageBytes = ImageConversion.EncodeToPNG(image); // For debugging
            ByteArrayToFile(DEBUG_PNG_DATA_PATH, imageBytes); // For debugging

            // Null means byte 0 of the response was not 0x01; the scaled texture is still
            // returned, but nothing is written to IMAGE_DATA_PATH.
            byte[] bitmapToSave = ConfigureImageData(diveComputerResponse, pix);
            if (bitmapToSave == null)
            {
                Debug.LogError("Unexpected dive computer response; no payload built.");
                return image;
            }

            // The checksum is computed from the file just written, so on a failed write no
            // checksum is appended.
            if (ByteArrayToFile(IMAGE_DATA_PATH, bitmapToSave))   // Save payload
            {
                CalculateImageFileCRC();
            }

            return image;
            
        }

        /// <summary>
        /// Creates or overwrites the file with the whole array; any exception, including one from a
        /// null array or an unwritable path, is logged and reported as false rather than thrown.
        /// </summary>
        public static bool ByteArrayToFile(string fileName, byte[] byteArray)
        {
            try
            {
                using (var fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    fs.Write(byteArray, 0, byteArray.Length);
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Exception caught in process: " + ex);
                return false;
            }
        }

       public static Texture2D LoadImageFromFile(string filePath)
        {
            if (!File.Exists(filePath)) { return null; }

            var fileData = File.ReadAllBytes(filePath);
            // The initial size does not limit the result, because Texture2D.LoadImage resizes the
            // texture to the decoded image's own dimensions.
            var tex = new Texture2D(DIVECOMPUTER_STARTUP_IMAGE_WIDTH, DIVECOMPUTER_STARTUP_IMAGE_HEIGHT);
            tex.LoadImage(fileData);

            return tex;
        }

        static byte[] parseBytes(int value)
        {
            // BitConverter uses host byte order, so on a little-endian host 320 gives 40 01 00 00;
            // ConfigureImageData reads the indices backwards to write big-endian fields.
            return BitConverter.GetBytes(value);
        }

        static uint BytesToUint(byte[] bytes)
        {
            // Only the first two bytes are read and widened, so on a little-endian host a
            // parseBytes value keeps its low 16 bits: 0xF800 (bytes 00 F8 00 00) reads back as
            // 0xF800.
            return (BitConverter.ToUInt16(bytes, 0));
        }

        static int ParseStringToHex(string message)
        {
            return int.Parse(message, NumberStyles.HexNumber);
        }


        static string AddHexPaddingToInteger(int num)
        {
            // Uppercase hex is left-padded with zeros to eight digits, so 255 gives "000000FF";
            // negative numbers already have eight digits, e.g. -1 gives "FFFFFFFF".
            string hex = num.ToString("X");

            while(hex.Length < 8)
            {
                hex = "0" + hex;
            }
            return hex;
        }


        //================================================= IMAGE PROCESSING =================================================

        public static byte[] ConfigureImageData(byte[] diveComputerMessage, Color32[] bitmapData)
        {
            // The pixel buffer is built before the response is checked, so it is computed even
            // when null is returned; it is always 320*240*2 = 153600 bytes.
            byte[] bitmapData2 = SaveBitmap(bitmapData);

            // A null array throws here; when byte 0 is 0x01, an array shorter than six bytes
            // throws at the next read instead of returning null.
            if (diveComputerMessage[0] != PETREL2_IMAGE_FORMAT) { return null; }

            byte format = diveComputerMessage[5];

            int lutLength   = 0;
            int IMAGE_DATA_SIZE = DIVECOMPUTER_STARTUP_IMAGE_WIDTH * DIVECOMPUTER_STARTUP_IMAGE_HEIGHT;

            // Format 0x01 reports 76800 data bytes plus a 1024-byte table, and 0x02 reports 153600
            // with no table. Any other value keeps 76800 with no table. The bitmap appended below
            // is 153600 bytes in every case.
            switch (format)
            {
                case PERDIX_IMAGE_FORMAT:
                    lutLength = PERDIX_LUT_SIZE;
                    IMAGE_DATA_SIZE = IMAGE_DATA_SIZE * 2;
                    break;
                case PETREL2_IMAGE_FORMAT:
                    lutLength = PETREL2_LUT_SIZE;
                    break;
            }

            byte[] imageHeader   = new byte[IMAGE_HEADER_SIZE];                         // Image header size bytes

            byte[] imageWidth = parseBytes(DIVECOMPUTER_STARTUP_IMAGE_WIDTH);
            byte[] imageHeight = parseBytes(DIVECOMPUTER_STARTUP_IMAGE_HEIGHT);
            // The reported length counts data, header and table: 76800+16+1024 = 77840
            // (0x00013010) for format 0x01, and 153600+16 = 153616 for format 0x02.
            byte[] responseBytes = parseBytes(IMAGE_DATA_SIZE + IMAGE_HEADER_SIZE + lutLength);
            byte[] lutLengthBytes = parseBytes(lutLength);

            // ------ Image Header ------

            imageHeader[0] = 0x00;                           // Status
            imageHeader[1] = 0x00;                          // Flags (Unused)
            imageHeader[2] = 0x00;
            imageHeader[3] = format;              // Format

            // Fields are written most significant byte first by reading parseBytes output
            // backwards, so width 320 becomes 01 40 and height 240 becomes 00 F0.
            imageHeader[4] = imageWidth[1];
            imageHeader[5] = imageWidth[0];                 // Image Width
            imageHeader[6] = imageHeight[1];                  // Image Height

            imageHeader[7]  = imageHeight[0];
            // For format 0x01 these four bytes are 00 01 30 10, and bytes 12 to 15 are 00 00 04
            // 00.
            imageHeader[8]  = responseBytes[3];
            imageHeader[9]  = responseBytes[2];                 // Response length
            imageHeader[10] = responseBytes[1];
            imageHeader[11] = responseBytes[0]; // Response length

            imageHeader[12] = lutLengthBytes[3];
            imageHeader[13] = lutLengthBytes[2];               // LUT (Color Lookup Table) length in bytes
            imageHeader[14] = lutLengthBytes[1];
            imageHeader[15] = lutLengthBytes[0];             // LUT length

            //------ Prepend image header with image ------

            byte[] combinedResults = new byte[imageHeader.Length + bitmapData2.Length];

            // The result is 16 header bytes followed by 153600 pixel bytes, 153616 in all, before
            // the checksum is appended.
            imageHeader.CopyTo(combinedResults, 0);
            bitmapData2.CopyTo(combinedResults, imageHeader.Length);

            return combinedResults;
        }

        /// <summary>
        /// Packs each pixel to RGB565 and emits the pixels column by column, each column from the
        /// bottom row up, as two-byte little-endian words.
        /// </summary>
        public static byte[] SaveBitmap(UnityEngine.Color32[] pixels)
        {
            // 2D Array conversion for UINT compatibility
            //
            // The rows are flipped into the 2D array and read back column by column,
            // each column starting from the bottom row.
            uint[,] image2dArray = new uint[DIVECOMPUTER_STARTUP_IMAGE_HEIGHT, DIVECOMPUTER_STARTUP_IMAGE_WIDTH];

            // i walks the Unity array in its own order (row x from the bottom, column y), so i =
            // x*320 + y; cells past the end of a shorter array stay 0.
            int i = 0;
            for (int x = 0; x < DIVECOMPUTER_STARTUP_IMAGE_HEIGHT; x++)         // Rows
            {
                for (int y = 0; y < DIVECOMPUTER_STARTUP_IMAGE_WIDTH; y++)      // Ascending Width
                {
                    if (i < pixels.Length)
                    {
                        byte pixelR = pixels[i].r;   // Unity stores these pixel values as an 8-bit value thus we need to decompress it down
                        int pixelG = pixels[i].g;
                        int pixelB = pixels[i].b;

                        // Keeps the top 5, 6 and 5 bits of the 8-bit channels: white (255,255,255)
                        // gives 31, 63, 31 and packs to 0xFFFF, and pure red packs to 0xF800.
                        int r5 = pixelR >> 3;
                        int g6 = pixelG >> 2;
                        int b5 = pixelB >> 3;

                        byte[] temp = parseBytes((r5 << 11) | (g6 << 5) | b5);          // r5|g6|b5 is a 16-bit value.
                        // Bottom row x lands in array row 239 - x, so array row 0 is the top of
                        // the image.
                        image2dArray[(DIVECOMPUTER_STARTUP_IMAGE_HEIGHT - (x + 1)), y] = BytesToUint(temp);
                    }
                    i++;
                }
            }

            i = 0;

            List<byte> bitmapData = new List<byte>();

            for(int y = 0; y < DIVECOMPUTER_STARTUP_IMAGE_WIDTH; y++)               // Ascending Width
            {
                for(int x = 0; x < DIVECOMPUTER_STARTUP_IMAGE_HEIGHT; x++)          // Rows
                {
                    try
                    {
                       // Reading row 239 - x undoes the flip, so the inner loop climbs a column
                       // from the bottom. Output word y*240 + x is pixels[x*320 + y], so the first
                       // word is the bottom-left pixel and the second is the pixel above it.
                       int height = (DIVECOMPUTER_STARTUP_IMAGE_HEIGHT - 1) - x;
                       byte[] temp = BitConverter.GetBytes(image2dArray[height, y]);

                       // Low byte first, matching the little-endian word transfer; only the low
                       // two bytes of the value are kept.
                       bitmapData.Add(temp[0]);
                       bitmapData.Add(temp[1]);

                       i++;
                    } catch(Exception e)
                    {
                        UnityEngine.Debug.Log(e.Message);
                    }
                }
            }

            return bitmapData.ToArray();
        }

        /// <summary>
        /// Computes a 32-bit checksum over the saved payload, appends it to the same file and
        /// returns it as hex text, or logs any exception and returns null.
        /// </summary>
        public static string CalculateImageFileCRC()
        {
            try
            {
                byte[] imageData = File.ReadAllBytes(IMAGE_DATA_PATH);
                byte[] outImage;

                // Indexed by the top four bits of the running value, so each word is folded in
                // four bits per step, eight steps per word.
                uint[]  CRC32Table = {0, 0x04c11db7, 0x09823b6e, 0x0d4326d9,
                                      0x130476dc, 0x17c56b6b, 0x1a864db2, 0x1e475005,
                                      0x2608edb8, 0x22c9f00f, 0x2f8ad6d6, 0x2b4bcb61, 
                                      0x350c9b64, 0x31cd86d3, 0x3c8ea00a, 0x384fbdbd};

                int    offset    = 0;
                uint   mask      = 0xFFFFFFFF;
                uint   crc       = 0xFFFFFFFF;
                int    byteCount = imageData.Length;

                // Only whole four-byte words count, so the last 1 to 3 bytes of an odd-length file
                // are left out. The 153616-byte payload gives 38404 words, and an empty file
                // leaves crc at 0xFFFFFFFF.
                byteCount >>= 2;    // The data is processed 4 bytes at a time.
                while(byteCount > 0)
                {
                    uint sample = BitConverter.ToUInt32(new byte[] { imageData[offset], imageData[offset+1], imageData[offset+2], imageData[offset+3] }, 0);

                    crc = crc ^ sample;

                    // Each step shifts the register left by four and XORs in the table entry
                    // chosen by the four bits shifted out; the mask keeps 32 bits.
                    crc  = ((crc << 4) & mask) ^ CRC32Table[crc >> 28];
                    crc  = ((crc << 4) & mask) ^ CRC32Table[crc >> 28];
                    crc  = ((crc << 4) & mask) ^ CRC32Table[crc >> 28];
                    crc  = ((crc << 4) & mask) ^ CRC32Table[crc >> 28];
                    crc  = ((crc << 4) & mask) ^ CRC32Table[crc >> 28];
                    crc  = ((crc << 4) & mask) ^ CRC32Table[crc >> 28];
                    crc  = ((crc << 4) & mask) ^ CRC32Table[crc >> 28];
                    crc  = ((crc << 4) & mask) ^ CRC32Table[crc >> 28];

                    byteCount -= 1;
                    offset += 4;
                }

                // Reversing host-order bytes means that on a little-endian host the checksum is
                // appended most significant byte first; no final XOR is applied.
                byte[] bytes = BitConverter.GetBytes(crc);
                Array.Reverse(bytes);

                outImage = bytes;

                UnityEngine.Debug.Log("CRC: " + crc.ToString("X2"));

                // Appending after the payload means that a second call without rewriting the file
                // would add another checksum computed over the first.
                using (var fs = new FileStream(IMAGE_DATA_PATH, FileMode.Append, FileAccess.Write))
                {
                    fs.Write(outImage, 0, outImage.Length);
                }

                // "X2" only sets a minimum of two digits, so leading zeros are dropped: 0x0ABC1234
                // prints as "ABC1234".
                return crc.ToString("X2");
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.Log("Exception caught in process: " + ex);
                return null;
            }
        }
    }
}
