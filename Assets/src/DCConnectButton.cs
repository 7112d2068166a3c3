/*
 * Button bound to one dive computer: Init stores it, labels the MaterialButton on the same object
 * with its friendly or model name and sets the icon by model name; ToggleActive shows or hides the
 * background image object.
 */
using QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common;
using UnityEngine;
using UnityEngine.UI;
using QuabeRix.Modules.DiveComputer.Legacy;
using QuabeRix.Modules.DiveComputer.Legacy.DivingComputer;
using MaterialUI;

public class DCConnectButton : MonoBehaviour
{
    public Button button;

    public DiveComputer dc_info;

    public GameObject backgroundImage;
    public ImageIconDiveComputerWidget ImageIconDiveComputerWidget;

    public void Init(DiveComputer dive_computer)
    {
        dc_info = dive_computer;
        button = GetComponent<Button>();
        GetComponent<MaterialButton>().textText = dive_computer.FriendlyNameOrModelName();

        ImageIconDiveComputerWidget.SetDiveComputerByModelName(dive_computer.GetModelNameFromDiveCANDeviceVO());
    }

    public void ToggleActive(bool active)
    {
        backgroundImage.SetActive(active);
    }
}
