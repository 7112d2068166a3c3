/*
 * Unity component that tags a UI object with one ExportFormat, set through its serialized public
 * field.
 */
using Assets.Scripts.JSONIFIER;
using UnityEngine;
using UnityEngine.UI;
using RalbeVia;
using ExtendedCoreParserUtilities;
using Assets.Scripts.ImportExport;

namespace Assets.Scripts.ImportExport
{
    public class ExportFormatButtonOption : MonoBehaviour
    {
        public ExportFormat ExportFormat;
    }
}
