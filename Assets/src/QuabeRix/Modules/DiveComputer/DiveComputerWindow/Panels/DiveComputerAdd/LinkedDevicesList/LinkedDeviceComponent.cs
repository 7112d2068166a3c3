/*
 * Renders one linked dive computer row and reports clicks or submit events back to the list with
 * the row's model. Initialize copies the model into the text fields, icon and progress bar. Update
 * then refreshes the "Last seen" text every frame for disconnected devices. The row keeps the
 * model from its latest Initialize, which LinkedDevicesList reads for Items and GetModelFor.
 */
using System;
using MaterialUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Utility;
using Assets.Scripts.UI.DeviceCommunication.ScanningPanel.DeviceList;
using ProgressStatus = Assets.Scripts.UI.DeviceCommunication.ScanningPanel.LinkedDevicesList.ProgressStatus;

namespace QuabeRix.Modules.DiveComputer.DiveComputerWindow.Panels.DiveComputerAdd.LinkedDevicesList
{
    public class LinkedDeviceComponent : MonoBehaviour, IPointerClickHandler, ISubmitHandler, IListComponent<LinkedDeviceModel>
    {


        [SerializeField] private Text _deviceId = null;
        [SerializeField] private Text m_DiveComputerName = null;
        [SerializeField] private Graphic m_ItemIcon = null;
        [SerializeField] private Text _mDeviceState = null;
        [SerializeField] private Text _FirmwareVersionText = null;
        public Slider ProgressBar;



        [SerializeField]
        private MaterialRipple m_ItemRipple;
        private RectTransform m_RectTransform;
        private Action<LinkedDeviceModel> _onClickAction;

        public void Update()
        {
            if(!isActiveAndEnabled) return;

            // Initialize must have run before the row is active, since the model is read here.
            // Connected devices keep the "Connected" text that Initialize set.
            if (DiscoveredDeviceModel.Connected) return;

            if (DeviceState != null)
            {
                DeviceState.text = "Last seen " + UnitFormatter.ToRelativeFriendlyTime(DiscoveredDeviceModel.LastSeen);
            }

        }

        public Text DeviceId
        {
            get => _deviceId;
            set => _deviceId = value;
        }

        public Text diveComputerName
        {
            get => m_DiveComputerName;
            set => m_DiveComputerName = value;
        }

        public Graphic itemIcon
        {
            get => m_ItemIcon;
            set => m_ItemIcon = value;
        }

        public Text DeviceState
        {
            get => _mDeviceState;
            set => _mDeviceState = value;
        }

        public MaterialRipple itemRipple
        {
            get => m_ItemRipple;
            set => m_ItemRipple = value;
        }

        public LinkedDeviceModel DiscoveredDeviceModel { get; private set; }

        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null)
                    m_RectTransform = transform as RectTransform;
                return m_RectTransform;
            }
        }

        public void Initialize(LinkedDeviceModel deviceModel, Action<LinkedDeviceModel> onClickAction)
        {
            DiscoveredDeviceModel = deviceModel;
            _onClickAction = onClickAction;
            var linkedDeviceIdText = DeviceId;
            var linkedDeviceIcon = itemIcon;
            var deviceStateText = DeviceState;

            if (diveComputerName != null)
            {
                diveComputerName.text = deviceModel.diveComputerText;
            }

            if (linkedDeviceIdText != null)
            {
                linkedDeviceIdText.text = deviceModel.deviceId;
            }


            if (deviceStateText != null)
            {
                // A connected device shows "Connected"; otherwise the text shows how long ago it
                // was last seen.
                deviceStateText.text = deviceModel.Connected ? "Connected" : "Last seen " + UnitFormatter.ToRelativeFriendlyTime(deviceModel.LastSeen);
            }

            _FirmwareVersionText.text = deviceModel.FirmwareInfo;

            if (linkedDeviceIcon != null)
            {
                // With no image, the icon object is destroyed outright. Unity's overloaded null
                // check then makes later Initialize calls on this row skip the icon block.
                if (deviceModel.imageData == null)
                {
                    Destroy(linkedDeviceIcon.gameObject);
                }
                else
                {
                    linkedDeviceIcon.SetImage(deviceModel.imageData);
                }
            }
            if (ProgressBar != null)
            {
                // Progress is (done, total). When the two differ by less than 0.002, as in
                // (99.999, 100), the transfer counts as finished and the bar is hidden. A null
                // Progress falls through to the status switch.
                if (DiscoveredDeviceModel.Progress != null && Math.Abs(DiscoveredDeviceModel.Progress.Item1 - DiscoveredDeviceModel.Progress.Item2) < 0.002)
                {
                    ProgressBar.gameObject.SetActive(false);
                }
                else
                {
                    switch (DiscoveredDeviceModel.ProgressStatus)
                    {
                        // NO_CHANGE leaves the bar as the previous Initialize left it.
                        case ProgressStatus.NO_CHANGE:
                            break;
                        case ProgressStatus.UPLOADING:
                            ProgressBar.gameObject.SetActive(true);
                            ProgressBar.SetDirection(Slider.Direction.LeftToRight, true);
                            // Fraction done: (25, 100) gives 0.25, and a zero total shows 0
                            // instead of dividing. Uploads fill left to right and downloads right
                            // to left.
                            ProgressBar.value =  DiscoveredDeviceModel.Progress.Item2 != 0 ? DiscoveredDeviceModel.Progress.Item1 / DiscoveredDeviceModel.Progress.Item2 : 0;  
                            break;
                        case ProgressStatus.DOWNLOADING:
                            ProgressBar.gameObject.SetActive(true);
                            ProgressBar.SetDirection(Slider.Direction.RightToLeft, true);
                            ProgressBar.value = DiscoveredDeviceModel.Progress.Item2 != 0 ? DiscoveredDeviceModel.Progress.Item1 / DiscoveredDeviceModel.Progress.Item2 : 0;
                            break;
                        case ProgressStatus.DISABLED:
                            ProgressBar.gameObject.SetActive(false);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnSubmit(eventData);
        }

        /// <summary>
        /// Pointer clicks route here as well, so both input paths pass the current model to the
        /// callback.
        /// </summary>
        public void OnSubmit(BaseEventData eventData)
        {
            _onClickAction?.Invoke(DiscoveredDeviceModel);
        }
    }

    /// <summary>
    /// Data for one linked-device row. ProgressStatus starts as DISABLED, so a model with no status
    /// set hides the progress bar.
    /// </summary>
    public class LinkedDeviceModel
    {
        public string deviceId { get; set; }
        public string diveComputerText { get; set; }
        public ImageData imageData { get; set; }
        public DateTime LastSeen { get; set; }
        public int ConnectionType { get; set; }
        public string FirmwareInfo { get; set; }
        public bool Connected { get; set; }
        /// <summary>
        /// Item1 is the amount done and Item2 the total, as the row divides Item1 by Item2.
        /// </summary>
        public Tuple<float, float> Progress { get; set; }
        public ProgressStatus ProgressStatus { get; set; } = ProgressStatus.DISABLED;
    }
}
