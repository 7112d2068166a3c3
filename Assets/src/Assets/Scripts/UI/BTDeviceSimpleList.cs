/*
 * Shows device entries in a dialog as a scrolling list with one instantiated row per entry, and
 * passes the tapped entry's data to a callback. Initialize copies the entries and builds the rows.
 * AddItemToList and UpdateItem add or refresh rows later, and each of them resizes the list. A
 * click marks the row as connecting and then ignores further clicks until a coroutine ends the
 * cooldown. OnItemError marks the selected row as failed and restarts that cooldown with a shorter
 * delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MaterialUI;
using QuabeRix.Modules.DiveComputer.Legacy;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI {
	public class BTDeviceSimpleList : CustomMaterialDialog {
		/// <summary>
		/// Subtracted from the parent's height to cap the list height; for example, a parent 1080
		/// high gives a maximum of 885.
		/// </summary>
		public int BtlistBottomBarPadding = 195;
		public RectTransform parentRectTransform;
		public BTDevicePanelDataList optionDataList { get; set; } = new BTDevicePanelDataList();
		[SerializeField] VerticalScrollLayoutElement m_ListScrollLayoutElement;
		[SerializeField] GameObject m_OptionTemplate;
		/// <summary>
		/// Rows are appended in the same order as optionDataList.options, so one index addresses
		/// both lists in OnItemClick.
		/// </summary>
		List<BTDeviceListItem> listItems { get; set; }
		/// <summary>
		/// Cooldown in seconds after a click before another row can be selected.
		/// </summary>
		readonly float _disabledItemSelectionDuration = 5;
		bool _deviceItemSelectionIsAvailable = true;
		Action<BTDevicePanelData> m_OnItemClick;

		/// <summary>
		/// Unity stops coroutines when the object is deactivated, so the cooldown flag is reset
		/// here; otherwise it could stay false after re-enabling.
		/// </summary>
		void OnEnable() {
			GetComponentInChildren<OverscrollConfig>().Setup();
			_enableSelectionRoute = null;
			_deviceItemSelectionIsAvailable = true;
		}
		public GameObject ListContent;

		public void AddItemToList(BTDevicePanelData data) {
			// The index is the count before adding, so the new row reads the entry just appended;
			// listItems must already exist from Initialize or Clear.
			int index = optionDataList.options.Count;
			optionDataList.options.Add(data);
			listItems.Add(CreateSelectionItem(index));
			RefreshScale();
		}

		/// <summary>
		/// Falls back to the dialog manager's rect when no parent is assigned.
		/// </summary>
		void RefreshScale() {
			if (parentRectTransform == null) {
				parentRectTransform = DialogManager.rectTransform;
			}
			float parentHeight = parentRectTransform.rect.height;
			m_ListScrollLayoutElement.maxHeight = parentHeight - BtlistBottomBarPadding;
			// The size is saved and restored around the parameterless Initialize so that call
			// cannot change the dialog's size.
			Vector2 size = rectTransform.sizeDelta;
			Initialize();
			rectTransform.sizeDelta = size;
		}

		/// <summary>
		/// Entries are appended to any already held, and a row is built for every entry in
		/// optionDataList, earlier ones included.
		/// </summary>
		public void Initialize(BTDevicePanelDataList dltData, Action<BTDevicePanelData> onItemClick) {
			m_OnItemClick = onItemClick;
			// Make BTDevicePanelDataList to local variable
			foreach (BTDevicePanelData data in dltData.options) {
				optionDataList.options.Add(data);
			}

			listItems = new List<BTDeviceListItem>();
			for (int i = 0; i < optionDataList.options.Count; i++) {
				listItems.Add(CreateSelectionItem(i));
			}
			RefreshScale();
		}

		/// <summary>
		/// Destroys the row objects and replaces both lists, so the next AddItemToList starts again
		/// at index 0.
		/// </summary>
		public void Clear() {
			currentSelectedItem = null;
			foreach (BTDeviceListItem item in listItems) {
				Destroy(item.gameObject);
			}

			optionDataList = new BTDevicePanelDataList() { options = new List<BTDevicePanelData>() };
			listItems = new List<BTDeviceListItem>();
		}

		BTDeviceListItem CreateSelectionItem(int i) {
			BTDeviceListItem deviceListItem = Instantiate(m_OptionTemplate).GetComponent<BTDeviceListItem>();
			// The local transform is reset after parenting so the row takes the list's scale and
			// position rather than the template's.
			deviceListItem.rectTransform.SetParent(ListContent.transform);
			deviceListItem.rectTransform.localScale = Vector3.one;
			deviceListItem.rectTransform.localEulerAngles = Vector3.zero;
			deviceListItem.rectTransform.localPosition = Vector3.zero;
			deviceListItem.gameObject.SetActive(true);

			BTDevicePanelData datum = optionDataList.options[i];
			SetupDeviceListItem(ref deviceListItem, datum);

			deviceListItem.index = i;
			// Each row reports its own index back to OnItemClick.
			deviceListItem.onClickAction += OnItemClick;
			return deviceListItem;
		}

		void SetupDeviceListItem(ref BTDeviceListItem deviceListItem, BTDevicePanelData devicePanelData) {
			Text missingText = deviceListItem.DeviceId;
			Text textToApply = deviceListItem.diveComputerName;
			if (textToApply != null) {
				textToApply.text = devicePanelData.diveComputerText;
			}
			if (missingText != null) {
				missingText.text = devicePanelData.deviceId;
			}

			// Unlike the two text fields, the icon widget is used without a null check.
			deviceListItem.IconDiveComputerWidget.SetDiveComputerByModelName(devicePanelData.diveComputerText);
		}

		/// <summary>
		/// Bars by threshold, with strict comparisons: -95 gives 0, -60 gives 2, exactly -50 gives
		/// 2, and -40 gives 3.
		/// </summary>
		void SetUpSignalIcon(int signalStrength, BTDeviceListItem option) {
			int barCount = 0;
			barCount = signalStrength > -90 ? 1 : barCount;
			barCount = signalStrength > -70 ? 2 : barCount;
			barCount = signalStrength > -50 ? 3 : barCount;
			option.BarSignalStrengthWidget.SetSignalIconLevel(barCount);
		}

		public BTDeviceListItem currentSelectedItem;
		public void OnItemClick(int index) {
			if (!_deviceItemSelectionIsAvailable) {
				return; //Don't select an item until the cooldown is complete
			}

			if (currentSelectedItem != null) {
				// Clears the status text of the previously selected row before marking the new
				// one.
				currentSelectedItem.DeviceState.text = UIStandards.ApplyTitleOnWhiteColour("");
			}

			currentSelectedItem = listItems[index];
			currentSelectedItem.DeviceState.text = UIStandards.ApplyTitleOnWhiteColour(I2.Loc.ScriptLocalization.dc_bt.connecting);
			// The callback gets the data entry at the same index as the clicked row.
			m_OnItemClick.InvokeIfNotNull(optionDataList.options[index]);
			DisableItemSelection();
		}

		void DisableItemSelection() {
			_deviceItemSelectionIsAvailable = false;
			EnableItemSelectionDelay(_disabledItemSelectionDuration);
		}

		/// <summary>
		/// Any pending re-enable is stopped first, so only the latest delay decides when selection
		/// returns.
		/// </summary>
		void EnableItemSelectionDelay(float delay) {
			if (_enableSelectionRoute != null) {
				StopCoroutine(_enableSelectionRoute);
			}
			_enableSelectionRoute = StartCoroutine(EnableItemSelection(delay));
		}

		Coroutine _enableSelectionRoute;
		private IEnumerator EnableItemSelection(float delay) {
			yield return new WaitForSeconds(delay);
			_deviceItemSelectionIsAvailable = true;
			_enableSelectionRoute = null;
		}

		/// <summary>
		/// Ignored when nothing is selected; otherwise the remaining cooldown is replaced by 0.5
		/// seconds.
		/// </summary>
		public void OnItemError() {
			if (currentSelectedItem == null) {
				return;
			}
			currentSelectedItem.DeviceState.text = UIStandards.ApplyErrorColour(I2.Loc.ScriptLocalization.common.error);
			EnableItemSelectionDelay(0.5f);
		}

		public void UpdateItem(BTDevicePanelData device) {
			Debug.Log("Updating Item!");
			// Entries are matched by deviceId, and an unknown id is added as a new row.
			BTDevicePanelData datum = optionDataList.options.FirstOrDefault(data => data.deviceId == device.deviceId);
			if (datum == null || datum.deviceId != device.deviceId) {
				AddItemToList(device);
				return;
			}

			int index = optionDataList.options.IndexOf(datum);
			optionDataList.options[index] = device;
			// The row is found by its displayed DeviceId text, which SetupDeviceListItem set from
			// the data's deviceId.
			var item = listItems.FirstOrDefault(listItem => listItem.DeviceId.text == device.deviceId);
			int itemIndex = listItems.IndexOf(item);
			SetupDeviceListItem(ref item, device);
		}
	}
}
