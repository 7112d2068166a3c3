/*
 * Serves settings screens with a pick list per setting. A screen fetches an item by name through
 * GetSource or GetDectorator and shows SelectionList. It highlights the index from GetValue and
 * calls SetValue with the index the user picks. Most entries cast an enum setting to and from int,
 * so the order of each display array must match the order of that enum's values. On-off settings
 * are stored as 1 or 0, or as a bool read as 1 for true. All items live in one static dictionary,
 * so every screen shares the same item objects and hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using CalraTo;

using I2.Loc;

using Assets.Scripts.UI.GUI.LanguageSource;
using System.Runtime.ConstrainedExecution;

namespace Assets.Scripts.UI.GUI.CommonUI.SettingsSelection
{
    /// <summary>
    /// Registry of settings shown in pick-list screens, keyed by setting name. Each entry pairs a
    /// localization key for the title with its choice labels and with index-based read and write
    /// hooks.
    /// </summary>
    public class SettingUiInterfaceLayerSource
    {
        /// <summary>
        /// Prefix joined to each lower-cased, underscore-joined language name to build the
        /// localization key for that language's label.
        /// </summary>
        private static string LOCALIZATION_CATEGORY = "settings/";

        /// <summary>
        /// Built once in the static initializer, so SelectionList arrays computed here (DisplayList
        /// calls, translated language names) keep the values they had at first access and do not
        /// follow later language changes.
        /// </summary>
        private static Dictionary<string, SettingUiInterfaceLayerItem> Sources = new Dictionary<string, SettingUiInterfaceLayerItem>()
        {
            {"ScreenDPIPref", new SettingUiInterfaceLayerItem(){Title = "settings/text_size", SelectionList = SettingsSelectionDisplayInformation.TextSize, SelectionName=(index)=>SettingsSelectionDisplayInformation.TextSize[index], GetValue =()=> DPISettings.GetDPIIndexForRadioButton(), SetValue =(index)=>DPISettings.SetScreenDPIFromPreset(index) } },
            {"LengthUnit", new SettingUiInterfaceLayerItem(){Title = "settings/depth_units", SelectionList = SettingsSelectionDisplayInformation.DepthUnits, SelectionName = (index)=> SettingsSelectionDisplayInformation.DepthUnits[index],
                GetValue = ()=>(int)Settings.LengthUnit, SetValue = (index)=>Settings.SetLengthUnits((SettingDefinitions.LengthUnits)index)} },
            { "TemperatureUnit", new SettingUiInterfaceLayerItem { Title = "dive_stats/temperature_units", SelectionList = SettingsSelectionDisplayInformation.TemperatureUnits, SelectionName = (index) => SettingsSelectionDisplayInformation.TemperatureUnits[index], GetValue = () => (int)Settings.TemperatureUnit, SetValue = (index) => Settings.SetTemperatureUnit((SettingDefinitions.TemperatureUnits)index)} },
            {"TankUnit", new SettingUiInterfaceLayerItem(){Title = "dive_computer/pressure_units", SelectionList = SettingsSelectionDisplayInformation.PressureUnits, SelectionName = (index)=>SettingsSelectionDisplayInformation.PressureUnits[index],
                GetValue = ()=>(int)Settings.TankUnit, SetValue = (index)=>Settings.SetTankUnits((SettingDefinitions.TankUnits)index) } },
            {"DateFormat", new SettingUiInterfaceLayerItem(){Title = "settings/date_format", SelectionList = SettingsSelectionDisplayInformation.DateFormat, SelectionName = (index)=>SettingsSelectionDisplayInformation.DateFormat[index],
                GetValue = ()=>(int)Settings.DateFormat, SetValue = (index)=>Settings.SetDateUnits((SettingDefinitions.DateTimeUnits)index) } },
            {"TimeFormat", new SettingUiInterfaceLayerItem(){Title = "settings/time_format", SelectionList = SettingsSelectionDisplayInformation.TimeFormat, SelectionName = (index)=>SettingsSelectionDisplayInformation.TimeFormat[index],
                GetValue = ()=>(int)Settings.TimeFormat, SetValue = (index)=>Settings.SetTimeFormat((SettingDefinitions.TimeUnits)index) } },
            {"GraphTechnicalDivePlotToggleState", new SettingUiInterfaceLayerItem(){Title = "settings/graph_advanced_toggle", SelectionList = SettingsSelectionDisplayInformation.HiddenVisible, SelectionName = (index)=>SettingsSelectionDisplayInformation.HiddenVisible[index],
                GetValue = ()=>Settings.GraphTechnicalDivePlotToggleState, SetValue = (index)=>Settings.GraphTechnicalDivePlotToggleState = index} },
            {"GraphGridStyleState", new SettingUiInterfaceLayerItem(){Title = "settings/graph_grid_style", SelectionList = SettingsSelectionDisplayInformation.HiddenVisible, SelectionName = (index)=>SettingsSelectionDisplayInformation.HiddenVisible[index],
                GetValue = ()=>Settings.GraphGridStyleState, SetValue = (index)=>Settings.GraphGridStyleState = index} },
            {"AutoUpdateTimeEnabled", new SettingUiInterfaceLayerItem(){Title = "settings/auto_update_dc_time", SelectionList = SettingsSelectionDisplayInformation.EnableDisable, SelectionName = (index)=>SettingsSelectionDisplayInformation.EnableDisable[index],
                GetValue = ()=> Settings.AutoUpdateTimeEnabled? 1:0, SetValue = (index)=>Settings.AutoUpdateTimeEnabled = index==1}
            },
            {"IsAutoSyncEnabled", new SettingUiInterfaceLayerItem(){Title = "settings/auto_sync_enable", SelectionList = SettingsSelectionDisplayInformation.EnableDisable, SelectionName = (index)=>SettingsSelectionDisplayInformation.EnableDisable[index],
                GetValue = ()=> Settings.IsAutoSyncEnabled? 1:0, SetValue = (index)=>{ if (RalbeVia.UserAccountsPersistence.ActiveUserConfig != null) RalbeVia.UserAccountsPersistence.ActiveUserConfig.AutoSync = index==1; }}
            },
            { "BluetoothUiMode", new SettingUiInterfaceLayerItem{ Title = "dc_bt/bluetooth_options", SelectionList = SettingsSelectionDisplayInformation.BluetoothMode, SelectionName = (index) => SettingsSelectionDisplayInformation.EnableDisable[index], GetValue = ()=> SettingsSelectionDisplayInformation.BluetoothMode.Length == 1 ? 0 : Settings.BluetoothUiMode, SetValue = (index) => {index = SettingsSelectionDisplayInformation.BluetoothMode.Length == 1 ? 1 : index; Settings.BluetoothUiMode = index; }} },
            { "BluetoothScanPriority", new SettingUiInterfaceLayerItem{ Title = "dc_bt/bluetooth_scan_priority", SelectionList = SettingsSelectionDisplayInformation.BluetoothScanPriority, SelectionName = (index) => SettingsSelectionDisplayInformation.EnableDisable[index], GetValue = ()=> Settings.BluetoothScanPriority, SetValue = (index) => Settings.BluetoothScanPriority= index} },
            {"AutoSaveNoteIntervalIndex", new SettingUiInterfaceLayerItem(){Title = "Auto save note time", SelectionList = SettingsSelectionDisplayInformation.AutoSaveNoteDelayData.DisplayList(),
                SelectionName = (index)=>SettingsSelectionDisplayInformation.AutoSaveNoteDelayData.SelectedName(index),
                GetValue = ()=> Settings.AutoSaveNoteIntervalIndex, SetValue = (index)=>Settings.AutoSaveNoteIntervalIndex = index}
            },
            {"AutoSyncLocalChangeDelayIndex", new SettingUiInterfaceLayerItem(){Title = "settings/auto_sync_delay", SelectionList = SettingsSelectionDisplayInformation.AutoSyncLocalChangeDelayData.DisplayList(),
                SelectionName = (index)=>SettingsSelectionDisplayInformation.AutoSyncLocalChangeDelayData.SelectedName(index),
                GetValue = ()=> Settings.AutoSyncLocalChangeDelayIndex, SetValue = (index)=>Settings.AutoSyncLocalChangeDelayIndex = index}
            },
            {"AutoSyncPollFrequencyIndex", new SettingUiInterfaceLayerItem(){Title = "Frequency Time (s)", SelectionList = SettingsSelectionDisplayInformation.AutoSyncPollFrequencyData.DisplayList(),
                SelectionName = (index)=>SettingsSelectionDisplayInformation.AutoSyncPollFrequencyData.SelectedName(index),
                GetValue = ()=> Settings.AutoSyncPollFrequencyIndex, SetValue = (index)=>Settings.AutoSyncPollFrequencyIndex = index}
            },
            {"AutoSyncMiniStatusVisible", new SettingUiInterfaceLayerItem(){Title = "settings/auto_sync_mini_status_visible", SelectionList = SettingsSelectionDisplayInformation.HiddenVisible, SelectionName = (index)=>SettingsSelectionDisplayInformation.HiddenVisible[index],
                GetValue = ()=>Settings.AutoSyncMiniStatusVisible, SetValue = (index)=>Settings.AutoSyncMiniStatusVisible = index}
            },
            {"ToastEnabledState", new SettingUiInterfaceLayerItem(){Title = "settings/show_toast", SelectionList = SettingsSelectionDisplayInformation.EnableDisable, SelectionName = (index)=>SettingsSelectionDisplayInformation.EnableDisable[index],
                GetValue = ()=>Settings.ToastEnabledState, SetValue = (index)=>Settings.ToastEnabledState = index}
            },
            {"MobileDeviceOrientation", new SettingUiInterfaceLayerItem(){Title = "os/mobile_device_orientation", SelectionList = SettingsSelectionDisplayInformation.MobileOrientationMapping.DisplayList(),
                SelectionName = (index)=>SettingsSelectionDisplayInformation.MobileOrientationMapping.SelectedName(index),
                GetValue = ()=> {var found = SettingsSelectionDisplayInformation.MobileOrientation.Select(kvp => kvp.Key).ToList().IndexOf(Settings.MobileDeviceOrientation); return found >=0 ? found :0; },
                SetValue = (index)=> {Settings.MobileDeviceOrientation = (int)SettingsSelectionDisplayInformation.MobileOrientationMapping.TimeSecondsFromIndex(index); } }
            },
            {"DisplayLanguage",new SettingUiInterfaceLayerItem(){
                Title = "common/computer_language", TitleSuffix = $" ({LocalizationManager.GetTranslation("common/computer_language", overrideLanguage: LocalizeHelper.GetSupportedDeviceLanguageWithFallback)})",
                SelectionList = LocalizeHelper.GetAllLanguages.Select(languageKey=>LocalizeHelper.Get(LOCALIZATION_CATEGORY+languageKey.ToLower().Replace(" ","_"))).ToArray(),
                SelectionName = (index)=>LocalizeHelper.Get(LOCALIZATION_CATEGORY+LocalizeHelper.GetAllLanguages[index].ToLower().Replace(" ","_")),
                GetValue = ()=>LocalizeHelper.GetAllLanguages.FindIndex(x=>x.Equals(Settings.DisplayLanguage)),
                SetValue = (index) => Settings.DisplayLanguage = LocalizeHelper.GetAllLanguages[index]
                }} ,
            {"VolumeUnit",new SettingUiInterfaceLayerItem(){Title = "dive_stats/volume_units", SelectionList = SettingsSelectionDisplayInformation.VolumeUnits, SelectionName = (index)=>SettingsSelectionDisplayInformation.VolumeUnits[index],
                GetValue = ()=>(int)Settings.VolumeUnit, SetValue = (index)=>Settings.SetVolumeUnits((SettingDefinitions.LengthUnits)index)} },
            {"WeightUnit",new SettingUiInterfaceLayerItem(){Title = "dive_stats/weight_units", SelectionList = SettingsSelectionDisplayInformation.WeightUnits, SelectionName = (index)=>SettingsSelectionDisplayInformation.WeightUnits[index],
                GetValue = ()=>(int)Settings.WeightUnit, SetValue = (index)=>Settings.SetWeightUnits((SettingDefinitions.LengthUnits)index)} },
            {"DiveComputerAutoDownloadDefault",new SettingUiInterfaceLayerItem(){Title = "dc_bt/auto_log_download", SelectionList = SettingsSelectionDisplayInformation.OnOff, SelectionName = (index)=>SettingsSelectionDisplayInformation.OnOff[index],
                GetValue = ()=>Settings.DiveComputerAutoDownloadDefault, SetValue = (index)=>Settings.DiveComputerAutoDownloadDefault = index} },
        };


        /// <summary>
        /// One setting as a pick list. GetValue returns the index of the current choice in
        /// SelectionList, and SetValue takes an index into that same list.
        /// </summary>
        public class SettingUiInterfaceLayerItem
        {
            /// <summary>
            /// Text appended after the translated title, used for example to show the language
            /// label in the fallback device language.
            /// </summary>
            public string TitleSuffix { get; set; } // Optional unique title suffix

            /// <summary>
            /// A localization key in most entries, though a few entries hold plain text instead.
            /// </summary>
            public string Title;
            /// <summary>
            /// The labels shown, in index order. For fixed arrays this is the same array
            /// SelectionName indexes. For the timing, orientation and language entries it is
            /// computed once when the dictionary is built, while SelectionName looks the label up
            /// again on each call. The language label can therefore differ from the list after a
            /// language change.
            /// </summary>
            public string[] SelectionList;
            /// <summary>
            /// Returns the label for one index. Fixed-array entries throw IndexOutOfRangeException
            /// for an index outside the array. The language entry builds its key the same way as
            /// the list, so a name such as "Some Language" gives the key "settings/some_language".
            /// </summary>
            public Func<int, string> SelectionName;
            /// <summary>
            /// Returns the index of the current choice. Bool settings give 1 for true and 0 for
            /// false. The Bluetooth mode entry always gives 0 when only one mode is listed. The
            /// orientation entry looks up the stored value among the MobileOrientation keys and
            /// falls back to 0 when it is absent. The language entry uses FindIndex, which gives -1
            /// when the stored language is not in the list.
            /// </summary>
            public Func<int> GetValue;
            /// <summary>
            /// Stores the picked index. The auto sync entry writes to the active user's config, and
            /// does nothing when no user config is active, while its GetValue reads
            /// Settings.IsAutoSyncEnabled. The Bluetooth mode entry stores 1 whenever only one mode
            /// is listed. The orientation entry stores the mapping's value for the index, cast to
            /// int. The language entry stores the language name itself.
            /// </summary>
            public Action<int> SetValue;
        }

        /// <summary>
        /// Throws KeyNotFoundException when the name is not registered. The lookup is by exact,
        /// case-sensitive key.
        /// </summary>
        public static SettingUiInterfaceLayerItem GetSource(string propertyInfoName)
        {
            // This returns the shared instance, not a copy. Changing its fields or hooks affects
            // every later caller for that name.
            return Sources[propertyInfoName];
        }

        /// <summary>
        /// Wraps the shared item, so every decorator made for one name uses the same hooks and
        /// lists.
        /// </summary>
        public static SettingUiInterfaceLayerItemDecorator GetDectorator(string propertyInfoName)
        {

            // The item comes from GetSource, so an unknown name throws here too, before any
            // decorator is built.
            return new SettingUiInterfaceLayerItemDecorator(GetSource(propertyInfoName));
        }

    }
}
