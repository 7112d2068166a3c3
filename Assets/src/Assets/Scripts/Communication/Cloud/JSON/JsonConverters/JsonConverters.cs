/*
 * Holds two Newtonsoft.Json converters. StripEmptyStringJsonConverter only writes: an empty string
 * becomes JSON null and any other string is written unchanged. XMLNodeJsonConverter reads one
 * token, maps the literal string "XMLNode" to the XMLNode Type object and returns null for
 * anything else. It writes a value by serialising it through JToken.FromObject.
 */
using System;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Assets.Scripts.Communication.Cloud.JSON.JsonConverters
{
    public class StripEmptyStringJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // For example "" is written as null, while "abc" is written as "abc".
            if (value.ToString() == String.Empty) writer.WriteNull();
            else writer.WriteValue(value.ToString());
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string);
        }

        /// <summary>
        /// With CanRead false, the serializer uses its default reading for this type, so ReadJson
        /// is not called.
        /// </summary>
        public override bool CanRead => false;
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }


    public class XMLNodeJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            throw new NotImplementedException();
        }

        public override bool CanRead => true;
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Debug.Log("xmlnodeconverter");
            // JToken.Load consumes the whole current token, so the reader moves past it whether or
            // not it matches.
            JToken t = JToken.Load(reader);
            if (t.Type == JTokenType.String && (string)t == "XMLNode")
            {
                Debug.Log("Found a string xmlnode");
                return typeof(XMLNode);
            }
            return null;
        }

        public override bool CanWrite => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JToken o = JToken.FromObject(value);
            o.WriteTo(writer);
        }
    }
}
