/*
 * Shows whether a dive computer scan is running: it sets the toggle on or off and shows the
 * matching localized status text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScanningPanel : MonoBehaviour
{
    public Toggle toggle;
    public Text StatusText;

    public void EnableScan()
    {
        toggle.isOn = true;
        StatusText.text = I2.Loc.ScriptLocalization.dc_bt.searching_for_dc;
    }

    public void DisableScan()
    {
        toggle.isOn = false;
        StatusText.text = I2.Loc.ScriptLocalization.common.stopped;
    }
}
