/*
 * Inspector-driven tool that resizes every UI Text under this object on the next Update after a
 * flag is ticked. executeResizeFont sets each font size to titleFontSize and rewrites rich-text
 * size values to subFontSize. It takes priority and returns, so a ticked executeSimpleResizeFont
 * waits for the following frame. Each flag clears itself after one pass.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
class ReizeAllTextFonts : MonoBehaviour
{
    [Header("Simple Resize")]
    [SerializeField]
    public int FontSize;

    [SerializeField]
    public bool executeSimpleResizeFont;


    [Header("Graph Tooltip")]

    [SerializeField]
    public int titleFontSize;
    [SerializeField]
    public int subFontSize;

    public bool executeResizeFont = false;

    private string subFontRegex = @"(\bsize=\d*\b)";
    public void Update()
    {

        if (executeResizeFont)
        {

            var grx = new Regex(subFontRegex);
            // By default this includes this object and its active children only.
            var comps = transform.GetComponentsInChildren<Text>();
            foreach (var comp in comps)
            {
                comp.fontSize = titleFontSize;
                if (comp.text.IndexOf("size=") > 0)
                {
                    // Example: "<size=12>" with subFontSize 9 becomes "<size=9>".
                    comp.text = grx.Replace(comp.text, "size=" + subFontSize);
                }

            }
            Debug.Log("Resieze Complete");
            executeResizeFont = false;
            return;
        }

        if (executeSimpleResizeFont)
        {
            var comps = transform.GetComponentsInChildren<Text>();
            foreach (var comp in comps)
            {
                comp.fontSize = FontSize;
            }

            Debug.Log("Resieze Complete");
            executeSimpleResizeFont = false;
        }
    }
}
