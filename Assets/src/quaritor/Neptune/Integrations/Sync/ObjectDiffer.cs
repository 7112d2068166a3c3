/*
 * Walks the updated (right) object by reflection and collects, for each simple-type leaf that
 * differs from the left object, the right-hand value under a dotted path such as Address.City or
 * Tags[1].Name. Collections are compared position by position and nested objects property by
 * property. A null left is first replaced by an empty instance of right's type, so every
 * non-default leaf of right shows up as changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace quaritor.Neptune.Integrations.Sync
{
    public static class ObjectDiffer
    {
        public static Dictionary<string, object> GetDifferences(object left, object right, bool activateComplexType = true)
        {
            var differences = new Dictionary<string, object>();
            var visited = new HashSet<object>(new ReferenceEqualityComparer());
            
            // Reads right.GetType(), so right must be non-null when left is null. With
            // activateComplexType false, left stays null, and even default leaves count as
            // changed, since an int 0 is then compared to null instead of to 0.
            if (left == null)
            {
                left = ActivateComplexType(right.GetType(), activateComplexType);
            }
            
            CompareObjects(left, right, "", differences, visited, activateComplexType);
        
            return differences;
        }

        private static void CompareObjects(object left, object right, string currentPath, Dictionary<string, object> differences, HashSet<object> visited, bool activateComplexType = true)
        {
            // Handle null cases
            if (left == null && right == null)
                return;
            
            // Only right objects are tracked, so an object reached twice in right is compared at
            // its first path only.
            if (visited.Contains(right))
            {
                return;
            }
            
            // The type comes from right when present, so a removed value is judged by its left
            // type.
            var objType = right?.GetType() ?? left?.GetType();

            // Handle simple types
            if (IsSimpleType(objType))
            {
                if (Equals(right, left))
                {
                    return;
                }
                
                // Property steps add a leading dot to a path that starts empty at the root, so
                // .Name becomes Name, while [0].Id from a root list stays as is.
                if (currentPath[0] == '.')
                {
                    currentPath = currentPath.Substring(1);
                }
            
                // A value removed on the right is recorded as null: left "x" against right null
                // gives differences[path] = null.
                differences[currentPath] = right;
                return;
            }
            
            visited.Add(right);
            
            //Handle collections
            switch (right ?? left)
            {
                case IEnumerable collection when right is not string:
                {
                    var list1Items = (left as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
                    var list2Items = (right as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

                    // Missing positions are compared as null: left [1, 2] and right [1, 3, 4]
                    // record [1] = 3 and [2] = 4, while left [1, 2, 3] against right [1] records
                    // [1] and [2] as null.
                    var maxLength = Math.Max(list1Items.Count, list2Items.Count);
                    for (int i = 0; i < maxLength; i++)
                    {
                        var item1 = i < list1Items?.Count ? list1Items[i] : null;
                        var item2 = i < list2Items?.Count ? list2Items[i] : null;
                        CompareObjects(item1, item2, $"{currentPath}[{i}]", differences, visited);
                    }
                    break;
                }
                default:
                {
                    var properties = objType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
                    foreach (var prop in properties)
                    {
                        var value1 = left != null ? prop.GetValue(left) : null;
                        var value2 = right != null ? prop.GetValue(right) : null;

                        string propertyName = GetPropertyName(prop);
                        CompareObjects(value1, value2, $"{currentPath}.{propertyName}", differences, visited, activateComplexType);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// A SyncProperty name wins over a JsonProperty name, which wins over the CLR name.
        /// </summary>
        public static string GetPropertyName(PropertyInfo prop)
        {
            var jsonPropertyAttr = prop.GetCustomAttribute<JsonPropertyAttribute>(true);
            var syncPropertyAttr = prop.GetCustomAttribute<SyncPropertyAttribute>(true);
            return syncPropertyAttr?.Name ?? jsonPropertyAttr?.PropertyName ?? prop.Name;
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

        private static object ActivateComplexType(Type type, bool activateComplexType = true)
        {
            if (!activateComplexType)
            {
                return null;
            }
            
            if (IsSimpleType(type) || type == null)
            {
                return null;
            }

            // Arrays get a zero-length instance; any other type needs a public parameterless
            // constructor for Activator.CreateInstance.
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            
            if (type.IsGenericType)
            {
                var genericDefinition = type.GetGenericTypeDefinition();
                if (genericDefinition == typeof(List<>))
                {
                    return Activator.CreateInstance(type);
                }
            }
            
            return Activator.CreateInstance(type);
        }
        
        // Custom comparer to handle reference equality
        private class ReferenceEqualityComparer : IEqualityComparer<object>
        {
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
                
                // RuntimeHelpers.GetHashCode gives the identity hash, which agrees with reference
                // equality even when a type overrides GetHashCode.
                return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
