using System;

namespace Assets.Scripts.Persistence
{
    /// <summary>
    /// Marks a property whose value (a dictionary or object) a store keeps as one JSON text column: the table
    /// maps the property's string companion (named after it with "Blob"), not the property itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TextBlobAttribute : SQLite.IgnoreAttribute
    {
    }
}
