/*
 * Kinds of editable field a dive-details element can use, with None meaning no field.
 */
using UnityEngine.UI;

namespace Assets.Scripts.UI.DiveDetails
{
  public enum ElementFieldType
  {
    None,
    InputField,
    TextArea,
    DropDown,
    Toggle,
    Number,
  }

  
}
