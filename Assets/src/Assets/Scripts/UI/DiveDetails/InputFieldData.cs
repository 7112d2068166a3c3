/*
 * A selectable UI element that carries an input field, its text, a field type, a title key and a
 * field id, and hands selection events to a callback.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UI.DiveDetails
{
  public class InputFieldData : Selectable
  {
    public InputField InputField;
    public Text InputText;
    public ElementFieldType ElementFieldType;
    public Action<BaseEventData> OnSelectedCallback;
    [DrawMemberNamesAssignValue(typeof(DiveLogDetailElementTitle))]
    public string Title;
    [DrawMemberNamesAssignValue(typeof(DiveLogDetailFieldIds))]
    public string FieldName;

    /// <summary>
    /// The base OnSelect is not invoked; a null callback makes selection a no-op.
    /// </summary>
    public override void OnSelect(BaseEventData eventData)
    {
      OnSelectedCallback?.Invoke(eventData);
    }
  }
}
