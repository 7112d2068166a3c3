/*
 * Keeps a per-device list of manifest records from the dive computer, filters it, and turns it
 * into the list of dives a user can pick to download. LoadManifestRecordsToAgent fills the agent's
 * ManifestCache from the saved manifest file, and it must run before RetrieveManifest so the
 * refresh knows which records it already holds. StartDownloadManifestProcess downloads records
 * newer than the cache head, puts them in front of the cache, and saves the whole cache to disk.
 * It then drops records from the first overlapping dive onward and wraps the rest in DTOs that are
 * flagged when a matching dive log exists. DisplayManifest and FilterManifestSelectionForDownload
 * then map the user's checkbox choices back to records by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.DataModels.Variable_Classes;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using DiveLogModels;
using QuabeRix.Modules.DiveComputer.Controllers.DiveComputerAgent;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using QuabeRix.Modules.DiveComputer.Persistence;
using CalraTo;

namespace QuabeRix.Modules.DiveComputer.Controllers.ManifestLib
{
    public static class DiveManifestDownloadUtil
    {
        /// <summary>
        /// When true, FilterOutTestDivesForAutoDownload returns its input list as is, so records
        /// with DiveNumber 0 are kept.
        /// </summary>
        public static bool AllowAutoTestDiveDownloads = false;
        public static bool AllowTestDiveInList = false;
        /// <summary>
        /// Date pattern for the checkbox label: month, day, then four-digit year, separated by
        /// hyphens.
        /// </summary>
        public const string TO_STRING_FORMAT = "MM-dd-yyyy";

        public static void LoadManifestRecordsToAgent(DCDeviceAgent dcAgent)
        {
            CachedLinkedDevice device = dcAgent.CachedLinkedDevice;
            // A serial of UInt32.MaxValue skips the file read, so the cache is left empty and the
            // next refresh treats every downloaded record as new.
            if (IsDevSerialNumber(device))
            {
                dcAgent.ManifestCache.Clear();
                return;
            }
            // The serial is written as uppercase hex ("X2"), which must match the key used when
            // the file is written in RefreshManifestCache, or the saved manifest is never found.
            ManifestRecordParsers.ManifestRecord[] manifestRecords = ManifestSaver.ReadManifestFile(dcAgent.CachedLinkedDevice.DeviceName, device.SerialNumber.ToString("X2"));
            // The cache is replaced, not merged, so a second call does not duplicate records.
            dcAgent.ManifestCache.Clear();
            dcAgent.ManifestCache.AddRange(manifestRecords);

        }

        private static bool IsDevSerialNumber(CachedLinkedDevice cachedLinkedDevice)
        {
            return UInt32.MaxValue == cachedLinkedDevice.SerialNumber;
        }

        public static async Task<List<ManifestRecordDto>> StartDownloadManifestProcess(DCDeviceAgent dcAgent, Func<List<ManifestRecordDto>, List<ManifestRecordDto>> filterFunc)
        {
            var manifestList = await RetrieveManifest(dcAgent);
            // When the refresh fails, RetrieveManifest returns null; FilterOutOverlappedDives
            // turns null into an empty list, so this method returns an empty list.
            manifestList = FilterOutOverlappedDives(manifestList);

            if (manifestList == null || !manifestList.Any())
            {
                return new List<ManifestRecordDto>();
            }

            List<ManifestRecordDto> manifestRecords = ConvertManifestRecordsToManifestDTOs(manifestList, dcAgent);

            // The caller decides the final subset here, for example
            // FilterPreviouslyDownloadedDives to hide dives that already have logs.
            return filterFunc.Invoke(manifestRecords);
        }

        public static async Task<List<ManifestRecordParsers.ManifestRecord>> RetrieveManifest(DCDeviceAgent dcAgent)
        {
            var refreshedResult = await RefreshManifestCache(dcAgent);

            // Communicator and parser failures are both sent to the relay, but the method still
            // returns ManifestList, which is null after either failure.
            if ((refreshedResult.DiveComputerResponse.ErrorCode > 0))
            {
                dcAgent.ConnectionRelay.ReportDiveComputerResponse(refreshedResult.DiveComputerResponse);
            }

            if (refreshedResult.ParserResult != null && refreshedResult.ParserResult.ResultCode != ManifestParser.ManifestParserResult.ResultCodes.ParseOk)
            {
                dcAgent.ConnectionRelay.ReportDiveComputerResponse(refreshedResult.ParserResult);
            }
            return refreshedResult.ManifestList;
        }

        private static async Task<ManifestResult> RefreshManifestCache(DCDeviceAgent dcAgent)
        {
            var manifestResult = new ManifestResult();

            var newItemsToAdd = new List<ManifestRecordParsers.ManifestRecord>();
            // Index 0 holds the newest cached record, because new records are always inserted at
            // the front. An empty cache uses 0, so every downloaded record counts as new unless
            // one has StartTime 0.
            uint lastCachedStartTime = dcAgent.ManifestCache.Any() ? dcAgent.ManifestCache[0].StartTime : 0;

            bool doDownload = true;
            // Each pass sends a new GetManifestAsync request and collects that response's records
            // up to the cached start time.
            while(doDownload)
            {
                manifestResult.DiveComputerResponse = await dcAgent.ConnectedDevice.Communicator.GetManifestAsync();
                if (!manifestResult.DiveComputerResponse.Success)
                {
                    // An early return leaves ManifestList null, skips the file write and leaves
                    // the cache unchanged; records gathered in earlier passes are discarded.
                    return manifestResult;
                }

                var parser = new ManifestParser(manifestResult.DiveComputerResponse.Data);
                var parsedManifest = parser.GetManifestRecords();
                manifestResult.ParserResult = parsedManifest;
                if (parsedManifest.ResultCode != ManifestParser.ManifestParserResult.ResultCodes.ParseOk)
                {
                    return manifestResult;
                }

                var manifestRecords = manifestResult.ParserResult.ManifestRecords;
                var recordsBeforeCacheStart = GetManifestRecordsUpToStartTime(manifestRecords, lastCachedStartTime);
                newItemsToAdd.AddRange(recordsBeforeCacheStart);

                bool hasMaxRecords = manifestRecords.Length == 48;
                bool cacheStartTimeInList = IsStartTimeInList(manifestRecords, lastCachedStartTime);
                // Another request is made only when the response holds exactly 48 records and none
                // matches the cached start time. For example, 48 records without a match means ask
                // again; 48 with a match, or 30 records, ends the loop.
                doDownload = hasMaxRecords && !cacheStartTimeInList;
            }

            //Cache Results
            dcAgent.ManifestCache.InsertRange(0, newItemsToAdd);
            // ManifestList refers to the agent's own cache list, so later changes to either are
            // seen in both.
            manifestResult.ManifestList = dcAgent.ManifestCache;

            ManifestSaver.WriteManifestFileToActiveUserFolder(dcAgent.CachedLinkedDevice.DeviceName, dcAgent.CachedLinkedDevice.SerialNumber.ToString("X2"), manifestResult.ManifestList.ToArray());
            return manifestResult;
        }

        public static bool IsStartTimeInList(ManifestRecordParsers.ManifestRecord[] manifestRecords,uint startTime)
        {
            return manifestRecords.Any(record => record.StartTime == startTime);
        }

        public static ManifestRecordParsers.ManifestRecord[] GetManifestRecordsUpToStartTime(ManifestRecordParsers.ManifestRecord[] manifestRecords, uint startTime)
        {
            // Takes records in order until the first one whose StartTime equals startTime,
            // excluding it. If there is no match, all records are returned.
            return manifestRecords.TakeWhile(record => record.StartTime != startTime).ToArray();
        }

        public static void DisplayManifest(List<ManifestRecordDto> manifestRecords, Action<List<ManifestRecordParsers.ManifestRecord>> onSelectedDivesSelectedConfirmAction, Action onDismissedAction)
        {
            if (manifestRecords==null || manifestRecords.Count <= 0)
            {
                DiveComputerDialogues.ShowNoNewDivesToDownload();
            }
            else
            {
                // The sort order matters: the labels and the DTO list are passed in the same
                // order, so the checkbox index i refers to sortedManifestRecords[i].
                // FilterManifestSelectionForDownload relies on that same index order.
                var sortedManifestRecords = manifestRecords.OrderByDescending(x => x.ManifestRecord.StartTime).ToList();
                DiveComputerDialogues.ShowAvailableDives(sortedManifestRecords.Select(x => GetManifestCheckboxDisplayString(x.ManifestRecord)).ToArray(), sortedManifestRecords, onSelectedDivesSelectedConfirmAction, onDismissedAction);
            }
        }

        public static string GetManifestCheckboxDisplayString(ManifestRecordParsers.ManifestRecord manifestRecord)
        {
            var diveNumber = manifestRecord.DiveNumber;
            string diveTimestamp = DateTime.Now.FromUnixTimeStamp(manifestRecord.StartTime).ToString(TO_STRING_FORMAT);
            string maxDepth = Assets.Scripts.Utility.UnitFormatter.FormatDepth((float)manifestRecord.MaxDepth, manifestRecord.UnitSystem, (int)Settings.LengthUnit, "#.0");
            // The label is the localized dive-number text, the dive number, the start date, the
            // depth formatted with "#.0" in the user's length unit, and a readable duration in
            // parentheses.
            return $"{I2.Loc.ScriptLocalization.dive_details.dive_number} {diveNumber} {diveTimestamp} {maxDepth} ({Assets.Scripts.Utility.UnitFormatter.FriendlyTimeFromSeconds((int)manifestRecord.DiveTimeInSeconds)})";
        }

        public static List<ManifestRecordParsers.ManifestRecord> FilterManifestSelectionForDownload(bool[] selectedIndices, List<ManifestRecordDto> manifestRecords)
        {
            // selectedIndices must follow the same order as manifestRecords; entries past the end
            // of selectedIndices count as not selected, and extra flags are ignored.
            return manifestRecords.Select(dto => dto.ManifestRecord).Where((t, i) => i < selectedIndices.Length && selectedIndices[i]).ToList();
        }

        public static List<ManifestRecordDto> FilterPreviouslyDownloadedDives(List<ManifestRecordDto> manifestRecords)
        {
            return manifestRecords.Where(dto => !dto.DownloadedPreviously).ToList();
        }

        public static List<ManifestRecordParsers.ManifestRecord> FilterOutTestDivesForAutoDownload(List<ManifestRecordParsers.ManifestRecord> manifestRecords)
        {
            if (AllowAutoTestDiveDownloads) { return manifestRecords; }
            return FilterOutTestDives(manifestRecords);
        }

        public static List<ManifestRecordParsers.ManifestRecord> FilterOutTestDives(List<ManifestRecordParsers.ManifestRecord> manifestRecords)
        {
            // Only records with DiveNumber 0 are removed.
            return manifestRecords.Where(record => record.DiveNumber != 0).ToList();
        }

        private static List<ManifestRecordDto> ConvertManifestRecordsToManifestDTOs(IEnumerable<ManifestRecordParsers.ManifestRecord> manifestRecords, DCDeviceAgent dcAgent)
        {
            return manifestRecords.Select(record => new ManifestRecordDto()
            {
                ManifestRecord = record,
                DownloadedPreviously =
                    IsDiveLogRecordInList(record, dcAgent.CacheInterface.RetrieveDiveLogs()),
                FileName = record.FileLocation
            }).ToList();
        }

        public static List<ManifestRecordParsers.ManifestRecord> FilterOutDownloadedDivesFromList(List<ManifestRecordParsers.ManifestRecord> manifestRecords,List<DiveLog> diveLogs)
        {
            return manifestRecords.Where(record => !IsDiveLogRecordInList(record, diveLogs)).ToList();
        }

        public static List<ManifestRecordParsers.ManifestRecord> GetAlreadyDownloadedDivesFromList(List<ManifestRecordParsers.ManifestRecord> manifestRecords, List<DiveLog> diveLogs)
        {
            return manifestRecords.Where(record => IsDiveLogRecordInList(record, diveLogs)).ToList();
        }
        public static bool IsDiveLogRecordInList(ManifestRecordParsers.ManifestRecord manifestRecord, List<DiveLog> diveLogs)
        {
            // A manifest record counts as downloaded when some log header Timestamp equals its
            // StartTime exactly; no other field is compared.
            return diveLogs.Any(log => log.DiveLogHeader.Timestamp == manifestRecord.StartTime);
        }

        public static List<ManifestRecordParsers.ManifestRecord> FilterOutOverlappedDives(List<ManifestRecordParsers.ManifestRecord> manifestRecords)
        {
            List<ManifestRecordParsers.ManifestRecord> overlappedDives;
            return FilterOutOverlappedDives(manifestRecords, out overlappedDives);
        }

        public static List<ManifestRecordParsers.ManifestRecord> FilterOutOverlappedDives(List<ManifestRecordParsers.ManifestRecord> manifestRecords, out List<ManifestRecordParsers.ManifestRecord> overlappedDives)
        {
            overlappedDives = new List<ManifestRecordParsers.ManifestRecord>();

            // Null becomes a new empty list, while a list of one record is returned as the same
            // instance; in both cases overlappedDives stays empty.
            if (manifestRecords == null || manifestRecords.Count == 0 || manifestRecords.Count == 1) { return manifestRecords ?? new List<ManifestRecordParsers.ManifestRecord>(); }

            //First Dive in list is before all others in time. Get Start and End addresses
            var firstDive = manifestRecords[0];
            var firstDiveStartAddr = firstDive.OpeningRecordAddress;
            // firstDiveEndAddr is never updated, but firstDiveStartAddr moves to each accepted
            // dive's opening address. Each later dive is therefore tested against the range from
            // the last accepted opening address to the first dive's closing address.
            var firstDiveEndAddr = firstDive.ClosingRecordAddress;
            var validDives = new List<ManifestRecordParsers.ManifestRecord>() { firstDive };

            //Iterate the remaining dives in the list. Only add valid dive records.
            for (int i = 1; i < manifestRecords.Count; i++)
            {
                var dive = manifestRecords[i];
                // An end address above the start means the range does not wrap. Otherwise the
                // rollover test is used, which treats the range as going past the top of the
                // address space and back to zero.
                if (firstDiveEndAddr > firstDiveStartAddr)
                {
                    // The first overlap ends the scan, so that dive and every dive after it are
                    // rejected. Example: the first dive covers 100..200 and the next covers
                    // 50..90, so it is accepted and the start becomes 50. A dive at 20..60 then
                    // has 60 inside 50..200 and ends the scan.
                    if (IsDiveOverlapping(firstDiveStartAddr, firstDiveEndAddr, dive)) { break; }
                }
                else if (IsDiveOverlappingRollover(firstDiveStartAddr, firstDiveEndAddr, dive)) { break; }

                firstDiveStartAddr = dive.OpeningRecordAddress;
                validDives.Add(dive);
            }

            // Rejected records are found with List.Contains, so they follow ManifestRecord
            // equality.
            overlappedDives?.AddRange(manifestRecords.Where(record => !validDives.Contains(record)));

            return validDives;
        }

        public static bool IsRangeOverlapping(uint start, uint end, uint recordStart, uint recordEnd)
        {
            // Returns true when either end of the record lies inside the inclusive range [start,
            // end].
            return Between(start, end, recordStart) || Between(start, end, recordEnd);
        }

        public static bool IsDiveOverlapping(uint start, uint end, ManifestRecordParsers.ManifestRecord record)
        {
            return IsRangeOverlapping(start, end, record.OpeningRecordAddress, record.ClosingRecordAddress);
        }

        public static bool IsDiveOverlappingRollover(uint start, uint end, ManifestRecordParsers.ManifestRecord record)
        {
            //Ol' mathselecta to find if range splits rollover
            return !Between(end, start, record.OpeningRecordAddress) || !Between(end, start, record.ClosingRecordAddress) || end == record.OpeningRecordAddress ||
                start == record.ClosingRecordAddress;
        }

        public static bool Between(uint start, uint end, uint value)
        {
            // Inclusive on both ends, and it only gives sensible results when start <= end; a
            // reversed range is false for every value.
            return start <= value && value <= end;
        }
    }

    public class ManifestResult
    {
        /// <summary>
        /// Null when the communicator request or the parse fails.
        /// </summary>
        public List<ManifestRecordParsers.ManifestRecord> ManifestList;
        public QuabeRix.Modules.DiveComputer.DeviceCommunication.Application.DiveComputerResponse<byte[]> DiveComputerResponse;
        public ManifestParser.ManifestParserResult ParserResult;
    }
}
