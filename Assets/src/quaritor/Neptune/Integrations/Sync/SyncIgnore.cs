/*
 * Marker attribute for fields and properties; it carries no data.
 */
using System;

namespace quaritor.Neptune.Integrations.Sync
{
    [AttributeUsage(
        AttributeTargets.Property | AttributeTargets.Field
    )]
    public class SyncIgnore : Attribute
    {
    }
}
