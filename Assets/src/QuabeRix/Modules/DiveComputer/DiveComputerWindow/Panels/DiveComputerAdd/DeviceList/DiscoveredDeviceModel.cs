/*
 * A plain data holder for one device found during a scan. DiscoveredDevicesList uses it as the
 * content of a row and keys that row by deviceId. Every property simply reads and writes a backing
 * field or an auto-property, with no checks.
 */
using MaterialUI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd.DeviceList
{
    public class DiscoveredDeviceModel
    {
        [SerializeField] private string m_InfoText;

        [SerializeField] private string m_DiveComputerNameText;

        [SerializeField] private ImageData m_ImageData;

        [SerializeField] private string m_DeviceState;

        [SerializeField] private int m_ConnectionType;

        private Action m_OnOptionSelected;

        /// <summary>
        /// The device id is kept in the field named m_InfoText. DiscoveredDevicesList looks rows up
        /// by this value, so changing it after Add makes Remove and UpdateDevice miss the row.
        /// </summary>
        public string deviceId
        {
            get { return m_InfoText; }
            set { m_InfoText = value; }
        }

        public string diveComputerText
        {
            get { return m_DiveComputerNameText; }
            set { m_DiveComputerNameText = value; }
        }

        public string ModelName { get; set; }

        public ImageData imageData
        {
            get { return m_ImageData; }
            set { m_ImageData = value; }
        }

        public string DeviceState
        {
            get { return m_DeviceState; }
            set { m_DeviceState = value; }
        }

        public int ConnectionType
        {
            get { return m_ConnectionType; }
            set { m_ConnectionType = value; }
        }

        /// <summary>
        /// Stored only; nothing shown here invokes it.
        /// </summary>
        public Action onOptionSelected
        {
            get { return m_OnOptionSelected; }
            set { m_OnOptionSelected = value; }
        }

        public int SignalStrength { get; set; }
        
        public bool ShowBluetooth { get; set; }
    }
}
