/*
 * Holds app-wide preferences as static state, most of it persisted through PlayerPrefs. Initialize
 * must run first: it loads or creates a device id, copies the stored unit choices into backing
 * fields through SetCurrentSettings, and sets the frame rate and background running. Unit
 * properties change only memory and raise SettingsChanged when the value differs, while the SetXxx
 * methods also write the int to PlayerPrefs. Other properties read and write PlayerPrefs directly
 * and raise SettingsChanged and/or a dedicated Action. Dispose drops all subscribers by nulling
 * the public static Action fields through reflection.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Communication.Cloud.Users;
using Assets.QuabeRix.Modules.Analytics.AppBehaviour;
using DiveLogModels;
using I2.Loc;
using LitMotion;
using RalbeVia;
using CalraTo;
using UnityEngine;
using Random = UnityEngine.Random;
using static CalraTo.SettingDefinitions;


/// <summary>
/// Every member is static, so the class is used without instances.
/// </summary>
public class Settings
{
    public static bool DebugMode = false;

    #region  Properties:Backing

    /// <summary>
    /// Filled from PlayerPrefs only by SetCurrentSettings; before Initialize each holds its enum's
    /// zero value.
    /// </summary>
    private static LengthUnits _lengthUnit;
    private static TemperatureUnits _temperatureUnit;
    private static TankUnits _tankUnit;
    /// <summary>
    /// Volume and weight reuse LengthUnits and are stored under the VolumeFormat and WeightFormat
    /// keys.
    /// </summary>
    private static LengthUnits _volumeUnits;
    private static LengthUnits _weightUnits;
    private static DateTimeUnits _dateFormat;
    private static TimeUnits _timeFormat;
    /// <summary>
    /// Raised by the unit, graph, Bluetooth and cloud-sync setters and by ForceSettingsChanged, but
    /// not by the toast, orientation, language, sort or auto-download setters, which use their own
    /// events or none.
    /// </summary>
    public static Action SettingsChanged;



    #endregion
    
    /// <summary>
    /// While true, IsAutoSyncEnabled reports false whatever the user config says.
    /// </summary>
    public static bool IsMigrating = false;

    /// <summary>
    /// Each Action&lt;int&gt; receives the new value after it has been written to PlayerPrefs.
    /// </summary>
    public static Action<int> blueToothModeChange;
    public static Action<int> blueToothScanPriorityChange;
    public static Action<int> toastEnableStateChanged;
    public static Action<int> deviceOrientationChanged;
    public static Action displayLanguageChanged;
    
    public static Action<int> defaultAutoDiveLogDownloadChanged;

    public static int TotalNumberOfSavedDiveComputers = 0;

    /// <summary>
    /// Null until sortSetting is first read, then caches the parsed PlayerPrefs value.
    /// </summary>
    private static SORT_SETTINGS? _sortSetting;

    public static int[] MacOSVersion
    {
        get
        {
            try
            {
                // Takes the first dotted number in the OS string, for example "Mac OS X 10.15.7"
                // gives {10,15,7}. A string with no dotted number makes Matches[0] throw, which
                // the catch turns into {0,0,0}, as it does an int.Parse overflow.
                var versionStr = new System.Text.RegularExpressions.Regex(@"\d+(\.\d+)+")
                    .Matches(SystemInfo.operatingSystem)[0].ToString();
                return versionStr.Split('.').Select(str => int.Parse(str)).ToArray();
            }
            catch (Exception)
            {
                return new[] { 0, 0, 0 };
            }
        }
    }

    /// <summary>
    /// Pads the shorter array with zeros and compares the first three parts as System.Version. For
    /// example {11} against {10,15,0} becomes 11.0.0 &gt;= 10.15.0, which is true. Parts after the
    /// third are ignored, and both arrays need at least three entries after padding.
    /// </summary>
    public static bool VersionSupport(int[] version, int[] minVersion)
    {
        if(version.Length < minVersion.Length) version = version.Concat(Enumerable.Repeat(0, minVersion.Length - version.Length)).ToArray();
        else if (minVersion.Length < version.Length) minVersion = minVersion.Concat(Enumerable.Repeat(0, version.Length - minVersion.Length)).ToArray();
        var currentMacOSVersion = new Version(version[0], version[1], version[2]);
        var targetMacOSVersion = new Version(minVersion[0], minVersion[1], minVersion[2]);
        return currentMacOSVersion >= targetMacOSVersion;
    }

    public static bool IsMacOSVersionSupported(int[] minVersion)
    {
        // Re-parses SystemInfo.operatingSystem on each call, with no caching.
        return VersionSupport(MacOSVersion, minVersion);
    }

    public static void Initialize()
    {
        // The device id is set up before anything else reads it.
        InitializeDeviceUniqueIdentifier();

        DebugMode = true;
        DebugMode = false;
        SetCurrentSettings();

        // 40 fps on mobile platforms, 30 elsewhere.
        Application.targetFrameRate = (Application.isMobilePlatform ? 40 : 30);
        
        // Keeps the app updating while its window is unfocused.
        Application.runInBackground = true;
    }

    public static void Dispose()
    {
        // Selects by type name, so SettingsChanged ("Action") and the Action<int> fields
        // ("Action`1") are matched, while bools and ints are left alone.
        var setFields = typeof(Settings).GetFields(System.Reflection.BindingFlags.Static
                                                   | System.Reflection.BindingFlags.Public
                                                   | System.Reflection.BindingFlags.DeclaredOnly).Where(x => x.FieldType.Name.Contains("Action")).ToList();
        foreach (var fi in setFields)
        {
            // The target is null because the fields are static.
            fi.SetValue(null, null);
        }
    }
    
    /// <summary>
    /// Empty means not loaded yet; the DeviceUniqueIdentifier getter re-runs the initializer in
    /// that case.
    /// </summary>
    private static string _deviceUniqueIdentifier = "";

    private static void InitializeDeviceUniqueIdentifier()
    {
        _deviceUniqueIdentifier = PlayerPrefs.GetString("DeviceUniqueIdentifier", string.Empty);
        if (_deviceUniqueIdentifier != string.Empty) return; //We already have a device id
        // A new GUID is made only when none is stored; clearing PlayerPrefs yields a new id on the
        // next run.
        _deviceUniqueIdentifier = Guid.NewGuid().ToString();
        PlayerPrefs.SetString("DeviceUniqueIdentifier", _deviceUniqueIdentifier);
    }
    
    public static int DesktopDiveTimePickerFormatSelection
    {
        // The key comes from nameof, so renaming the property silently orphans the stored value.
        get => PlayerPrefs.GetInt(nameof(DesktopDiveTimePickerFormatSelection), 0);
        set => PlayerPrefs.SetInt(nameof(DesktopDiveTimePickerFormatSelection), value);
    }

    #region Units

    /// <summary>
    /// The write is skipped when the stored value already matches. GetInt returns 0 for a missing
    /// key, so saving 0 for a key never written stores nothing, and reads still give 0. forceSave
    /// flushes to disk at once instead of leaving it to Unity's save on quit.
    /// </summary>
    private static void SetPrefIntUnit(string unitKey, int value, bool log = false, bool forceSave = false)
    {
        if (log)
            LogManager.Trace(
                $"Settings.SetPrefIntUnit: Pref[{unitKey}] old[{PlayerPrefs.GetInt(unitKey)}] value[{value}]");
        if (PlayerPrefs.GetInt(unitKey) == value) return;
        PlayerPrefs.SetInt(unitKey, value);
        if (forceSave) PlayerPrefs.Save();
    }

    public static LengthUnits LengthUnit
    {
        get { return _lengthUnit; }
        set
        {
            // The equality guard keeps SettingsChanged from firing when nothing changed.
            if (_lengthUnit == value) return;
            _lengthUnit = value;
            OnSettingsChanged();
        }
    }

    public static void SetLengthUnits(LengthUnits unit)
    {
        // The property is assigned first, so SettingsChanged handlers run before PlayerPrefs holds
        // the new value, although Settings.LengthUnit already returns it.
        LengthUnit = unit;
        // Stored as an int; on load SetCurrentSettings maps 0 to Meters and any other value to
        // Feet.
        SetPrefIntUnit("LengthUnits", (int)(unit));
    }

    public static TemperatureUnits TemperatureUnit
    {
        get { return _temperatureUnit; }
        set
        {
            if (_temperatureUnit == value) return;
            _temperatureUnit = value;
            OnSettingsChanged();
        }
    }

    public static void SetTemperatureUnit(TemperatureUnits unit)
    {
        TemperatureUnit = unit;
        SetPrefIntUnit("TemperatureUnits", (int)(unit));
    }

    public static TankUnits TankUnit
    {
        get { return _tankUnit; }
        set
        {
            if (_tankUnit == value) return;
            _tankUnit = value;
            OnSettingsChanged();
        }
    }
    
    public static void SetTankUnits(TankUnits unit)
    {
        TankUnit = unit;
        SetPrefIntUnit("TankUnits", (int)(unit));
    }

    /// <summary>
    /// These display strings follow the current unit, computed by SettingDefinitions on each read.
    /// </summary>
    public static string FriendlyLengthUnit => SettingDefinitions.FriendlyLengthUnit(LengthUnit);
    public static string FriendlyTankUnit => SettingDefinitions.FriendlyTankUnit(TankUnit);
    public static string FriendlyTemperatureUnit => SettingDefinitions.FriendlyTemperatureUnit(TemperatureUnit);
    
    public static LengthUnits VolumeUnit
    {
        get { return _volumeUnits; }
        set
        {
            if (_volumeUnits == value) return;
            _volumeUnits = value;
            OnSettingsChanged();
        }
    }

    public static void SetVolumeUnits(LengthUnits unit)
    {
        VolumeUnit = unit;
        SetPrefIntUnit("VolumeFormat", (int)(unit));
    }

    public static LengthUnits WeightUnit
    {
        get { return _weightUnits; }
        set
        {
            if (_weightUnits == value) return;
            _weightUnits = value;
            OnSettingsChanged();
        }
    }

    public static void SetWeightUnits(LengthUnits unit)
    {
        WeightUnit = unit;
        SetPrefIntUnit("WeightFormat", (int)(unit));
    }

    public static DateTimeUnits DateFormat
    {
        get { return _dateFormat; }
        set
        {
            if (_dateFormat == value) return;
            _dateFormat = value;
            OnSettingsChanged();
        }
    }


    public static void SetDateUnits(DateTimeUnits unit)
    {
        // Unlike the unit enums, DateFormat is read back from PlayerPrefs by a direct cast, so
        // every stored value round-trips.
        DateFormat = unit;
        SetPrefIntUnit("DateFormat", (int)(unit));
    }

    public static TimeUnits TimeFormat
    {
        get { return _timeFormat; }
        set
        {
            if (_timeFormat == value) return;
            _timeFormat = value;
            OnSettingsChanged();
        }
    }

    public static void SetTimeFormat(TimeUnits unit)
    {
        TimeFormat = unit;
        SetPrefIntUnit("TimeFormat", (int)(unit));
    }

    #endregion

    #region DPI

    public static float ScreenDPIPref
    {
        // Delegates to DPISettings, which SetCurrentSettings initializes.
        get { return DPISettings.ScreenDPIPref; }
    }

    #endregion
    #region Chart Customization

    public static int GraphGridStyleState
    {
        get { return PlayerPrefs.GetInt("PrefGridLineStyle"); }
        set
        {
            // The graph setters write and raise SettingsChanged on every assignment, even when the
            // value is unchanged.
            PlayerPrefs.SetInt("PrefGridLineStyle", value);
            OnSettingsChanged();
        }
    }

    public static int GraphTechnicalDivePlotToggleState
    {
        get { return PlayerPrefs.GetInt("PrefGraphTechnicalDivePlotToggle"); }
        set
        {
            PlayerPrefs.SetInt("PrefGraphTechnicalDivePlotToggle", value);
            OnSettingsChanged();
        }
    }

    #endregion
    #region DiveTable

    public static SORT_SETTINGS sortSetting
    {
        get
        {
            if (_sortSetting == null)
            {
                // The default is the name DIVE_DATE_TIME, parsed like any stored string.
                _sortSetting =
                    getSortSettingFromString(PlayerPrefs.GetString("SortSetting",
                        SORT_SETTINGS.DIVE_DATE_TIME.ToString()));
            }

            return _sortSetting.Value;
        }
        set
        {
            // The setter writes and caches but raises no event.
            _sortSetting = value;
            // ToString on the nullable yields the enum name, which getSortSettingFromString parses
            // back.
            PlayerPrefs.SetString("SortSetting", _sortSetting.ToString());
        }
    }


    public static int LastDiveTableSortColumnIdxSet
    {
        get { return PlayerPrefs.GetInt("LastTableSortColumn"); }
        set { PlayerPrefs.SetInt("LastTableSortColumn", value); }
    }

    public static bool LastDiveTableSortColumnDirectionWasAscending
    {
        // Any stored value other than 1 reads as false, a missing key included.
        get { return PlayerPrefs.GetInt("LastTableSortColumnDirection") == 1; }
        set
        {
            PlayerPrefs.SetInt("LastTableSortColumnDirection", value ? 1 : 0);
        }
    }

    /// <summary>
    /// Exact, case-sensitive match on enum names. A missing or unknown name falls back to
    /// DIVE_DATE_TIME.
    /// </summary>
    private static SORT_SETTINGS getSortSettingFromString(string setting)
    {
        // TryParse also accepts numeric strings such as "3"; IsDefined then rejects numbers that
        // match no enum member.
        if (Enum.TryParse(setting, false, out SORT_SETTINGS stored) && Enum.IsDefined(typeof(SORT_SETTINGS), stored))
            return stored;
        if (SORT_SETTINGS.DIVE_DEPTH.ToString() == setting)
            return SORT_SETTINGS.DIVE_DEPTH;
        else if (SORT_SETTINGS.DIVE_DATE_TIME.ToString() == setting)
            return SORT_SETTINGS.DIVE_DATE_TIME;
        else if (SORT_SETTINGS.DIVE_TIME.ToString() == setting)
            return SORT_SETTINGS.DIVE_TIME;
        else if (SORT_SETTINGS.NUMBER_GAS_CHANGES.ToString() == setting)
            return SORT_SETTINGS.NUMBER_GAS_CHANGES;
        else if (SORT_SETTINGS.DIVER_HISTORY.ToString() == setting)
            return SORT_SETTINGS.DIVER_HISTORY;
        else if (SORT_SETTINGS.DIVE_DESCRIPTION.ToString() == setting)
            return SORT_SETTINGS.DIVE_DESCRIPTION;
        else if (SORT_SETTINGS.LOCATION_DEPTH.ToString() == setting)
            return SORT_SETTINGS.LOCATION_DEPTH;
        else if (SORT_SETTINGS.GAS_1.ToString() == setting)
            return SORT_SETTINGS.GAS_1;
        else if (SORT_SETTINGS.COMPUTER_NAME.ToString() == setting)
            return SORT_SETTINGS.COMPUTER_NAME;
        else if (SORT_SETTINGS.GAS_2.ToString() == setting)
            return SORT_SETTINGS.GAS_2;
        else if (SORT_SETTINGS.GAS_3.ToString() == setting)
            return SORT_SETTINGS.GAS_3;
        else if (SORT_SETTINGS.GAS_4.ToString() == setting)
            return SORT_SETTINGS.GAS_4;
        else if (SORT_SETTINGS.GAS_5.ToString() == setting)
            return SORT_SETTINGS.GAS_5;
        else if (SORT_SETTINGS.DILUENT.ToString() == setting)
            return SORT_SETTINGS.DILUENT;
        else if (SORT_SETTINGS.MAX_CELL.ToString() == setting)
            return SORT_SETTINGS.MAX_CELL;
        else if (SORT_SETTINGS.BAILOUT.ToString() == setting)
            return SORT_SETTINGS.BAILOUT;
        else if (SORT_SETTINGS.CCR_SETPOINT.ToString() == setting)
            return SORT_SETTINGS.CCR_SETPOINT;
        else if (SORT_SETTINGS.SCR_SETPOINT.ToString() == setting)
            return SORT_SETTINGS.SCR_SETPOINT;

        // Reached for unknown, empty or undefined values.
        return SORT_SETTINGS.DIVE_DATE_TIME;
    }

    #endregion
    #region Cloud

    private static void OnSettingsChanged()
    {
        // The null-conditional call makes raising with no subscribers a no-op.
        SettingsChanged?.Invoke();
    }

    public static void ForceSettingsChanged()
    {
        // Lets callers notify subscribers without changing any value.
        SettingsChanged?.Invoke();
    }

    #endregion

    #region SRZ

    public static int GetExpectedCloudVersion
    {
        // Constant 1.
        get { return 1; }
    }

    #endregion

    public static string DeviceUniqueIdentifier
    {
        get
        {
            // Covers reads that happen before Initialize has run.
            if (string.IsNullOrEmpty(_deviceUniqueIdentifier))
            {
                InitializeDeviceUniqueIdentifier();
            }
            return _deviceUniqueIdentifier;
        }
    }

    /// <summary>
    /// True until SetCurrentSettings reads the stored choice.
    /// </summary>
    private static bool _autoUpdateTimeEnabled = true;
    public static bool AutoUpdateTimeEnabled
    {
        get => _autoUpdateTimeEnabled;
        set
        {
            _autoUpdateTimeEnabled = value;
            // Stored as the strings "True" and "False"; SetCurrentSettings reads it back by
            // comparing with "False".
            PlayerPrefs.SetString("AutoTimeEnabled", value ? "True" : "False");
        }
    }
    
    public static void RestrictScreenDim()
    {
        // Keeps the screen awake until AllowScreenDim restores the system timeout.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public static void AllowScreenDim()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    private static void SetCurrentSettings()
    {
        // Assigning through the properties means SettingsChanged can fire during Initialize
        // whenever a stored value differs from the backing field's default.
        TemperatureUnit = PlayerPrefs.GetInt("TemperatureUnits") == 0
            ? TemperatureUnits.Celcius
            : TemperatureUnits.Fahrenheit;
        LengthUnit = PlayerPrefs.GetInt("LengthUnits") == 0 ? LengthUnits.Meters : LengthUnits.Feet;
        TankUnit = PlayerPrefs.GetInt("TankUnits") == 0 ? TankUnits.Bar : TankUnits.Psi;
        VolumeUnit = PlayerPrefs.GetInt("VolumeFormat") == 0 ? LengthUnits.Meters : LengthUnits.Feet;
        WeightUnit = PlayerPrefs.GetInt("WeightFormat") == 0 ? LengthUnits.Meters : LengthUnits.Feet;
        // Date and time go straight to the backing fields, so loading them raises no event, and
        // the cast does no range check.
        _dateFormat = (DateTimeUnits)PlayerPrefs.GetInt("DateFormat");
        _timeFormat = (TimeUnits)PlayerPrefs.GetInt("TimeFormat");
        DPISettings.InitializeDPI();
        
        // Anything but exactly "False", including a missing key, enables it; the setter also
        // writes the normalized string back.
        AutoUpdateTimeEnabled = PlayerPrefs.GetString("AutoTimeEnabled") != "False";
    }

    #region Tools

    public static TemperatureUnits ToTemperatureUnits(LengthUnits lengthUnits)
    {
        // Meters maps to Celcius and Feet to Fahrenheit; any other value reaches the throw.
        switch (lengthUnits)
        {
            case LengthUnits.Meters:
                return TemperatureUnits.Celcius;
            case LengthUnits.Feet:
                return TemperatureUnits.Fahrenheit;
        }

        throw new ArgumentOutOfRangeException("Length Units [" + lengthUnits + "] Not Supported");
    }

    #endregion

    public static bool IsAutoSyncEnabled
    {
        get
        {
            if (IsMigrating) return false;
            var activeConfig = UserAccountsPersistence.ActiveUserConfig;
            // With no active user config, auto sync counts as off.
            if (activeConfig == null) return false;

            var cloudSyncEnabled = (bool)activeConfig?.AutoSync;
            return cloudSyncEnabled;
        }
    }

    /// <summary>
    /// Mode 0 everywhere except macOS older than 10.15, which gets 1. For example, 10.14.6 is below
    /// 10.15.0, so the result is 1; a failed version parse ({0,0,0}) on macOS also gives 1.
    /// </summary>
    private static int DefaultBluetoothMode => SystemInfo.operatingSystemFamily != OperatingSystemFamily.MacOSX ? 0 : ( Settings.IsMacOSVersionSupported(new[] { 10, 15, 0 }) ? 0 : 1 );
    public static int BluetoothUiMode
    {
        // The default is used only while the key is missing; once set, the stored index wins on
        // every platform.
        get => PlayerPrefs.GetInt("BluetoothUiSelectionIndex", DefaultBluetoothMode);
        set
        {
            PlayerPrefs.SetInt("BluetoothUiSelectionIndex", value);
            OnSettingsChanged();
            // SettingsChanged fires first, then the Bluetooth-specific event with the new value.
            blueToothModeChange?.Invoke(value);
        }
    }

    public static int BluetoothScanPriority
    {
        get => PlayerPrefs.GetInt("PREF_BluetoothScanPriority", 0);
        set
        {
            PlayerPrefs.SetInt("PREF_BluetoothScanPriority", value);
            OnSettingsChanged();
            blueToothScanPriorityChange?.Invoke(value);
        }
    }

    //Cloud Sync Settings
    public static int AutoSyncLocalChangeDelayIndex
    {
        // Stores a selection index, 0 by default, not the delay itself.
        get => PlayerPrefs.GetInt("AutoSyncLocalChangeDelayIndex", 0);
        set
        {
            PlayerPrefs.SetInt("AutoSyncLocalChangeDelayIndex", value);
            OnSettingsChanged();
        }
    }

    public static int AutoSyncPollFrequencyIndex
    {
        // Also an index, 0 by default.
        get => PlayerPrefs.GetInt("AutoSyncPollFrequencyIndex", 0);
        set
        {
            PlayerPrefs.SetInt("AutoSyncPollFrequencyIndex", value);
            OnSettingsChanged();
        }
    }

    public static int AutoSaveNoteIntervalIndex
    {
        // The PlayerPrefs key differs from the property name.
        get => PlayerPrefs.GetInt("AutoSaveNoteChangeDelayIndex", 0);
        set
        {
            PlayerPrefs.SetInt("AutoSaveNoteChangeDelayIndex", value);
            OnSettingsChanged();
        }
    }
    public static int AutoSyncMiniStatusVisible
    {
        // Defaults to 1 when the key is missing.
        get => PlayerPrefs.GetInt("AutoSyncMiniStatusVisibleIndex", 1);
        set
        {
            PlayerPrefs.SetInt("AutoSyncMiniStatusVisibleIndex", value);
            OnSettingsChanged();
        }
    }  
    
    
    public static int ToastEnabledState
    {
        get => PlayerPrefs.GetInt("ToastEnabledState", 1);
        set
        {
            // Raises only toastEnableStateChanged, not SettingsChanged.
            PlayerPrefs.SetInt("ToastEnabledState", value);
            toastEnableStateChanged?.Invoke(value);
        }
    }
    
    public static int MobileDeviceOrientation
    {
        get => PlayerPrefs.GetInt("MobileDeviceOrientation", 1);
        set
        {
            // Raises only deviceOrientationChanged.
            PlayerPrefs.SetInt("MobileDeviceOrientation", value);
            deviceOrientationChanged?.Invoke(value);
        }
    }

    public static string DisplayLanguage
    {
        // Backed by I2 LocalizationManager.CurrentLanguage rather than PlayerPrefs.
        get => LocalizationManager.CurrentLanguage;
        set
        {
            LocalizationManager.CurrentLanguage = value;
            displayLanguageChanged?.Invoke();
            // The analytics hook runs after the language subscribers.
            AppBehaviourAnalyticsTracker.RegisterLanguageChanged();
        }
    }
    
    public static int DiveComputerAutoDownloadDefault
    {
        get => PlayerPrefs.GetInt("DefaultAutoDiveLogDownload", 1);
        set
        {
            // Raises only defaultAutoDiveLogDownloadChanged; the default of 1 applies while the
            // key is missing.
            PlayerPrefs.SetInt("DefaultAutoDiveLogDownload", value);
            defaultAutoDiveLogDownloadChanged?.Invoke(value);
        }
    }
    
}
