/*
 * Unity row for one linked device. Initialize copies a LinkedDeviceModel into the serialized Text,
 * icon and slider fields and keeps the click callback. Pointer clicks and submit events both end
 * in OnSubmit, which hands the stored model back through that callback. Each frame, Update
 * rewrites the last-seen text for devices that are not connected, so the relative time keeps
 * advancing. Initialize can be called again on the same instance to refresh the row.
 */
using Assets.Scripts.UI.DeviceCommunication.ScanningPanel.DeviceList;
using MaterialUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Assets.Scripts.Utility;
using System;

namespace Assets.Scripts.UI.DeviceCommunication.ScanningPanel.LinkedDevicesList
{
    public class LinkedDeviceComponent : MonoBehaviour, IPointerClickHandler, ISubmitHandler, IListComponent<LinkedDeviceModel>
    {
        #region Inspector

        [SerializeField]
        private Text _deviceId;
        [SerializeField]
        private Text m_DiveComputerName;

        [SerializeField]
        private Graphic m_ItemIcon;

        [SerializeField]
        private Text _mDeviceState;

        [SerializeField]
        private Text _FirmwareVersionText;

        [SerializeField]
        public Slider ProgressBar;

        [SerializeField]
        private MaterialRipple m_ItemRipple;
        #endregion

        #region Data
        /// <summary>
        /// Set only by Initialize and read by Update and OnSubmit, so Initialize must run before
        /// this object updates.
        /// </summary>
        public LinkedDeviceModel DiscoveredDeviceModel { get; private set; }
        #endregion
        #region Methods

        public Text DeviceId { get => _deviceId; set => _deviceId = value; }
        public Text diveComputerName { get => m_DiveComputerName; set => m_DiveComputerName = value; }
        public Graphic itemIcon { get => m_ItemIcon; set => m_ItemIcon = value; }
        public Text DeviceState { get => _mDeviceState; set => _mDeviceState = value; }
        public MaterialRipple itemRipple { get => m_ItemRipple; set => m_ItemRipple = value; }

        private RectTransform m_RectTransform;
        /// <summary>
        /// Caches the cast transform on first access; the cast gives null when the transform is not
        /// a RectTransform, and a null result is retried on the next access.
        /// </summary>
        public RectTransform rectTransform
        {
            get
            {
                if (m_RectTransform == null)
                {
                    m_RectTransform = transform as RectTransform;
                }
                return m_RectTransform;
            }
        }

        private Action<LinkedDeviceModel> _onClickAction;

        public void Initialize(LinkedDeviceModel deviceModel, Action<LinkedDeviceModel> onClickAction)
        {
            DiscoveredDeviceModel = deviceModel;
            _onClickAction = onClickAction;
            var deviceId = DeviceId;
            var icon = itemIcon;
            var deviceState = DeviceState;
            // Optional text fields are skipped when they are left unassigned.
            if (diveComputerName != null)
            {
                diveComputerName.text = deviceModel.diveComputerText;
            }

            if (deviceId != null)
            {
                deviceId.text = deviceModel.deviceId;
            }

            if (deviceState != null)
            {
                // A connected device shows a fixed label; otherwise a relative time is built from
                // LastSeen.
                deviceState.text = deviceModel.Connected ? "Connected" : $"Last seen {UnitFormatter.ToRelativeFriendlyTime(deviceModel.LastSeen)}";
            }

            _FirmwareVersionText.text = deviceModel.FirmwareInfo;

            if (icon != null)
            {
                if (deviceModel.imageData == null)
                {
                    // A model with no image removes the icon object; Unity then treats the
                    // reference as null, so later Initialize calls on this instance skip the icon
                    // branch.
                    Destroy(icon.gameObject);

                }
                else
                {
                    icon.SetImage(deviceModel.imageData);
                }
            }

            if (ProgressBar != null)
            {
                // Progress within 0.002 of its total counts as finished. For example, (99.999,
                // 100) differs by 0.001, so the bar is hidden and the status switch is never
                // reached.
                if (deviceModel.Progress != null && Math.Abs(deviceModel.Progress.Item1 - deviceModel.Progress.Item2) < 0.002)
                {
                    ProgressBar.gameObject.SetActive(false);
                    return;
                }
                switch (deviceModel.ProgressStatus)
                {
                    // NO_CHANGE leaves the bar's visibility, direction and value as they were.
                    case ProgressStatus.NO_CHANGE:
                        break;
                    case ProgressStatus.UPLOADING:

                        ProgressBar.gameObject.SetActive(true);
                        ProgressBar.SetDirection(Slider.Direction.LeftToRight, true);
                        // Fraction done: for example, (25, 100) gives 0.25, while a null pair or a
                        // zero total gives 0.
                        ProgressBar.value = deviceModel.Progress != null && deviceModel.Progress.Item2 != 0 ? (deviceModel.Progress.Item1 / deviceModel.Progress.Item2) : 0;
                        break;
                    case ProgressStatus.DOWNLOADING:
                        ProgressBar.gameObject.SetActive(true);
                        // Downloading fills the bar from the right, uploading from the left.
                        ProgressBar.SetDirection(Slider.Direction.RightToLeft, true);
                        ProgressBar.value = deviceModel.Progress != null && deviceModel.Progress.Item2 != 0 ? (deviceModel.Progress.Item1 / deviceModel.Progress.Item2) : 0;
                        break;
                    case ProgressStatus.DISABLED:
                        ProgressBar.gameObject.SetActive(false);
                        break;
                    default:
                        // Any other status value throws.
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks and submits share one path to the callback.
            OnSubmit(eventData);
        }

        public void OnSubmit(BaseEventData eventData)
        {
            // If no callback is set, the event is ignored.
            _onClickAction?.Invoke(DiscoveredDeviceModel);
        }
        #endregion
        public void Update()
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            // Connected rows keep the label that Initialize wrote.
            if (DiscoveredDeviceModel.Connected)
            {
                return;
            }

            if (DeviceState != null)
            {
                DeviceState.text = $"Last seen {UnitFormatter.ToRelativeFriendlyTime(DiscoveredDeviceModel.LastSeen)}";
            }
        }
    }
}
