/*
 * Loads firmware product support data and a firmware-id-to-model map from bundled resources, and
 * live firmware data from a file on disk, deserialising each from JSON with Newtonsoft. The build,
 * map and live loaders log missing resources or failing reads and return new empty objects instead
 * of throwing. The mock loader makes no such check. The online fetch delegates the download to
 * ConfigDataSetFetcher and logs a failure at INFO level instead of rethrowing.
 */
using Newtonsoft.Json;
using CalraTo;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Assets.QuabeRix.App.ConfigData;

namespace QuabeRix.Modules.DiveComputer.Firmware.FirmwareData
{
    public static class FWDataFetcher
    {
        public static FirmwareProductSupportData GetFirmwareDataBuild()
        {
            // A missing bundled resource yields an empty support object, so callers need no null
            // check on this path.
            if (!FileUtil.LoadStringResource(FWDataLocation.FirmwareDataResourcePathNameBuild, out string fwText))
            {
                LogManager.Trace($"FirmwareDataFilePathNameBuild not found at {FWDataLocation.FirmwareDataFilePathNameBuild}");
                return new FirmwareProductSupportData();
            }

            return JsonConvert.DeserializeObject<FirmwareProductSupportData>(fwText);
        }

        public static FirmwareProductSupportData GetFirmwareDataMockOnline()
        {
            FileUtil.LoadStringResource(Path.Combine(CoreFirmwareHelper.FirmwareResourcePath, "FirmwareData_mockonline.json"), out string text);
            return JsonConvert.DeserializeObject<FirmwareProductSupportData>(text);
        }

        public async static Task<string> FetchOnlineFirmwareDataAsync()
        {
            var firmwareDataFileJsonText = "{}";

            try
            {
                // Exceptions from the cloud fetch are caught and logged, so awaiting this method
                // never throws because of the download.
                await ConfigDataSetFetcher.FetchFirmwareDataFromCloud();
            }
            catch
            {
                LogManager.Trace("FirmwareHelper.FetchFirmwareDataAsync: Failed to download firmware data from server.", LogManager.LOGLEVEL.INFO);
            }

            return firmwareDataFileJsonText;
        }

        public static Dictionary<string, string> GetFirmwareFWIModelMap()
        {
            if (!FileUtil.LoadStringResource(FWDataLocation.FWIDModelMapSource, out string fwIDModelText))
            {
                LogManager.Trace($"FirmwareHelper.GetFirmwareFWIModelMap() FWIDModelMapSource.json not found at {FWDataLocation.FWIDModelMapSource}", LogManager.LOGLEVEL.WARN);
                return new Dictionary<string, string>();
            }

            return JsonConvert.DeserializeObject<Dictionary<string, string>>(fwIDModelText);
        }

        public static FirmwareProductSupportData GetFirmwareDataLive()
        {
            try
            {
                // Any exception here is turned into an empty support object, on top of the
                // fallback GetLiveFirmwareData already applies.
                return GetLiveFirmwareData().Data;
            }
            catch
            {
                LogManager.Trace("FirmwareDataUtility.GetFirmwareDataLive: Failed to load Data. This is acceptable operations");
                return new FirmwareProductSupportData();
            }
        }

        public static ClientFirmwareProductData GetLiveFirmwareData()
        {
            try
            {
                // Reads the live file synchronously; a missing file or invalid JSON falls back to
                // an empty client object.
                return JsonConvert.DeserializeObject<ClientFirmwareProductData>(File.ReadAllText(FWDataLocation.FirmwareDataFilePathNameLive));
            }
            catch
            {
                LogManager.Trace("FirmwareDataUtility.GetFirmwareDataLive: Failed to deserialize. This is an acceptable operations.");
                return new ClientFirmwareProductData();
            }
        }
    }
}
