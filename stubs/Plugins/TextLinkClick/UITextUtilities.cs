// Stand-in for the third-party TextLinkClick snippet: turns <tag="value">phrase</tag> markup into coloured rich text.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Assets.ThirdParty.Snippets.TextLinkClick
{
    public static class UITextUtilities
    {
        /// <summary>Each phrase is recorded in actionDict as (tag, value) and shown in the given colour.</summary>
        public static string FindAndFormatTagMarkup(string text, string tag, Dictionary<string, (string, string)> actionDict, string color)
        {
            string t = Regex.Escape(tag);
            return Regex.Replace(text ?? string.Empty, "<" + t + "=\"([^\"]*)\">(.*?)</" + t + ">", m =>
            {
                actionDict[m.Groups[2].Value] = (tag, m.Groups[1].Value);
                return "<color=" + color + ">" + m.Groups[2].Value + "</color>";
            }, RegexOptions.Singleline);
        }
    }
}
