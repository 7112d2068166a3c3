/*
 * Small helpers used around UDDF import: converting between XML nodes, strings, bytes and
 * XmlDocument, and deriving a log ID for a dive. Byte conversions use Encoding.Default in both
 * directions, so bytes produced here round-trip through the decoding here. Log IDs are built by
 * deserializing a dive through UDDFFormatSerializer and joining its id with the pre-dive
 * timestamp.
 */
using System;
using System.Text;
using System.Xml;
using Assets.Scripts.Extensions;
using CalraTo;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFFormatting
{
    public static class UDDFFormatHelpers
    {
        public const string XML_ATTRIBUTE_NAME_VERSION = "version";

        public static byte[] XmlNodeToBytes(XmlNode node)
        {
            return Encoding.Default.GetBytes(node.OuterXml);
        }
        public static string CompressedBytesToXmlString(byte[] compressedBytes)
        {
            // The bytes are decompressed by the extension method first, then decoded as text.
            byte[] originalBytes = compressedBytes.FromCompressedByteArray();
            return Encoding.Default.GetString(originalBytes);
        }

        /// <summary>
        /// Deserializes the node into a dive model before building the ID, so it throws in the same
        /// missing-data cases as the model overload.
        /// </summary>
        public static string GenerateLogId(XmlNode diveNode)
        {
            return GenerateLogId(UDDFFormatSerializer.DiveXmlNodeToDiveModel(diveNode));
        }
        /// <summary>
        /// Generated a semi-unique log id - Unsure if UDDF Id + Date time is unique, may need to change this at a later date
        /// </summary>
        public static string GenerateLogId(diveType dive)
        {
            var infoBeforeDive = dive.informationbeforedive;
            var infoAfterDive = dive.informationafterdive;

            // Both the pre-dive and post-dive sections are required. If either is missing, the
            // method throws with the compulsory-data key, even though only the pre-dive datetime
            // is used.
            if (infoBeforeDive == null || infoAfterDive == null)
            {
                throw new Exception(UDDFFormatErrors.ERROR_UDDF_XML_INVALID_DIVE_INFO_MISSING_COMPULSORY_DATA, new Exception("Missing info for informationbeforedive or informationafterdive"));
            }

            // Example: a dive with id "d1" whose pre-dive datetime converts to 1000 gives
            // "d1-1000".
            return $"{dive.id}-{infoBeforeDive?.datetime.ToUnixTimeStamp()}";
        }

        public static string GetLogId(string xmlString)
        {
            // Reads only the first dive of the first profiledata entry. XML without profile data
            // or dives throws on the index.
            return GenerateLogId(UDDFFormatSerializer.UddfXmlStringToUddfModel(xmlString).profiledata[0].dive[0]);
        }

        public static string GetDiveId(string xmlString)
        {
            // Builds its result exactly as GetLogId does.
            return GenerateLogId(UDDFFormatSerializer.UddfXmlStringToUddfModel(xmlString).profiledata[0].dive[0]);
        }

        public static XmlDocument ByteToXmlDocument(byte[] bytes)
        {
            var xmlString = Encoding.Default.GetString(bytes);
            return StringToXmlDocument(xmlString);
        }

        public static XmlDocument StringToXmlDocument(string xmlString)
        {
            // Whitespace is kept as written, and with no resolver external references are not
            // fetched during loading.
            XmlDocument doc = new XmlDocument() { PreserveWhitespace = true, XmlResolver = null };

            doc.LoadXml(xmlString);
            return doc;
        }

        public static XmlNode GetDiscreetDiveNodeFromXmlDocument(XmlDocument xmlDoc, int index = 0)
        {
            // Searches the whole document by tag name. Item returns null when index is past the
            // last dive element.
            return xmlDoc.GetElementsByTagName("dive").Item(index);
        }

        /// <summary>
        /// I know... this is disgusting
        /// 
        /// But useful for very early in the importing process where the xml is already split.
        /// </summary>
        public static string GetAttributeFromXMLString(string xmlString, string nodeName, string attributeName)
        {
            // Uses text search, not XML parsing: each fragment runs from "<" + nodeName to the
            // next "/>", and only the first fragment is used.
            var xmlNodes = xmlString.GetMultipleBetweenSubStrings("<" + nodeName, "/>", inclusive: true);

            if (xmlNodes.Length == 0)
            {
                return "";
            }

            // Returns the text between attributeName=" and the next quote inside that first
            // fragment.
            return xmlNodes[0].GetBetweenSubStrings(attributeName + "=\"", "\"");
        }
    }
}
