/*
 * Static access to dive-details settings stored in the "DiveDetailsConfig" scriptable-object
 * resource. Initialize fills the shared store by importing that one asset. Both properties then
 * look values up by type, so they see imported data only after Initialize has run.
 */
using Assets.Scripts.DataObjectStore;

namespace Assets.Scripts.UI.DiveDetails.Config
{
  public class DiveDetailsConfig
  {
    public const string DiveLogConfigResource = "DiveDetailsConfig";
    public static readonly string[] AssetArray = {DiveLogConfigResource};
    
    private static readonly DataObjectStore.DataObjectStore DataObjectStore = new DataObjectStore.DataObjectStore();

    public static void Initialize()
    {
      DataObjectStore
        .Initialize(new ScriptableObjectDataImporter(AssetArray))
        .Import();
    }

    public static float MobileSnapToFieldOffset => DataObjectStore.Get<float>(); 
    /// <summary>
    /// Reads the store's int entry; the int widens to float in the return.
    /// </summary>
    public static float MobileSnapToMinimumDifferenceToMove => DataObjectStore.Get<int>();
  }
}
