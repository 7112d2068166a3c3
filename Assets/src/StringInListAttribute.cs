using System;

/// <summary>
/// Editor attribute: the string field is picked from the constant strings of a type.
/// </summary>
public class StringInListAttribute : UnityEngine.PropertyAttribute
{
    public StringInListAttribute(Type type)
    {
        Type = type;
    }

    public Type Type { get; private set; }
}
