/*
 * Row view for one device in a clickable dialog option list: it exposes its serialized Text labels
 * and ripple through properties, holds signal-strength and dive-computer icon widgets, and colours
 * its state label from two serialized colour assets.
 */
using MaterialUI;
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("MaterialUI/Dialogs/Simple Option", 100)]
public class BTDeviceListItem : DialogClickableOption
{
    [SerializeField]
    private Text _mItem;
    public Text DeviceId { get { return _mItem; } set { _mItem = value; } }

    [SerializeField]
    private Text m_DiveComputerName;
    public Text diveComputerName { get { return m_DiveComputerName; } set { m_DiveComputerName = value; } }

    public ImageIconBarSignalStrengthWidget BarSignalStrengthWidget;
    public ImageIconDiveComputerWidget IconDiveComputerWidget;

    [SerializeField]
    private Text _mDeviceState;
    public Text DeviceState { get { return _mDeviceState; } set { _mDeviceState = value; } }

    [SerializeField]
    private Assets.Scripts.Graph.Styles.Scriptables.ColourItem _actionColour;

    [SerializeField]
    private Assets.Scripts.Graph.Styles.Scriptables.ColourItem _errorColour;

    /// <summary>
    /// Uses _errorColour when isError is true and _actionColour otherwise, so both colour assets
    /// must be assigned before this is called.
    /// </summary>
    public void SetDeviceStateText(string text, bool isError = false)
    {
        _mDeviceState.text = text;
        _mDeviceState.color = isError ? _errorColour.Colour : _actionColour.Colour;
    }

    [SerializeField]
    private MaterialRipple m_ItemRipple;
    public MaterialRipple itemRipple { get { return m_ItemRipple; } set { m_ItemRipple = value; } }

    private RectTransform m_RectTransform;
    public RectTransform rectTransform
    {
        get
        {
            // Looked up on first access and cached; if the transform is not a RectTransform the
            // cast yields null and the lookup repeats on the next call.
            if(m_RectTransform == null)
            {
                m_RectTransform = transform as RectTransform;
            }
            return m_RectTransform;
        }
    }
}
