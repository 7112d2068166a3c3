/*
 * Flattens an object by reflection into JSONPath strings such as $.Name or $.Items[0].Id, one per
 * non-null leaf of simple type. It reads each path's value from the Json.NET JObject built from
 * the same object and compares two such path-to-value maps. GetDifferences(object, object) runs
 * the whole chain: GetAllPaths, then GetValuesFromPaths for each side, then the map comparison.
 * Values in the maps are JToken instances, not the original CLR values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace quaritor.Neptune.Integrations.Sync
{
    public class NewtonsoftDiffer
    {
        public static List<string> GetAllPaths(object obj)
        {
            var paths = new List<string>();
            // Tracks visited objects by reference so a cycle ends the walk; an object shared by
            // two properties yields paths only under the first one reached.
            var visited = new HashSet<object>(new ReferenceEqualityComparer());
            GetPathsRecursive(obj, "$", paths, visited);
            return paths;
        }

        private static void GetPathsRecursive(object obj, string currentPath, List<string> paths,
            HashSet<object> visited)
        {
            // Null values add no path, so a null property is absent from the map rather than
            // mapped to null.
            if (obj == null || visited.Contains(obj))
            {
                return;
            }

            var objType = obj.GetType();

            if (IsSimpleType(objType))
            {
                paths.Add(currentPath);
                return;
            }
            // Added only after the simple-type check, so equal strings or numbers at several
            // places each still get a path.
            visited.Add(obj);

            if (typeof(IEnumerable).IsAssignableFrom(objType) && objType != typeof(string))
            {
                var enumerable = obj as IEnumerable;
                var index = 0;
                // An empty collection adds no paths at all.
                foreach (var item in enumerable)
                {
                    GetPathsRecursive(item, $"{currentPath}[{index}]", paths, visited);
                    index++;
                }
            }
            else
            {
                var properties = objType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                foreach (var prop in properties)
                {
                    var jsonPropertyAttr = prop.GetCustomAttribute<JsonPropertyAttribute>(true);
                    // Uses the JsonProperty name so the path matches the key JObject.FromObject
                    // writes, which SelectToken then finds.
                    string propertyName = jsonPropertyAttr?.PropertyName ?? prop.Name;
                    var value = prop.GetValue(obj);
                    GetPathsRecursive(value, currentPath + "." + propertyName, paths, visited);
                }
            }
        }

        private static bool IsSimpleType(Type type)
        {
            if (type == null)
                return false;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
                return IsSimpleType(type.GetGenericArguments()[0]);
            return type.IsPrimitive ||
                   type.IsEnum ||
                   type == typeof(string) ||
                   type == typeof(decimal) ||
                   type == typeof(DateTime) ||
                   type == typeof(DateTimeOffset) ||
                   type == typeof(TimeSpan) ||
                   type == typeof(Guid);
        }

        public static object GetValueFromPath(object obj, string path)
        {
            // JObject.FromObject throws when the object serializes to anything but a JSON object,
            // such as an array or a number, so the root must be an object with properties.
            var jsonObject = JObject.FromObject(obj);
            return GetValueFromPath(jsonObject, path);
        }

        public static object GetValueFromPath(JObject jsonObject, string path)
        {
            return jsonObject.SelectToken(path);
        }

        public static Dictionary<string, object> GetValuesFromPaths(object obj, List<string> paths)
        {
            if (obj == null)
            {
                return new Dictionary<string, object>();
            }
            var jsonObject = JObject.FromObject(obj);
            var result = new Dictionary<string, object>();

            foreach (var path in paths)
            {
                var token = GetValueFromPath(jsonObject, path);
                // Paths with no token in the serialized JSON, for example properties Json.NET
                // skips, are left out.
                if (token != null)
                {
                    result[path] = token;
                }
            }

            return result;
        }

        public static Dictionary<string, object> GetPathAndValues(object obj)
        {
            var allPaths = GetAllPaths(obj);
            return GetValuesFromPaths(obj, allPaths);
        }

        public static Dictionary<string, object> GetDifferences(object source, object updated)
        {
            var sourcePathValues = GetPathAndValues(source);
            var updatedPathValues = GetPathAndValues(updated);
            return GetDifferences(sourcePathValues, updatedPathValues);
        }

        /// <summary>
        /// Source {$.A: 1, $.B: 2} and updated {$.A: 1, $.C: 5} give {$.C: 5, $.B: null}. A leaf
        /// that became null is reported the same way, since null leaves have no path.
        /// </summary>
        public static Dictionary<string, object> GetDifferences(Dictionary<string, object> source,
            Dictionary<string, object> updated)
        {
            var differences = new Dictionary<string, object>();

            // Keys in updated are checked first; paths missing from updated are reported as null below.
            foreach (var kvp in updated)
            {
                var path = kvp.Key;
                var updatedValue = kvp.Value;

                if (!source.ContainsKey(path))
                {
                    differences[path] = updatedValue;
                }
                else
                {
                    var sourceValue = source[path];
                    if (!AreValuesEqual(sourceValue, updatedValue))
                    {
                        differences[path] = updatedValue;
                    }
                }
            }
            foreach (var kvp in source)
            {
                if (!updated.ContainsKey(kvp.Key))
                {
                    differences[kvp.Key] = null;
                }
            }
            return differences;
        }

        private static bool AreValuesEqual(object value1, object value2)
        {
            if (value1 == null && value2 == null)
                return true;
            if (value1 == null || value2 == null)
                return false;

            // Values from GetPathAndValues are JTokens and never take this branch; they are
            // compared by their serialized text, so two JValues holding 3 both give "3" and match.
            if (IsSimpleType(value1.GetType()) && IsSimpleType(value2.GetType()))
            {
                return value1.Equals(value2);
            }
            var json1 = JsonConvert.SerializeObject(value1);
            var json2 = JsonConvert.SerializeObject(value2);

            return json1 == json2;
        }
        
        // Custom comparer to handle reference equality
        private class ReferenceEqualityComparer : IEqualityComparer<object>
        {
            /// <summary>
            /// The new keyword hides the static object.Equals; membership is decided by reference,
            /// so two equal but distinct objects are both walked.
            /// </summary>
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                if (obj == null)
                {
                    return 0;
                }

                return obj.GetHashCode();
            }
        }
    }

}
