/*
 * Deserializes UDDF XML text into the generated uddf model, including fragments that hold a single
 * dive or only its samples. Fragments are wrapped in a fixed XML declaration and a
 * uddf/profiledata/repetitiongroup envelope (plus a dive element for samples), so the one shared
 * XmlSerializer can read them. The wanted part is then taken back out at index 0. Before
 * deserializing, each string is normalised: a missing root namespace is added, comments are
 * stripped, and the listed older namespaces are rewritten to the 3.2 one. XML and serializer
 * failures are rethrown as keyed errors through UDDFFormatErrors.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Assets.Scripts.Extensions;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFFormatting
{
    public static class UDDFFormatSerializer
    {
        /// <summary>
        /// Replacement text for every entry in _namespacesToReplace.
        /// </summary>
        private const string _targetNameSpace = "xmlns=\"http://www.streit.cc/uddf/3.2/\"";
        // 3.2.1 doesnt work for crestdata it only works for 3.2
        const string NAME_SPACE = "xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" version=\"3.2.1\" xmlns=\"http://www.streit.cc/uddf/3.2/\"";
        const string XML_ENCODING = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";
        /// <summary>
        /// Opens uddf, profiledata and repetitiongroup, and the matching POSTFIX closes them in
        /// reverse order, so each prefix and its postfix must be edited together.
        /// </summary>
        private const string PREFIX_UDDF_DIVE_XML = "<uddf xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" version=\"3.2.1\" xmlns=\"http://www.streit.cc/uddf/3.2/\"><profiledata><repetitiongroup>";
        private const string POSTFIX_UDDF_DIVE_XML = "</repetitiongroup></profiledata></uddf>";
        private const string PREFIX_UDDF_DIVE_SAMPLE_XML = "<uddf xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" version=\"3.2.1\" xmlns=\"http://www.streit.cc/uddf/3.2/\"><profiledata><repetitiongroup><dive>";
        private const string POSTFIX_UDDF_DIVE_SAMPLE_XML = "</dive></repetitiongroup></profiledata></uddf>";

        /// <summary>
        /// Each entry is replaced by _targetNameSpace wherever it appears in the text.
        /// </summary>
        static string[] _namespacesToReplace = new[]{
            "xmlns=\"http://www.streit.cc/uddf/3.1/\"", // UDDF 3.1 exports (forwards compatible)
        };

        /// <summary>
        /// Created once and reused by every call, since building an XmlSerializer for a type is
        /// costly.
        /// </summary>
        static readonly XmlSerializer _uddfSerializer = new XmlSerializer(typeof(uddf));


        public static diveType DiveXmlNodeToDiveModel(XmlNode diveNode)
        {
            return DiveXmlStringToDiveModel(diveNode.OuterXml);
        }

        private static diveType DiveXmlStringToDiveModel(string diveXmlString)
        {
            // Example: a bare "<dive ...>...</dive>" string becomes a full document whose
            // profiledata[0].dive[0] is that dive.
            var model = UddfXmlStringToUddfModel(XML_ENCODING + PREFIX_UDDF_DIVE_XML + diveXmlString + POSTFIX_UDDF_DIVE_XML);
            var firstDive = model.profiledata[0].dive[0];
            // This is the same compulsory-data check GenerateLogId makes, so any dive returned
            // here can be given a log ID.
            if (firstDive.informationafterdive == null || firstDive.informationbeforedive == null)
            {
                throw new Exception(UDDFFormatErrors.ERROR_UDDF_XML_INVALID_DIVE_INFO_MISSING_COMPULSORY_DATA, new Exception("Missing critical info for UDDF fields 'informationbeforedive' or 'informationafterdive'"));
            }

            return firstDive;
        }

        public static waypointType[] SampleXmlStringToSampleModel(string xmlString)
        {
            // Sample fragments are placed inside an extra dive element, so they deserialize as
            // that dive's samples array.
            xmlString = XML_ENCODING + PREFIX_UDDF_DIVE_SAMPLE_XML + xmlString + POSTFIX_UDDF_DIVE_SAMPLE_XML;
            return UddfXmlStringToUddfModel(xmlString).profiledata[0].dive[0].samples;
        }

        public static uddf UddfXmlStringToUddfModel(string xmlString)
        {
            // Cleaning runs before the reader is created, so namespace and comment fixes apply to
            // every caller, including the wrappers above.
            xmlString = CleanXMLStringForDeserialization(xmlString);

            using (var reader = new StringReader(xmlString))
            {
                try
                {
                    // DTDs are ignored and no resolver is set, so references to external resources
                    // in the input are not loaded.
                    return (uddf)_uddfSerializer.Deserialize(XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }));
                }
                catch (IOException ex)
                {
                    // IO errors are rethrown without wrapping, while XML syntax errors and
                    // serializer InvalidOperationExceptions become keyed errors.
                    throw ex;
                }
                catch (XmlException ex)
                {
                    throw UDDFFormatErrors.WrapXmlError(ex);
                }
                catch (InvalidOperationException ex)
                {
                    throw UDDFFormatErrors.WrapXmlError(ex);
                }
            }
        }

        private static string CleanXMLStringForDeserialization(string xmlString)
        {
            // The default namespace is only inserted for a root written literally as "<uddf
            // version" whose own tag has no xmlns attribute. A root with its attributes in another
            // order is left unchanged.
            if (xmlString.Contains("<uddf version") && !RootDeclaresNamespace(xmlString))
            {
                xmlString = xmlString.Replace("<uddf version", "<uddf xmlns=\"http://www.streit.cc/uddf/3.2/\" version");
            }
            if (xmlString.Contains("<!--"))
            {
                // Every comment block is cut out by text replacement between the markers, so no
                // comment reaches the serializer.
                xmlString = xmlString.ReplaceBetweenSubStrings("<!--", "-->", "");
            }

            xmlString = EnforceStandardNamespace(xmlString);
            return xmlString;
        }

        /// <summary>
        /// Looks only at the text from the first "&lt;uddf version" to the next '&gt;', so an
        /// xmlns= elsewhere in the document does not count. It relies on the caller having found
        /// the marker, because IndexOf would otherwise return -1 and the next call would throw.
        /// </summary>
        private static bool RootDeclaresNamespace(string xmlString)
        {
            var start = xmlString.IndexOf("<uddf version", StringComparison.Ordinal);
            var end = xmlString.IndexOf('>', start);
            // If there is no closing '>', the rest of the string is treated as the root tag.
            var rootTag = end < 0 ? xmlString.Substring(start) : xmlString.Substring(start, end - start);
            return rootTag.Contains("xmlns=");
        }

        private static string EnforceStandardNamespace(string xmlString)
        {
            foreach (var namespaceToReplace in _namespacesToReplace)
            {
                if (xmlString.Contains(namespaceToReplace))
                {
                    xmlString = xmlString.Replace(namespaceToReplace, _targetNameSpace);
                }
            }

            return xmlString;
        }
    }
}
