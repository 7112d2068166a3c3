// Stand-in for the third-party TextLinkClick snippet: hands the clicked link phrase of a text to a callback.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TextClickController : MonoBehaviour, IPointerClickHandler
{
    Action<string> _onClick;
    string _start, _end;

    public void SetOnClickActions(Action<string> onClick, string startTag, string endTag)
    {
        _onClick = onClick;
        _start = startTag;
        _end = endTag;
    }

    // The stand-in has no text layout, so a click can be placed on a link only when the text holds one.
    public void OnPointerClick(PointerEventData eventData)
    {
        var phrases = new List<string>();
        string s = GetComponent<Text>()?.text ?? "";
        for (int i = s.IndexOf(_start, StringComparison.Ordinal); i >= 0 && _start != null; i = s.IndexOf(_start, i + 1, StringComparison.Ordinal))
        {
            int e = s.IndexOf(_end, i + _start.Length, StringComparison.Ordinal);
            if (e > i + _start.Length) phrases.Add(s.Substring(i + _start.Length, e - i - _start.Length));
        }
        if (phrases.Count == 1) _onClick?.Invoke(phrases[0]);
    }
}
