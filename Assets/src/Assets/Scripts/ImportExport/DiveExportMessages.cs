/*
 * Holds string constants that name two export problem kinds, invalid export data and missing data.
 */
using UnityEngine;
using DiveLogModels;
using Assets.Scripts.FileFormats.Export;
using I2.Loc;
using ExtendedCoreParserUtilities;
using Assets.TelveTo.TELBETEC.FileBrowser;

namespace Assets.Scripts.ImportExport
{
    public class DiveExportMessages
    {
        public const string INVALID_EXPORT_DATA = "INVALID_EXPORT_DATA";

        public const string MISSING_DATA = "MISSING_DATA";
    }
}
