/*
 * Fills the four text fields of a dive computer info panel from a cached linked device record,
 * adding localised labels and a connected or disconnected state.
 */
using I2.Loc;
using QuabeRix.Modules.DiveComputer.Persistence;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.Common
{
    /// <summary>
    /// Shows what is cached about a linked dive computer: model, serial number, firmware and
    /// whether it is connected.
    /// </summary>
    public class InfoBox : MonoBehaviour
    {
        [SerializeField] private Text _modelText;
        [SerializeField] private Text _serialNumberText;
        [SerializeField] private Text _firmwareText;
        [SerializeField] private Text _connectionText;

        /// <summary>
        /// The device must be non-null, since every field is read from it without a check.
        /// </summary>
        public void Set(CachedLinkedDevice device, bool connected)
        {
            _modelText.text = device.DeviceName;
            // If SerialNumber is an integer, X2 prints it in uppercase hex with at least two
            // digits, e.g. 10 shows as 0A.
            _serialNumberText.text = $"{ScriptLocalization.dive_details.serial_number}: {device.SerialNumber:X2}";
            _firmwareText.text = $"{ScriptLocalization.dive_details.firmware_version}: {device.FirmwareVersion} {device.FirmwareLanguage}";
            _connectionText.text = connected ? ScriptLocalization.dc_bt.connected : ScriptLocalization.common.disconnected;
        }
    }
}
