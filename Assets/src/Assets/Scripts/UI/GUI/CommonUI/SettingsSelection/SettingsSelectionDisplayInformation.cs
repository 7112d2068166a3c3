/*
 * Holds the text keys shown for each setting's choices and turns dictionaries into index-based
 * lookups. Plain arrays list choices in index order, so a stored value of 0 picks the first key.
 * Each dictionary pairs a stored quantity with its key, and CreateDataValueModel wraps one in a
 * TimeSelectionMapping. Its delegates take a selection index, clamp it to a position in the
 * dictionary, and return the text, the quantity, or the quantity times 1000. BluetoothMode is
 * rebuilt on every read because its choices depend on the running OS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
	public class SettingsSelectionDisplayInformation
	{
		/// <summary>
		/// Bundles delegates over one dictionary. It also serves MobileOrientation, where the key
		/// is not a time.
		/// </summary>
		public class TimeSelectionMapping
		{
			/// <summary>
			/// Returns the texts in the dictionary's enumeration order. Position i here matches
			/// index i given to the other three delegates.
			/// </summary>
			public Func<string[]> DisplayList;
			public Func<int, string> SelectedName;
			/// <summary>
			/// Returns the raw key as a float, so the "never" entry comes back as -1, not as a
			/// duration.
			/// </summary>
			public Func<int, float> TimeSecondsFromIndex;
			/// <summary>
			/// Multiplies the key by 1000. For index 4 of the poll frequency map, 600 gives 600000.
			/// The "never" entry gives -1000, so a check for -1 on this result will not match it.
			/// </summary>
			public Func<int, int> TimeMsFromIndex;
		}

		//-----------------------------------------------------------------------------------------------------------------
		// Enable Disable array string
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] EnableDisable = { "common/disabled", "settings/enabled" };

		//-----------------------------------------------------------------------------------------------------------------
		// Off On array string
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] OnOff = { "common/off", "common/on" };

		//-----------------------------------------------------------------------------------------------------------------
		// Hidden Visible array string
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] HiddenVisible = { "settings/hidden", "settings/visible" };

		//-----------------------------------------------------------------------------------------------------------------
		// Text size aray string
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] TextSize = { "settings/auto", "settings/small", "settings/medium", "settings/large" };

		//-----------------------------------------------------------------------------------------------------------------
		// Temperature units 
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] TemperatureUnits = { "settings/celsius", "settings/fahrenheit" };

		//-----------------------------------------------------------------------------------------------------------------
		// Depth measure units
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] DepthUnits = { "settings/meters", "settings/feet" };

		//-----------------------------------------------------------------------------------------------------------------
		// Pressure measure units
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] PressureUnits = { "dive_details/psi", "settings/bar" };

		//-----------------------------------------------------------------------------------------------------------------
		// Volume measure units
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] VolumeUnits = { "settings/metric", "settings/imperial" };

		//-----------------------------------------------------------------------------------------------------------------
		// Weight measure units
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] WeightUnits = { "settings/metric", "settings/imperial" };

		//-----------------------------------------------------------------------------------------------------------------
		// Date format
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] DateFormat = { "settings/yyyy_mm_dd", "settings/dd_mm_yyyy", "settings/mm_dd_yyyy" };

		//-----------------------------------------------------------------------------------------------------------------
		// Time format
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] TimeFormat = { "settings/twelve_hour", "settings/twenty_four_hour" };

		//-----------------------------------------------------------------------------------------------------------------
		// Dive List selection
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] DiveListType = { "settings/dive feed", "settings/classic_list" };

		//-----------------------------------------------------------------------------------------------------------------
		// Bluetooth mode selection
		//-----------------------------------------------------------------------------------------------------------------
		public static string[] BluetoothMode
		{
			// Built on each read, so the list reflects the OS at the time of the call.
			get
			{
				string[] output = { "settings/bluetooth_mode_dive_computer", "settings/bluetooth_mode_legacy" };

				// Every platform other than macOS gets both modes, dive computer at index 0 and
				// legacy at index 1.
				if (SystemInfo.operatingSystemFamily != OperatingSystemFamily.MacOSX)
				{
					return output;
				}

				// On macOS, both modes are offered when Settings.IsMacOSVersionSupported accepts
				// version 10.15.0.
				if (Settings.IsMacOSVersionSupported(new[] { 10, 15, 0 }))
				{
					return output;
				}

				// Otherwise the list has one entry, so legacy sits at index 0 here but at index 1
				// elsewhere. A stored index only means the same mode when read against the list
				// from the same branch.
				return new[] { "settings/bluetooth_mode_legacy" }; // hide the bluetooth dive computer communication mode
			}
		}

		//-----------------------------------------------------------------------------------------------------------------
		// Bluetooth scan priority selection
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly string[] BluetoothScanPriority = { "dc_bt/scan_priority_classic_desc", "dc_bt/scan_priority_le_desc" };

		//-----------------------------------------------------------------------------------------------------------------
		// Mobile Device Orientation
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly Dictionary<int, string> MobileOrientation = new Dictionary<int, string>
		{
			{ 1, "settings/portrait" },
			{ 3, "settings/landscape_left" },
			{ 4, "settings/landscape_right" }
		};

		//-----------------------------------------------------------------------------------------------------------------
		// Time value to display for note delay save
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly Dictionary<int, string> AutoSaveNoteDelayTimeValueToString = new Dictionary<int, string>
		{
			{ 5, "settings/five_seconds" },
			{ 10, "settings/ten_seconds" },
			{ 15, "settings/fifteen_seconds" },
			{ 30, "settings/thirty_seconds" },
			{ 60, "settings/one_minute" },
			{ -1, "settings/never" }
		};

		//-----------------------------------------------------------------------------------------------------------------
		// Time value to display for auto sync local change delay
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly Dictionary<int, string> AutoSyncLocalChangeDelayTimeValueToString = new Dictionary<int, string>
		{
			{ 15, "settings/fifteen_seconds" },
			{ 30, "settings/thirty_seconds" },
			{ 60, "settings/one_minute" },
			{ 300, "settings/five_minutes" }
		};

		//-----------------------------------------------------------------------------------------------------------------
		// Time value to display for auto sync poll frequency change delay
		//-----------------------------------------------------------------------------------------------------------------
		public static readonly Dictionary<int, string> AutoSyncPollFrequencyTimeValueToString = new Dictionary<int, string>
		{
			{ 30, "settings/every_thirty_seconds" },
			{ 60, "settings/every_one_minute" },
			{ 120, "settings/every_two_minutes" },
			{ 300, "settings/every_five_minutes" },
			{ 600, "settings/every_ten_minutes" },
			{ -1, "settings/never" }
		};

		/// <summary>
		/// Built once at type initialization. Static field initializers run in textual order, so
		/// the dictionaries declared above are already assigned. The delegates keep a reference to
		/// the dictionary, not a copy, so later changes to its entries change what each index
		/// returns.
		/// </summary>
		public static readonly TimeSelectionMapping AutoSaveNoteDelayData = CreateDataValueModel(AutoSaveNoteDelayTimeValueToString);
		/// <summary>
		/// Index 3 gives key 300, so TimeMsFromIndex(3) returns 300000.
		/// </summary>
		public static readonly TimeSelectionMapping AutoSyncLocalChangeDelayData = CreateDataValueModel(AutoSyncLocalChangeDelayTimeValueToString);
		/// <summary>
		/// Index 5 is the last entry, key -1 with "settings/never". Index 9 also clamps to 5.
		/// </summary>
		public static readonly TimeSelectionMapping AutoSyncPollFrequencyData = CreateDataValueModel(AutoSyncPollFrequencyTimeValueToString);
		/// <summary>
		/// Keys 1, 3 and 4 are reached through indices 0, 1 and 2, so the selection index and the
		/// stored key differ.
		/// </summary>
		public static readonly TimeSelectionMapping MobileOrientationMapping = CreateDataValueModel(MobileOrientation);

		//-----------------------------------------------------------------------------------------------------------------
		// Create a model for a selection index
		//-----------------------------------------------------------------------------------------------------------------
		public static TimeSelectionMapping CreateDataValueModel(Dictionary<int, string> dict)
		{
			// Each call copies the dictionary's Values or Keys into a fresh array or list.
			return new TimeSelectionMapping
			{
				DisplayList = () => dict.Values.ToArray(),
				SelectedName = (index) => GetValueFromDictWithIndex(dict, index),
				TimeSecondsFromIndex = (index) => GetKeyFromDictWithIndex(dict, index),
				TimeMsFromIndex = (index) => GetKeyFromDictWithIndex(dict, index) * 1000
			};
		}

		//-----------------------------------------------------------------------------------------------------------------
		// Get the key from a index
		//-----------------------------------------------------------------------------------------------------------------
		public static int GetKeyFromDictWithIndex(Dictionary<int, string> dict, int indexSelected)
		{
			// Out-of-range indices move to the nearest end: -3 becomes 0, and in a six-entry
			// dictionary 8 becomes 5. For an empty dictionary the range is 0 to -1, no position is
			// valid, and the indexing below throws ArgumentOutOfRangeException.
			indexSelected = Mathf.Clamp(indexSelected, 0, dict.Count - 1);
			// Position follows the Keys enumeration order. Dictionary enumerates Values in the
			// same order as Keys, so one index gives a matching key and text.
			return dict.Keys.ToList()[indexSelected];
		}

		//-----------------------------------------------------------------------------------------------------------------
		// get the value from the index
		//------------------------------------------------------------------------------------------------------------------
		public static string GetValueFromDictWithIndex(Dictionary<int, string> dict, int indexSelected)
		{
			// Uses the same clamp as GetKeyFromDictWithIndex, so a key and its text stay paired
			// for any index, including out-of-range ones.
			indexSelected = Mathf.Clamp(indexSelected, 0, dict.Count - 1);
			// Copies all values on every call, so the cost grows with the dictionary size.
			return dict.Values.ToList()[indexSelected];
		}
	}
}
