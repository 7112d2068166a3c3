// Replacement for the AppSync client library (Sre.AppSyncLite): reading a value out of a subscription message.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Sre.AppSyncLite
{
    public static class Utils
    {
        /// <summary>
        /// The value of the shallowest property with this name anywhere in the message (so a
        /// message's own "id" comes before the ids of the data it carries); null when there is none.
        /// </summary>
        public static string GetValueFromJson(this string json, string key)
        {
            var queue = new Queue<JToken>();
            // Dates are kept as the text the message carries.
            queue.Enqueue(JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None }));
            while (queue.Count > 0)
            {
                var token = queue.Dequeue();
                if (token is JObject obj)
                {
                    if (obj.TryGetValue(key, out var value) && value.Type != JTokenType.Object && value.Type != JTokenType.Array)
                    {
                        return value.Type == JTokenType.Null ? null : value.ToString();
                    }
                    foreach (var property in obj.Properties()) queue.Enqueue(property.Value);
                }
                else if (token is JArray array)
                {
                    foreach (var item in array) queue.Enqueue(item);
                }
            }
            return null;
        }
    }
}
