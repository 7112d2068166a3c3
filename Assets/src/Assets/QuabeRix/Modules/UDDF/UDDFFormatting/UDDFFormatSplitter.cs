/*
 * Splits one UDDF document into standalone documents, one per dive, each returned as encoded
 * bytes. The text is parsed and normalised by UddfXmlFormatChecker. Next, every repetition group
 * under profiledata is detached, and for each element in a group, a deep copy of the remaining
 * document gets a copy of the group plus that element. Detaching removes nodes from the live
 * document, so the later copies see a profiledata without groups and groups without their dives.
 * As a result, each output carries the shared header sections plus exactly one group holding one
 * element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using UnityEngine;

namespace Assets.QuabeRix.Modules.UDDF.UDDFFormatting
{
    public static class UDDFFormatSplitter
    {
        /// <summary>
        /// Decides for each element whether FilterLinkedDataFromReference removes it. It receives
        /// the element's id, the element itself, and whether that id was in the reference list.
        /// </summary>
        private delegate bool DoDeleteFilterFunc(string attributeId, XmlElement xmlElement, bool wasFound);

        public const string XML_ELEMENT_NAME_PROFILEDATA = "profiledata";

        public static IEnumerable<byte[]> Split(string xml)
        {
            var xmlSplit = new List<byte[]>();
            XmlDocument doc = new XmlDocument() { PreserveWhitespace = true, XmlResolver = null };
            try
            {
                doc.LoadXml(xml);
            }
            catch (Exception ex)
            {
                // Load failures are rethrown as keyed errors, so callers get one of the
                // UDDFFormatErrors messages.
                throw UDDFFormatErrors.WrapXmlError(ex);
            }
            // Normalisation runs before splitting, so every split dive inherits the cleaned
            // generator types and datetimes.
            doc = UddfXmlFormatChecker.ForceProperXMLFormattingForUDDFImport(doc);
            var repetitionGroups = ExtractRepetitionDiveGroups(doc);

            foreach (var group in repetitionGroups)
            {
                var splitGroup = CreateDiscreetDiveDocXmlList(group, doc);
                xmlSplit.AddRange(splitGroup);
            }

            return xmlSplit;
        }

        private static IEnumerable<byte[]> CreateDiscreetDiveDocXmlList(XmlNode group, XmlDocument doc)
        {
            var splitList = new List<byte[]>();
            // Every element child of the group is treated as a dive and removed from it, so the
            // group node cloned below holds no dives.
            var diveNodes = ExtractChildrenFromParent(group);
            foreach (var dive in diveNodes)
            {
                if (dive is XmlElement)
                {
                    var node = CreateNewDiscreetXmlDive(doc, group, dive);
                    // Encoded with Encoding.Default, which matches the decoding in
                    // UDDFFormatHelpers.ByteToXmlDocument.
                    byte[] byteRep = Encoding.Default.GetBytes(node.OuterXml);
                    splitList.Add(byteRep);
                }
            }

            return splitList.ToArray();
        }

        private static XmlNode[] ExtractRepetitionDiveGroups(XmlNode doc)
        {
            // Indexing doc["uddf"] requires a uddf root element, and this line throws without one.
            // A missing profiledata, by contrast, gives an empty result.
            var profileData = doc["uddf"][XML_ELEMENT_NAME_PROFILEDATA];

            if (profileData == null)
            {
                return Array.Empty<XmlNode>();
            }        

            // This removes the groups from doc itself, so later deep copies of doc have an empty
            // profiledata.
            var repetitionGroups = ExtractChildrenFromParent(profileData);
            return repetitionGroups;
        }

        public static XmlNode ExtractNamedChild(XmlNode parentNode, string elementName)
        {
            var element = parentNode[elementName];
            // Detaches the first child element with that name and returns it, or returns null when
            // there is none.
            return element?.ParentNode?.RemoveChild(element) ?? null;
        }

        public static XmlNode[] ExtractChildrenFromParent(XmlNode parentNode)
        {
            List<XmlNode> children = new List<XmlNode>();

            if (parentNode == null)
            {
                return children.ToArray();
            }

            // ChildNodes is live, so after a removal the next node moves to the same index, and
            // i-- makes the loop read it. Example: with children A and B, at i=0 A is removed; i--
            // and i++ leave i at 0, where B now sits. Non-element nodes such as whitespace and
            // comments stay in the parent.
            for (int i = 0; i < parentNode.ChildNodes.Count; i++)
            {
                var child = parentNode.ChildNodes.Item(i);

                // Ignore any !-- comment --! annotations
                if (child is not XmlElement)
                    continue;

                var childInDoc = child?.ParentNode?.RemoveChild(child);
                if (childInDoc != null)
                {
                    children.Add(childInDoc);
                    i--;
                }
            }

            return children.ToArray();
        }

        private static XmlNode CreateNewDiscreetXmlDive(XmlDocument doc, XmlNode group, XmlNode dive)
        {
            // Within Split, the document has already lost its groups by this point, so the copy
            // keeps the header sections and an empty profiledata.
            XmlDocument docClone = (XmlDocument)doc.CloneNode(true);
            XmlNode groupClone = group.CloneNode(true);

            // A node belongs to one owner document, so the group copy must be imported into
            // docClone before it can be appended there. If the copy lacks uddf or profiledata,
            // this is null and the dive import below throws.
            XmlNode groupCloneInDocCloneRepeatingGroup = docClone["uddf"]?[XML_ELEMENT_NAME_PROFILEDATA]?.OwnerDocument?.ImportNode(groupClone, true);
            docClone["uddf"]?[XML_ELEMENT_NAME_PROFILEDATA]?.AppendChild(groupCloneInDocCloneRepeatingGroup);

            // The dive still belongs to the source document, so it is imported the same way and
            // becomes the group copy's only element child.
            XmlNode diveClone = groupCloneInDocCloneRepeatingGroup.OwnerDocument.ImportNode(dive, true);
            groupCloneInDocCloneRepeatingGroup.AppendChild(diveClone);

            // Returns the whole cloned document rather than the dive alone, so the caller's
            // OuterXml is a full standalone file.
            return docClone;
        }

        /// <summary>
        /// Removes direct child elements whose id the callback rejects, while elements named in
        /// typeExceptions or lacking an id are kept. Removals are gathered first and applied after
        /// the loop, so the index walk over the live ChildNodes is not shifted. Example: with refId
        /// {"g1"} and a callback returning !wasFound, every child with an id other than g1 is
        /// removed.
        /// </summary>
        private static void FilterLinkedDataFromReference(string[] refId, XmlNode nodeDataContainer, DoDeleteFilterFunc deleteFilterFunc, params string[] typeExceptions)
        {
            if (nodeDataContainer == null)
            {
                return;
            }

            List<XmlNode> nodesToDelete = new List<XmlNode>();

            for (int i = 0; i < nodeDataContainer.ChildNodes.Count; i++)
            {
                XmlNode currentNode = nodeDataContainer.ChildNodes[i];
            
                if (currentNode is XmlElement)
                {
                    var primaryNode = currentNode as XmlElement;

                    if (typeExceptions != null && typeExceptions.Contains(primaryNode!.Name))
                    {
                        continue;
                    }
                    var idString = primaryNode?.Attributes?["id"]?.Value;
                    if (string.IsNullOrEmpty(idString))
                    {
                        continue;
                    }
                    var foundReference = refId.Contains(idString);
                    var shouldRemoveNode = deleteFilterFunc(idString, primaryNode, foundReference);
                
                    if (shouldRemoveNode)
                    {
                        nodesToDelete.Add(primaryNode);
                    }
                }
            }

            foreach (var node in nodesToDelete)
            {
                nodeDataContainer.RemoveChild(node);
            }
        }
    }
}
