/*
 * Exports selected dives to files in a chosen format. ExportDives opens a save dialog for a single
 * dive, or a folder dialog for several dives or the source format, and both paths end in
 * ExportProcess. That method opens one exporter session for all dive IDs, exports the dives one by
 * one with progress callbacks, closes the session and reports either the collected results or an
 * error. CancelExport sets a flag that the loop reads between dives, and the last used folder is
 * stored under a preference key shared by both dialogs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DiveLogModels;
using I2.Loc;
using ExtendedCoreParserUtilities;
using Assets.Scripts.FileFormats.Export;
using Assets.Scripts.UI.ViewState;
using RalbeVia;
using Assets.Scripts.Persistence.LocalCache;
using CalraTo;
using Assets.TelveTo.TELBETEC.FileBrowser;
using Assets.Scripts.Printing.Controller;

namespace Assets.Scripts.ImportExport
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class DiveFileExporter
    {
        /// <summary>
        /// Receives the zero-based index of the dive about to be exported, the total count and that
        /// dive's export name.
        /// </summary>
        public delegate void ProgressUpdate(int current, int total, string message);
        public ProgressUpdate OnProgressUpdate;
        public Action OnExportProcessStarted;
        
        private readonly string EXPORT_LAST_SAVED_KEY = "ExportLastSavedPath";
        private ILocalCache _localCache;
        private SelectionState _selectionState;
        /// <summary>
        /// Set by CancelExport and reset at the start of each ExportProcess, so a cancel sent
        /// before an export begins has no effect.
        /// </summary>
        private bool ExportCanceled;

        private ExportFormatGetter _exportFormatGetter;
        
        /// <summary>
        /// The first extension of each entry is the default used for suggested and built file
        /// names, so SOURCE files get "swlogzp"; the full array is passed to the save dialog as its
        /// filter.
        /// </summary>
        private readonly Dictionary<ExportFormat, string[]> _formatFileExtentionsMap = new Dictionary<ExportFormat, string[]>() 
        {
            {ExportFormat.CSV, new string[] {"csv"}},
            {ExportFormat.CSV_SUMMARY, new string[] {"csv"}},
            {ExportFormat.CSV_Albevia, new string[] {"csv"}},
            {ExportFormat.UDDF, new string[] {"uddf"}},
            {ExportFormat.XML, new string[] {"xml"}},
            {ExportFormat.ZXU, new string[] { "zxu" }},
            {ExportFormat.JSON, new string[] { "json" }},
            {ExportFormat.SOURCE, new string[] { "swlogzp", "swlogdata", "uddf", "clouddb" } },
            {ExportFormat.PDF, PDFContstants.PdfExtensionsArray }
        };

        public DiveFileExporter(ExportFormatGetter exportFormatGetter, ILocalCache localCache, SelectionState selectionState)
        {
            _localCache = localCache;
            _selectionState = selectionState;
            _exportFormatGetter = exportFormatGetter;
        }

        /// <summary>
        /// Returns null for formats missing from the map, so callers that index [0] throw for them.
        /// </summary>
        private string[] GetFileExtentionsForExporter(ExportFormat exporterType)
        {
            if (_formatFileExtentionsMap.ContainsKey(exporterType))
            {
                return _formatFileExtentionsMap[exporterType];
            }
            return null;
        }

        public void ExportDives(ExportFormat exportFormat, Action<string, DiveExportResult[]> completeAction, Action<string, Exception> errorAction)
        {
            // More than one selected dive uses a folder picker; otherwise a single-file save
            // dialog opens. With no selection, SelectedDives[0] throws. The source exporter names its
            // file itself in the folder it is given, so it always asks the folder.
            if (_selectionState.SelectedDives.Count > 1 || exportFormat == ExportFormat.SOURCE)
            {
                ExportMultipleDives(exportFormat, completeAction, errorAction);
            }
            else
            {
                ExportIndividualDive(exportFormat, completeAction, errorAction);
            }
        }

        private void ExportIndividualDive(ExportFormat exportFormat, Action<string, DiveExportResult[]> successAction, Action<string, Exception> errorAction)
        {
            DiveLog diveLog = _localCache.GetDiveLog(_selectionState.SelectedDives[0]);
            string startingDirectory = FileExportUtil.GetStartingFileExportDirectory(EXPORT_LAST_SAVED_KEY);
            ExportSingleFile(startingDirectory, diveLog, exportFormat, successAction, errorAction);
        }

        /// <summary>
        /// The format's first extension replaces whatever extension the built name has, e.g. a name
        /// ending in .txt becomes .uddf for UDDF. The dialog is awaited outside the try; the catch
        /// retries the export to the desktop under the same name.
        /// </summary>
        private async void ExportSingleFile(string startingDirectory, DiveLog diveLog, ExportFormat exportFormat, Action<string, DiveExportResult[]> successAction, Action<string, Exception> errorAction)
        {
            string fileName = DiveLogFileNameUtils.GetDiveLogFileName(diveLog);
            fileName = Path.ChangeExtension(fileName, GetFileExtentionsForExporter(exportFormat)[0]);
            var result = await SWCFileBrowser.SaveFilePanelAsync(I2.Loc.ScriptLocalization.file.save, Path.Combine(startingDirectory, fileName), GetFileExtentionsForExporter(exportFormat));
            try
            {
                if (result.IsCanceled)
                {
                    return;
                }
                ExportProcess(exportFormat, result.Path, new List<DiveLog>() { diveLog }, successAction, errorAction);
            }
            catch (Exception)
            {
                Debug.LogError("File Export Failed");

                string desktopPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), fileName);
                ExportProcess(exportFormat, desktopPath, new List<DiveLog> { diveLog}, successAction, errorAction);

            }
        }

        private void ExportMultipleDives(ExportFormat exportFormat, Action<string, DiveExportResult[]> successAction, Action<string, Exception> errorAction)
        {
            var logs = _localCache.GetDiveLogsByIds(_selectionState.SelectedDives);
            ShowExportMultiFileBrowser(exportFormat, logs, successAction, errorAction);
        }
        
        /// <summary>
        /// The folder path carries no extension, which tells ExportProcess to build one file name
        /// per dive inside it.
        /// </summary>
        private async void ShowExportMultiFileBrowser(ExportFormat exportFormat, List<DiveLog> diveLogs, Action<string, DiveExportResult[]> successAction, Action<string, Exception> errorAction)
        {
            string startingDirectory = FileExportUtil.GetStartingFileExportDirectory(EXPORT_LAST_SAVED_KEY);
            var result = await SWCFileBrowser.OpenFolderPanelAsync(I2.Loc.ScriptLocalization.file.save, startingDirectory);
            if (result.IsCanceled)
            {
                return;
            }
            ExportProcess(exportFormat, result.Path, diveLogs, successAction, errorAction);
        }

        /// <summary>
        /// A single failing dive ends the whole run: the session closes, errorAction gets that
        /// file's path and the remaining dives are skipped. Dives already written stay on disk and
        /// are not passed to successAction.
        /// </summary>
        private async void ExportProcess(ExportFormat exportFormat, string path, List<DiveLog> diveLogs, Action<string, DiveExportResult[]> successAction, Action<string, Exception> errorAction)
        {
            List<DiveExportResult> exportResults = new List<DiveExportResult>();
            FileExportUtil.UpdateStartingFileExportDirectory(EXPORT_LAST_SAVED_KEY, path);
            OnExportProcessStarted?.Invoke();

            var exporter = _exportFormatGetter.GetExporterForFileType(exportFormat);
            var diveIds = diveLogs.Select(d => DiveLogSerialNumberUtil.GetDiveID(d)).ToArray();
            exporter.StartExportSession(diveIds, path);

            int currentIndex = 0;
            ExportCanceled = false;

            foreach (var log in diveLogs)
            {
                // A path with an extension is a file from the save dialog and is used as is; an
                // extensionless path is a folder, so folder D with export name N and UDDF gives
                // D/N.uddf.
                string ext = Path.GetExtension(path);
                string fileNameWithPath = path;
                string fileNoExt = DiveLogFileNameUtils.GetExportName(log);
                if (string.IsNullOrEmpty(ext))
                {
                    // The format's default extension, so CSV_SUMMARY also gives "<name>.csv" inside
                    // the chosen folder.
                    fileNameWithPath = Path.Combine(path, fileNoExt + "." + GetFileExtentionsForExporter(exportFormat)[0]);
                }

                // Reported before the dive is exported, so three dives give indices 0, 1 and 2
                // against a total of 3.
                OnProgressUpdate?.Invoke(currentIndex++, diveIds.Length, fileNoExt);

                try
                {
                    var exportData = _exportFormatGetter.GetExportData(exporter.ExportDataTypes, DiveLogSerialNumberUtil.GetDiveID(log));
                    var resultPath = await exporter.ExportDive(exportData, fileNameWithPath);
                    // An empty string from the exporter means success; any other value, including
                    // null, becomes an exception handled below.
                    if(resultPath == string.Empty)
                    {
                        DiveExportResult diveResult = new DiveExportResult() { FileName = fileNameWithPath, Problem = resultPath };
                        exportResults.Add(diveResult);
                    }
                    else
                    {
                        throw new Exception("Export to " + fileNameWithPath + " failed");
                    }
                    
                    // Checked only after a dive succeeds, so the current dive always completes and
                    // the dives done so far are reported as a success.
                    if (ExportCanceled)
                    {
                        break;
                    }
                }
                catch(IOException ioException)
                {
                    exporter.EndExportSession();
                    errorAction?.Invoke(fileNameWithPath, ioException);
                    LogManager.Trace($"ExportProcess: {ioException}", LogManager.LOGLEVEL.Medium);
                    return;
                }
                catch (Exception exception)
                {
                    exporter.EndExportSession();
                    errorAction?.Invoke(fileNameWithPath, exception);
                    LogManager.Trace($"ExportProcess: {exception}", LogManager.LOGLEVEL.Medium);
                    return;
                }
            }
            exporter.EndExportSession();

            // Every dive either adds a result or returns early, so the count is zero only when
            // diveLogs was empty.
            if (exportResults.Count > 0)
            {
                successAction?.Invoke(path, exportResults.ToArray());
            }
            else
            {
                errorAction?.Invoke(path, new Exception("Export process failed all exports"));
                LogManager.Trace("ExportProcess reached success despite no export succeeding.", LogManager.LOGLEVEL.Medium);
            }
                
        }
        
        /// <summary>
        /// Takes effect only after the dive in progress finishes.
        /// </summary>
        public void CancelExport()
        {
            ExportCanceled = true;
        }
    }
}
