using System;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Assets.Scripts.Communication.Cloud.JSON.JsonConverters
{
    /// <summary>
    /// Reads any JSON scalar (a number id, for example) as its string; writes strings unchanged.
    /// </summary>
    public class ToStringJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(string);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            return token.Type == JTokenType.Null ? null : token.ToString(Formatting.None).Trim('"');
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value?.ToString());
        }
    }

    /// <summary>
    /// Server times come as ISO text (with or without a zone), as a JSON date or as Unix seconds;
    /// all are read as UTC. Written as round-trip UTC text.
    /// </summary>
    public class FixStupidDateproblemConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(DateTime);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            switch (reader.TokenType)
            {
                case JsonToken.Date:
                    var date = reader.Value is DateTimeOffset offset ? offset.UtcDateTime : (DateTime)reader.Value;
                    return date.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(date, DateTimeKind.Utc) : date.ToUniversalTime();
                case JsonToken.Integer:
                case JsonToken.Float:
                    return DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(reader.Value)).UtcDateTime;
                case JsonToken.String:
                    return DateTime.Parse((string)reader.Value, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                default:
                    return DateTime.MinValue;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var date = (DateTime)value;
            writer.WriteValue((date.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(date, DateTimeKind.Utc) : date.ToUniversalTime()).ToString("O", CultureInfo.InvariantCulture));
        }
    }
}
