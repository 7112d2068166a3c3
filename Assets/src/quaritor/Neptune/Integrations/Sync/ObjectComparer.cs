/*
 * Compares two objects member by member through reflection and returns a tree of Change entries
 * keyed by member name. Public properties count unless marked SyncIgnore or indexed, and public
 * fields count only when marked SyncProperty. A SyncProperty Name replaces the member name as the
 * key. Non-string class values present on both sides are compared recursively and kept only when
 * something nested differs; everything else goes through object.Equals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace quaritor.Neptune.Integrations.Sync
{
    public class Change
    {
        public string PathName { get; set; }
        public object OldValue { get; set; }
        public object NewValue { get; set; }
        public Dictionary<string, Change> NestedChanges { get; set; }
    }

    public static class ObjectComparer
    {
        public static Dictionary<string, Change> CompareObjects(object obj1, object obj2)
        {
            var differences = new Dictionary<string, Change>();
            // The member list comes from obj1's type alone, so obj1 must be non-null and obj2 must
            // have the same members; a null obj2 makes GetValue throw TargetException.
            var type = obj1.GetType();
            ProcessProperties(obj1, obj2, type, differences);
            ProcessFields(obj1, obj2, type, differences);

            return differences;
        }

        private static void ProcessProperties(object obj1, object obj2, Type type, Dictionary<string, Change> differences)
        {
            // Dropping indexers means a List<T> is compared by its Count and Capacity properties
            // only, not item by item.
            foreach (var prop in type.GetProperties().Where(p => p.GetCustomAttribute<SyncIgnore>() == null && p.GetIndexParameters().Length == 0))
            {
                var syncProps = prop.GetCustomAttribute<SyncPropertyAttribute>();
                var value1 = prop.GetValue(obj1);
                var value2 = prop.GetValue(obj2);
                string name = syncProps?.Name ?? prop.Name;

                if (value1 != null && value2 != null && IsComplexType(value1))
                {
                    var nestedDifferences = CompareObjects(value1, value2);
                    if (nestedDifferences.Count > 0)
                    {
                        // OldValue and NewValue keep the whole objects; PathName is never set by
                        // this class.
                        differences[name] = new Change { OldValue = value1, NewValue = value2, NestedChanges = nestedDifferences };
                    }
                }
                else if (!Equals(value1, value2))
                {
                    differences[name] = new Change { OldValue = value1, NewValue = value2 };
                }
            }
        }

        private static void ProcessFields(object obj1, object obj2, Type type, Dictionary<string, Change> differences)
        {
            foreach (var field in type.GetFields().Where(p => p.GetCustomAttribute<SyncPropertyAttribute>() != null))
            {
                var syncProps = field.GetCustomAttribute<SyncPropertyAttribute>();

                var value1 = field.GetValue(obj1);
                var value2 = field.GetValue(obj2);
                string name = syncProps.Name ?? field.Name;

                if (value1 != null && value2 != null && IsComplexType(value1))
                {
                    var nestedDifferences = CompareObjects(value1, value2);
                    if (nestedDifferences.Count > 0)
                    {
                        differences[name] = new Change { OldValue = value1, NewValue = value2, NestedChanges = nestedDifferences };
                    }
                }
                else if (!Equals(value1, value2))
                {
                    differences[name] = new Change { OldValue = value1, NewValue = value2 };
                }
            }
        }

        private static bool IsComplexType(object obj)
        {
            var type = obj.GetType();
            return type.IsClass && type != typeof(string);
        }
    }
}
