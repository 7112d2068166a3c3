/*
 * Inspector-serializable group of an input field with its label, hint and validation texts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.GUI.CommonUI.Details
{
  [System.Serializable]
  public struct InputFieldText
  {
    public InputField InputField;
    public Text Text;
    public Text HintText;
    public Text ValidationText;
  }
}
