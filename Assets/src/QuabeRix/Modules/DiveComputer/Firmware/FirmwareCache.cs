/*
 * Caches the firmware manifest fetch in a FirmwareCacheModel so later device lookups need no
 * network call. FetchXmlDataAsync alone fills the cache: it reuses a successful result for 30
 * minutes, otherwise fetches through FWXMLFetcher, parses the XML and keeps the parsed document,
 * and UpdateCache and FetchXmlData only wrap it. The lookups read only that stored document, so a
 * fetch must run first. Firmware file bytes are handled by static methods that read a local copy
 * before downloading and saving one.
 */
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Firmware;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;
using CalraTo;
using System;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Assets.Scripts.Communication.Firmware;
namespace QuabeRix.Modules.DiveComputer.Firmware
{
    public class FirmwareCache
    {
        private readonly FirmwareCacheModel _cacheData = new FirmwareCacheModel();
        public FirmwareCacheModel CacheData { get { return _cacheData; } }

        //attempts to pull all firmware data payload data from the servers, and cache the results
        public async Task UpdateCache()
        {
            await FetchXmlDataAsync();
        }
        /// <summary>
        /// Callback form of FetchXmlDataAsync; being async void it can't be awaited, and the
        /// callback receives the same response object the task would return.
        /// </summary>
        public async void FetchXmlData(Action<FirmwareInformationResponse> callback)
        {
            FirmwareInformationResponse fwResponse = await FetchXmlDataAsync();
            callback?.Invoke(fwResponse);
        }

        public async Task<FirmwareInformationResponse> FetchXmlDataAsync()
        {
            FirmwareManager.FirmwareInformationResponse firmwareResponse;

            await new WaitForUpdate();

            //query the local firmware cache, and return results if they are still valid
            if (_cacheData.LastFetchResponse != null && _cacheData.LastFetchResponse.Success == true)
            {
                if (_cacheData.NextFetchTime > DateTime.Now.ToLocalUnixTimeStamp())// the cached data is still within the max wait time, and we can return without making an API call
                {
                    return _cacheData.LastFetchResponse;
                }
            }

            //attempt to refresh the fw data payload
            firmwareResponse = await QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager.FWXMLFetcher.FetchXmlDataAsync();
            //set the cache data
            _cacheData.LastFetchResponse = firmwareResponse;

            // A failed fetch is still stored as LastFetchResponse while NextFetchTime stays as it
            // was, so the next call skips the cache and fetches again.
            if (firmwareResponse.Success != true)
            {
                return firmwareResponse;
            }
            _cacheData.NextFetchTime = DateTime.Now.AddMinutes(30).ToLocalUnixTimeStamp();//set the time that we will refetch the data

            var document = FirmwareXMLSupport.ParseManifestXmlDocument(firmwareResponse.XMLString);
            if (document == null) // unable to parse xml file
            {
                // Replacing the stored response with an error means the next call refetches even
                // though NextFetchTime was just moved 30 minutes ahead, because the cache is used
                // only when Success is true.
                _cacheData.LastFetchResponse = new FirmwareInformationResponse { Success = false, ErrorCode = RefreshFirmwareResponse.ErrorCodes.XML_PARSE_EXCEPTION };
                return _cacheData.LastFetchResponse;
            }
            //try to write files external to api sync cycle
            try
            {
                FirmwareXMLSupport.WriteFirmwareXml(firmwareResponse.XMLString);
            }
            catch (Exception)
            {
                // Cannot write firmware XML file, but can return response data
            }

            _cacheData.FirmwareManifestDocument = document;
            // The returned success response carries only Success and not the XML, so callers read
            // firmware details through the lookup methods, which use FirmwareManifestDocument.
            _cacheData.LastFetchResponse = new FirmwareInformationResponse { Success = true };
            return _cacheData.LastFetchResponse;
        }


        /// <summary>
        /// returns a Firmware manifest response object for a given device type
        /// </summary>
        /// <param name="firmwareId"></param>
        /// <param name="englishOnly"></param>
        /// <returns></returns>
        public FirmwareInformationResponse GetFirmwareFilterResponseForDiveComputer(string firmwareId, bool englishOnly)
        {
            // Needs a prior FetchXmlDataAsync call, since LastFetchResponse is read without a null
            // check; a stored failure is handed back as is instead of querying the document.
            if (_cacheData.LastFetchResponse.Success == false)// dont pass an error response forward
            {
                return _cacheData.LastFetchResponse;
            }
            return FirmwareManager.FirmwareXMLSupport.GetFirmwareListForDiveComputer(_cacheData.FirmwareManifestDocument, firmwareId, englishOnly);
        }

        /// <summary>
        /// return the product specific information page for a given dive computer
        /// </summary>
        /// <param name="modelName"></param>
        /// <returns></returns>
        public string GetProductPageUrlForDevice(string modelName)
        {
            return FirmwareXMLSupport.GetFirmwareSupportUrl(modelName, _cacheData.FirmwareManifestDocument);
        }

        /// <summary>
        /// return firmware file payload bytes, downloads it from the web if not available locally
        /// </summary>
        /// <param name="firmwareUri"></param>
        /// <returns></returns>
        public static async Task<FirmwareResponse> GetFirmwareBytesAsync(string firmwareUri)
        {
            var availableLocal = GetAvailableLocalFirmware(firmwareUri);
            if (availableLocal != null)
            {
                return new FirmwareResponse() { Success = true, FirmwareBytes = availableLocal };
            }

            var result = await FirmwareHelper.DownloadFirmwareBytesAsync(firmwareUri);
            // Only a successful download is written to disk; a failed result is returned untouched
            // and saves no file.
            if (result.Success == false)
            {
                return result;
            }
            FirmwareHelper.WriteFirmwareLocally(firmwareUri, result.FirmwareBytes);
            return result;
        }

        private static byte[] GetAvailableLocalFirmware(string uri)
        {
            // Files are matched by the URI's last path segment alone, e.g. a URI ending in
            // /fw/abc.aes maps to abc.aes under CoreFirmwareHelper.FirmwarePath, so URIs sharing a
            // file name share one cached file.
            var path = Path.Combine(CoreFirmwareHelper.FirmwarePath, Path.GetFileName(uri));
            if (File.Exists(path) == false) { return null; }
            return File.ReadAllBytes(path);
        }
    }
}
