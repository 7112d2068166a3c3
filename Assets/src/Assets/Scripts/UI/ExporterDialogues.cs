/*
 * Picks a dialogue step to run before the file browser opens for each export format: only PDF has
 * one, taken from the PDF exporter, and every other format gets a pass-through that continues at
 * once.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.ImportExport;
using Assets.Scripts.Printing.Controller;
using I2.Loc;
using MaterialUI;

namespace Assets.Scripts.UI
{
    public class ExporterDialogues
    {
        private readonly ExportFormatGetter _exportGetter;
        private readonly Dictionary<ExportFormat, Action<string[], Action>> _preFormatDialogueMap;

        public ExporterDialogues(ExportFormatGetter diveFileExporter)
        {
            _exportGetter = diveFileExporter;

            // The map is built once at construction, so the PDF exporter must already be a
            // DiveLogPdfExporter here or the cast throws InvalidCastException.
            _preFormatDialogueMap = new Dictionary<ExportFormat, Action<string[], Action>>()
            {
                { ExportFormat.PDF, ((DiveLogPdfExporter)_exportGetter.GetExporterForFileType(ExportFormat.PDF)).PreFileBrowserDialogue }
            };
        }

        public Action<string[], Action> GetPreBrowserDialogue(ExportFormat format)
        {
            if(_preFormatDialogueMap.ContainsKey(format))
            {
                return _preFormatDialogueMap[format];
            }

            return (ids, nextStepAction) =>
            {
                nextStepAction();
            };
        }
    }
}
