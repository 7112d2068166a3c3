using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Struct, Inherited = true)]
public class ConditionalHideAttribute : PropertyAttribute
{
    //TRUE = Hide in inspector | FALSE = Disable in inspector 
    public bool HideInInspector = false;
    
    //The name of the bool field that will be in control
    public string ConditionalSourceField = "";
    
    /// <summary>
    /// Disables rather than hides the field; the named source field controls it.
    /// </summary>
    public ConditionalHideAttribute(string conditionalSourceField)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.HideInInspector = false;
    }
    
    /// <summary>
    /// Pass true to hide the field instead of greying it out.
    /// </summary>
    public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector)
    {
        this.ConditionalSourceField = conditionalSourceField;
        this.HideInInspector = hideInInspector;
    }
}
