/*
 * Shared UI palette: Color values for code-driven styling, hex strings for rich text, and helpers
 * that wrap text in a Unity rich-text color tag using one of those hex values.
 */
#region

using UnityEngine;

#endregion

public static class UIStandards
{
    public static class Colours
    {
        /// <summary>
        /// These are static fields because a Color struct cannot be declared const.
        /// </summary>
        public static Color Primary = new Color(0.35686275f, 0.35686275f, 0.35686275f);
        public static Color PrimaryLight = new Color(0.19607843f, 0.19607843f, 0.19607843f);
        public static Color PrimaryDark = new Color(0.53333336f, 0.53333336f, 0.53333336f);
        public static Color PrimaryDropdown = new Color(0.22745098f, 0.22745098f, 0.22745098f);

        public static Color Secondary = new Color(0.30980393f, 0.70980394f, 0.99607843f);
        public static Color SecondaryLight = new Color(0.54509807f, 0.90588236f, 1f);
        public static Color SecondaryDark = new Color(0f, 0.5254902f, 0.79607844f);
        public static Color Title = new Color(0.73333335f, 0.73333335f, 0.73333335f);
    }

    public static class ColourStrings
    {
        /// <summary>
        /// Six-digit hex codes without the leading #, which FORMAT_STRING_COLOUR adds.
        /// </summary>
        public const string VALUE = "E8E8E8";
        public const string UNITS = "00FFFF";
        public const string TITLE = "BBBBBB";
        public const string TITLE_ON_WHITE = "323232";
        public const string ERROR = "FF0000";
        public const string LINK = "0000EE";
        public const string BUTTON = "4FB5FE";
    }

    /// <summary>
    /// Placeholder 0 takes the hex code and 1 the text, e.g. ApplyErrorColour("Fail") gives
    /// &lt;color=#FF0000&gt;Fail&lt;/color&gt;.
    /// </summary>
    private const string FORMAT_STRING_COLOUR = "<color=#{0}>{1}</color>";

    /// <summary>
    /// The text is inserted as-is, so any tags already in it stay nested inside the colour tag.
    /// </summary>
    public static string ApplyValueColour(string text)
    {
        return string.Format(FORMAT_STRING_COLOUR, ColourStrings.VALUE, text);
    }

    public static string ApplyUnitsColour(string text)
    {
        return string.Format(FORMAT_STRING_COLOUR, ColourStrings.UNITS, text);
    }

    public static string ApplyTitleColour(string text)
    {
        return string.Format(FORMAT_STRING_COLOUR, ColourStrings.TITLE, text);
    }

    public static string ApplyTitleOnWhiteColour(string text)
    {
        return string.Format(FORMAT_STRING_COLOUR, ColourStrings.TITLE_ON_WHITE, text);
    }

    public static string ApplyErrorColour(string text)
    {
        return string.Format(FORMAT_STRING_COLOUR, ColourStrings.ERROR, text);
    }
}
