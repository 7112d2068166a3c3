/*
 * Offers an upgrade of an existing database to v3 sync metadata and, when the user accepts,
 * generates that metadata on a background task behind a progress dialog.
 * GenerateV3SyncMetadataIfNeeded shows the prompt, and its button callback runs the work.
 * HideLoadingBar closes the dialog held in a static field shared between them.
 */
using System.Threading.Tasks;
using Assets.Scripts.DiveLogs.Utils;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Utility;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using MaterialUI;
using I2.Loc;
using UnityEngine;
using DiveLogUtils = Assets.Scripts.DiveLogs.Utils.DiveLogUtils;

namespace Assets.Scripts.Sync.SyncV3
{
	public class UpgradeFromV2ToV3Sync
	{
        private static DialogProgress loadingDialogProgress = null;

        public static void GenerateV3SyncMetadataIfNeeded(IDataService dataService)
        {
            // Version 0 and versions 3 and up return without a prompt; a database at version 2,
            // for example, gets the prompt.
            if (dataService.GetDBVersion() == 0 || dataService.GetDBVersion() >= 3)
                return;

            // The upgrade work starts only from the affirmative button callback, which receives
            // the same data service.
            DialogManager.ShowAlert(ScriptLocalization.updates.upgrade_from_v2_to_v3_sync_update,
                () => OnAffirmativeButtonClicked(dataService), ScriptLocalization.common.ok, "Update to latest",
                MaterialIconHelper.GetIcon(MaterialIconEnum.INFO));
        }

        /// <summary>
        /// Being async void, an exception here is not seen by any caller, so it is logged and the
        /// dialog is closed here.
        /// </summary>
        private static async void OnAffirmativeButtonClicked(IDataService dataservice)
        {
            // It's better verbose than wrong... Future developer, I'm sorry for this code.
            // 1. Query entire database for .raws and Deletes.
            // 2. Generate V3 metadata for each .rawFile and Delete
            // 3. Location each Dive log and populate metadata.
            // 4. Store in db. 
            // 4.1 Deletes 
            // 4.2 Raws + DiveLogs + DiveLogDetails 
            // 5.  Update version record. 

            loadingDialogProgress = DialogManager.ShowProgressLinear(ScriptLocalization.updates.upgrade_from_v2_to_v3_affirmative,
                "Please wait", MaterialIconHelper.GetIcon(MaterialIconEnum.HOURGLASS_EMPTY),
                false, HideLoadingBar);

            int numerator = 0;
            // The device identifier is read once, before the background task starts. It is stamped
            // as both creating and modifying device on every record written.
            var createdDevice = Settings.DeviceUniqueIdentifier;
            try
            {
            await Task.Run(async () =>
            {
                dataservice.UpdateDbToMinVersion();

                foreach (var deletedLog in dataservice.GetDeletedLogs())
                {
                    // Each delete gets one delete-metadata record whose creation and modification
                    // times are both its DeletedAsOf.
                    dataservice.AddOrUpdateDeleteSyncMetadata(new SyncV3Metadata
                    {
                        Id = deletedLog.DiveID,
                        LastModifiedServerTime = deletedLog.DeletedAsOf, //We don't know any better.
                        CreatedDevice = createdDevice,
                        CreatedTime = deletedLog.DeletedAsOf,
                        LastModifiedDevice = createdDevice,
                    });

                    numerator++;
                }

                foreach (var diveLog in dataservice.GetDiveLogsWithRaw())
                {
                    // A dive log without details falls back to DateTime.MinValue, which then
                    // becomes the modification time of both records written below.
                    var diveLogTimeStamp = diveLog.DiveLogDetails?.Timestamp ?? System.DateTime.MinValue;
                    // Each dive log with raw data gets a dive-log record and a details metadata
                    // record under the same dive Id. Creation time is built from the header's Unix
                    // timestamp through FromUnixTimeStamp.
                    dataservice.AddOrUpdateDiveLogSyncMetadata(new SyncV3Metadata
                    {
                        Id = DiveLogSerialNumberUtil.GetDiveID(diveLog),
                        LastModifiedServerTime = diveLogTimeStamp, 
                        CreatedDevice = createdDevice,
                        CreatedTime = CalraTo.DateTimeExtensions.FromUnixTimeStamp(default(System.DateTime), diveLog.DiveLogHeader.Timestamp),
                        LastModifiedDevice = createdDevice,
                    });
                    
                    dataservice.AddOrUpdateDiveLogDetailsSyncMetadata(new SyncV3Metadata
                    {
                        Id = DiveLogSerialNumberUtil.GetDiveID(diveLog),
                        LastModifiedServerTime = diveLogTimeStamp, 
                        CreatedDevice = createdDevice,
                        CreatedTime = CalraTo.DateTimeExtensions.FromUnixTimeStamp(default(System.DateTime), diveLog.DiveLogHeader.Timestamp),
                        LastModifiedDevice = createdDevice,
                    });

                    // The details are updated with the dive timestamp and then written back
                    // through AddOrUpdateDiveLogDetails.
                    DiveLogUtils.DiveLogDetailsTimeStampUtil.SetFieldTimeStampsWhereNotNullOrEmpty(diveLog.DiveLogDetails, diveLogTimeStamp);

                    dataservice.AddOrUpdateDiveLogDetails(diveLog.DiveLogDetails);
                    numerator++;
                }
            });
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
            // Runs whether the work finished or threw, so the progress dialog does not stay open.
            HideLoadingBar();
            }
        }

        private static void HideLoadingBar()
        {
            // Returns early when no dialog was shown or it is already inactive, so extra calls do
            // nothing.
            if (loadingDialogProgress == null || loadingDialogProgress.isActiveAndEnabled == false)
                return;
            
            // Unity is slow. :'(
            loadingDialogProgress.progressIndicator.SetProgress(0, false);
            loadingDialogProgress.progressIndicator.StartIndeterminate();

            loadingDialogProgress.Hide();
        }
    }
}
