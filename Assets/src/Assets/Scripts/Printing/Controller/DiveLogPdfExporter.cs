/*
 * Carries out PDF export in steps. A template dialog shown before the file browser sets the
 * template, font, report option and batch size. ExportDive then prints dives into open PDF files,
 * starting a new file every batch-size dives, and EndExportSession closes the current file and can
 * write its report JSON beside it. All state lives in fields, so one instance handles one export
 * at a time, with StartExportSession resetting the counter.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Assets.Scripts.FileFormats.Export;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Persistence.LocalCache.LogData;
using Assets.Scripts.Printing.Model;
using Assets.Scripts.Printing.Printer.Pdf;
using Assets.Scripts.UI.GUI.Desktop;
using MaterialUI;
using UnityEngine;

namespace Assets.Scripts.Printing.Controller
{
    /// <summary>
    /// Prints exported dives onto the PDF template chosen in the template dialog, batchSize dives a file.
    /// </summary>
    public class DiveLogPdfExporter : IDiveExport
    {
        private readonly ILocalCache _localCache;
        private readonly PdfSharpDiveLogPdfPrinter _printer = new PdfSharpDiveLogPdfPrinter();
        private string _templatePath;
        private string _fontName;
        /// <summary>
        /// Dives per PDF file. It starts at 1, so without the dialog every dive gets its own file,
        /// and it must stay above zero because ExportDive takes the index modulo it.
        /// </summary>
        private int _batchSize = 1;
        private bool _saveReport;
        /// <summary>
        /// The path of the PDF currently open, or null when none is open.
        /// </summary>
        private string _outputPath;
        /// <summary>
        /// Counts the dives printed this session. The index modulo the batch size is the dive's
        /// slot in its file.
        /// </summary>
        private int _diveIndex;

        public DiveLogPdfExporter(ILocalCache localCache)
        {
            _localCache = localCache;
        }

        public ExportDataType[] ExportDataTypes => new[] { ExportDataType.LogData };

        public void PreFileBrowserDialogue(string[] diveIds, Action nextStepAction)
        {
            var dialog = DialogManager.CreateCustomDialog<DesktopDialogPdfTemplateSelect>("DesktopDialogPdfTemplateSelect");
            // The last choice and the last template path come from PlayerPrefs to preselect the
            // dialog. The path of the bundled templates folder ends with a separator.
            dialog.Initialize(diveIds.Length, PlayerPrefs.GetInt("PDFPreviousSelectionIndex", 0), PlayerPrefs.GetString("PDFTemplateLastUsedFilePath", null),
                Path.Combine(Application.streamingAssetsPath, "PdfTemplates") + Path.DirectorySeparatorChar,
                (index, templatePath, batchSize) =>
                {
                    // Confirming stores the dialog's choices and only then continues the export.
                    _templatePath = templatePath;
                    _fontName = dialog.SelectedFontName;
                    _saveReport = dialog.SaveExportReport;
                    _batchSize = batchSize;
                    nextStepAction();
                }, () => { });
            // The cancel action is empty, so cancelling never calls nextStepAction.
            dialog.Show();
        }

        public void StartExportSession(string[] diveIds, string path)
        {
            // diveIds and path are unused; only the counter resets.
            _diveIndex = 0;
        }

        public void EndExportSession()
        {
            // With nothing open there is nothing to close, so a session with no printed dives
            // writes no report.
            if (_outputPath == null)
            {
                return;
            }
            var report = _printer.Close();
            if (_saveReport)
            {
                report.Name = Path.GetFileName(_outputPath);
                // The report sits next to the PDF; for example, out/dives.pdf gives
                // out/dives.report.json.
                File.WriteAllText(Path.ChangeExtension(_outputPath, ".report.json"), report.ToFileReportJson());
            }
            _outputPath = null;
        }

        public Task<string> ExportDive(object[] exportData, string fileNameWithPath)
        {
            // Exactly one log_data item is expected, matching ExportDataTypes. Anything else
            // returns the invalid-data message without moving the counter.
            if (exportData == null || exportData.Length != 1 || !(exportData[0] is log_data logData))
            {
                return Task.FromResult(ImportExport.DiveExportMessages.INVALID_EXPORT_DATA);
            }
            // At a batch boundary the previous file is closed and a new one opened at this dive's
            // path, so each file is named after its first dive. With a batch size of 3, dives 0
            // and 3 open files, and dives 1 and 2 join the first file.
            if (_diveIndex % _batchSize == 0)
            {
                EndExportSession();
                _printer.Open(_templatePath, fileNameWithPath);
                _printer.SetFont(_fontName);
                _outputPath = fileNameWithPath;
            }

            // The dive printed is the cached one matching the row's log_id, not the row's stored
            // bytes.
            var model = DiveLogPrintingModelFactory.BuildDiveLogPrintingModel(_localCache.GetDiveLog(logData.log_id), _localCache.GetDisplayableDiveLogRecords(logData.log_id));
            var printed = new TaskCompletionSource<string>();
            // The returned task completes with an empty string once the printer's callback runs.
            _printer.AddDiveLogPrintingModelToDocument(model, _diveIndex++ % _batchSize, report => printed.TrySetResult(string.Empty));
            return printed.Task;
        }
    }
}
