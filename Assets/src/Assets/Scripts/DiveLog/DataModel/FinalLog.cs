/*
 * Holds device values for a dive log as plain settable properties, with ProductName the one
 * derived value, taken from the Product code.
 */
using System;
using Assets.Scripts.DataModels.Variable_Classes;
using ExtendedCoreParserUtilities;
namespace Assets.Scripts.DiveLog.DataModel
{
    public class FinalLog
    {
        public const int UNKNOWN_PRODUCT = -1;
        public const int GF_PRODUCT = 0;
        public const int PURSUIT_PRODUCT = 1;
        public const int PREDATOR_PRODUCT = 2;
        public const int PETREL_PRODUCT = 3;
        public const int NERD_PRODUCT = 4;
        public const int PERDIX_PRODUCT = 5;
        public const int PERDIX_AI_PRODUCT = 6;
        public const int NERD_2_PRODUCT = 7;
        public const int TERIC_PRODUCT = 8;
        public const int PEREGRINE_PRODUCT = 9;
        public const int PETREL3_PRODUCT = 10;
        public const int PERDIX2_PRODUCT = 11;
        public const int TERN_PRODUCT = 12;
        public const int PEREGRINE_TX_PRODUCT = 13;

        #region Class Properties
        /// <summary>
        /// The Obsolete marks make each use raise a compiler warning; the values are still stored
        /// and returned as set.
        /// </summary>
        [System.ObsoleteAttribute("Only read from diveLog.GetSerialNumber")]
        public UInt32 ComputerSerialNum { get; set; }
        public UInt32 NextEEPROMAddress { get; set; }
        public Int32 LogChecksum { get; set; }
        public Int32 SoftwareVersion { get; set; }
        public Int32 ComputerModel { get; set; }
        [System.ObsoleteAttribute("Only read from diveLog.GetLogVersion()")]
        public Int32 LogVersion { get; set; }
        public Int32 Product { get; set; }
        public Int32 Features { get; set; }
        public string ModelNumberAscii { get; set; }
        public string ProductName
        {
            get
            {
                // Any code of 0 or more, listed above or not, goes to the FriendlyProductName
                // extension; negative codes such as UNKNOWN_PRODUCT return OtherProductName, which
                // starts as "--".
                if (Product >= GF_PRODUCT)
                {
                    return Product.FriendlyProductName();
                }
                return OtherProductName;
            }

        }
        /// <summary>
        /// A public field, not a property, so it can be set directly to name a product whose code
        /// is negative.
        /// </summary>
        public string OtherProductName = "--";
        #endregion
    }

}
