/*
 * Makes a button clickable and restores its original text color only when the selection list has
 * entries, and greys the text to DisabledColor otherwise. Init must run before OnDivesSelected so
 * the components and starting color are cached.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.UI.ViewState;
using Castle.Core.Internal;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button)),RequireComponent(typeof(Text))]
public class DisableIfNoDivesSelected : MonoBehaviour
{
    public Color DisabledColor = Color.black;
    private Button _button;
    private Text _text;
    private Color _enabledColor;

    public void Init()
    {
        _button = GetComponent<Button>();
        _text = GetComponent<Text>();
        _enabledColor = _text.color;
    }

    public void OnDivesSelected(List<string> list)
    {
        var disabled = !list.IsNullOrEmpty() && list.Any();
        _button.interactable = disabled;
        _text.color = disabled ? _enabledColor : DisabledColor;
    }
}
