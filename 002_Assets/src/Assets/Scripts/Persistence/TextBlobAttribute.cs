using System;

namespace Assets.Scripts.Persistence
{
    /// <summary>
    /// Marks a property whose value (a dictionary or object) a store keeps as one JSON text column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TextBlobAttribute : Attribute
    {
    }
}
