/*
 * Reads the firmware manifest XML to map firmware model IDs to display product names, build
 * filtered FirmwareInformation lists and find support links. When the manifest gives no product
 * name, one is derived from the firmware file name through FileNameToProductMap.
 * ParseManifestXmlDocument turns text into the XDocument the other methods take and returns null
 * on failure. GetFWIDModelNameMap accepts that null, but the list and support-URL methods need a
 * non-null document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Networking;

namespace QuabeRix.Modules.DiveComputer.Firmware.FirmwareManager
{
    /// <summary>
    /// Maps firmware manifest entries to display product names; every lookup falls back to
    /// "Tordefen Device" when no product can be resolved.
    /// </summary>
    public static class FirmwareXMLSupport
    {
        //file name to value
        public static Dictionary<string, string> FileNameToProductMap = new Dictionary<string, string>()
        {
            {"predator", "Predator"},
            {"petrel_gen1", "Petrel"},
            {"petrel_gen2", "Petrel 2"},
            {"petrel_3", "Petrel 3"},
            {"perdix", "Perdix"},
            {"perdix_ai", "Perdix AI"},
            {"perdix_2", "Perdix 2"},
            {"nerd", "NERD"},
            {"nerd_2", "NERD 2"},
            {"teric", "Teric"},
            {"peregrine", "Peregrine"},
            {"peregrine_tx", "Peregrine TX"},
            {"tern", "Tern"},

        };
        /// <summary>
        /// Returned by GetFirmwareSupportUrl when no matching entry has a support URL.
        /// </summary>
        public static string SupportPageUrl => "https://support.example/pages/support";

        /// <summary>
        /// Maps each firmware child of every divecomputer element from its model attribute to a
        /// product name taken from its url element. Transitional entries are skipped, a missing
        /// model becomes an empty key, and a later entry with the same model overwrites an earlier
        /// one.
        /// </summary>
        public static Dictionary<string, string> GetFWIDModelNameMap(XDocument document)
        {
            Dictionary<string, string> fwModelProduct = new Dictionary<string, string>();

            if (null == document)
            {
                return fwModelProduct;
            }

            foreach (var divecomputerElement in document.Descendants("divecomputer"))
            {
                var firmwareList = divecomputerElement.Descendants("firmware");
                var model = divecomputerElement.Attribute("name")?.Value ?? string.Empty;
                foreach (var firmwareElement in firmwareList)
                {
                    //new manifest xml has a transitional firmware elem only used for decospheres probably add latter
                    if (firmwareElement.Attribute("model")?.Value == "transitional")
                    {
                        continue;
                    }

                    var fwModel = firmwareElement.Attribute("model")?.Value ?? string.Empty;
                    var url = firmwareElement.Element("url").Value.ToLower();
                    fwModelProduct[fwModel] = GetProductNameFromFirmwareUrl(url);
                }
            }
            return fwModelProduct;
        }

        /// <summary>
        /// Takes the text after the last slash and cuts it at "_v" when that occurs past index 0,
        /// otherwise at the first "_", and uses the whole name if neither is present. The prefix is
        /// compared case-insensitively with the map's keys, and anything unmatched gets the
        /// fallback name. Example: "/abc_def_v12.bin" gives "abc_def", and "/abc_x.bin" gives
        /// "abc".
        /// </summary>
        public static string GetProductNameFromFirmwareUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return "Tordefen Device";
            }
            return FileNameToProductMap.FirstOrDefault(fileNameToProductNameKVP =>
            {
                url = url.ToLower();
                // The "_v" search wins only at an index above 0; a file name with neither "_v" nor "_"
                // is compared whole.
                var name = url.Substring(url.LastIndexOf('/') + 1);
                var offset = name.IndexOf("_v") > 0 ? name.IndexOf("_v") : name.IndexOf("_");
                var fileName = offset >= 0 ? name.Substring(0, offset) : name;
                return fileName.ToLower() == fileNameToProductNameKVP.Key.ToLower();
            }).Value ?? "Tordefen Device";
        }

        /// <summary>
        /// Logs and returns null instead of throwing when the text is not valid XML; null input
        /// ends up here too, because XDocument.Parse throws on it.
        /// </summary>
        public static XDocument ParseManifestXmlDocument(string xmlString)
        {
            try
            {
                return XDocument.Parse(xmlString);
            }
            catch (Exception ex)
            {
                Debug.LogError(
                    "FirmwareHelper.GetFirmwareListForDiveComputer: There was an error downloading the XML file : " +
                    ex.Message + " " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Keeps entries whose model attribute equals firmwareId exactly and, when englishOnly is
        /// set, whose language element is "English". Success is true even when the list is empty.
        /// </summary>
        public static FirmwareInformationResponse GetFirmwareListForDiveComputer(XDocument document, string firmwareId, bool englishOnly)
        {
            var firmwareList = GetFirmwareListWithFilter(document, (element) =>
            {
                var model = element.Attribute("model")?.Value ?? string.Empty;
                var language = element.Element("language")?.Value ?? string.Empty;
                return model == firmwareId && (englishOnly == false || language == "English");
            });

            return new FirmwareInformationResponse()
            {
                Success = true,
                FirmwareInformationList = firmwareList,
            };
        }

        /// <summary>
        /// The url becomes a Uri and the product name falls back to one derived from it. A missing
        /// language or support URL becomes an empty string, and a missing version becomes 0.
        /// </summary>
        public static List<FirmwareInformation> GetFirmwareListWithFilter(XDocument document, Func<XElement, bool> filterFunc)
        {
            return document.Descendants("firmware").Where(filterFunc).Select(item =>
            {
                var urlAny = item.Elements("url").Any();
                var url = urlAny ? GetURI(item.Element("url").Value) : null;

                var productNameAny = item.Elements("productname").Any();
                var productName = productNameAny ? item.Element("productname").Value : GetProductNameFromFirmwareUrl((url)?.ToString());

                return new FirmwareInformation()
                {
                    ProductName = (productName),
                    Language = item.Elements("language").Any() ? item.Element("language").Value : "",
                    Uri = url,
                    ReleaseNotesURI = item.Elements("releasenotes").Any()
                        ? new Uri(item.Element("releasenotes").Value)
                        : null,
                    SupportURL = item.Elements("supporturl").Any()
                        ? item.Element("supporturl").Value
                        : string.Empty,
                    Version = item.Elements("version").Any()
                        ? CoreFirmwareHelper.FirmwareVersionToInt(item.Element("version").Value)
                        : 0
                };
            }).ToList();
        }

        private static Uri GetURI(string value)
        {
            return new Uri(value);
        }

        /// <summary>
        /// After the rename below, names are compared lower-cased with spaces removed. The first
        /// match's non-empty SupportURL is returned, otherwise SupportPageUrl.
        /// </summary>
        public static string GetFirmwareSupportUrl(string product, XDocument document)
        {
            product = product == "Tern TX" ? "Tern" : product;
            var fwInfo = GetFirmwareListWithFilter(document, e => true).Where(x => ToMinComparable(x.ProductName) == ToMinComparable(product)).FirstOrDefault();
            if (fwInfo != null && !string.IsNullOrEmpty(fwInfo.SupportURL))
            {
                return fwInfo.SupportURL;
            }
            return SupportPageUrl;
        }

        /// <summary>
        /// Makes sure the firmware folder exists first, then overwrites FirmwareUpdate.xml inside
        /// it.
        /// </summary>
        public static void WriteFirmwareXml(string xmlString)
        {
            CoreFirmwareHelper.FirmwareFolderCheck();
            File.WriteAllText(Path.Combine(CoreFirmwareHelper.FirmwarePath, Path.GetFileName("FirmwareUpdate.xml")), xmlString);
        }

        /// <summary>
        /// Example: "Ab Cd" becomes "abcd"; a null input throws.
        /// </summary>
        public static string ToMinComparable(string input)
        {
            return input.ToLower().Replace(" ", "");
        }
    }
}
