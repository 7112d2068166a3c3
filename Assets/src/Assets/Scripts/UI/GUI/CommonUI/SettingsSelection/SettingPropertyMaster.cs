using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalraTo;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
	/// <summary>
	/// Binds one named Settings property to its UI source item. _propertyId must equal a public
	/// property name on Settings.
	/// </summary>
	public class SettingPropertyMaster : MonoBehaviour, ISettingsProperty
	{
		[SerializeField]
		[StringInList(typeof(SettingsConstIds))]
		private string _propertyId = "";

		private PropertyInfo _propertyInfo;

		private SettingUiInterfaceLayerSource.SettingUiInterfaceLayerItem _settingUiInterfaceLayerItem;
		/// <summary>
		/// Built once and shared by every instance, so the reflection scan runs a single time.
		/// </summary>
		private static readonly List<PropertyInfo> PropertyInfos = typeof(Settings).GetProperties().ToList();

		//-----------------------------------------------------------------------------------------------------------------
		// Awake
		//-----------------------------------------------------------------------------------------------------------------
		public void Awake()
		{
			Init();
		}

		//-----------------------------------------------------------------------------------------------------------------
		// Init components 
		//-----------------------------------------------------------------------------------------------------------------
		public void Init()
		{
			// With no id, the source item stays unset. Title, Value and SelectionName all read it.
			if (string.IsNullOrEmpty(_propertyId) || _propertyId.Equals(SettingsConstIds.None))
			{
				LogManager.Trace($"SettingsProperty[{gameObject.name}: Missing propertyId [{_propertyId}]", LogManager.LOGLEVEL.DEBUG);
				return;
			}

			// Search only once for the property info - Reflection is expensive
			_propertyInfo = PropertyInfos.Find(x => x.Name.Equals(_propertyId));
			// The name match is exact and case-sensitive.
			if (_propertyInfo == null)
			{
				LogManager.Trace($"SettingsProperty[{gameObject.name}: Can't find propertyId [{_propertyId}]", LogManager.LOGLEVEL.DEBUG);
				return;
			}

			// Labels are tied to language convenience - Listen for language change
			// ReSharper disable once ObjectCreationAsStatement
			Settings.displayLanguageChanged += () => { _settingUiInterfaceLayerItem = SettingUiInterfaceLayerSource.GetSource(_propertyInfo.Name); };

			// Fetched here and again on every language change, because titles and selection lists
			// are localized.
			_settingUiInterfaceLayerItem = SettingUiInterfaceLayerSource.GetSource(_propertyInfo.Name);
		}

		// ReSharper disable once ConvertToAutoProperty - Cost reduction to not get a time consuming string
		public string Title => _settingUiInterfaceLayerItem.Title;

		// ReSharper disable once ConvertToAutoProperty - Cost reduction to not get a time consuming string
		public string TitleSuffix => _settingUiInterfaceLayerItem.TitleSuffix;

		// ReSharper disable once ConvertToAutoProperty - Cost reduction to not get a time consuming string
		public string[] SelectionList => _settingUiInterfaceLayerItem.SelectionList.ToArray();

		public string SelectionName
		{
			get
			{
				int index = _settingUiInterfaceLayerItem.GetValue();
				int length = _settingUiInterfaceLayerItem.SelectionList.Length;
				// With 3 entries and a stored value of 5, the index becomes 3. That is past the
				// list, so the catch runs and "ERROR_5_3" is returned.
				int indexClamp = Mathf.Clamp(index, 0, length);
				// This fallback is returned only if the lookup throws.
				string nameOut = $"ERROR_{index}_{_settingUiInterfaceLayerItem.SelectionList.Length}";

				try
				{
					nameOut = _settingUiInterfaceLayerItem.SelectionList[indexClamp];
				}
				catch (System.Exception e)
				{
					LogManager.Trace($"SettingPropertyMaster.SelectionName: Unable to get name vale[{index}] length[{length}]\n{e}", LogManager.LOGLEVEL.DEBUG);
				}

				return nameOut;
			}
		}

		/// <summary>
		/// Reads and writes go straight through to the source item on every access. Nothing is
		/// cached.
		/// </summary>
		public int Value
		{
			get => _settingUiInterfaceLayerItem.GetValue();
			set => _settingUiInterfaceLayerItem.SetValue(value);
		}
	}
}
