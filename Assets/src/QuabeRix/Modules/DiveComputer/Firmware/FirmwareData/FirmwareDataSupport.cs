using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.Legacy;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;

namespace QuabeRix.Modules.DiveComputer.Firmware.FirmwareData
{
    public static class FirmwareDataSupport
    {
        /// <summary>
        /// The initial value merges the bundled and cached data as the class is first touched,
        /// before Startup runs.
        /// </summary>
        public static FirmwareProductSupportData FirmwareData {get; private set; } = FirmwareDataUtility.GetFirmwareDataCombined();

        public static void Startup(FirmwareProductSupportData data)
        {
            // Replacing the instance means later live rebuilds clear and refill this object, not
            // the one built at type initialisation.
            FirmwareData = data;
            // Each Startup call adds another handler, so calling it twice runs UpdateSupportData
            // twice per rebuild.
            FirmwareDataUtility.OnRebuildLiveComplete += UpdateSupportData;
            GlueBinder();
        }

        // for partial updates, live updates with new firmware with builds (not much)
        public static void UpdateSupportData(FirmwareProductSupportData data)
        {
            // clear the data
            FirmwareData.Clear();
            // override the clear data object items
            foreach (var item in data)
            {
                // Add would throw on a duplicate key, but data is itself a dictionary so its keys
                // are unique.
                FirmwareData.Add(item.Key, item.Value);
            }
        }

        // Creates a generic glue binder to make sure a consistent interface is available
        // for the firmware data support for communication with data parsing.
        private static void GlueBinder()
        {
            // Basic FirmwareDataUtility links
            FirmwareDataUtility.RequestFirmwareDataModel = (productName) => GetDataByModelName(productName);
            // Binds this FirmwareData for ExtendedCore model names
            DiveLogProductUtil.RetrieveFriendlyProductName = (productId) => GetProductModelNameFromId(productId);

            // DiveLogProductUtil.RetrieveProductFromHardwareType implementation should return -1 if not found
            DiveLogProductUtil.RetrieveProductFromHardwareType = (firwareId) => GetDataByFWID(firwareId)?.ProductId ?? -1;
            
            DiveCANDeviceVOExtensions.RetrieveFirmwareDataFromFWID = (fwid) => GetDataByFWID(fwid);
            // DiveCANDeviceVOExtensions is also used in the Log upload flow, which wants the same ProductName as is shown in the regular product LIst
            DiveCANDeviceVOExtensions.RetrieveFriendlyProductNameFromFWID = (fwid) => GetProductModelNameFromFWID(fwid);
            DiveComputerCommunicatorFactory.RetrieveFirmwareDataFromModelName = (name) => GetDataByModelName(name);

            // This binds to the current FirmwareData instance; it stays valid only because
            // UpdateSupportData refills that object in place.
            Assets.Scripts.DiveLogs.Utils.DiveLogUtils.DiveLogAIUtil.RetrieveFirwmareDataByProductId = FirmwareData.GetByProductId;
        }

        /// <summary>
        /// Unknown or empty firmware IDs resolve to "Tordefen Device".
        /// </summary>
        public static string GetProductModelNameFromFWID(string fwid)
        {
            return GetDataByFWID(fwid)?.ProductName ?? "Tordefen Device";
        }
        
        public static string GetProductModelNameFromId(int productId)
        {
            return FirmwareData.GetByProductId(productId)?.ProductName ?? "Tordefen Device";
        }

        public static FirmwareDataInfo GetDataByModelName(string modelName)
        {
            return FirmwareData.GetByModelName(modelName);
        }
        
        public static FirmwareDataInfo GetDataByFWID(string fwid)
        {
            return FirmwareData.GetByFWID(fwid);
        }
        
        public static FirmwareDataInfo GetDataByProductId(int productId)
        {
            return FirmwareData.GetByProductId(productId);
        }
    }
}
