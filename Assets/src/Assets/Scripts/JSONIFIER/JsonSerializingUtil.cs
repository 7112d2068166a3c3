/*
 * Wraps Newtonsoft.Json so that failures are logged and returned as null or default values instead
 * of thrown.
 */
using Newtonsoft.Json;

namespace Assets.Scripts.JSONIFIER
{
    public static class JsonSerializingUtil
    {
        /// <summary>
        /// On failure, logs the item's runtime type and returns null.
        /// </summary>
        public static string SerializeObjectToJsonString<T>(T item)
        {
            try
            {
                return JsonConvert.SerializeObject(item);
            }
            catch
            {
                UnityEngine.Debug.Log("Serialization of item failed in JSONSerializer.cs of type: " + item.GetType());
                return null;
            }
        }

        /// <summary>
        /// On failure, logs the whole input and returns default(T), e.g. null for classes or 0 for
        /// int, which callers cannot tell apart from JSON holding that value.
        /// </summary>
        public static T DeserializeJsonStringToObject<T>(string itemString)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(itemString);
            }
            catch
            {
                UnityEngine.Debug.Log($"Deserialization of string failed in JSONSerializer.cs. String: {itemString}");
                return default(T);
            }
        }
    }
}
