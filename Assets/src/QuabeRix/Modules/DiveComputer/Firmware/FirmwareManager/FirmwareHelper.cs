/*
 * Parses firmware version strings into integers, downloads firmware bytes from a URI, and lets the
 * user pick a local firmware file; the result types those calls fill are declared here too. The
 * parsers return -1 for input they reject, except in the cases noted on them.
 * DownloadFirmwareBytesAsync reports failure inside a FirmwareResponse. BrowseForFirmwareFile
 * reports through its callback and passes an empty string for a cancelled pick.
 */
using Assets.TelveTo.TELBETEC.FileBrowser;
using Assets.Scripts.Utility;
using I2.Loc;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Firmware;
using QuabeRix.Modules.DiveComputer.Legacy.Firmware;
using QuabeRix.Modules.DiveComputer.Legacy.DivingComputer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using Assets.Scripts.Communication.Firmware;

namespace QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager
{
    public class DownloadFirmwareResult
    {
        /// <summary>
        /// Compared against the values in ErrorCodes.
        /// </summary>
        public int ErrorCode;
        public string Filename;

        public static class ErrorCodes
        {
            public static int SUCCESS = 0;
            public static int UNABLE_TO_DOWNLOAD_FIRMWARE_FILE = 1;
        }
    }

    public class FirmwareInformation
    {
        public string ProductName { get; set; }
        public string HardwareType { get; set; }
        public string Language { get; set; }
        public Uri Uri { get; set; }
        public int Version { get; set; }
        public Uri ReleaseNotesURI { get; set; }
        public string SupportURL { get; set; }
        public string md5 { get; set; }
    }

    /// <summary>
    /// Contains Helper functions for FirmwareInformationResponses
    /// </summary>
    public static class FirmwareHelper
    {
        /// <summary>
        /// Convert a two byte version into an integer version.
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static Int32 DCFirmwareVersionTwoByteToInt(String input)
        {
            // Input shorter than four characters gives -1, and a null input throws.
            if (input.Length <= 0)
            {
                return -1;
            }

            if (input.Length <= 3)
            {
                return -1;
            }

            if (Char.IsLetter(input[1]))
            {
                return -1;
            }

            // Only the second and third characters count. For "x25y" the major part is 2 * 10 = 20
            // and the minor part is 5, giving 25. A non-digit third character makes
            // Convert.ToInt32 throw a FormatException.
            String inputNoPrefix = input.Substring(1, 2);
            Int32 majorVersion = Convert.ToInt32(inputNoPrefix.Substring(0, 1), 16) * 10;
            Int32 minorVersion = Convert.ToInt32(inputNoPrefix.Substring(1));

            return majorVersion + minorVersion;
        }

        /// <summary>
        /// Parses the part of the string up to the first whitespace as an integer, ignoring any "v".
        /// </summary>
        /// <param name="input">firmware version string</param>
        /// <returns>-1 if anything goes wrong, otherwise the int version of the firmware version</returns>
        public static Int32 DCFirmwareVersionStringFormatToInt(String input)
        {
            Int32 result;

            // Every "v" is removed, not only a leading one. "V12 beta" becomes "12" and gives 12,
            // while an empty string or "beta" gives -1.
            String versionNumber = input.Split(' ')[0].ToLower().Replace("v", "");

            if (Int32.TryParse(versionNumber, out result))
            {
                return result;
            }
            else
            {
                return -1;
            }
        }
        /// <summary>
        /// returns firmware payload as bytes, or null if fails
        /// </summary>
        /// <param name="firmwareUri">returns a FirmwareResponse, which has function bytes.</param>
        public static async Task<FirmwareResponse> DownloadFirmwareBytesAsync(string firmwareUri)
        {
            var response = new WWW(firmwareUri);
            await response;
            // A failure comes back as a response with Success false, ErrorCode -1 and the WWW
            // error text, never as null.
            if (response.error != null)
            {
                return new FirmwareResponse
                {
                    Success = false,
                    ErrorMessage = response.error,
                    ErrorCode = -1
                };
            }
            return new FirmwareResponse
            {
                Success = true,
                FirmwareBytes = response.bytes
            };
        }


        public static async void BrowseForFirmwareFile(Action<string> callback)
        {
            // The starting location is the last path saved under the PlayerPrefs key, or the
            // user's Documents folder on first use. Only files with the "aes" extension are
            // offered.
            var choice = await SWCFileBrowser.OpenFilePanelAsync(PlayerPrefs.GetString("IMPORT_LAST_SAVED_FIRMWARE_KEY", Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)), ScriptLocalization.file.open_file, new string[] { "aes" });
            if (choice.IsCanceled)
            {
                // A cancelled pick passes an empty string and leaves the saved path unchanged.
                callback.Invoke(string.Empty);
                return;
            }
            // The chosen file's full path is stored and becomes the starting location of the next
            // browse.
            PlayerPrefs.SetString("IMPORT_LAST_SAVED_FIRMWARE_KEY", choice.Path);
            callback.Invoke(choice.Path);
        }

        public static void WriteFirmwareLocally(String uri, byte[] bytes)
        {
        }

    }

    public class FirmwareInformationResponse : IResponseDTO
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public string XMLString { get; set; }
        /// <summary>
        /// Starts empty rather than null, so callers can add to it or enumerate it straight away.
        /// </summary>
        public List<FirmwareInformation> FirmwareInformationList = new List<FirmwareInformation>();
    }

}
