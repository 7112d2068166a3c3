using System;

/// <summary>
/// Editor attribute: the string field is picked by the name of a public static member of a type
/// and takes that member's value.
/// </summary>
public class DrawMemberNamesAssignValueAttribute : UnityEngine.PropertyAttribute
{
    public DrawMemberNamesAssignValueAttribute(Type type)
    {
        Type = type;
    }

    public Type Type { get; private set; }
}
