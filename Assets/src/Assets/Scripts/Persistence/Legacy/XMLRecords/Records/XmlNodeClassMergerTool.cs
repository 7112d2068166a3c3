/*
 * Merges two versions of a record into a target, taking for each XMLNode field the value, stamp
 * and reliability flag of the side with the later timestamp. XmlNodeClassMerger finds the fields
 * by reflection and calls MergeXMLNodeToTarget for each one, collecting its short report lines
 * when a list is given. The file also defines the XML delete list, whose records carry a file
 * name, a modified time and the same reliability flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using DiveLogModels;
using CalraTo;

namespace Assets.Scripts.Persistence.Legacy.XMLRecords.Records
{
    public class XmlNodeClassMergerTool
    {
        /// <summary>
        /// Only labels the report; it does not steer the merge.
        /// </summary>
        public enum MergeAction
        {
            NoChange,
            Mine,
            Theirs
        }

        public class SourceTargetChanges
        {
            public int SourceAChanged = 0;
            public int SourceBChanged = 0;
        }
        
        public static string MergeXMLNodeToTarget(XMLNode nodeA, XMLNode nodeB, XMLNode target, bool diagnostic)
        {
            // Equal stamps give NoChange in the report, yet the copies below still take node A's
            // side because they use >=; e.g. both stamped 10:00 leaves the target with A's value.
            var action = nodeA.Timestamp >= nodeB.Timestamp ? MergeAction.Mine : MergeAction.Theirs;
            action = nodeA.Timestamp == nodeB.Timestamp ? MergeAction.NoChange : action;
            var report = String.Format("Action[{0}]", action);
            if (diagnostic)
                report += String.Format(" A[{0}:{1}] B[{2}:{3}]", nodeA.Value, nodeA.Timestamp, nodeB.Value, nodeB.Timestamp);
            target.Value = nodeA.Timestamp >= nodeB.Timestamp ? nodeA.Value : nodeB.Value;
            target.Timestamp = nodeA.Timestamp >= nodeB.Timestamp ? nodeA.Timestamp : nodeB.Timestamp;
            target.ReliableTime = nodeA.Timestamp >= nodeB.Timestamp ? nodeA.ReliableTime : nodeB.ReliableTime;
            if (diagnostic)
                report += " T[" + target.Value  + "]";
            return report;
        }

        /// <summary>
        /// Reads public fields only, not properties, whose type name contains XMLNode; the target's
        /// node objects are changed in place, and a null node in any source throws. A null report
        /// also turns the diagnostic text off. TankProfileData is merged but left out of the
        /// report.
        /// </summary>
        public static void XmlNodeClassMerger<T>(T sourceA, T sourceB, T targetData, List<string> report)
        {
            foreach (var fieldInfo in
                sourceA.GetType().GetFields().Where(x => x.FieldType.ToString().Contains("XMLNode")).ToList())
            {
                var xA = (XMLNode) fieldInfo.GetValue(sourceA);
                var xB = (XMLNode) fieldInfo.GetValue(sourceB);
                var target = (XMLNode) fieldInfo.GetValue(targetData);
                var result = MergeXMLNodeToTarget(xA, xB, target, report != null);

                if (fieldInfo.Name != "TankProfileData")
                {
                    report?.Add("Field[" + fieldInfo.Name + "]: " + result);
                }
            }
        }
    }
}

namespace Assets.Scripts.Persistence.Legacy.XMLRecords.DeleteList
{
    [XmlRoot("DeleteList")]
    public class DeleteList
    {
        [XmlElement("File")]
        public List<DeleteRecord> Records { get; set; }

        public DeleteList()
        {
            Records = new List<DeleteRecord>();
        }

        /// <summary>
        /// A null list becomes an empty one.
        /// </summary>
        public DeleteList(List<DeleteRecord> records)
        {
            Records = records ?? new List<DeleteRecord>();
        }
    }

    [XmlType("File")]
    public class DeleteRecord
    {
        [XmlElement("FileName")]
        public string FileName { get; set; }

        [XmlElement("LastModified")]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Has no XML attribute, so it serializes as an element named DiveID.
        /// </summary>
        public string DiveID { get; set; }
        
        [XmlElement("r")]
        public string ReliableTime { get; set; }

        public DeleteRecord(string fileName, DateTime timestamp)
        {
            FileName = fileName;
            Timestamp = timestamp;
            ReliableTime = "";
        }

        public DeleteRecord()
        {
            ReliableTime = "";
        }

        /// <summary>
        /// Same stamping rule as XMLNode.UpdateTimestamp.
        /// </summary>
        public void UpdateMainTimestamp()
        {
            Timestamp = QUARITOR.RemoteTime.RemoteDateTime.UtcNow.RemoveMs();
            ReliableTime = QUARITOR.RemoteTime.RemoteDateTime.GetOffsetMs() == 0 ? "false" : "true";
        }

    }
}
