/*
 * Marks the field or property that names a type's sync id column.
 */
using System;

namespace quaritor.Neptune.Integrations.Sync
{
    [AttributeUsage(
        AttributeTargets.Field | AttributeTargets.Property
    )]
    public class SyncId : Attribute
    {
        public string Name { get; }

        public SyncId(string name = null)
        {
            Name = name;
        }

        public static string GetSyncIdName<T>()
        {
            // Throws when T has no SyncId member, and returns null when the attribute was given no
            // name.
            return ReflectionLib.GetSyncIdAttribute(typeof(T)).Name;
        }
    }
}
