/*
 * Converts the calculated-samples model to and from the JSON text stored in
 * log_data.calculated_values_from_samples, using Json.NET, and logs failures instead of throwing
 * them.
 */
using Castle.Core.Internal;
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Scripts.Persistence.LocalCache.LogData.CalculatedSamples {
    internal static class LogDataCalculatedSamplesSerializer {
        public static string SerializeDataToString(LogDataCalculatedSamplesModel calculatedData) {
            try {
                return JsonConvert.SerializeObject(calculatedData);
            } catch (System.Exception e) {
                Debug.Log("LogDataCalculatedSamplesSerializer.cs Serialization error: " + e);
                // On failure, "{}" is stored, which reads back as a model with every field at
                // zero.
                return "{}";
            }
        }

        public static LogDataCalculatedSamplesModel GetCalculatedSamplesFromLogData(log_data log_data) {
            // A null or empty column gives null, the same result as unreadable JSON.
            if (log_data.calculated_values_from_samples.IsNullOrEmpty()) {
                return null;
            }

            try {
                return JsonConvert.DeserializeObject<LogDataCalculatedSamplesModel>(log_data.calculated_values_from_samples);
            } catch (System.Exception e) {
                Debug.Log("LogDataCalculatedSamplesSerializer.cs Deserialization error: " + e);
                return null;
            }
        }
    }
}
