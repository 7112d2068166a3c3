/*
 * Builds, merges and saves the firmware table, which maps each product name to a FirmwareDataInfo
 * holding its firmware IDs and per-feature values. Tables come from the build file, the live
 * cache, the online JSON and the manifest XML, and MergeFirmwareDataModelDictionaries is the step
 * that joins them. RebuildLiveDataSetWithAllKnownData folds four sources in a fixed order, writes
 * the live cache and raises OnRebuildLiveComplete, which FirmwareDataSupport subscribes to so it
 * can refresh its table. New entries are built through the RequestFirmwareDataModel hook, which
 * FirmwareDataSupport.Startup binds to its own table and which must be bound before
 * CreateFirmwareDataModel runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Newtonsoft.Json;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;
using CalraTo;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.Firmware.FirmwareData
{
    /// <summary>
    /// The shape of the live cache file written by SaveLiveFirmwareDataModel: the table plus the
    /// app version and timestamp that IsFirmwareDataExpired compares against.
    /// </summary>
    public class ClientFirmwareProductData
    {
        public int Version = 3;

        public long LastUpdatedUnixTS;
        public string AppVersion = string.Empty;

        public FirmwareProductSupportData Data = new FirmwareProductSupportData();
    }

    // Platform agnostic firmware data support
    // this class contains the data utility used to load / save / rebuild firmware data
    // NOTE: It assumes that the client will use the json files available that is populated
    // by a server side maintained live json manifest.
    public static class FirmwareDataUtility
    {
        /// <summary>
        /// These are 0 and int.MaxValue, and UNSUPPORTED_VALUE equals the default of the last two
        /// FirmwareDataInfo fields.
        /// </summary>
        public const int SUPPORTED_VALUE = 0;
        public const int UNSUPPORTED_VALUE = 2147483647;

        /// <summary>
        /// The cache age limit in IsFirmwareDataExpired, added to LastUpdatedUnixTS in whatever
        /// units ToLocalUnixTimeStamp returns.
        /// </summary>
        private const int UPDATE_INTERVAL = 3600;

        /// <summary>
        /// A log sink that does nothing by default; ParseJson and GenerateOfflineFirmwareData
        /// report through it, so assign it before those calls to see their output.
        /// </summary>
        public static Action<string> Logger = (msg) => {};

        /// <summary>
        /// sets a Func when populating live data set, to create a data model match
        /// </summary>
        public static Func<string, FirmwareDataInfo> RequestFirmwareDataModel = (fwid) => { return null; };

        /// <summary>
        /// Raised at the end of RebuildLiveDataSetWithAllKnownData with the table that was just
        /// saved.
        /// </summary>
        public static Action<FirmwareProductSupportData> OnRebuildLiveComplete = (data => { });

        /// <summary>
        /// Firmware ID to the data of its product, from the firmware data that FirmwareDataSupport holds.
        /// </summary>
        public static Dictionary<string, FirmwareDataInfo> FWIDProductMap =>
            FirmwareDataSupport.FirmwareData.Values.SelectMany(data => data.FWIDs.Select(fwid => (fwid, data)))
                .GroupBy(pair => pair.fwid).ToDictionary(group => group.Key, group => group.First().data);

        /// <summary>
        /// A null document gives an empty map and therefore an empty table.
        /// </summary>
        public static FirmwareProductSupportData CreateFirmwareDataDictionaryFromXDocument(XDocument document)
        {
            return CreateFirmwareDataDictionary(FirmwareXMLSupport.GetFWIDModelNameMap(document));
        }

        /// <summary>
        /// Turns a FWID-to-product-name map into a table keyed by product name. The first FWID of a
        /// product creates its entry through CreateFirmwareDataModel, and later FWIDs are appended
        /// to that entry. Example: {A:"X", B:"X"} gives one entry X with FWIDs [A, B].
        /// </summary>
        public static FirmwareProductSupportData CreateFirmwareDataDictionary(Dictionary<string, string> map)
        {
            var dataMap = new FirmwareProductSupportData();
            foreach (var modelFWIDMapping in map)
            {
                var dataInfo = CreateFirmwareDataModel(modelFWIDMapping.Key, modelFWIDMapping.Value);

                if (!dataMap.ContainsKey(modelFWIDMapping.Value))
                {
                    dataMap.Add(modelFWIDMapping.Value, dataInfo);
                }
                else
                {
                    // combine FWIDs and set onto dataMap
                    var existing = dataMap[modelFWIDMapping.Value];
                    existing.FWIDs = existing.FWIDs.Append(modelFWIDMapping.Key).Distinct().ToArray();
                    dataMap[modelFWIDMapping.Value] = existing;
                }
            }
            return dataMap;
        }
        
        /// <summary>
        /// Joins two FWID-to-name maps, and dict1 wins on duplicate keys; addedItems holds only the
        /// dict2 pairs whose key dict1 lacked. Example: dict1 {A:X} and dict2 {A:Y, B:Z} give {A:X,
        /// B:Z}, with addedItems {B:Z}.
        /// </summary>
        public static Dictionary<string, string> MergeFirmwareDictionariesFWIDModelName(
            Dictionary<string, string> dict1,
            Dictionary<string, string> dict2,
            out Dictionary<string, string> addedItems)
        {
            var merged = new Dictionary<string, string>();
            addedItems = new Dictionary<string, string>();

            foreach (var kvp in dict1)
            {
                merged[kvp.Key] = kvp.Value;
            }

            foreach (var kvp in dict2)
            {
                if (!merged.ContainsKey(kvp.Key))
                {
                    merged[kvp.Key] = kvp.Value;
                    addedItems[kvp.Key] = kvp.Value;
                }
            }
            return merged;
        }
        
        /// <summary>
        /// Overwrites the live cache file; the version and timestamp stored here are what
        /// IsFirmwareDataExpired later checks.
        /// </summary>
        public static void SaveLiveFirmwareDataModel(FirmwareProductSupportData firmwareDataDictionary)
        {
            var cachedData = new ClientFirmwareProductData()
            {
                AppVersion = Application.version,
                LastUpdatedUnixTS = DateTime.Now.ToLocalUnixTimeStamp(),
                Data = firmwareDataDictionary,
            };
            var firmwareDataJson = JsonConvert.SerializeObject(cachedData, Formatting.Indented);
            File.WriteAllText(FWDataLocation.FirmwareDataFilePathNameLive, firmwareDataJson);
        }

        /// <summary>
        /// Build data is the base, so on a shared product name its fields stay and only the live
        /// cache's FWIDs are unioned in. Products found only in the live cache are added whole.
        /// </summary>
        public static FirmwareProductSupportData GetFirmwareDataCombined()
        {
            var firmwareDataStatic = FWDataFetcher.GetFirmwareDataBuild();
            var firmwareAdditionalInfos = FWDataFetcher.GetFirmwareDataLive();
            var combinedFirmwareData = MergeFirmwareDataModelDictionaries(firmwareDataStatic,
                firmwareAdditionalInfos, out var addedItems);
            return combinedFirmwareData;
        }

        // Updates the online live firmware data and saves to resource json
        public static FirmwareProductSupportData UpdateFirmwareDataLive(FirmwareProductSupportData newMap)
        {
            // The live cache is the base here, so newMap can only add products or FWIDs and never
            // replaces an existing product's other fields. The result is written back as the new
            // cache.
            var mergedDataModel = MergeFirmwareDataModelDictionaries(FWDataFetcher.GetFirmwareDataLive(), newMap,
                out var addedItems);
            SaveLiveFirmwareDataModel(mergedDataModel);
            return mergedDataModel;
        }

        public static bool IsFirmwareDataExpired(ClientFirmwareProductData data)
        {
            // Either condition alone makes the data expired: the stored time plus UPDATE_INTERVAL
            // lies before now, or the saved app version differs from the running one.
            var isExpired = (data.LastUpdatedUnixTS + UPDATE_INTERVAL) < DateTime.Now.ToLocalUnixTimeStamp();
            var isAppVersionOutdated = Application.version != data.AppVersion;
            return (isExpired || isAppVersionOutdated);
        }

        // Rebuilds the live firmware data with the data from the user account,
        // this data does not invoke a refresh of the dive computer firmware,
        // only the data
        public static async Task<FirmwareProductSupportData> RebuildLiveDataSetWithAllKnownData(FirmwareProductSupportData firmwareData)
        {
            // This is getting data from server
            var jsonOnlineFirmwareData = await FWDataFetcher.FetchOnlineFirmwareDataAsync();
            // ParseJson returns an empty table when parsing throws, so a bad download adds nothing
            // and the rebuild still goes on.
            FirmwareProductSupportData onlineFirmwareData = ParseJson(jsonOnlineFirmwareData);

            // Build Firmware Data With Current Static Products
            var buildFirmwareData = FWDataFetcher.GetFirmwareDataBuild();
            // Get Current Handled FirmwareData
            var liveCacheFirmwareData = FWDataFetcher.GetFirmwareDataLive();
            // Drops cached entries whose ProductId is negative before they join the rebuild.
            var liveFilteredFirmwareData = FilterInvalidFirmwareData(liveCacheFirmwareData, out var removedLiveCacheCount);

            // Build all firmware data with build data, add additional data
            var collectiveFirmwareData = RebuildWithArray(new FirmwareProductSupportData[]
            {
                onlineFirmwareData,
                buildFirmwareData,
                liveFilteredFirmwareData,
                firmwareData
            });

            // The array order sets precedence. Online data keeps its fields over build data, build
            // data over the filtered cache, and the caller's table can only add products or FWIDs.
            // The result is saved before listeners are notified.
            SaveLiveFirmwareDataModel(collectiveFirmwareData);

            // Handlers receive the same instance that is returned;
            // FirmwareDataSupport.UpdateSupportData copies its entries into its own table.
            OnRebuildLiveComplete?.Invoke(collectiveFirmwareData);
            
            return collectiveFirmwareData;
        }

        /// <summary>
        /// Copies baseData into a new table, then handles each sourceData key. If the key is
        /// present, the base entry keeps its fields and its FWIDs become the union of both. If it
        /// is absent, the source entry is added and listed in addedItems. Entries are not cloned,
        /// so the base FirmwareDataInfo has its FWIDs replaced in place. Example: base {X:[A]} and
        /// source {X:[B], Y:[C]} give {X:[A,B], Y:[C]} with addedItems holding Y's entry.
        /// </summary>
        public static FirmwareProductSupportData MergeFirmwareDataModelDictionaries(
            FirmwareProductSupportData baseData,
            FirmwareProductSupportData sourceData,
            out FirmwareDataInfo[] addedItems)
        {
            var merged = new FirmwareProductSupportData();
            var added = new List<FirmwareDataInfo>();

            foreach (var kvp in baseData)
            {
                merged[kvp.Key] = kvp.Value;
            }

            foreach (var kvp in sourceData)
            {
                if (merged.ContainsKey(kvp.Key))
                {
                    var fromOne = merged[kvp.Key];
                    var fromTwo = kvp.Value;

                    var mergedFWIDs = fromOne.FWIDs
                        .Union(fromTwo.FWIDs)
                        .Distinct()
                        .ToArray();

                    fromOne.FWIDs = mergedFWIDs;
                    merged[kvp.Key] = fromOne;
                }
                else
                {
                    merged[kvp.Key] = kvp.Value;
                    added.Add(kvp.Value);
                }
            }

            addedItems = added.ToArray();
            return merged;
        }

        /// <summary>
        /// Returns data unchanged if the product name is already a key, even when fwid is new to
        /// it. Otherwise it merges a one-entry table into the live cache and returns that merged
        /// cache.
        /// </summary>
        public static FirmwareProductSupportData AddFirmwareDataLive(FirmwareProductSupportData data, string fwid,
            string productName)
        {
            if (data.ContainsKey(productName))
            {
                return data;
            }
            return UpdateFirmwareDataLive(new FirmwareProductSupportData()
            {
                { productName, CreateFirmwareDataModel(fwid, productName) }
            });
        }


        /// <summary>
        /// Merges the streaming-assets FWID map with one read from the downloaded manifest, and the
        /// local map wins on shared FWIDs. It writes that map back to its source file, builds a
        /// product table from it, merges the current build data in, overwrites the build data file
        /// and returns that file's path.
        /// </summary>
        public static string GenerateOfflineFirmwareData()
        {
            
            var path = FWDataLocation.FirmwareDataFilePathNameBuild;
            Logger("FWIDProductMap file path: "+path);
            var fwModelProductMapFromStreamingAssets = FWDataFetcher.GetFirmwareFWIModelMap();
            Logger($"FWIDProductMap file content count: {fwModelProductMapFromStreamingAssets.Count}");
            
            // This is a blocking download. A parse failure gives null, GetFWIDModelNameMap then
            // returns an empty map, and only the local map is used.
            var manifestXML = FirmwareXMLSupport.ParseManifestXmlDocument(FWXMLFetcher.FetchFirmwareXMLForDiveComputer());

            var fwModelProductNameMap = FirmwareXMLSupport.GetFWIDModelNameMap(manifestXML);

            var firmwareDataBuild = FWDataFetcher.GetFirmwareDataBuild();
            
            Logger($"FWIDProductMap downloaded count: {fwModelProductNameMap.Count}");
            var mergedFWModelProductMapJson = MergeFirmwareDictionariesFWIDModelName(fwModelProductMapFromStreamingAssets, fwModelProductNameMap, out var addedFWModelProdNameSourceData);
            Logger($"FWIDProductMap merged count: {mergedFWModelProductMapJson.Count} added items count: {addedFWModelProdNameSourceData.Count}");
            var mergedFWModelProductMapJsonString = mergedFWModelProductMapJson.ToJson(Formatting.Indented);
            File.WriteAllText(FWDataLocation.FWIDModelMapAbsoluteSource, mergedFWModelProductMapJsonString);
            Logger("FWIDProductMap file written to path: "+path);
            // The table built from the merged map is the base, so its entries keep their fields
            // and the existing build data only adds FWIDs and missing products.
            var combinedData = MergeFirmwareDataModelDictionaries(CreateFirmwareDataDictionary(mergedFWModelProductMapJson), firmwareDataBuild, out var addedItems);
            Logger($"FWIDProductMap added FWID items count: {addedItems.Length}");
            File.WriteAllText(path, combinedData.ToJson(Formatting.Indented));
            
            return path;
        }

        /// <summary>
        /// Asks RequestFirmwareDataModel for the product's template and appends fwid to its FWIDs
        /// without duplicates. An unknown product gets the fallback device entry, with FWIDs set to
        /// just fwid and ProductName set to the requested name. With FirmwareDataSupport's binding
        /// the hook returns the live table's own object, so these edits land on that entry.
        /// </summary>
        private static FirmwareDataInfo CreateFirmwareDataModel(string fwid, string productName)
        {
            var dataModel =RequestFirmwareDataModel?.Invoke(productName);
            if (dataModel != null)
            {
                dataModel.FWIDs = dataModel.FWIDs.Append(fwid).Distinct().ToArray();
                return dataModel;
            }
            // The template is used without a null check, so the "Tordefen Device" entry must
            // resolve or this throws.
            var fallback = RequestFirmwareDataModel?.Invoke("Tordefen Device");
            fallback.FWIDs = new string[]{fwid};
            fallback.ProductName = productName;
            return fallback;
        }

        /// <summary>
        /// Any deserialization exception is logged and turned into an empty table.
        /// </summary>
        public static FirmwareProductSupportData ParseJson(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<FirmwareProductSupportData>(json);

            }
            catch (Exception ex)
            {
                Logger("Exception: " + ex);
                return new FirmwareProductSupportData();
            }
        }

        /// <summary>
        /// Folds the tables left to right, starting from an empty table. For a product name found
        /// in several tables, the earliest keeps its fields and later ones only add FWIDs.
        /// </summary>
        public static FirmwareProductSupportData RebuildWithArray(FirmwareProductSupportData[] firmwareDatas)
        {
            var runningAddedCount = 0;
            var mergedData = new FirmwareProductSupportData();
            for (int i = 0; i < firmwareDatas.Length; i++)
            {
                mergedData = MergeFirmwareDataModelDictionaries(mergedData, firmwareDatas[i], out var addedItems);
                runningAddedCount += addedItems.Length;
            }
            return mergedData;
        }

        /// <summary>
        /// Keeps entries whose ProductId is zero or more and reports the number dropped; the result
        /// is copied into a FirmwareProductSupportData because ToDictionary yields a plain
        /// Dictionary.
        /// </summary>
        private static FirmwareProductSupportData FilterInvalidFirmwareData(FirmwareProductSupportData firmwareData,
            out int removedCount)
        {
            var validFilteredData = firmwareData
                .Where(item => item.Value.ProductId >= 0)
                .ToDictionary(item => item.Key, item => item.Value);

            removedCount = firmwareData.Count - validFilteredData.Count;

            return FirmwareProductSupportData.ToProductMap(validFilteredData);
        }
    }

    /// <summary>
    /// One product's record as serialized in the build and live JSON files; GetByFWID matches
    /// against FWIDs.
    /// </summary>
    public class FirmwareDataInfo
    {
        public string ProductName;
        public int ProductId;
        public string ImageURL;
        public int FWVerSupportsStartImage;
        public int FWVerSupportsStartText;
        public int FWVerSupportsKeepAliveLT;
        public int FWVerSupportsUpdateTime;
        public int FWVerSupportsUpdateUTC;
        public int FWVerSupportsAI;
        public int FWVerSupportsAIEnableButton;
        public int FWVerSupportsTankPressure;
        public int FWVerSupportsSelectiveDiveLog;
        public string[] FWIDs = new string[0];

        /// <summary>
        /// When these are absent from the JSON they keep int.MaxValue, the same as
        /// UNSUPPORTED_VALUE.
        /// </summary>
        public int FWVersSupportUnlockCode = int.MaxValue;
        public int FWVerSentListGateOpened = int.MaxValue;
    }

    /// <summary>
    /// A table keyed by product name, compared case-sensitively with the default comparer.
    /// </summary>
    public class FirmwareProductSupportData : Dictionary<string, FirmwareDataInfo>
    {
        public FirmwareDataInfo GetByModelName(string name)
        {
            // Null or empty names return null; an unknown name also gives null through
            // GetValueOrDefault.
            if (string.IsNullOrEmpty(name))
                return null;
            return this.GetValueOrDefault(name);
        }

        /// <summary>
        /// Scans every entry in turn; the first entry in enumeration order whose FWIDs holds the
        /// exact string wins, and entries with null or empty FWIDs are skipped.
        /// </summary>
        public FirmwareDataInfo GetByFWID(string fwid)
        {
            if (string.IsNullOrEmpty(fwid))
                return null;
            foreach (var firmwareData in this.Values)
            {
                if (firmwareData.FWIDs?.Any() == true &&
                    firmwareData.FWIDs.Contains(fwid))
                    return firmwareData;
            }

            return null;
        }

        public FirmwareDataInfo GetByProductId(int productId)
        {
            // When nothing matches, FirstOrDefault yields a default pair whose Value is null. When
            // ProductIds repeat, the first in enumeration order wins.
            return this.FirstOrDefault(kvp => kvp.Value.ProductId == productId).Value ?? null;
        }

        /// <summary>
        /// Add would throw on a duplicate key, which cannot occur when the source is itself a
        /// dictionary.
        /// </summary>
        public static FirmwareProductSupportData ToProductMap(Dictionary<string,FirmwareDataInfo> data)
        {
            var newData = new FirmwareProductSupportData();
            foreach (var item in data)
            {
                newData.Add(item.Key, item.Value);
            }
            return newData;
        }
    }
}
