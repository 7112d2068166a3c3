/*
 * Imports several files behind a linear progress dialog: each path goes through the supplied
 * import delegate, its returned dive IDs are reloaded into the local cache, and the bar advances
 * per successful file. Files that throw are logged and collected while the rest continue; at the
 * end the completion callback gets the counts and the first collected failure goes to the failure
 * callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using MaterialUI;
using CalraTo;
using UnityEngine;
using Assets.Scripts.Persistence.LocalCache;

namespace Assets.Scripts.UI
{
    public static class FileImporterUtil
    {
        /// <summary>
        /// The common import path for any type of import.
        /// </summary>
        /// <param name="cache">The local cache we should import dives into.</param>
        /// <param name="filePaths">The paths to the local files to add.</param>
        /// <param name="importAction">A delegate implementing a file importer method. This allows versions that use LoadDive instead of ImportLogs for example</param>
        public static async void ImportFilesAsync(ILocalCache cache, string[] filePaths, DelegateImportFile importAction, DelegateFailed failedAlert, DelegateComplete completeAlert)
        {
            DialogProgress progressDialog = null;

            await new WaitForUpdate();
            progressDialog = FileImporterUtil.CreateLinearProgress(() =>
            {
                HideLoadingBar(progressDialog);
            });

            await new WaitForSeconds(1f);

            // cnt counts files imported without throwing, while importedCount sums the dive IDs
            // they returned, so one file yielding 3 dives adds 1 and 3.
            int cnt = 0;
            int importedCount = 0;
            var exceptions = new List<Exception>();
            var imports = new List<string>();
            foreach(var file in filePaths)
            {
                string[] guids = null;
                try
                {
                    guids = importAction(file);

                    cache.ReloadDives(guids, InvalidateEvent<string>.ChangeSources.Local);    //This is why we want the cache passed in. We need this in a non static, global context
                    imports.AddRange(guids);
                }
                catch(Exception ex)
                {
                    LogManager.Trace(ex.ToString(), LogManager.LOGLEVEL.ERROR);
                    // Tagging the exception with its path lets the failure callback name the file
                    // later; continue skips the progress update, so a failed file never advances
                    // the bar.
                    ex.Data["file"] = file;
                    exceptions.Add(ex);
                    continue;
                }

                importedCount += guids.Length;
                progressDialog.SetBodyText(string.Format(ScriptLocalization.file.f_importing_0, file));
                // Progress is successes over total paths: with 4 files each success adds 0.25, and
                // any gap left by failures is covered by the final SetProgress(1f).
                progressDialog.progressIndicator.SetProgress((float)(++cnt) / filePaths.Length);

                // The pause shrinks as the file count grows, so these waits add up to at most one
                // second in total; with 4 files each wait is 0.25s.
                await new WaitForSeconds((1f / filePaths.Length));
            }

            progressDialog.progressIndicator.SetProgress(1f);
            await new WaitForSeconds(1f);

            completeAlert(importedCount, cnt, filePaths.Length, progressDialog);

            HideLoadingBar(progressDialog);

            if(exceptions.Any())
            { 
                failedAlert(exceptions[0].Data["file"].ToString(), exceptions[0]);
            }
        }

        public static DialogProgress CreateLinearProgress(Action close)
        {
            return DialogManager.ShowProgressLinear(ScriptLocalization.file.importing_dives, "", MaterialUI.MaterialIconHelper.GetIcon(MaterialIconEnum.IMPORT_EXPORT), true, close);
        }

        /// <summary>
        /// Fits DelegateComplete; it hides the dialog, then reports imported dives against
        /// totalFiles, ignoring filesAttempted.
        /// </summary>
        public static void ShowImportCompleteAlert(int importedCount, int filesAttempted, int totalFiles, DialogProgress dialogue)
        {
            HideLoadingBar(dialogue);

            DialogManager.ShowAlert(string.Format(ScriptLocalization.file.f_imported_dives_count_label_0_1, importedCount, totalFiles)
                , null, ScriptLocalization.common.ok, ScriptLocalization.file.import_complete, MaterialUI.MaterialIconHelper.GetIcon(MaterialUI.MaterialIconEnum.FILE_UPLOAD));
        }

        public static void HideLoadingBar(DialogProgress dialogProgress)
        {
            // Null or inactive dialogs are skipped, which lets both the close callback and the
            // import path call this.
            if(dialogProgress == null || dialogProgress.isActiveAndEnabled == false)
            { 
                return;
            }
            //cleanup dialog box
            dialogProgress.progressIndicator.SetProgress(0f, false);
            dialogProgress.progressIndicator.StartIndeterminate();
            dialogProgress.Hide();
        }

        public delegate string[] DelegateImportFile(string filePath);

        public delegate void DelegateComplete(int totalImported, int processedFiles, int totalFiles, DialogProgress dialog);

        public delegate void DelegateFailed(string filePath, Exception ex);
    }
}
