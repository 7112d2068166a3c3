/*
 * Builds a UDDF document for one dive from the log and its samples, serializes it with
 * XmlSerializer into memory, and returns the bytes decoded as UTF-8 text.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Assets.QuabeRix.Modules.UDDF.UDDFExport;
using DiveLogModels;

namespace Assets.Scripts.FileFormats.Export
{
    using DiveLog = DiveLog.DataModel.DiveLog;

    /// <summary>
    /// Writes each exported dive as a UDDF file.
    /// </summary>
    public class UDDFExporter : LogDataFileExporter
    {
        protected override string ToText(DiveLog diveLog, DiveLogSample[] samples)
        {
            var uddf = UDDFDiveExportCreator.CreateUDDFFromSingleDive(diveLog, samples);
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(typeof(uddf_3_2_3.uddf)).Serialize(stream, uddf);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
