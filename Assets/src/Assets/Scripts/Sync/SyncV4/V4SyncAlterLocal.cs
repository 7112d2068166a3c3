/*
 * Applies a sync plan held in SyncProcessContext to local storage in four stages that always run
 * in the same order: dive details, dive logs, log data rows, then deletes. Each stage returns null
 * on success or a LocalSyncV3Report with a failure reason, and the first non-null report ends the
 * run. Dive logs and details are fetched in batches of DOWNLOAD_WRITE_BATCHSIZE ids. Ids the cloud
 * leaves unprocessed are requested again, up to five more times. The stages read their work lists
 * from the context and overwrite its per-batch lists. They also append to its DirtyDiveIds and
 * MergeReports, so the context carries the state between steps.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using CalraTo;
using Assets.Scripts.Communication.Cloud;
using Assets.Scripts.Sync.SyncV3;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.UI;
using Assets.Scripts.Analytics;
using Assets.Scripts.Utility;
using Assets.Scripts.Persistence;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using Assets.Scripts.DiveLogs.Utils.Gases;
using SQLiteException = SQLite.SQLiteException;

namespace Assets.Scripts.Sync.SyncV4
{
    using DiveLog = DiveLog.DataModel.DiveLog;
	public static class V4SyncAlterLocal
	{
		/// <summary>
		/// A stage failure returns that stage's report unchanged, so later stages never run, while
		/// anything earlier stages or batches already wrote stays written. NotifyProgress receives
		/// the context, a current value, a total and a label key.
		/// </summary>
		public static async Task<LocalSyncV3Report> AlterLocal(SyncProcessContext context, Action<SyncProcessContext, float, float, string> NotifyProgress)
		{
			SyncDiagnosticUtil.Log("V4Sync proceed to AlterLocal work");

			var watchTotal = new TaggedStopWatch("AlterLocal.Total");
			watchTotal.Start();

			SyncDiagnosticUtil.Log("\n\n DownloadAndWriteDiveDetails ------------------", context);
			var detailResult = await DownloadAndWriteDiveDetails(context, NotifyProgress);
			if (detailResult != null)
			{
				return detailResult;
			}

			SyncDiagnosticUtil.Log("\n\n DownloadAndWriteDiveLogs ------------------", context);
			var diveLogResult = await DownloadAndWriteDiveLogs(context, NotifyProgress);
			if (diveLogResult != null)
			{
				return diveLogResult;
			}

			SyncDiagnosticUtil.Log("\n\n DownloadAndWriteLogDataTable ------------------", context);
			var logDataResult = await DownloadAndWriteLogDataTable(context, NotifyProgress);
			if (logDataResult != null)
			{
				return logDataResult;
			}

			SyncDiagnosticUtil.Log("\n\n AlterWriteDeletes ------------------", context);
			var deleteResult = AlterLocalWriteDeletes(context);
			if (deleteResult != null)
			{
				return deleteResult;
			}

			SyncDiagnosticUtil.Log("\n\n Alter Local Complete ------------------", context);

			watchTotal.Stop();
			SyncDiagnosticUtil.Log(watchTotal.FormattedElapsed(), context);

			// DiveLogMetas is reassigned on every batch in DownloadAndWriteDiveLogs, so here it
			// holds the culled metas of the last batch, or whatever it held before if no dive logs
			// were downloaded.
			var report = new LocalSyncV3Report()
			{
				DiveLogsChanged = context.ToInsertAndUpdateResource.DiveLogMetas,
				DetailsChanged = context.ToDownloadResource.DetailsMetas,
				DeletesChanged = context.ToInsertAndUpdateResource.DeletesMetas,
				LogDataChanged = context.LogDataListToDownload,
			};

			return report; // success path
		}

		/// <summary>
		/// Tags for the diagnostic stopwatches of the dive log stage; they only label timing
		/// output.
		/// </summary>
		const string SW_NAME_DL_TOTAL = "DownloadAndWriteDiveLogTable_TOTAL";
		const string SW_NAME_DL_DOWNLOAD = "DownloadAndWriteDiveLogTable_DOWNLOAD_BATCH";
		const string SW_NAME_DL_DOWNLOAD_SECONDPASS = "DownloadAndWriteDiveLogTable_DOWNLOAD_BATCH_SECONDPASS";
		const string SW_NAME_DL_WRITE = "DownloadAndWriteLogDiveLog_BATCH";

		const int DOWNLOAD_WRITE_BATCHSIZE = 80; // attempted 100 and it works, too risky to have a lot of divelogs per batch, safe but very slow batchsize 1

		/// <summary>
		/// For each batch it downloads logs by id, retries the ids the cloud left unprocessed, and
		/// keeps only the metas and logs whose ids match on both sides. It stores those in
		/// ToInsertAndUpdateResource and writes them before moving to the next batch. It returns
		/// null after all batches succeed, or the first failure report.
		/// </summary>
		private static async Task<LocalSyncV3Report> DownloadAndWriteDiveLogs(SyncProcessContext context, Action<SyncProcessContext, float, float, string> NotifyProgress)
		{

			SyncDiagnosticUtil.Log("Running: DownloadAndWriteDiveLogs");

			var watchTotal = new TaggedStopWatch(SW_NAME_DL_TOTAL);
			var watchDownload = new TaggedStopWatch(SW_NAME_DL_DOWNLOAD);
			var watchDownloadSecondPass = new TaggedStopWatch(SW_NAME_DL_DOWNLOAD_SECONDPASS);
			var watchWrite = new TaggedStopWatch(SW_NAME_DL_WRITE);

			watchTotal.Start();

			ISyncCloudService cloudService = context.CloudService;

			List<SyncV3Metadata> diveLogsToDownload = context.ToDownloadResource.DiveLogMetas;
			int count = 0;
			int batchSize = DOWNLOAD_WRITE_BATCHSIZE;

			while (count < diveLogsToDownload.Count)
			{

				context.ProgressProviderState = ProgressProviderState.DOWNLOAD_DATA;
				NotifyProgress.Invoke(context, 0, 1, "CloudSyncable:Receive:");

				// count advances by the full batchSize even on a short last batch, which only ends
				// the loop: with 170 metas the batches hold 80, 80 and 10 items and count goes 80,
				// 160, 240.
				List<SyncV3Metadata> ids = diveLogsToDownload.Skip(count).Take(batchSize).ToList();

				SyncDiagnosticUtil.Log($"Batch DownloadAndWriteDiveLogs [{count}-{count + ids.Count} / {diveLogsToDownload.Count}]", context);

				count += batchSize;

				SyncDiagnosticUtil.Log("First pass download for dive logs Task.WhenAll");
				watchDownload.Start();
				var retrieveDiveLogsTask = cloudService.GetDiveLogsByIdsAsync(ids.Select((metadata) => { return metadata.Id; }).ToList());

				// With ConfigureAwait(false) the rest of this method, including the NotifyProgress
				// calls on later batches, may continue on a thread-pool thread rather than the
				// caller's context.
				await Task.WhenAll(retrieveDiveLogsTask).ConfigureAwait(false);
				SyncDiagnosticUtil.Log(watchDownload.FormattedElapsed(), context);

				//We need to capture error messages and process the download results for each task - this is best done serially because of the nature of asynchronous tasks.

				SyncFailureReason failure = null;
				var countDiveLogsResult = retrieveDiveLogsTask.Result;
				// Only a positive ErrorCode aborts here; zero or negative codes fall through to
				// the retry pass.
				if (countDiveLogsResult.ErrorCode > 0)
				{
					failure = new SyncFailureReason
					{
						Code = countDiveLogsResult.ErrorCode,
						DeveloperMessage = countDiveLogsResult.FailureMessage
					};
				}

				if (failure != null)
				{
					LocalSyncV3Report report = new LocalSyncV3Report()
					{
						DiveLogFailureReason = new SyncFailureReason() { Code = failure.Code, DeveloperMessage = failure.DeveloperMessage }
					};

					return report;
				}

				SyncDiagnosticUtil.Log("Second Pass PerformSecondPassGetDiveLogsByIds");
				watchDownloadSecondPass.Start();
				// Only the ids the first reply reported as unprocessed are retried; the first
				// pass's logs are kept in countDiveLogsResult.
				var secondPassResult = await PerformSecondPassGetDiveLogsByIds(countDiveLogsResult.UnprocessedIds, cloudService).ConfigureAwait(false);
				SyncDiagnosticUtil.Log(watchDownloadSecondPass.FormattedElapsed(), context);

				// A retry error aborts the whole stage, dropping this batch's downloaded logs;
				// batches written in earlier iterations remain in the database.
				if (secondPassResult.ErrorCode > 0)
				{
					LocalSyncV3Report report = new LocalSyncV3Report
					{
						DiveLogFailureReason = new SyncFailureReason { Code = secondPassResult.ErrorCode, DeveloperMessage = secondPassResult.FailureMessage },
					};

					return report;
				}

				// Retried logs come first, then first-pass logs; order does not matter because
				// AlterLocalWriteInsertLogs re-sorts by id.
				var total = new List<DiveLog>();
				total.AddRange(secondPassResult.DiveLogs);
				total.AddRange(retrieveDiveLogsTask.Result.DiveLogs);

				SyncDiagnosticUtil.Log("Second Pass prepare meta data for processing");
				// Both sides are reduced to the ids they share: metas A, B, C with logs A, C, D
				// leave metas A, C and logs A, C, and B and D are logged as missing.
				var metasThatHaveLogs = CullMetaWithMissingDiveLogs(ids, total.Select((x) => { return DiveLogSerialNumberUtil.GetDiveID(x); }).ToList());
				var logsThatHaveMetas = CullDiveLogsWithMissingMeta(total, metasThatHaveLogs.Select((metadata) => { return metadata.Id; }).ToList());

				if (ids.Count != metasThatHaveLogs.Count)
				{
					LogManager.Trace($"Warning, only inserting {metasThatHaveLogs.Count} of {ids.Count} metas (indicates missing dive logs)", LogManager.LOGLEVEL.ERROR);
				}

				if(total.Count != metasThatHaveLogs.Count)
				{
					LogManager.Trace($"Warning, only inserting {logsThatHaveMetas.Count} of {total.Count} divelogs (indicates missing metas)", LogManager.LOGLEVEL.ERROR);
				}

				// These lists are replaced, not appended, on each batch, so the writer only ever
				// sees the current batch.
				context.ToInsertAndUpdateResource.DiveLogMetas = metasThatHaveLogs;
				context.ToInsertAndUpdateResource.DiveLogs = logsThatHaveMetas;

				SyncDiagnosticUtil.Log("AlterLocalWriteInsertLogs", context);
				watchWrite.Start();

				// Passes every id of the batch, including culled ones; the writer filters the
				// context lists by these ids, so culled ids simply match nothing.
				var ids_list = ids.Select((x) => { return x.Id; }).ToList();

				var writeResult = await AlterLocalWriteInsertLogs(context, ids_list, NotifyProgress);

				if(writeResult != null)
				{
					return writeResult;
				}

				SyncDiagnosticUtil.Log(watchWrite.FormattedElapsed(), context);
			}//end of while loop -- 

			watchTotal.Stop();
			SyncDiagnosticUtil.Log(watchTotal.FormattedElapsed(), context);

			return null;
		}

		/// <summary>
		/// Makes up to five requests, each asking only for the ids the previous reply left
		/// unprocessed. It stops early on any nonzero error code or when nothing is left. It
		/// returns the logs gathered from successful replies, the last reply's error code and
		/// message, and the ids still unprocessed. If the tries run out with ids left, ErrorCode
		/// can still be 0; the dive log caller checks only ErrorCode, so those ids end up culled as
		/// metas without logs.
		/// </summary>
		private static async Task<GetDiveLogsByIdsResult> PerformSecondPassGetDiveLogsByIds(List<string> unprocessedDiveLogIds, ISyncCloudService cloudService)
		{
			int maxTries = 5;

			GetDiveLogsByIdsResult totalResult = new GetDiveLogsByIdsResult()
			{
				DiveLogs = new List<DiveLog>(),
				UnprocessedIds = unprocessedDiveLogIds,
				ErrorCode = 0
			};

			LogManager.Trace($"unprocessedDiveLogIds: {totalResult.UnprocessedIds.Count}", LogManager.LOGLEVEL.VERBOSE);

			while (totalResult.ErrorCode == 0 && maxTries > 0 && totalResult.UnprocessedIds.Count > 0)
			{
				--maxTries;

				LogManager.Trace($"Warning, there were {totalResult.UnprocessedIds.Count} unprocessed diveLogs. Retrieving in second pass.", LogManager.LOGLEVEL.VERBOSE);

				var secondPassResult = await cloudService.GetDiveLogsByIdsAsync(totalResult.UnprocessedIds.ToList()).ConfigureAwait(false);
				// Error code, message and unprocessed ids are taken from the latest reply each
				// time; a failing reply's logs are not added, but logs from earlier successful
				// retries stay in the result.
				totalResult.ErrorCode = secondPassResult.ErrorCode;
				totalResult.FailureMessage = secondPassResult.FailureMessage;
				totalResult.UnprocessedIds = secondPassResult.UnprocessedIds;

				if (totalResult.ErrorCode == 0)
				{
					totalResult.DiveLogs.AddRange(secondPassResult.DiveLogs);
				}
			}

			return totalResult;
		}

		/*
		 * Given a list of DiveLogs and a list of metas (any order) it returns the intersection of divelogs, those divelogs that, by id, also have matching metas
		 */
		private static List<DiveLog> CullDiveLogsWithMissingMeta(List<DiveLog> diveLogs, List<string> diveLogIds)
		{
			var result = new List<DiveLog>();
			foreach (var log in diveLogs)
			{
				// Matching is a linear Contains over the id list, which is bounded here by the
				// batch size of at most 80.
				if (diveLogIds.Contains(DiveLogSerialNumberUtil.GetDiveID(log)))
				{
					result.Add(log);
				}
				else
				{
					LogManager.Trace($"Warning, missing dlmeta {DiveLogSerialNumberUtil.GetDiveID(log)}", LogManager.LOGLEVEL.ERROR);
				}
			}
			return result;
		}

		/*
		 * Given a list of divelog metas and a list of divelogs (any order) it returns the intersection of metas, those metas that, by id, also have matching divelogs
		 */
		private static List<SyncV3Metadata> CullMetaWithMissingDiveLogs(List<SyncV3Metadata> metasList, List<string> diveLogIds)
		{
			var result = new List<SyncV3Metadata>();
			foreach (var m in metasList)
			{
				// Output keeps the input order of metasList; unmatched metas are only logged, not
				// returned.
				if (diveLogIds.Contains(m.Id))
				{
					result.Add(m);
				}
				else
				{
					LogManager.Trace($"Warning, missing diveLog {m.Id}", LogManager.LOGLEVEL.ERROR);
				}
			}
			return result;
		}

		/// <summary>
		/// Requests every log id in LogDataListToDownload in one call, which reports back per
		/// internal batch through the callback. If any batch failed, nothing is written and the
		/// first failure is reported. Otherwise the successful responses are handed to
		/// AlterLocalWriteLogData.
		/// </summary>
		private static async Task<LocalSyncV3Report> DownloadAndWriteLogDataTable(SyncProcessContext context, Action<SyncProcessContext, float, float, string> NotifyProgress)
		{
			SyncDiagnosticUtil.Log("Running: DownloadAndWriteLogDataTable");

			var watchTotal = new TaggedStopWatch(SW_NAME_LDT_TOTAL);
			var watchDownload = new TaggedStopWatch(SW_NAME_LDT_DOWNLOAD);
			var watchWrite = new TaggedStopWatch(SW_NAME_LDT_WRITE);

			watchTotal.Start();

			context.ProgressProviderState = ProgressProviderState.DOWNLOAD_DATA;
			NotifyProgress.Invoke(context, 0, 1, "CloudSyncable:Receive:");

			SyncDiagnosticUtil.Log("GetLogDataAsynctask");
			watchDownload.Start();

			List<GetLogDataResponse> downloadOperationResults = await CloudServiceLogDataLambda.GetLogDataAsyncTask(context.UserName, context.Credentials.TemporaryCredentials, context.Credentials.Token, context.LogDataListToDownload.Select(x => x.log_id).ToArray(),
				(GetLogDataResponse response, int batchIndex, int batchLength, log_data[] logData) =>
				{
					// Progress reporting and the stopwatch restart are queued through
					// UI.EventProcessor instead of running inside the download callback; Restart
					// makes each logged time cover a single batch.
					UI.EventProcessor.instance.QueueEvent(() => {

						var notes = $"  Batch {batchIndex}/{batchLength}";
						SyncDiagnosticUtil.Log(watchDownload.FormattedElapsed("", notes), context);
						NotifyProgress(context, batchIndex, batchLength, "CloudSyncable:Receive:");

						watchDownload.Restart();
					});
				}
			)
			.ConfigureAwait(false);


			// Here any nonzero ErrorCode counts as a failure, unlike the dive log and detail
			// stages, which test for ErrorCode > 0.
			GetLogDataResponse[] successfulDownloads = downloadOperationResults.Where(x => x.ErrorCode == 0).ToArray();
			GetLogDataResponse[] failedDownloads = downloadOperationResults.Where(x => x.ErrorCode != 0).ToArray();

			SyncFailureReason failure = null;

			if (failedDownloads.Any())
			{
				GetLogDataResponse first = failedDownloads.First();
				failure = new SyncFailureReason
				{
					Code = first.ErrorCode,
					DeveloperMessage = first.ErrorMessage
				};
				return new LocalSyncV3Report() { LogDataFailureReason = failure };
			}

			SyncDiagnosticUtil.Log("AlterLocalWriteLogData");
			watchWrite.Start();
			LocalSyncV3Report writeResultReport = await AlterLocalWriteLogData(context, successfulDownloads).ConfigureAwait(false);
			SyncDiagnosticUtil.Log(watchWrite.FormattedElapsed(), context);

			if (writeResultReport != null)
			{
				return writeResultReport;
			}

			watchTotal.Stop();
			SyncDiagnosticUtil.Log(watchTotal.FormattedElapsed(), context);

			return null; //success
		}

		/// <summary>
		/// Writes each response's rows in turn, each inside Task.Run and awaited before the next,
		/// so writes never overlap. After each write it pauses 100 ms, calls
		/// BatchAndUpdateDiveLogsToMinVersion with the written ids and 0, and adds those ids to
		/// DirtyDiveIds. An exception mid-way leaves earlier responses written. SQLite errors are
		/// reported in DeletesFailureReason and other exceptions in DiveLogFailureReason; callers
		/// only test the report for null.
		/// </summary>
		private static async Task<LocalSyncV3Report> AlterLocalWriteLogData(SyncProcessContext context, GetLogDataResponse[] logDataSuccessResponses)
		{
			log_data[] logDatas;
			IDataService dataService = context.DataService;
			List<string> idList = new List<string>();

			// The pause is paid once per response: 20 responses add about two seconds to the
			// stage.
			int writeWaitDelayMS = 100;

			try
			{
				foreach (var response in logDataSuccessResponses)
				{
					await Task.Run(async () =>
					{
						logDatas = response.Logs.Select(CloudServiceLogDataLambda.DTOToLogData).ToArray();
						dataService.LogDataTablePersistence.WriteLogData(logDatas);
						await Task.Delay(writeWaitDelayMS).ConfigureAwait(false);

						string[] ids = logDatas.Select(x => x.log_id).ToArray();
						idList.AddRange(ids);
						dataService.BatchAndUpdateDiveLogsToMinVersion(ids, 0);
						context.DirtyDiveIds.AddRange(ids);
					}).ConfigureAwait(false);
				}
			}
			catch (SQLiteException ex)
			{
				var report = new LocalSyncV3Report
				{
					DeletesFailureReason = CloudSyncFailureReasons.SQLError(ex),
				};

				return report;
			}
			catch (Exception ex)
			{
				LocalSyncV3Report report = new LocalSyncV3Report()
				{
					DiveLogFailureReason = CloudSyncFailureReasons.ExceptionError(ex)
				};

				return report;
			}

			return null;
		}

		/// <summary>
		/// Stopwatch tags for the log data and detail stages; they only label timing output.
		/// </summary>
		const string SW_NAME_LDT_TOTAL = "DownloadAndWriteLogDataTable_TOTAL";
		const string SW_NAME_LDT_DOWNLOAD = "DownloadAndWriteLogDataTable_DOWNLOAD";
		const string SW_NAME_LDT_WRITE = "DownloadAndWriteLogDataTable_WRITE";

		const string SW_NAME_DETAILS_TOTAL = "DownloadAndWriteDetails_TOTAL";
		const string SW_NAME_DETAILS_DOWNLOAD = "DownloadAndWriteDetails_DOWNLOAD";
		const string SW_NAME_DETAILS_DOWNLOAD2 = "DownloadAndWriteDetails_DOWNLOAD2";
		const string SW_NAME_DETAILS_WRITE = "DownloadAndWriteLogDetails_WRITE";

		private static async Task<LocalSyncV3Report> DownloadAndWriteDiveDetails(SyncProcessContext context, Action<SyncProcessContext, float, float, string> NotifyProgress)
		{

			SyncDiagnosticUtil.Log("Running: DownloadAndWriteDiveDetails");

			var watchTotal = new TaggedStopWatch(SW_NAME_DETAILS_TOTAL);
			var watchDownload = new TaggedStopWatch(SW_NAME_DETAILS_DOWNLOAD);
			var watchDownload2 = new TaggedStopWatch(SW_NAME_DETAILS_DOWNLOAD2);
			var watchWrite = new TaggedStopWatch(SW_NAME_DETAILS_WRITE);

			watchTotal.Start();

			ISyncCloudService cloudService = context.CloudService;
			List<String> allIdsToProcess = context.ToDownloadResource.DetailsMetas.Select((metadata) => { return metadata.Id; }).ToList();

			SyncDiagnosticUtil.Log($"All ids Count [{allIdsToProcess.Count}]");

			int count = 0;
			int batchSize = DOWNLOAD_WRITE_BATCHSIZE;
			while (count < allIdsToProcess.Count)
			{
				List<string> ids = allIdsToProcess.Skip(count).Take(batchSize).ToList();
				SyncDiagnosticUtil.Log($"Batch DownloadAndWriteDiveDetails [{count}-{count + ids.Count} / {allIdsToProcess.Count}]", context);

				count += batchSize;

				context.ProgressProviderState = ProgressProviderState.DOWNLOAD_DATA;
				NotifyProgress(context, 0, 1, "CloudSyncable:Receive:");

				//start the first pass
				var firstPassTask = cloudService.GetDiveLogDetailsByIdsAsync(ids);
				watchDownload.Start();
				await Task.WhenAll(firstPassTask).ConfigureAwait(false);
				SyncDiagnosticUtil.Log(watchDownload.FormattedElapsed(), context);

				//We need to capture error messages and retrieve the low lying results for each task.
				var firstPassResult = firstPassTask.Result;
				SyncFailureReason failure = null;
				// A first-pass failure with no ids left to retry ends the batch here; otherwise whether
				// the batch aborts is decided by the retry result below.
				if (firstPassResult.ErrorCode > 0)
				{
					failure = new SyncFailureReason
					{
						Code = firstPassResult.ErrorCode,
						DeveloperMessage = firstPassResult.FailureMessage
					};
					if (firstPassResult.UnprocessedIds.Count == 0)
					{
						return new LocalSyncV3Report { DetailsFailureReason = failure };
					}
				}

				watchDownload2.Start();
				GetDiveLogDetailsByIdsResult secondPassResult = await PerformSecondPassGetDiveLogDetailsByIds(firstPassResult.UnprocessedIds, cloudService).ConfigureAwait(false);
				SyncDiagnosticUtil.Log(watchDownload2.FormattedElapsed(), context);

				// Unlike the dive log stage, the test here is on leftover ids, not ErrorCode. A
				// retry error that leaves ids unprocessed aborts the stage, and so do five tries
				// that end with ids still left, even with ErrorCode 0. The returned code and
				// message come from the last retry reply, which is ErrorCode 0 with no message if
				// no retry was made.
				if (secondPassResult.UnprocessedIds.Count > 0)
				{
					LocalSyncV3Report report = new LocalSyncV3Report
					{
						DetailsFailureReason = new SyncFailureReason { Code = secondPassResult.ErrorCode, DeveloperMessage = secondPassResult.FailureMessage },
					};
					return report;
				}

				// Replaced per batch, so RetrievedCloudResource.Details only ever holds the
				// current batch's details.
				context.RetrievedCloudResource.Details = new List<DiveLogDetails>();
				context.RetrievedCloudResource.Details.AddRange(secondPassResult.DiveLogDetails);
				context.RetrievedCloudResource.Details.AddRange(firstPassResult.DiveLogDetails);

				watchWrite.Start();

				LocalSyncV3Report writeReport = AlterLocalWriteUpdateDetails(context, ids, NotifyProgress);
				if (writeReport != null)
				{
					return writeReport;
				}
				SyncDiagnosticUtil.Log(watchWrite.FormattedElapsed(), context);
			}

			watchTotal.Stop();
			SyncDiagnosticUtil.Log(watchTotal.FormattedElapsed(), context);

			return null;
		}

		/// <summary>
		/// Merges the current batch of cloud details with locally cached details and writes them
		/// with their server timestamps. For an id with a local copy, the side whose metadata has
		/// the later or equal LastModifiedServerTime becomes the merge base. An id with no local
		/// copy is written as downloaded. Ids go to DirtyDiveIds before the write, so they stay
		/// there even if the write throws.
		/// </summary>
		private static LocalSyncV3Report AlterLocalWriteUpdateDetails(SyncProcessContext context, List<string> ids, Action<SyncProcessContext, float, float, string> NotifyProgress)
		{

			ILocalCache localCache = context.LocalCache;
			IDataService dataService = context.DataService;

			IEnumerable<DiveLogDetails> filteredDiveLogDetails = context.RetrievedCloudResource.Details
				.Where(detail =>
				{
					return ids.Contains(detail.DiveID);
				});

			var detailMetas = context.ToDownloadResource.DetailsMetas;
			var diveMetas = context.ToUploadResource.DetailsMetas;

			context.ProgressProviderState = ProgressProviderState.WRITE_DETAILS;
			NotifyProgress(context, 0, 1, "CacheUpdate");

			try
			{
				var sortedRemoteDetails = filteredDiveLogDetails
					.OrderBy(detail => detail.DiveID).ToList();

				// Both lists are sorted by the same id strings, so timestamps line up index for
				// index with sortedRemoteDetails as long as each id appears once in both lists.
				var metaDataTimestamps = detailMetas
					.Where((meta) =>
					{
						//here we need to verify that the divelog in question is definately exists in the details meta.
						return sortedRemoteDetails.Exists(dive => { return dive.DiveID.Equals(meta.Id); });
					})
					.OrderBy(x => x.Id)
					.Select((x) => { return x.LastModifiedServerTime; })
					.ToList();

				var dirtyDiveLogIds = sortedRemoteDetails.Select((x) => x.DiveID).ToList();

				context.DirtyDiveIds.AddRange(dirtyDiveLogIds);
				// Local copies are read before any change is made; entries whose DiveLogDetails is
				// null are handled by the null-conditional lookup below.
				var localBackupDetails = localCache.GetDiveLogsByIds(dirtyDiveLogIds).Select(x => x.DiveLogDetails).ToList();

				// The JSON round trip yields new instances, so the edits below do not reach the
				// objects still held in RetrievedCloudResource.Details.
				sortedRemoteDetails = JsonConvert.DeserializeObject<List<DiveLogDetails>>(sortedRemoteDetails.ToJson(false));

				for (int k = 0; k < sortedRemoteDetails.Count; k++)
				{
					var remoteDetail = sortedRemoteDetails[k];

					var localDetail = localBackupDetails.Find(x => x?.DiveID == remoteDetail.DiveID);
					if (localDetail != null)
					{
						SyncV3Metadata remoteMeta = detailMetas.Find(x => x.Id == remoteDetail.DiveID);
						SyncV3Metadata localMeta = diveMetas.Find(x => x.Id == localDetail.DiveID);

						// If either meta is missing, the lifted comparison is false and the remote
						// detail is the base. For example, local 10:05 against remote 10:00 picks
						// the local detail.
						DiveLogDetails merged = localMeta?.LastModifiedServerTime >= remoteMeta?.LastModifiedServerTime ? localDetail : remoteDetail;

						// Runs before the merge so that local and remote hold the same DiveDate;
						// merged is one of these two objects, so it carries that date too.
						ResolveDetailDiveDate(localMeta, remoteMeta, localDetail, remoteDetail);

						var mergeReport = new List<string>();
						// The merger is given both sides, the chosen base, and a list that is
						// saved to MergeReports under the dive id.
						XmlNodeClassMergerTool.XmlNodeClassMerger<DiveLogDetails>(localDetail, remoteDetail, merged, mergeReport);

						// The object returned here, not the earlier merged reference, is what gets
						// stored back and written.
						merged = OldDiveLogDetailsGasTemporaryLifetimeSupport.SyncOldPressureDataWithNewGasData(remoteDetail, localDetail, merged);

						sortedRemoteDetails[k] = merged;
						context.MergeReports.Add("Dive[" + sortedRemoteDetails[k].DiveID + "]: " + mergeReport.ToJson(Formatting.Indented));
					}
				}

				// Details and timestamps go in as two parallel lists, matched by position.
				dataService.AddOrUpdateDiveLogDetails(sortedRemoteDetails, metaDataTimestamps);

				NotifyProgress(context, sortedRemoteDetails.Count, sortedRemoteDetails.Count, "CacheUpdate");
			}
			catch (SQLiteException ex)
			{
				var report = new LocalSyncV3Report
				{
					DiveLogFailureReason = CloudSyncFailureReasons.SQLError(ex),
				};

				return report;
			}
			catch (Exception ex)
			{
				var report = new LocalSyncV3Report
				{
					DiveLogFailureReason = CloudSyncFailureReasons.ExceptionError(ex),
				};
				return report;
			}

			return null; //success path
		}

		/// <summary>
		/// Takes the dive date from whichever side has the newer server time, with ties going to
		/// local. If that date's year is 1970 or earlier, it uses the later of the two dates
		/// instead. For example, a newer local side dated 1970 against a later remote date gives
		/// the remote date. Both detail objects are overwritten with the result.
		/// </summary>
		private static void ResolveDetailDiveDate(SyncV3Metadata localMeta, SyncV3Metadata remoteMeta, DiveLogDetails localDetail,  DiveLogDetails remoteDetail)
		{
			//Use the explicit largest date if it is known / set correctly. It may be the case they are different here, so we look for the max value and use it if applicable
			DateTime maxDivedate = DateTimeUtility.Max(localDetail.DiveDate, remoteDetail.DiveDate);

			DateTime appropriateDiveDate = localMeta?.LastModifiedServerTime >= remoteMeta?.LastModifiedServerTime ? localDetail.DiveDate : remoteDetail.DiveDate;
			if (appropriateDiveDate.Year <= 1970)
			{
				appropriateDiveDate = maxDivedate;
			}

			localDetail.DiveDate = appropriateDiveDate;
			remoteDetail.DiveDate = appropriateDiveDate;
		}

		/// <summary>
		/// Takes the batch's metas and logs from ToInsertAndUpdateResource and imports the logs
		/// that should replace the local rows. It then overwrites the modified and created times of
		/// each imported row with the values from its meta. When neither list has entries for these
		/// ids, nothing is written and null is returned.
		/// </summary>
		private static async Task<LocalSyncV3Report> AlterLocalWriteInsertLogs(SyncProcessContext context, List<string> ids, Action<SyncProcessContext, float, float, string> NotifyProgress)
		{
			_ = context.LocalCache;
			IDataService dataService = context.DataService;

			List<SyncV3Metadata> diveLogMetasToInsert = context.ToInsertAndUpdateResource.DiveLogMetas.Where((x) => { return ids.Contains(x.Id); }).ToList();

			List<DiveLog> diveLogsToInsert = context.ToInsertAndUpdateResource.DiveLogs.Where((x) => { return ids.Contains(DiveLogSerialNumberUtil.GetDiveID(x)); }).ToList();

			context.ProgressProviderState = ProgressProviderState.WRITE_LOGS;
			NotifyProgress(context, 0, 1, "DataService");

			try
			{
				if (diveLogMetasToInsert.Count > 0 || diveLogsToInsert.Count > 0)
				{
					SyncDiagnosticUtil.Log($"AlterLocalWriteInsertLogs: diveLogsToInsert[{diveLogsToInsert.Count}]");

					var insertDiveLogMetasOrdered = diveLogMetasToInsert.OrderBy(x => x.Id);
					var diveLogsOrdered = diveLogsToInsert.OrderBy(x => DiveLogSerialNumberUtil.GetDiveID(x)).ToList();

					//here we determine the final list of our metadata (those retreived from 3rd party)
					var metaDataTimestamps = insertDiveLogMetasOrdered.Select((x) => { return x.LastModifiedServerTime; }).ToList();

					context.DirtyDiveIds.AddRange(insertDiveLogMetasOrdered.Select((x) => { return x.Id; }));

					var logIds = diveLogsOrdered.Select((x) => { return DiveLogSerialNumberUtil.GetDiveID(x); }).ToArray();
					// The sync info for existing local rows decides, per log, whether the cloud
					// copy replaces the local one.
					var localSyncInfo = dataService.GetLogDataSyncInfo(logIds);

					DiveLog[] chosenCopies = diveLogsOrdered
						.Where((insertLog) =>
						{
							// With no local sync info at all, every downloaded log is imported.
							if (localSyncInfo == null || localSyncInfo.Length == 0)
							{
								return true;
							}

							int index = Array.FindIndex(localSyncInfo, (info) =>
							{
								return info.log_id == DiveLogSerialNumberUtil.GetDiveID(insertLog);
							});

							// A log with no local row is always imported.
							if (index < 0)
							{
								return true;
							}

							var localInfo = localSyncInfo[index];

							// An existing row is replaced only when FormatWeight.Compare of the
							// cloud format "sw-clouddb" against the stored format returns
							// WeightResult.Left.
							bool shouldInsert = FormatWeight.Compare("sw-clouddb", localInfo.format) == FormatWeight.WeightResult.Left;

							return shouldInsert;

						})
						.ToArray();

					SyncDiagnosticUtil.Log($"AlterLocalWriteInsertLogs proceeding to import DiveLogs to logData");
					var watch = new TaggedStopWatch("ImportDiveLogsAsync");

					// Returns the ids of the logs actually written, and reports progress per log
					// under the "DataService" label.
					string[] itemsThatWereWritten = await ImportDiveUtil.ImportDiveLogsAsync(dataService, chosenCopies, (count, total, log) =>
					{
						NotifyProgress(context, count, total, "DataService");
					});

					watch.FormattedElapsed();
					watch.Stop();

					// Imported rows get the server's modified and created times from the matching
					// meta. A written id with no meta is logged and left with the times the import
					// gave it. Each id takes two separate UPDATE statements.
					foreach (string id in itemsThatWereWritten)
					{
						var copy = diveLogMetasToInsert.Find((meta => { return meta.Id == id; }));
						if (copy == null)
						{
							SyncDiagnosticUtil.Log($"AlterLocalWriteInsertLogs: Unable to find meta for Id[{id}]", context);
							continue;
						}

						uint unixTimestamp = copy.LastModifiedServerTime.ToUnixTimeStamp();
						string sql = "UPDATE log_data SET modified_unixtime=? WHERE log_id=? ";
						dataService.Connection.Execute(sql, unixTimestamp, copy.Id);

						uint createdUnixTimestamp = copy.CreatedTime.ToUnixTimeStamp();
						string cdts = "UPDATE log_data SET created_unixtime=? WHERE log_id=? ";
						dataService.Connection.Execute(cdts, createdUnixTimestamp, copy.Id);
					}

					SyncDiagnosticUtil.Log("AlterLocalWriteInsertLogs: Completed successully");
				}
			}
			catch (SQLiteException ex)
			{
				var report = new LocalSyncV3Report
				{
					DiveLogFailureReason = CloudSyncFailureReasons.SQLError(ex),
				};

				return report;
			}
			catch (Exception ex)
			{
				SyncDiagnosticUtil.Log($"AlterLocalWriteInsertLogs.Exception {ex}");

				var report = new LocalSyncV3Report
				{
					DiveLogFailureReason = CloudSyncFailureReasons.ExceptionError(ex),
				};
				return report;
			}

			return null; //success
		}

		/// <summary>
		/// Same retry pattern as PerformSecondPassGetDiveLogsByIds, but for details: up to five
		/// requests for the ids still unprocessed, stopping on any nonzero error code. Details from
		/// failing replies are dropped.
		/// </summary>
		private static async Task<GetDiveLogDetailsByIdsResult> PerformSecondPassGetDiveLogDetailsByIds(List<string> unprocessedIds, ISyncCloudService cloudService)
		{
			int maxTries = 5;

			GetDiveLogDetailsByIdsResult result = new GetDiveLogDetailsByIdsResult()
			{
				DiveLogDetails = new List<DiveLogDetails>(),
				UnprocessedIds = unprocessedIds,
				ErrorCode = 0
			};

			if (result.UnprocessedIds.Count > 0)
			{
				LogManager.Trace($"unprocessed details:{result.UnprocessedIds.Count}", LogManager.LOGLEVEL.ERROR);
			}

			while (result.ErrorCode == 0 && maxTries > 0 && result.UnprocessedIds.Count > 0)
			{
				--maxTries;
				var secondPassResult = await cloudService.GetDiveLogDetailsByIdsAsync(result.UnprocessedIds.ToList()).ConfigureAwait(false);

				result.ErrorCode = secondPassResult.ErrorCode;
				result.FailureMessage = secondPassResult.FailureMessage;
				result.UnprocessedIds = secondPassResult.UnprocessedIds;

				if (result.ErrorCode == 0)
				{
					result.DiveLogDetails.AddRange(secondPassResult.DiveLogDetails);
				}
			}

			return result;
		}

		/// <summary>
		/// Marks the deleted metas in the data service first, then evicts the same ids from the
		/// local cache as a remote change and adds them to DirtyDiveIds. If SetDeletes throws, the
		/// cache is left untouched. An empty list still makes both calls.
		/// </summary>
		private static LocalSyncV3Report AlterLocalWriteDeletes(SyncProcessContext context)
		{
			ILocalCache localCache = context.LocalCache;
			IDataService dataService = context.DataService;

			List<SyncV3Metadata> deletedMetas = context.ToInsertAndUpdateResource.DeletesMetas;

			SyncDiagnosticUtil.Log($"AlterLocalWriteDeletes: Deletes to handle {deletedMetas.Count}", context);

			try
			{

				// SQLite errors from here or from eviction go to DeletesFailureReason; any other
				// exception goes to DiveLogFailureReason.
				dataService.SetDeletes(deletedMetas);
				var deletedIds = deletedMetas.Select((meta) => { return meta.Id; }).ToList();
				localCache.RemoveFromCache(deletedIds, InvalidateEvent<string>.ChangeSources.Remote);

				context.DirtyDiveIds.AddRange(deletedIds);
			}
			catch (SQLiteException ex)
			{
				var report = new LocalSyncV3Report
				{
					DeletesFailureReason = CloudSyncFailureReasons.SQLError(ex),
				};
				return report;
			}
			catch (Exception ex)
			{
				var report = new LocalSyncV3Report
				{
					DiveLogFailureReason = CloudSyncFailureReasons.ExceptionError(ex),
				};
				return report;
			}

			return null;
		}
	}
}
