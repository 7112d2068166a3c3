/*
 * Shows the latest line of text and keeps the last 100 lines in a FIFO queue. The optional copy
 * button places them on the system clipboard after FifoCopyPrefix, one line each.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class TextFiFoWidget : MonoBehaviour
{
    public Text TextLine;
    public Button CopyButton;

    public string FifoCopyPrefix;

    public void Awake()
    {
        if(CopyButton != null)
        {
            CopyButton.onClick.AddListener(CopyToClipboard);
        }
    }

    private readonly StringBuilder _stb = new StringBuilder();
    private void CopyToClipboard()
    {
        _stb.Clear();
        foreach(var s in Log)
        {
            _stb.AppendLine(s);
        }

        GUIUtility.systemCopyBuffer = FifoCopyPrefix + _stb.ToString();
    }

    public Queue<string> Log = new Queue<string>();

    public void Clear()
    {
        Log.Clear();
    }

    public void SetText(string text)
    {
        UiHelper.SetText(TextLine, text, gameObject);

        TextLine.text = text;
        Log.Enqueue(text);

        // Trimmed after enqueueing, so the 101st line pushes out the oldest and the count settles
        // at 100.
        if(Log.Count > 100)
        {
            Log.Dequeue();
        }
    }
}
