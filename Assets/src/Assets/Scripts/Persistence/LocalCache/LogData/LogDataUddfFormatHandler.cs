/*
 * Converts UDDF dive logs between raw file bytes and a log_data record, where the whole UDDF XML
 * document is kept compressed in data_bytes_1. On import, PopulateLogDataWithDataBytes parses the
 * bytes, rejects documents whose major version is below 3, and checks that the XML deserializes
 * into the UDDF model. It then stores the compressed XML and returns an id made from the first
 * dive node. Each read method decompresses and deserializes the XML, builds reference data for the
 * first dive of the first profile, fills it from that dive's samples, and passes it to the
 * matching importer.
 */
using System;
using System.Text;
using DiveLogModels;
using Assets.QuabeRix.Modules.UDDF.UDDFFormatting;
using Assets.QuabeRix.Modules.UDDF.UDDFImport;
using Assets.QuabeRix.Modules.UDDF.UDDFImport.ImportUtils;
using Assets.QuabeRix.Modules.UDDF.UDDFImport.UDDFReferencedDiveData;
using System.Xml;
using UnityEngine;
using CalraTo;
using Assets.Scripts.Extensions;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
    using DiveLog = DiveLog.DataModel.DiveLog;
    public class LogDataUddfFormatHandler : ILogDataFormatHandler
    {
        public const string FORMAT_NAME = "uddf";
        public string FormatName => FORMAT_NAME;
        /// <summary>
        /// CreateLogData copies this value into log_data.format_version.
        /// </summary>
        public int Version => 0;

        public DiveLog GetDiveLogInfo(log_data logData)
        {
            var xml = UDDFFormatHelpers.CompressedBytesToXmlString(logData.data_bytes_1);
            return GetDiveLogMemory(xml);
        }

        public static DiveLog GetDiveLogMemory(string xmlString)
        {
            var uddf = UDDFFormatSerializer.UddfXmlStringToUddfModel(xmlString);
            // Only the first dive of the first profile data block is read, even if the document
            // holds more dives.
            var refdata = ReferencedUDDFDiveDataPopulator.CreateReferencedDiveData(uddf, uddf.profiledata[0].dive[0]);
            // The reference data is filled from the same dive's waypoint samples before it is
            // passed to the importer.
            ReferencedUDDFDiveDataPopulator.PopulateRefDataFromWayPoints(refdata, uddf.profiledata[0].dive[0].samples);
            return UDDFDiveLogImporter.UddfToDiveLog(uddf, refdata);
        }

        public DiveLogSample[] GetDiveLogSamples(log_data logData)
        {
            var uddf = GetUddf(logData);
            var dive = uddf.profiledata[0].dive[0];
            var refdata = ReferencedUDDFDiveDataPopulator.CreateReferencedDiveData(uddf, dive);
            ReferencedUDDFDiveDataPopulator.PopulateRefDataFromWayPoints(refdata, uddf.profiledata[0].dive[0].samples);

            // The dive's lowest temperature, taken from its after-dive information, is passed
            // along with the waypoints and reference data.
            return UDDFWaypointsToRecords.UddfDiveWayPointsToDiveLogRecords(uddf.profiledata[0].dive[0].samples, refdata, dive.informationafterdive.lowesttemperature);
        }

        public DiveLogDetails GetDiveDetails(log_data logData)
        {
            var uddf = GetUddf(logData);
            var refdata = ReferencedUDDFDiveDataPopulator.CreateReferencedDiveData(uddf, uddf.profiledata[0].dive[0]);
            ReferencedUDDFDiveDataPopulator.PopulateRefDataFromWayPoints(refdata, uddf.profiledata[0].dive[0].samples);
            return UDDFDiveLogDetailsImporter.UddfToDiveDetails(logData.log_id, uddf, uddf.profiledata[0].dive[0], refdata);
        }

        public string PopulateLogDataWithDataBytes(byte[] dataBytes, log_data logData, object otherData)
        {
            XmlDocument xmlDoc = UDDFFormatHelpers.ByteToXmlDocument(dataBytes);

            // Reads the version attribute of the first element named by FORMAT_NAME. For example,
            // "3.2.3" has major 3 and passes, while "2.2.0" has major 2 and throws, with the
            // version text stored in Data["info"].
            string version = xmlDoc.GetElementsByTagName(FORMAT_NAME)[0].Attributes["version"].Value;
            if (new Version(version).Major < 3)
            {
                var uddfVersionException = new Exception("UDDF_UNSUPORTED_VERSION");
                uddfVersionException.Data["info"] = version;
                throw uddfVersionException;
            }

            try
            {
                // The returned model is discarded. This call only confirms that the XML
                // deserializes, and any XmlException is wrapped into a UDDF format error.
                UDDFFormatSerializer.UddfXmlStringToUddfModel(xmlDoc.OuterXml);
            }
            catch (XmlException x)
            {
                throw UDDFFormatErrors.WrapXmlError(x);
            }

            XmlNode discreetNode = UDDFFormatHelpers.GetDiscreetDiveNodeFromXmlDocument(xmlDoc, 0);

            // The entire document is stored, not only the dive node, so later reads can
            // deserialize the full UDDF model again.
            logData.data_bytes_1 = UDDFFormatHelpers.XmlNodeToBytes(xmlDoc).ToCompressedByteArray();

            // The log id depends only on the first dive node, so the same dive imported twice
            // gives the same id.
            return UDDFFormatHelpers.GenerateLogId(discreetNode);
        }

        private static uddf_3_2_3.uddf GetUddf(log_data logData)
        {
            var xml = UDDFFormatHelpers.CompressedBytesToXmlString(logData.data_bytes_1);
            return UDDFFormatSerializer.UddfXmlStringToUddfModel(xml);
        }

        public ExtractLogDataResult ExtractLogDataForFile(log_data logData)
        {
            // Despite its name, this holds the decompressed XML as a string, and it is re-encoded
            // as UTF-8 for the exported file.
            var xmlDoc = UDDFFormatHelpers.CompressedBytesToXmlString(logData.data_bytes_1);

            return new ExtractLogDataResult()
            {
                DataFileBytes = Encoding.UTF8.GetBytes(xmlDoc),
                SourceFileName = logData.file_name,
                SuggestedFileName = logData.file_name
            };
        }
    }
}
