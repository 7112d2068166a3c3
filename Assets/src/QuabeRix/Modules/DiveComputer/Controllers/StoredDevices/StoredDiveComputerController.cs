/*
 * Keeps the app's list of linked dive computers. It reads and removes stored entries through
 * StoredDiveComputerService, turns their JSON payload back into CachedLinkedDevice objects, and
 * records a newly connected device by asking it for its model number, language, firmware version
 * and OEM. StoreDiveComputer is the main write path. It decides whether the device is new before
 * upserting it, creates a custom settings model for new devices, raises the static Added or
 * Updated event and then reports the link to analytics. AppSyncGetStoredDiveComputers separately
 * fetches an online record through AppSyncService and hands the result to a callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Sync;
using Assets.Scripts.Utility.UIMapping;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using ExtendedCoreParserUtilities;
using Newtonsoft.Json;
using QuabeRix.Modules.DiveComputer.Controllers.ManifestLib;
using QuabeRix.Modules.DiveComputer.DeviceCommunication.Application;
using Assets.Scripts.Communication.DeviceCommunication.Application;
using QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager;
using QuabeRix.Modules.DiveComputer.Legacy;
using QuabeRix.Modules.DiveComputer.Persistence;
using RalbeVia;
using CalraTo;
using Sre.AppSyncLite;
using UnityEngine;
using service = Assets.Scripts.Sync.AppSyncService;
using Assets.Scripts.Communication.DeviceCommunication.Helpers;
using CachedLinkedDevice = QuabeRix.Modules.DiveComputer.Persistence.CachedLinkedDevice;
using ConnectedOneTimeDevice = QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.ConnectedOneTimeDevice;

namespace QuabeRix.Modules.DiveComputer.Controllers.StoredDevices
{
    public class StoredDiveComputerController
    {
        public const int STOREDC_CODE_FAILEDTOWRITE = 100;
        public const int STOREDC_CODE_UNABLETOGETSERIALNUMBER = 101;
        public const int STOREDC_CODE_UNABLETOGETFWID = 102;

        public const int STOREDC_CODE_UNABLETOGETFWVERSION = 103;
        public const int STOREDC_CODE_UNABLETOGETLANG = 104;
        /// <summary>
        /// These events are static, so they are shared by every controller instance. Added and
        /// Updated carry the full cached device, while Removed carries only the serial number.
        /// </summary>
        public static Action<CachedLinkedDevice> OnStoredDiveComputerUpdated;
        public static Action<CachedLinkedDevice> OnStoredDiveComputerAdded;
        public static Action<long> OnStoredDiveComputerRemoved;

        /// <summary>
        /// Stored entries are looked up by serial number or connection id, and each holds the
        /// device as a JSON string in JsonData.
        /// </summary>
        private StoredDiveComputerService _storedDiveComputerService;
        private CustomDiveComputerService _customDiveComputerService;


        public StoredDiveComputerController(StoredDiveComputerService storedDiveComputerService,
            CustomDiveComputerService customDiveComputerService)
        {
            _storedDiveComputerService = storedDiveComputerService;
            _customDiveComputerService = customDiveComputerService;
        }
        /// <summary>
        /// The identity id is concatenated straight into the GraphQL text, and the query selects
        /// only the id field. The callback gets either the returned record or error details with a
        /// status code.
        /// </summary>
        public void AppSyncGetStoredDiveComputers(string identityId, ServiceCredentials credentials,
            Action<ResponseDto<OnlineStoredDiveComputer>> statusCallback)
        {
            service.InvokeUserAuth<DataResponseOnlineStoredDiveComputer>(
                JsonConvert.SerializeObject(new
                {
                    query =
                        "query getOnlineStoredDiveComputer{ getStoredDiveComputerCache(id :\"" + identityId +
                        "\" ){" +
                        "id } }"
                }), credentials,
                response =>
                {
                    // data starts as an empty object, so on the error path callers still get a
                    // non-null data value. On success it is replaced by whatever the response
                    // held, which may be null.
                    ResponseDto<OnlineStoredDiveComputer>
                        responseDto = new ResponseDto<OnlineStoredDiveComputer>()
                        {
                            data = new OnlineStoredDiveComputer()
                        };

                    // Any exception reading response.data, such as a missing data block, sends
                    // control to the catch. There status 6001 is set first and is overridden with
                    // 6101 and the first server error when the response lists errors.
                    try
                    {
                        responseDto.data = response.data.getOnlineStoredDiveComputer;
                    }
                    catch (Exception ex)
                    {
                        responseDto.message = ex.ToString();
                        responseDto.status = 6001;
                        responseDto.error = new ResponseDto<OnlineStoredDiveComputer>.ErrorResponse()
                        {
                            stack = "",
                            message = ex.ToString()
                        };
                        if (response.errors.Length>0)
                        {
                            service.Error firstError = response.errors[0];
                            responseDto.message = firstError.message;
                            responseDto.status = 6101;
                            responseDto.error = new ResponseDto<OnlineStoredDiveComputer>.ErrorResponse()
                            {
                                stack = firstError.path,
                                message = firstError.message
                            };
                        }
                    }

                    statusCallback(responseDto);
                });
        }
        /// <summary>
        /// The JsonProperty attribute maps the server's getStoredDiveComputerCache key onto this
        /// field.
        /// </summary>
        public class DataResponseOnlineStoredDiveComputer
        {
            [JsonProperty("getStoredDiveComputerCache")]
            public OnlineStoredDiveComputer getOnlineStoredDiveComputer;
        }

        public class OnlineStoredDiveComputer
        {
            public string id;
            public DateTime LastModifiedDateTime;
            public string[] json;
        }
        public StoredDiveComputer[] GetStoredDiveComputers()
        {
            return _storedDiveComputerService.GetAll().ToArray();
        }

        /// <summary>
        /// Each stored entry is fetched again by serial number and deserialized. An entry whose
        /// JSON fails to parse shows up as a null element, so the array length still matches the
        /// stored count.
        /// </summary>
        public CachedLinkedDevice[] GetCachedLinkedDevices()
        {
            return GetStoredDiveComputers().Select(computer => GetCachedDeviceBySerialNumber(computer.SerialNumber))
                .ToArray();
        }

        /// <summary>
        /// The entry is removed before the event fires, so listeners that query the service no
        /// longer find it.
        /// </summary>
        public void RemoveDiveComputer(long serialNumber)
        {
            _storedDiveComputerService.Remove(serialNumber);
            OnStoredDiveComputerRemoved?.Invoke(serialNumber);
        }

        /// <summary>
        /// Returns null both when no entry matches the connection id and when its JsonData cannot
        /// be deserialized. Each case is traced to the log.
        /// </summary>
        public CachedLinkedDevice GetCachedDeviceByDeviceId(string deviceId)
        {
            var storedDiveComputer = _storedDiveComputerService.GetByConnectionId(deviceId);
            if (storedDiveComputer == null)
            {
                LogManager.Trace($"StoreDiveComputerController: StoredDevice [{deviceId}] not available");
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<CachedLinkedDevice>(storedDiveComputer.JsonData);
            }
            catch (Exception e)
            {
                LogManager.Trace(
                    $"Unable to parse json cache linked device [{storedDiveComputer.JsonData}] \n{e}");
            }

            return null;
        }

        /// <summary>
        /// Works like the connection-id lookup but keyed by serial number, and it logs nothing when
        /// the serial is absent.
        /// </summary>
        public CachedLinkedDevice GetCachedDeviceBySerialNumber(long serialLong)
        {
            var storedDiveComputer = _storedDiveComputerService.GetBySerialNumber(serialLong);
            if (storedDiveComputer == null)
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<CachedLinkedDevice>(storedDiveComputer.JsonData);
            }
            catch (Exception e)
            {
                LogManager.Trace(
                    $"Unable to parse json cache linked device [{storedDiveComputer.JsonData}] \n{e}");
            }

            return null;
        }

        /// <summary>
        /// The device is queried one step at a time, with WaitForUpdate awaited between steps. A
        /// failed language or firmware-version query returns that device response unchanged, before
        /// anything is stored. A missing model number or OEM falls back to an empty string or 0 and
        /// does not stop the store.
        /// </summary>
        public async Task<IResponseDTO> StoreDiveComputer(ConnectedOneTimeDevice device, uint serialNumber, string fwid)
        {
            string modelNumberAscii = await GetModelNumberAsciiAsync(device);

            await new WaitForUpdate();

            // The language for code 0 is kept when the device does not support the language
            // command.
            string firmwareLanguage = FirmwareLanguage.FromInt(0);

            if (device.Communicator.SupportsCommand(nameof(device.Communicator.GetCurrentFirmwareLanguageAsync)))
            {
                DiveComputerResponse<int> languageResult =
                    await device.Communicator.GetCurrentFirmwareLanguageAsync();
                if (languageResult.Success)
                {
                    UnityEngine.Debug.Log(
                        $"StoredDiveComputer.Store: Language int is {languageResult.Data}");
                    firmwareLanguage = FirmwareLanguage.FromInt(languageResult.Data);
                }
                else
                {
                    UnityEngine.Debug.Log(
                        $"fwidResult result {ObjectExtensions.ToJson(languageResult, Formatting.Indented)}");
                    return languageResult;
                }
            }

            await new WaitForUpdate();

            DiveComputerResponse<string> firmwareVersionStringResult =
                await device.Communicator.GetCurrentFirmwareVersionStringAsync();
            if (!firmwareVersionStringResult.Success)
            {
                UnityEngine.Debug.Log(string.Concat("firmwareVersionStringResult ",
                    ObjectExtensions.ToJson(firmwareVersionStringResult, Formatting.Indented)));
                return firmwareVersionStringResult;
            }

            // The version string is split on spaces. For example, "1.2.3 beta" gives "1.2.3" to
            // parse as the version and "beta" as the firmware type. A string with no space leaves
            // the firmware type empty.
            string[] variants = firmwareVersionStringResult.Data.Split(' ');

            string firmwareType = variants.Length > 1 ? variants[1] : "";

            int version = FirmwareHelper.DCFirmwareVersionStringFormatToInt(variants[0]);

            int oem = await GetOemAsync(device);

            await new WaitForUpdate();

            // When the model-number lookup yields the literal "Tordefen Device", the FWID is tried
            // next. If that throws or also yields the same literal, the broadcast name is used.
            string modelName = DiveLogProductUtil.GetModelNameFromModelNumber(modelNumberAscii);

            if (modelName == "Tordefen Device")
            {
                try
                {
                    modelName = fwid.GetModelNameFromFWID();
                }
                catch (Exception e)
                {
                    modelName = device.BroadcastName;
                    UnityEngine.Debug.Log($"Unable to get model name from fwid {fwid} \n{e}");
                }

                if (modelName == "Tordefen Device")
                    modelName = device.BroadcastName;
            }

            // LastSeen is stamped with local DateTime.Now. SortByLastSeen later parses it back out
            // of the stored JSON to order devices.
            var cachedLinkedDevice = new CachedLinkedDevice()
            {
                BroadcastName = device.BroadcastName,
                SerialNumber = serialNumber,
                FWID = fwid,
                DeviceID = device.DeviceId,
                DeviceName = modelName,
                FirmwareLanguage = firmwareLanguage,
                FirmwareVersion = version,
                ConnectionType = device.ConnectionType,
                OEM = oem,
                FirmwareType = firmwareType,
                ModelNumberAscii = modelNumberAscii,
                LastSeen = DateTime.Now
            };

            // The new-device check must run before Upsert. Once the entry exists its serial is
            // found, and every device would count as already known.
            bool isFirstTime = IsNewComputer(serialNumber);
            _storedDiveComputerService.Upsert(cachedLinkedDevice, device.DeviceId);

            // Only a first link creates a CustomDiveComputerModel. The model is stored under the
            // device's serial number, and the Added event fires instead of Updated.
            if (isFirstTime)
            {
                CustomDiveComputerModel customModel = new CustomDiveComputerModel();
                // Auto-connect and auto-download as its connection type gives them (LE only), stored before the agent is made.
                ConnectionUtility.ConnectionUtil.ConfigureBluetoothMode(new DiveComputerAgent.DCDeviceAgent(cachedLinkedDevice, customModel, null));
                _customDiveComputerService.AddOrUpdate(cachedLinkedDevice.SerialNumber,
                    customModel);
                OnStoredDiveComputerAdded?.Invoke(cachedLinkedDevice);
            }
            else
            {
                OnStoredDiveComputerUpdated?.Invoke(cachedLinkedDevice);
            }

            // Analytics is reported after the listeners run and only on the success path, since
            // the failure paths return earlier.
            ReportBluetoothConnectToAnalytics(isFirstTime, cachedLinkedDevice);

            return new StoredDCResponse()
            {
                Success = true
            };
        }

        /// <summary>
        /// The event is Added for a first link and Connected otherwise. The manifest count is
        /// looked up by device name and by the serial formatted as uppercase hex padded to two
        /// digits, so serial 10 becomes "0A" and 255 becomes "FF".
        /// </summary>
        private static void ReportBluetoothConnectToAnalytics(bool firstTime,
            CachedLinkedDevice cachedLinkedDevice)
        {
            int type = firstTime ? (int)BluetoothEvents.Added : (int)BluetoothEvents.Connected;
            int manifestCount = ManifestSaver.GetManifestRecordCount(cachedLinkedDevice.DeviceName,
                cachedLinkedDevice.SerialNumber.ToString("X2"));

            AppBehaviourAnalyticsTracker.RegisterBluetoothEvent((BluetoothEvents)type, cachedLinkedDevice, false,
                manifestCount);
        }

        /// <summary>
        /// Returns an empty string when the communicator lacks the command or the query fails. That
        /// empty value then goes into the model-name lookup.
        /// </summary>
        private static async Task<string> GetModelNumberAsciiAsync(ConnectedOneTimeDevice device)
        {
            await new WaitForUpdate();

            if (!device.Communicator.SupportsCommand(nameof(device.Communicator.GetModelNumberAsciiAsync)))
            {
                return string.Empty;
            }

            var result = await device.Communicator.GetModelNumberAsciiAsync();
            if (result.Success)
            {
                return result.Data;
            }

            Debug.Log($"No model number found");
            return string.Empty;
        }

        /// <summary>
        /// Reports 0 as the OEM both when the command is unsupported and when the query fails, so
        /// callers cannot tell the two apart.
        /// </summary>
        private static async Task<int> GetOemAsync(ConnectedOneTimeDevice device)
        {
            if (!device.Communicator.SupportsCommand(nameof(device.Communicator.GetOEMAsync)))
            {
                return 0;
            }

            DiveComputerResponse<int> result = await device.Communicator.GetOEMAsync();

            return result.Success
                ? result.Data
                : 0;
        }

        /// <summary>
        /// Scans every stored entry linearly and returns true only when none has this serial
        /// number.
        /// </summary>
        private bool IsNewComputer(long serialNumber)
        {
            return Array.FindIndex(_storedDiveComputerService.GetAll().ToArray(), x => x.SerialNumber == serialNumber) <
                   0;
        }

        /// <summary>
        /// Picks the entry with the newest LastSeen. It returns null when nothing is stored, and
        /// also when that entry's JSON cannot be deserialized.
        /// </summary>
        public CachedLinkedDevice GetLastConnectedDiveComputer()
        {
            StoredDiveComputer[] storedDiveComputers = SortByLastSeen(_storedDiveComputerService.GetAll().ToArray());
            {
                if (storedDiveComputers.Length > 0)
                {
                    StoredDiveComputer diveComputer = storedDiveComputers[0];
                    return GetCachedDeviceBySerialNumber(diveComputer.SerialNumber);
                }
            }

            return null;
        }

        /// <summary>
        /// The comparer reads LastSeen out of each entry's JSON on every comparison.
        /// DateTime.Compare(b, a) reverses the natural order, so the newest device comes first. The
        /// entries are sorted in a copied list, so the caller's array keeps its order.
        /// </summary>
        public static StoredDiveComputer[] SortByLastSeen(StoredDiveComputer[] storedDiveComputers)
        {
            var storedDiveComputersList = storedDiveComputers.ToList();
            storedDiveComputersList.Sort((comA, comB) =>
            {
                var a = DateTime.Parse(comA.JsonData.GetValueFromJson("LastSeen"));
                var b = DateTime.Parse(comB.JsonData.GetValueFromJson("LastSeen"));
                return DateTime.Compare(b, a);
            });

            return storedDiveComputersList.ToArray();
        }

        /// <summary>
        /// Upserts keyed by the device's own DeviceID, without raising any stored-computer event or
        /// analytics report.
        /// </summary>
        public void SaveCachedLinkedDevice(CachedLinkedDevice cachedLinkedDevice)
        {
            _storedDiveComputerService.Upsert(cachedLinkedDevice, cachedLinkedDevice.DeviceID);
        }
    }
}
