/*
 * Writes values into an object at JSONPath locations by converting it to a JObject, replacing the
 * selected tokens, and copying the whole result back onto the same instance.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace quaritor.Neptune.Integrations.Sync
{
    public static class JsonPathPopulator
    {
        public static void PopulateObjectWithJsonPaths(Dictionary<string, object> jsonPaths, object target)
        {
            var jsonObject = JObject.FromObject(target);
            foreach (KeyValuePair<string, object> jsonPath in jsonPaths)
            {
                // A path that matches nothing returns null and its value is skipped, so no new
                // property is ever added.
                JToken selectedToken = jsonObject.SelectToken(jsonPath.Key);
                selectedToken?.Replace(jsonPath.Value == null ? JValue.CreateNull() : JToken.FromObject(jsonPath.Value));
            }

            // Populate the target with the updated JSON
            JsonConvert.PopulateObject(jsonObject.ToString(), target);
        }
    }
}
