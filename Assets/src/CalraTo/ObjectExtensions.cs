/*
 * All ToJson overloads end in one SerializeObject call with the shared settings, while FromJson
 * uses Json.NET's defaults and can throw on bad input.
 */
using Newtonsoft.Json;

namespace CalraTo
{
    /// <summary>
    /// JSON text of any object, for logs and stored descriptions, and objects read back from it.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// Reference loops are skipped, and every serialization error is marked handled, so a
        /// member that fails to serialize is left out instead of throwing.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Error = (sender, args) => args.ErrorContext.Handled = true
        };

        public static string ToJson(this object obj)
        {
            return ToJson(obj, Formatting.None);
        }

        public static string ToJson(this object obj, bool indented)
        {
            return ToJson(obj, indented ? Formatting.Indented : Formatting.None);
        }

        public static string ToJson(this object obj, Formatting formatting)
        {
            return JsonConvert.SerializeObject(obj, formatting, Settings);
        }

        public static T FromJson<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
