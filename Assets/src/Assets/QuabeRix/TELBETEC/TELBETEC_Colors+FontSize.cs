/*
 * Shared colour values and fixed font sizes for the UI. The colours are public static fields that
 * can be changed, so an assignment anywhere changes them for every later reader. Some are written
 * as bytes over 255, for example 58/255 ≈ 0.227 per channel.
 */
using UnityEngine;

namespace Assets.QuabeRix.TELBETEC
{
public static class TordefenColorPallete {
    public static Color ShearwaterBlue = new Color(0.31f, 0.71f, 1f, 1);
    public static Color TolerableTordefenBlue = new Color(0.12f, 0.36f, 0.52f, 1);

    public static Color DefaultColor = Color.white;
    public static Color DefaultColorHover = new Color(0.6981132f,0.6981132f,0.6981132f,1);
        
    public static Color ButtonBackgroundColor = new Color(58/255f,58/255f,58/255f,1);
    public static Color ButtonHoverColor = new Color(0.3207547f,0.3207547f,0.3207547f,1);

    /// <summary>
    /// The bytes 79, 181, 254 give about 0.31, 0.71 and 1.0, close to ShearwaterBlue.
    /// </summary>
    public static Color SelectedColor = new Color(79 / 255f, 181 / 255f, 254 / 255f, 1);
    public static Color DisabledColor = new Color(0.6f,0.6f,0.6f,0.8f);
    /// <summary>
    /// The alpha is zero, so anything drawn in this colour is fully transparent.
    /// </summary>
    public static Color Invisible = new Color(0.6f,0.6f,0.6f,0f);

    public static Color PanelBackgroundColor = new Color(136/255f,136/255f,136/255f,1);

    public static Color DarkPanelBackgroundColor = new Color(50/255f,50/255f,50/255f,1);
    public static Color HeaderBackgroundColor = new Color(43/255f,42/255f,43/255f,1);

    public static Color ErrorTextColor = Color.red;
    public static Color ErrorBackgroundColor = Color.red;
}

public static class TELBETEC_FontSizeResolver {
    public static int GetHeaderFontSize() {
        return 24;
    }

    public static int GetTextFontSize() {
        return 20;
    }

    public static int GetValidationTextSize() {
        return 16;
    }
}
}
