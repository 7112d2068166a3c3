/*
 * Switches a Text label between its authored text and DisabledText depending on whether the shared
 * SelectionState has any selected dives. Start caches the authored text, subscribes to
 * OnDivesSelected and applies the current selection straight away. OnDestroy unsubscribes so that
 * the singleton stops calling into this component.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.ViewState;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class ReLabelIfNoDivesSelected : MonoBehaviour
{
    private readonly SelectionState _selectionState = SelectionState.Instance;
    private Text _text;
    private string _enabledText;
    public string DisabledText;
    
    // Start is called before the first frame update
    void Start()
    {
        _text = GetComponent<Text>();
        _enabledText = _text.text;

        _selectionState.OnDivesSelected += OnDivesSelected;
        OnDivesSelected(_selectionState.SelectedDives.ToList());
    }

    private void OnDivesSelected(List<string> list)
    {
        _text.text = list.Any() ? _enabledText : DisabledText;
    }

    void OnDestroy()
    {
        if (_selectionState != null)
            _selectionState.OnDivesSelected -= OnDivesSelected;
    }

}
