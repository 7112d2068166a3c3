/*
 * Holds serializable data for a list of Bluetooth device panels. A container keeps one image type
 * for its entries and a list of per-device entries. Each entry carries text, an image, a state, a
 * connection type, a signal strength and a selection callback. The types only store values through
 * property wrappers around their fields and run no logic of their own.
 */
using System;
using System.Collections.Generic;
using MaterialUI;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.Legacy
{
    [Serializable]
    public class BTDevicePanelDataList
    {
        public ImageDataType imageType
        {
            get { return m_ImageType; }
            set { m_ImageType = value; }
        }

        /// <summary>
        /// Starts as an empty list, so entries can be added without a null check unless a caller
        /// assigns null.
        /// </summary>
        public List<BTDevicePanelData> options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        [SerializeField]
        private ImageDataType m_ImageType = ImageDataType.VectorImage;
        [SerializeField]
        private List<BTDevicePanelData> m_Options = new List<BTDevicePanelData>();
    }

    [Serializable]
    public class BTDevicePanelData
    {
        [SerializeField]
        private string m_InfoText;
        [SerializeField]
        private string m_DiveComputerNameText;
        [SerializeField]
        private ImageData m_ImageData;
        [SerializeField]
        private string m_DeviceState;
        [SerializeField]
        private int m_ConnectionType;
        
        /// <summary>
        /// Lacks SerializeField, so Unity does not persist the callback, and it has to be set again
        /// at runtime.
        /// </summary>
        private Action m_OnOptionSelected;

        /// <summary>
        /// Reads and writes m_InfoText; there is no separate device-id field.
        /// </summary>
        public string deviceId
        {
            get{ return m_InfoText; }
            set
            {
                m_InfoText = value;
            }
        }

        public string diveComputerText
        {
            get { return m_DiveComputerNameText; }
            set { m_DiveComputerNameText = value; }
        }
        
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
        
        public Action onOptionSelected
        {
            get { return m_OnOptionSelected; }
            set { m_OnOptionSelected = value; }
        }
        
        /// <summary>
        /// An auto-property, so Unity serialization does not save it.
        /// </summary>
        public int SignalStrength { get; set; }
    }
}
