/*
 * Gives a field or property the name it syncs under. ReflectionLib.GetSyncTargetName returns this
 * name instead of the member name.
 */
using System;

namespace quaritor.Neptune.Integrations.Sync
{

    [AttributeUsage(
        AttributeTargets.Property | AttributeTargets.Field
    )]
    public class SyncPropertyAttribute : Attribute
    {
        public string Name { get; }

        public SyncPropertyAttribute(string name)
        {
            Name = name;
        }
    }
}
