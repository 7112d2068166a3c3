/*
 * Builds a settings property from a title, option labels and value accessors.
 */
using Assets.Scripts.UI.GUI.CommonUI.SettingsSelection;
using System;

public class SettingInterfaceFactory
{
    public static ISettingsProperty CreateDecorator(string title,string[] selectionList, Action<int> onValueChange, Func<int> getValue)
    {
        // Label lookup clamps the index, so index 5 with three labels gives the last label; an
        // empty list makes Math.Clamp throw.
        return new SettingUiInterfaceLayerItemDecorator(new()
        {
            Title = title,
            SelectionList = selectionList,
            SelectionName = (index) => selectionList[Math.Clamp(index, 0,selectionList.Length-1)],
            GetValue = getValue,
            SetValue = onValueChange,
        });
        
    }
}
