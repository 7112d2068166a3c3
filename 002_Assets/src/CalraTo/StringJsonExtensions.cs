using Newtonsoft.Json;

namespace CalraTo
{
    /// <summary>
    /// The object a JSON text describes.
    /// </summary>
    public static class StringJsonExtensions
    {
        public static T FromJson<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
