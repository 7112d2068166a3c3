/*
 * Maps firmware product IDs and hardware type strings to product names, AI support and product IDs
 * through the shared firmware lookup table.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DiveLog.DataModel;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareData;
using Assets.Scripts.Extensions;

namespace Assets.Scripts.DataModels.Extensions
{
    public static class FinalLogExtensions
    {
        public static Dictionary<string, FirmwareDataInfo> FWIDProductMap
        {
            get => FirmwareDataUtility.FWIDProductMap;
        }

        public static string FriendlyProductName(this FinalLog finalLog)
        {
            // A negative product, such as the -1 that GetProductFromHardwareType returns for an
            // unknown hardware type, falls back to the stored free-text name.
            if (finalLog.Product < 0)
            {
                return finalLog.OtherProductName;
            }
            return FriendlyProductName(finalLog.Product);
        }

        public static string FriendlyProductName(int productId)
        {
            if (productId == 0)
            {
                return "GF";
            }

            // The first map entry with a matching ProductId supplies the name; when nothing
            // matches, the generic fallback name is returned.
            return FWIDProductMap.Where(x => x.Value.ProductId == productId).Select(x => x.Value.ProductName).FirstOrDefault() ?? "Tordefen Device";
        }

        public static bool SupportsAI(this FinalLog finalLog)
        {
            var firmwareModel = FWIDProductMap.Where(x => x.Value.ProductId == finalLog.Product).Select(x => x.Value).FirstOrDefault();
            // When no firmware entry matches, the right side is null and the lifted comparison
            // yields false.
            return finalLog.SoftwareVersion >= firmwareModel?.FWVerSupportsAI;
        }
        public static void SetProductFromHardwareType(this FinalLog finalLog, string hardwareType)
        {
            finalLog.Product = GetProductFromHardwareType(hardwareType);
        }
        public static int GetProductFromHardwareType(string hardwareType)
        {
            return FWIDProductMap.TryGetValueOrDefault(hardwareType)?.ProductId ?? -1;
        }
    }
}
