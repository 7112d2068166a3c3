/*
 * Downloads the firmware manifest XML in one of two ways. The async path uses Unity's WWW request
 * and turns any error into a NO_INTERNET response. The sync path uses WebClient and returns the
 * raw text. The address comes from an environment variable when it is set, otherwise from a
 * built-in default.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

namespace QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager
{
    public static class FWXMLFetcher
    {
        // The manifest's address comes from the SWC_FIRMWARE_URL setting when it is set.
        public static string FIRMWARE_MANIFEST_URL => Environment.GetEnvironmentVariable("SWC_FIRMWARE_URL") ?? "https://cdn.example/liveupdates/firmwareupdate.xml";

        /// <summary>
        /// A path under streaming assets; both fetch methods here use the remote address instead.
        /// </summary>
        public static string FIRMWARE_MANIFEST_LOCAL = Application.streamingAssetsPath + "/firmware/firmwareupdate.xml";

        public static async Task<FirmwareInformationResponse> FetchXmlDataAsync()
        {
            WWW xmlRequest = new WWW(FIRMWARE_MANIFEST_URL); //  create a download request
            await xmlRequest; // wait for the request to complete
            await new WaitForUpdate();

            var xmlString = xmlRequest.text;
            var errorMessage = xmlRequest.error;
            xmlRequest.Dispose();

            // Any non-empty error becomes NO_INTERNET whatever its cause, and the response text is
            // dropped.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return new FirmwareInformationResponse()
                {
                    Success = false,
                    ErrorCode = RefreshFirmwareResponse.ErrorCodes.NO_INTERNET,
                };
            }

            return new FirmwareInformationResponse()
            {
                XMLString = xmlString,
                Success = true,
            };
        }

        public static string FetchFirmwareXMLForDiveComputer()
        {
            string xmlString;
            using (var wc = new System.Net.WebClient())
            {
                // Blocks the calling thread, and download exceptions propagate to the caller.
                xmlString = wc.DownloadString(FIRMWARE_MANIFEST_URL);
            }
            return xmlString;
        }
    }
}
