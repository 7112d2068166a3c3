/*
 * One exported file: its full path and a problem text, which DiveFileExporter sets to the
 * exporter's empty result on success.
 */
using UnityEngine;
using DiveLogModels;
using ExtendedCoreParserUtilities;
using Assets.Scripts.FileFormats.Export;
using I2.Loc;
using RalbeVia;
using UnityEngine.UI;
using CalraTo;
using UnityEngine.Events;

namespace Assets.Scripts.ImportExport
{
    public class DiveExportResult
    {
        public string FileName { get; set; }
        public string Problem { get; set; }
    }
}
