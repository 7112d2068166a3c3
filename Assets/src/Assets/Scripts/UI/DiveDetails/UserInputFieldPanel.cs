/*
 * Single-line modal editor for one field, with autocomplete. Initialize stores the autocomplete
 * controller, wires the canvas suggestion list to OnSelected, and hides the panel. RequestString
 * keeps the field data and result callback, copies the title and input settings, shows the frame,
 * and hooks end-of-edit. Typing fetches suggestions for the field's name and refreshes the list.
 * The panel reports a submit on Enter, on a picked suggestion or through Submit, and a cancel
 * through Cancel. Each of these hides the frame afterwards.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Autocomplete.Controller;
using Assets.Scripts.UI.DiveDetails.SuggestionControllers;
using I2.Loc;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.DiveDetails
{
  public class UserInputFieldPanel : MonoBehaviour
  {
    [SerializeField]
    private InputField _inputField;

    [SerializeField]
    private GameObject _suggestionBox;

    [SerializeField]
    private GameObject _frame;

    [SerializeField]
    private Text _topTitle;

    [SerializeField]
    private Text MobileAutoCompleteFieldTitle;

    [SerializeField]
    private Text TitleMiniText;

    [SerializeField]
    private CanvasSuggestionsController _canvasSuggestionsController;

    /// <summary>
    /// Set from the serialized canvas controller in Initialize, so Initialize must run before
    /// suggestions can be shown or picked.
    /// </summary>
    private ISuggestionsController _suggestionsController;

    private AutoCompleteController _autoCompleteController;
    private InputFieldData _inputFieldData;
    private Action<InputFieldUserResult> _callback;

    public void Initialize(AutoCompleteController autoCompleteController)
    {
      _autoCompleteController = autoCompleteController;
      _suggestionsController = _canvasSuggestionsController;
      _suggestionsController.Initialize(OnSelected);
      Hide();
    }

    /// <summary>
    /// onEndEdit also fires when the field loses focus. A submit happens only if Return or keypad
    /// Enter was released this frame; otherwise the panel stays open.
    /// </summary>
    private void OnEndEdit(string text)
    {
      if (!Input.GetKeyUp(KeyCode.Return) && !Input.GetKeyUp(KeyCode.KeypadEnter))
        return;

      // The listeners are dropped so that a later end-edit cannot submit again. FocusOnInputField
      // adds the listener back on the next request.
      _inputField.onEndEdit.RemoveAllListeners();
      _inputField.text = text;
      Submit();
    }

    public void RequestString(InputFieldData fieldData, Action<InputFieldUserResult> onRequestCallback)
    {
      _inputFieldData = fieldData;
      _callback = onRequestCallback;
      SetTitle(LocalizationManager.GetTranslation(fieldData.Title));
      SetHintText(LocalizationManager.GetTranslation(fieldData.Title));
      // The settings are copied from the field's own InputField, so the panel starts with its
      // current text and applies the same line type, content type and character limit.
      SetupInputField(fieldData.InputField);
      Show();
      FocusOnInputField();
    }

    public void FocusOnInputField()
    {
      _inputField.ActivateInputField();
      // Any earlier copy is removed first, so repeated focusing keeps a single listener.
      _inputField.onEndEdit.RemoveListener(OnEndEdit);
      _inputField.onEndEdit.AddListener(OnEndEdit);
    }

    public void OnFieldChangeEvent(string value)
    {
      // Suggestions are looked up by the requested field's name and the text typed so far. This
      // needs both Initialize and RequestString to have run.
      List<string> suggestions = _autoCompleteController.GetAutoCompleteSuggestions(_inputFieldData.FieldName, value);
      _suggestionsController.UpdateSuggestionList(suggestions);
    }

    /// <summary>
    /// Picking a suggestion replaces the text and submits at once.
    /// </summary>
    private void OnSelected(string value)
    {
      _inputField.text = value;
      Submit();
    }

    public void Show()
    {
      // The frame's active state is the panel's open state, which IsOpen reports.
      _frame?.SetActive(true);
    }
    
    public void Hide()
    {
      _frame?.SetActive(false);
    }

    private void SetTitle(string title)
    {
      _topTitle.text = title;
    }
    private void SetHintText(string title)
    {
      TitleMiniText.text = title;
    }

    private void SetupInputField(InputField inputField)
    {
      _inputField.text = inputField.text;
      _inputField.lineType = inputField.lineType;
      _inputField.contentType = inputField.contentType;
      _inputField.characterLimit = inputField.characterLimit;
    }

    /// <summary>
    /// Snapshots the current field data and text together with the given action code.
    /// </summary>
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
    /// The callback runs before Hide, so it sees the panel still open. With no callback, nothing is
    /// reported, but the panel still hides.
    /// </summary>
    public void Submit()
    {
      InputFieldUserResult result = CreateResult(InputFieldUserResult.ACTION_SUBMIT);
      _callback?.Invoke(result);
      Hide();
    }

    /// <summary>
    /// A cancel still carries the current text; only UserAction tells it apart from a submit.
    /// </summary>
    public void Cancel()
    {
      InputFieldUserResult result = CreateResult(InputFieldUserResult.ACTION_CANCEL);
      _callback?.Invoke(result);
      Hide();
    }

    public bool IsOpen()
    {
      return _frame.activeSelf;
    }
  }
}
