/*
 * Syncs a filter text between an input field and the shared SelectionState both ways, writing
 * incoming filters without notify and remembering the last value so neither side echoes back.
 */
using Assets.Scripts.UI.ViewState;
using DiveLogModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FilterDivesByText : MonoBehaviour
{
    public InputField FilterInputField;

    public TMP_InputField FilterInputFieldTMP;

    /// <summary>
    /// Last filter sent or received; ChangeFilter skips the push when the field text equals it.
    /// </summary>
    private string _lastFilter = "";

    public void OnFilterChanged()
    {
        ChangeFilter();
    }

    public void Awake()
    {
        // Uses CurrentFilterText, not the event argument, and records it so a matching field event
        // is ignored.
        SelectionState.Instance.OnFilterChanged += (filter) =>
        {
            var newFilter = SelectionState.Instance.CurrentFilterText;
            SetTextWihoutNotify(newFilter);
            _lastFilter = newFilter;
        };
    }

    void ChangeFilter()
    {
        var newFilter = GetText();
        if (_lastFilter == newFilter) return;

        _lastFilter = newFilter;
        SelectionState.Instance.SetCurrentFilter(newFilter);
    }

    string GetText()
    {
        // The legacy InputField wins when both are set; with neither, the filter is empty.
        if (FilterInputField != null)
            return FilterInputField.text;
        else if (FilterInputFieldTMP != null)
            return FilterInputFieldTMP.text;
        else return "";
    }

    void SetTextWihoutNotify(string text)
    {
        if (FilterInputField != null)
            FilterInputField.SetTextWithoutNotify(text);
        else if (FilterInputFieldTMP != null)
            FilterInputFieldTMP.SetTextWithoutNotify(text);
    }

}
