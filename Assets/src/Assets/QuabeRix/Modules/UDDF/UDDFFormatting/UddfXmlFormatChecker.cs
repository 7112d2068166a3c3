using System.Linq;
using System.Xml;

namespace Assets.QuabeRix.Modules.UDDF.UDDFFormatting
{
    /// <summary>
    /// Functions to sanitize UDDF, this is done here to allow UDDF Subnodes to be manipulated as xml without relying on UDDF Containers
    /// 
    /// UDDF Containers should be used for serialization where possible, but for UDDF edge cases or per dive actions like offsetting UDDF Dive Start, this approach is more robust
    /// 
    /// Ideally we want to use Xml to select the correct UDDF Module
    /// 
    /// Do not add error checking functions here, they should be contained in a seperate function
    /// </summary>
    public static class UddfXmlFormatChecker
    {
        static string[] approvedGeneratorTypes = new[]
        {
            "logbook",
            "divecomputer",
            "converter"
        };

        /// <summary>
        /// Local format with no offset, so a trailing Z or a zone offset is dropped after parsing.
        /// </summary>
        static string dateTimeFormatString = "yyyy-MM-ddTHH:mm:ss"; // remove Zs

        public static XmlDocument ForceProperXMLFormattingForUDDFImport(XmlDocument doc)
        {
            doc = CleanGeneratorType(doc);
            doc = CleanDateTimeFormats(doc);
            return doc;
        }

        private static XmlDocument CleanDateTimeFormats(XmlDocument doc)
        {
            var dateTimeNodes = doc.GetElementsByTagName("datetime");
            foreach (XmlNode dT in dateTimeNodes)
            {
                try
                {
                    // DateTimeOffset.Parse follows the current culture and keeps the clock time as
                    // written.
                    var correctedDateTime = System.DateTimeOffset.Parse(dT.InnerText).ToString(dateTimeFormatString);
                    dT.InnerText = correctedDateTime;
                }
                catch
                {
                    var salvagedDateTime = SalvageBadDateTime(dT.InnerText);
                    dT.InnerText = salvagedDateTime;
                }                
            }

            return doc;
        }

        private static string SalvageBadDateTime(string targetDateTime)
        {
            // Only a missing time part after "T" is repaired. With no "T" at all, indexing [1]
            // throws.
            string[] dateTimeSplit = targetDateTime.Split('T');

            // if the time part is missing we default to 00:00:00
            if (dateTimeSplit[1].Length < 1)
            {
                var newDateToParse = dateTimeSplit[0]+" 0:00:00";
                try
                {
                    targetDateTime = System.DateTime.Parse(newDateToParse).ToString(dateTimeFormatString);
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex);
                    throw;
                }
            }

            return targetDateTime;
        }

        private static XmlDocument CleanGeneratorType(XmlDocument doc)
        {
            // Matches every element named "type", not just generator types. Anything outside the
            // approved list is replaced with "logbook".
            var typeNodes = doc.GetElementsByTagName("type");
            foreach (XmlNode type in typeNodes)
            {
                //Geneisys misspells devicecomputer, causing a breakup
                if (!approvedGeneratorTypes.Contains(type.InnerText))
                {
                    type.InnerText = approvedGeneratorTypes[0];
                }                
            }

            return doc;
        }
    }
}
