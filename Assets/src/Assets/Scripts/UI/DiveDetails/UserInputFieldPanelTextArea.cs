/*
 * Multi-line variant of the input panel, with no suggestions and with autosave. Start builds an
 * AutoSaveInputField around the input field. Its delay comes from the saved interval setting, and
 * it calls UpdateCurrent. Start then hides the panel. Show and Hide toggle the frame and switch
 * autosave on or off. So while the panel is open, the callback can receive several submit results
 * before the final Submit or Cancel. Show, Hide and RequestString use the auto-saver, so Start
 * must have run before any of them is called.
 */
using System;
using Assets.QuabeRix.Modules.DiveDetails.Config;
using Assets.Scripts.UI.GUI.CommonUI.SettingsSelection;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.DiveDetails
{
  public class UserInputFieldPanelTextArea : MonoBehaviour
  {
    [SerializeField]
    private InputField _inputField;

    [SerializeField]
    private GameObject _frame;

    [SerializeField]
    private Text _topTitle;

    [SerializeField]
    private Text _fieldTitle;

    [SerializeField]
    private Text _titleMiniText;

    private InputFieldData _inputFieldData;
    private Action<InputFieldUserResult> _callback;

    private AutoSaveInputField _autoSaveInputField;
    
    public UserInputFieldPanelTextArea(Text titleMiniText)
    {
      _titleMiniText = titleMiniText;
    }
    
    private void Start()
    {
      // The interval index is read once here. A later change to that setting does not alter this
      // panel's delay.
      _autoSaveInputField = new AutoSaveInputField(
        _inputField, SettingsSelectionDisplayInformation.AutoSaveNoteDelayData.TimeMsFromIndex(Settings.AutoSaveNoteIntervalIndex), 
        UpdateCurrent);
      Hide();
    }

    public void RequestString(InputFieldData fieldData, Action<InputFieldUserResult> onRequestCallback)
    {
      _inputFieldData = fieldData;
      _callback = onRequestCallback;
      SetTitle(LocalizationManager.GetTranslation(fieldData.Title));
      SetHint(LocalizationManager.GetTranslation(fieldData.Title));
      SetupInputField(fieldData.InputField);
      Show();
      FocusOnInputField();
    }

    public void FocusOnInputField()
    {
      // Nothing here listens for end of edit, so the panel closes only through Submit or Cancel.
      _inputField.ActivateInputField();
    }

    private void OnSelected(string value)
    {
      _inputField.text = value;
      Submit();
    }

    public void Show()
    {
      _frame?.SetActive(true);
      EnableAutoSave();
    }
    
    public void Hide()
    {
      _frame?.SetActive(false);
      DisableAutoSave();
    }

    private void SetTitle(string title)
    {
      _topTitle.text = title;
    }

    private void SetHint(string title)
    {
      _titleMiniText.text = title;
    }

    private void SetupInputField(InputField inputField)
    {
      _inputField.text = inputField.text;
      _inputField.lineType = inputField.lineType;
      _inputField.contentType = inputField.contentType;
      _inputField.characterLimit = inputField.characterLimit;
    }

    private InputFieldUserResult CreateResult(int action)
    {
      return new InputFieldUserResult
      {
        UserAction = action,
        FieldData = _inputFieldData,
        Value = _inputField.text
      };
    }

    /// <summary>
    /// Reports a submit with the current text but leaves the panel open. The auto-saver and Submit
    /// both use it.
    /// </summary>
    private void UpdateCurrent()
    {
      InputFieldUserResult result = CreateResult(InputFieldUserResult.ACTION_SUBMIT);
      _callback?.Invoke(result);
    }
    
    public void Submit()
    {
      UpdateCurrent();
      Hide();
    }

    public void Cancel()
    {
      InputFieldUserResult result = CreateResult(InputFieldUserResult.ACTION_CANCEL);
      _callback?.Invoke(result);
      // Results that autosave already sent as submits are not undone by this cancel.
      Hide();
    }

    public bool IsOpen()
    {
      return _frame.activeSelf;
    }

    /// <summary>
    /// Called from Show. It sets IsEnabled and then calls Stop, in the same order as
    /// DisableAutoSave.
    /// </summary>
    public void EnableAutoSave()
    {
      _autoSaveInputField.IsEnabled = true;
      _autoSaveInputField.Stop();
    }

    public void DisableAutoSave()
    {
      _autoSaveInputField.IsEnabled = false;
      _autoSaveInputField.Stop();
    }
  }
}
