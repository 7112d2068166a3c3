// Newer callers reach XMLNode without naming this namespace.
global using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using System.Xml.Serialization;
using DiveLogModels;
using System.Collections.Generic;
using System;
using System.ComponentModel;
using QUARITOR.RemoteTime;
using CalraTo;
using Assets.Scripts.Communication.Cloud.JSON.JsonConverters;
using Newtonsoft.Json;

namespace Assets.Scripts.Persistence.Legacy.XMLRecords.Records
{
    /// <summary>
    /// XML root holding a log version and one Record element per DiveLogDetails.
    /// </summary>
    [XmlRoot("RecordList")]
    public class RecordList
    {
        [XmlElement("LogVersion")]
        public string LogVersion { get; set; }

        [XmlElement("Record")]
        public List<DiveLogDetails> Records { get; set; }

        public RecordList()
        {
            Records = new List<DiveLogDetails>();
        }

        /// <summary>
        /// A null list becomes an empty one, so Records starts non-null.
        /// </summary>
        public RecordList(List<DiveLogDetails> records)
        {
            Records = records == null ? new List<DiveLogDetails>() : records;
        }
    }

    /// <summary>
    /// A string value stamped with the time it last changed, written as the ts and r attributes and
    /// the element text; merging compares these stamps.
    /// </summary>
    public class XMLNode
    {
        [DefaultValue("")]
        [XmlAttribute("ts")]
        public DateTime? Timestamp
        {
            // An unset stamp reads as DateTime.MinValue, so the getter never yields null.
            get => _timestamp ?? DateTime.MinValue;
            set => _timestamp = value;
        }

        [JsonConverter(typeof(StripEmptyStringJsonConverter))]
        [DefaultValue("")]
        [XmlAttribute("r")]
        public string ReliableTime { get; set; }

        [JsonConverter(typeof(StripEmptyStringJsonConverter))]
        [DefaultValue("")]
        [XmlText]
        public string Value
        {
            get => _value;
            set => _value = value;
        }

        /// <summary>
        /// Stamps with remote UTC time without milliseconds; ReliableTime is "true" only when the
        /// remote offset is non-zero.
        /// </summary>
        public void UpdateTimestamp()
        {
            Timestamp = RemoteDateTime.UtcNow.RemoveMs();
            ReliableTime = RemoteDateTime.GetOffsetMs() == 0 ? "false" : "true";
        }

        /// <summary>
        /// Sets only the stamp and leaves ReliableTime unchanged.
        /// </summary>
        public void UpdateTimestamp(DateTime updateTime)
        {
            this.Timestamp = updateTime;
        }

        private DateTime? _timestamp;
        private string _value;

        /// <summary>
        /// MinValue makes a fresh node older than any stamped one in a merge.
        /// </summary>
        public XMLNode()
        {
            Timestamp = DateTime.MinValue;
            ReliableTime = "";
            Value = "";
        }

        public XMLNode(string value)
        {
            Timestamp = DateTime.MinValue;
            ReliableTime = "";
            Value = value;
        }
    }
}
