using System;
using UnityEngine;

/// <summary>
/// Marks a flags enum field that the inspector edits as a mask of its values.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumMaskAttribute : PropertyAttribute
{
}
