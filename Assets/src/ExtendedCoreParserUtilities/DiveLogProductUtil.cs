using System;

namespace ExtendedCoreParserUtilities
{
    /// <summary>
    /// Product names of dive computers. The firmware data (FirmwareDataSupport) sets the lookups
    /// once it is loaded.
    /// </summary>
    public static class DiveLogProductUtil
    {
        public const string UNKNOWN_PRODUCT_NAME = "Tordefen Device";

        public static Func<int, string> RetrieveFriendlyProductName = productId => UNKNOWN_PRODUCT_NAME;

        /// <summary>
        /// -1 where the hardware type is unknown.
        /// </summary>
        public static Func<string, int> RetrieveProductFromHardwareType = hardwareType => -1;

        /// <summary>
        /// A model number the computer reports as text names its product id; anything else gives
        /// the unknown name.
        /// </summary>
        public static string GetModelNameFromModelNumber(string modelNumberAscii)
        {
            return int.TryParse(modelNumberAscii?.Trim(), out var productId) ? productId.FriendlyProductName() : UNKNOWN_PRODUCT_NAME;
        }

        public static string FriendlyProductName(this int productId)
        {
            return RetrieveFriendlyProductName(productId) ?? UNKNOWN_PRODUCT_NAME;
        }

        /// <summary>
        /// A negative product marks a computer outside the product list, named in OtherProductName.
        /// </summary>
        public static string FriendlyProductName(this FinalLog finalLog)
        {
            return finalLog.Product < 0 ? finalLog.OtherProductName : finalLog.Product.FriendlyProductName();
        }
    }
}
