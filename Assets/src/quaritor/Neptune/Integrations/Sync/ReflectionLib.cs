/*
 * Reads the sync attributes through reflection. A class's sync name comes from its SyncClass
 * attribute and a member's from its SyncPropertyAttribute, each falling back to the CLR name when
 * the attribute or its name is missing. The SyncId attribute is found by scanning the type's
 * fields and properties.
 */
using System;
using System.Linq;
using System.Reflection;

namespace quaritor.Neptune.Integrations.Sync
{
    public static class ReflectionLib
    {
        public static string GetSyncClassName<T>()
        {
            // When [SyncClass] is given no name, Name is null, so the type's own name is used here
            // too.
            return GetSyncClassType<T>()?.Name ?? typeof(T).Name;
        }

        public static string GetSyncClassName(Type type)
        {
            return GetSyncClassType(type)?.Name ?? type.Name;
        }

        public static SyncClass GetSyncClassType<T>()
        {
            return typeof(T).GetCustomAttributes(typeof(SyncClass), true)
                .FirstOrDefault() as SyncClass;
        }

        public static SyncClass GetSyncClassType(Type type)
        {
            return type.GetCustomAttributes(typeof(SyncClass), true)
                .FirstOrDefault() as SyncClass;
        }

        public static SyncId GetSyncIdAttribute(Type type)
        {
            // Searches public and non-public instance fields and properties and returns the first
            // SyncId found, or null when no member has one.
            return type.GetMembers(
                    BindingFlags.Instance |
                    BindingFlags.Public | BindingFlags.NonPublic
                ).Where(m => m.MemberType == MemberTypes.Field || m.MemberType == MemberTypes.Property)
                .SelectMany(m => m.GetCustomAttributes(typeof(SyncId), true))
                .FirstOrDefault() as SyncId;
        }

        public static string GetSyncTargetName(MemberInfo member)
        {
            return GetSyncTargetAttribute(member)?.Name ?? member.Name;
        }

        public static SyncPropertyAttribute GetSyncTargetAttribute(MemberInfo member)
        {
            if (member == null) return null;
            return member.GetCustomAttributes(
                typeof(SyncPropertyAttribute), true).FirstOrDefault() as SyncPropertyAttribute;
        }

        public static string GetSyncTargetName<T>(string member)
        {
            // GetMember finds public members with this name, and the first match is used.
            return GetSyncTargetName(typeof(T).GetMember(member).FirstOrDefault());
        }
    }
}
