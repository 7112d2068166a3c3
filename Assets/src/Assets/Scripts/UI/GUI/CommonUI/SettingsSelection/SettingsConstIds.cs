/*
 * String ids naming members of Settings, picked in the inspector through StringInList and matched
 * by SettingPropertyMaster against the public property names that reflection finds on Settings.
 * Entries built with nameof fail to compile if that property is renamed. Literal strings are not
 * checked and must match by hand. None marks an unset id, and SettingPropertyMaster skips it.
 */
namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
	public class SettingsConstIds
	{
		// Non property ID Indexes
		public const string None = nameof(None);

		// Property Ids corresponding to the properties in Settings.cs
		public const string ScreenDPIPref = nameof(Settings.ScreenDPIPref);
		public const string TemperatureUnit = nameof(Settings.TemperatureUnit);
		/// <summary>
		/// The constant's name differs from its value: DepthUnits holds "LengthUnit", and lookups
		/// use that value.
		/// </summary>
		public const string DepthUnits = nameof(Settings.LengthUnit);
		public const string TimeFormat = nameof(Settings.TimeFormat);
		/// <summary>
		/// DatePreference holds "DateFormat".
		/// </summary>
		public const string DatePreference = nameof(Settings.DateFormat);
		/// <summary>
		/// Literal value with no compile-time link to Settings. If it stops matching a property,
		/// SettingPropertyMaster logs that it can't find the id and leaves its item unset.
		/// </summary>
		public const string GraphGridStyle = "GraphGridStyleState";
		public const string GraphToggleAdvance = "GraphTechnicalDivePlotToggleState";
		public const string AutoUpdateDiveComputerTime = "AutoUpdateTimeEnabled";
		public const string TankUnit = nameof(Settings.TankUnit);
		public const string IsAutoSyncEnabled = nameof(Settings.IsAutoSyncEnabled);
		public const string BluetoothUiMode = "BluetoothUiMode";
		/// <summary>
		/// The stored value is an index into a choice list, not a time in seconds.
		/// </summary>
		public const string AutoSyncPollFrequency = nameof(Settings.AutoSyncPollFrequencyIndex);
		public const string AutoSyncLocalChangeDelay = nameof(Settings.AutoSyncLocalChangeDelayIndex);
		public const string AutoSaveNoteInterval = "AutoSaveNoteIntervalIndex";
		public const string AutoSyncMiniStatusVisible = nameof(Settings.AutoSyncMiniStatusVisible);
		public const string ToastEnabledState = nameof(Settings.ToastEnabledState);
		public const string DisplayLanguage = nameof(Settings.DisplayLanguage);
		public const string BluetoothTechStack = "BluetoothTechStack";
		public const string BluetoothScanPriority = nameof(Settings.BluetoothScanPriority);
		public const string MobileDeviceOrientation = "MobileDeviceOrientation";
		public const string VolumeUnits = nameof(Settings.VolumeUnit);
		public const string WeightUnits = nameof(Settings.WeightUnit);
		public const string DiveComputerAutoDownloadDefault = nameof(Settings.DiveComputerAutoDownloadDefault);
	}
}
