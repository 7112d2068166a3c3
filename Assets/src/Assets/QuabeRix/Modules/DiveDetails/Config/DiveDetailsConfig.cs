/*
 * Gives static access to dive-details settings. They are imported from the scriptable-object asset
 * named by DiveLogConfigResource into one shared DataObjectStore. Initialize has to run before
 * either property is read.
 */
using Assets.Scripts.DataObjectStore;
using System;

namespace Assets.QuabeRix.Modules.DiveDetails.Config
{
    public class DiveDetailsConfig
    {
        public static readonly string[] AssetArray = new[] {
            DiveLogConfigResource
        };

        static readonly DataObjectStore DataObjectStore = new DataObjectStore();
        public const String DiveLogConfigResource = "DiveDetailsConfig";

        public static void Initialize()
        {
            // The store is created once and shared by every caller, because the field is static.
            DataObjectStore.Initialize(new ScriptableObjectDataImporter(AssetArray)).Import();
        }

        public static float MobileSnapToFieldOffset => DataObjectStore.Get<float>("MobileSnapToFieldOffset");

        /// <summary>
        /// The stored value is read as an int and widened to float on return.
        /// </summary>
        public static float MobileSnapToMinimumDifferenceToMove => DataObjectStore.Get<int>("MobileSnapToMinimumDifferenceToMove");
    }
}
