/*
 * Class attribute that gives the name a type syncs under. Name stays null when it is omitted, and
 * the static helpers then return the type's own name through ReflectionLib.
 */
using System;

namespace quaritor.Neptune.Integrations.Sync
{
    [AttributeUsage(
        AttributeTargets.Class
    )]
    public class SyncClass : Attribute
    {
        public string Name { get; }

        public SyncClass(string name = null)
        {
            Name = name;
        }


        public static string GetSyncClassName<T>()
        {
            return ReflectionLib.GetSyncClassName<T>();
        }

        public static string GetSyncClassName(Type type)
        {
            return ReflectionLib.GetSyncClassName(type);
        }
    }
}
