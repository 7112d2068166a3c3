/*
 * Keeps a per-namespace record in PlayerPrefs of device IDs marked whitelisted or blacklisted, and
 * mirrors it in a dictionary. The comma-separated ID list is stored under the prefix key itself,
 * and each device's mark is stored under the prefix plus its ID. The constructor rebuilds the
 * dictionary from those keys, and CheckList reads only the dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace QuabeRix.Modules.DiveComputer.DeviceCommunication.Application
{
	public class LinkedDevicesWhitelist
	{
		public const int BLACKLISTED = 1;
		public const int WHITELISTED = 2;
		public const int NOT_PRESENT = 0;

		string _list_prefix;
		Dictionary<string, int> knownDevices = new ();

		public LinkedDevicesWhitelist(string listNamespace)
		{
			listNamespace ??= string.Empty;
			// For example, namespace "x" and device "D1" give the list key "device_whitelist_x"
			// and the mark key "device_whitelist_xD1"; a null namespace gives "device_whitelist_".
			_list_prefix = "device_whitelist_" + listNamespace;

			var allDevices = PlayerPrefsUtility.GetList("device_whitelist_" + listNamespace, ',');
			foreach (var deviceID in allDevices)
			{
				// A listed ID whose own key is missing loads as 0, which is NOT_PRESENT.
				knownDevices[deviceID] = PlayerPrefs.GetInt(_list_prefix + deviceID, 0);
			}
		}

		public async void Whitelist(string deviceID)
		{
			// The writes run only after the awaited end of frame, so a CheckList made right after
			// this call can still return the old value.
			await new WaitForEndOfFrame();
			PlayerPrefs.SetInt(_list_prefix + deviceID, WHITELISTED);
			knownDevices[deviceID] = WHITELISTED;
			PlayerPrefsUtility.SetList(_list_prefix, knownDevices.Keys.ToList(), ',');
		}

		public async void Blacklist(string deviceID)
		{
			await new WaitForEndOfFrame();
			PlayerPrefs.SetInt(_list_prefix + deviceID, BLACKLISTED);
			knownDevices[deviceID] = BLACKLISTED;
			PlayerPrefsUtility.SetList(_list_prefix, knownDevices.Keys.ToList(), ',');
		}

		public async void ClearLists()
		{
			await new WaitForEndOfFrame();
			foreach(string deviceID in PlayerPrefsUtility.GetList(_list_prefix, ',')){
				PlayerPrefs.DeleteKey(_list_prefix + deviceID);
			}
			PlayerPrefs.DeleteKey(_list_prefix);
			knownDevices.Clear();
		}

		public int CheckList(string deviceID)
		{
			if (knownDevices.ContainsKey(deviceID))
			{
				return knownDevices[deviceID];
			}

			return NOT_PRESENT;
		}
	}
}
