/*
 * Turns fixed lists of stored dive-detail dropdown values into localization term keys for the
 * matching dropdowns. Each public LocalizedValues property builds a new list on every read by
 * passing its key list to LocalizeTermsFromDbKeys, which calls ConvertKeyToLocalized for each
 * non-empty entry. The output keeps the order and length of the input, so index i of a dropdown's
 * options still lines up with index i of its stored key list. Three lists also pass
 * CustomSwapKeyForTerm so that their "None" entry resolves to a different term.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using UnityEngine;

public class DiveDetailsDropdownValueFactory
{
    /// <summary>
    /// These properties return term keys such as "dive_details/sunny", not translated text. The
    /// empty first entry stays empty.
    /// </summary>
    public static List<string> WeatherDropdownLocalizedValues => LocalizeTermsFromDbKeys(WeatherDropdownKeys);
    public static List<string> PlatformDropdownLocalizedValues => LocalizeTermsFromDbKeys(PlatformDropdownKeys);
    public static List<string> EnvironmentDropdownLocalizedValues => LocalizeTermsFromDbKeys(EnvironmentDropdownKeys);
    public static List<string> ConditionsDropdownLocalizedValues => LocalizeTermsFromDbKeys(ConditionsDropdownKeys);
    public static List<string> DressDropdownLocalizedValues => LocalizeTermsFromDbKeys(DressDropdownKeys);
    public static List<string> ApparatusDropdownLocalizedValues => LocalizeTermsFromDbKeys(ApparatusDropdownKeys);
    public static List<string> ThermalComfortDropdownLocalizedValues => LocalizeTermsFromDbKeys(ThermalComfortDropdownKeys);
    public static List<string> WorkloadDropdownLocalizedValues => LocalizeTermsFromDbKeys(WorkloadDropdownKeys);
    /// <summary>
    /// These three pass the swap dictionary, so their "None" becomes "dive_details/no_problem".
    /// None of the other lists contains "None".
    /// </summary>
    public static List<string> ProblemsDropdownLocalizedValues => LocalizeTermsFromDbKeys(ProblemsDropdownKeys,CustomSwapKeyForTerm);
    public static List<string> EquipmentMalfunctionsDropdownLocalizedValues => LocalizeTermsFromDbKeys(EquipmentMalfunctionsDropdownKeys,CustomSwapKeyForTerm);
    public static List<string> ExposureToAltitudeDropdownLocalizedValues => LocalizeTermsFromDbKeys(ExposureToAltitudeOptionsDropdownKeys,CustomSwapKeyForTerm);

    #region Term Dictionary/Localization

    /// <summary>
    /// Prefix added in front of every generated term key.
    /// </summary>
    private static string LOCALIZATION_CATEGORY = "dive_details/";

    /// <summary>
    /// The leading empty string in each list is the blank option and passes through unconverted.
    /// </summary>
    public static readonly List<string> WeatherDropdownKeys = new List<string> {"", "Sunny", "Cloudy", "Foggy", "Windy", "Rainy", "Night"};
    public static readonly List<string> PlatformDropdownKeys = new List<string> {"", "Beach/Shore", "Pier", "Small boat", "Charter boat", "Live-aboard", "Barge", "Landside", "Hyperbaric Facility", "Other"};
    public static readonly List<string> EnvironmentDropdownKeys = new List<string> {"", "Ocean/Sea", "Lake/Quarry", "River/Spring", "Cave/Cavern", "Pool", "Chamber", "Under Ice", "Other"};
    public static readonly List<string> ConditionsDropdownKeys = new List<string> {"", "Waves", "Surge", "Current"};
    public static readonly List<string> DressDropdownKeys = new List<string> {"", "Dive Skin", "Wet Suit", "Dry Suit", "Hot water suit", "Other", "Semi-Dry suit"};
    public static readonly List<string> ApparatusDropdownKeys = new List<string> {"", "Single Tank", "Doubles", "Sidemount", "Rebreather", "Free", "Surface Supplied", "Chamber", "Experimental", "Other"};
    public static readonly List<string> ThermalComfortDropdownKeys = new List<string> {"", "Very Hot", "Hot", "Warm/Neutral", "Cool", "Cold", "Very Cold"};
    public static readonly List<string> WorkloadDropdownKeys = new List<string> {"", "Resting", "Light", "Moderate", "Severe", "Exhausting"};
    public static readonly List<string> ProblemsDropdownKeys = new List<string> {"", "None", "Equalization", "Out of air", "Buoyancy", "Shared air", "Rapid ascent", "Sea sickness", "Other"};
    public static readonly List<string> EquipmentMalfunctionsDropdownKeys = new List<string>{"", "None", "Face mask", "Fins", "Weight belt", "BC", "Thermal protection", "Dive computer", "Depth gauge", "Pressure gauge", "Breathing apparatus", "Deco reel", "Other"};
    public static readonly List<string> AnySymptomsDropdownKeys = new List<string> {"", "No", "Yes"};
    /// <summary>
    /// Hand-written "common/" terms that line up by index with AnySymptomsDropdownKeys. No property
    /// derives them.
    /// </summary>
    public static List<string> AnySymptomsDropdownLocalizedValues = new List<string>   { "", "common/no", "common/yes" }  ;
    public static readonly List<string> ExposureToAltitudeOptionsDropdownKeys = new List<string> {"", "None",  "Commercial aircraft", "Unpressurized aircraft", "MedEvac aircraft", "Ground transportation", "Helicopter"};


    /// <summary>
    /// Keys here must be already-converted terms, because the swap is looked up after the lowercase
    /// and underscore step, not on the raw stored value.
    /// </summary>
    public static Dictionary<string, string> CustomSwapKeyForTerm = new Dictionary<string, string>{ {"dive_details/none","dive_details/no_problem"} };
    
   
    private static List<string> LocalizeTermsFromDbKeys(List<string> dbKeys, Dictionary<string,string> customSwapDictionary = null)
    {
        // Null or empty entries are returned as they are. A null dbKeys list makes Select throw.
        return dbKeys.Select(key => string.IsNullOrEmpty(key) ? key : ConvertKeyToLocalized(key,customSwapDictionary)).ToList();
    }

    // Converts the dbKey to the localizationKey, custom dictionary can be passed to apply a custom change when localization requires the killing of duplicated keys as it is the case for Problems and Equipment Malfunctions.
    private static string ConvertKeyToLocalized(string key, Dictionary<string, string> customSwapDictionary = null)
    {

        // For example, "Lake/Quarry" becomes "dive_details/lake_quarry" and "Charter boat" becomes
        // "dive_details/charter_boat".
        var localizationKey = LOCALIZATION_CATEGORY + key.ToLower().Replace(" ", "_").Replace("/", "_");

        // A swap happens only on an exact match of the converted key. Keys with no entry pass
        // through unchanged.
        if (customSwapDictionary != null && customSwapDictionary.ContainsKey(localizationKey))
        {
            localizationKey = customSwapDictionary[localizationKey];
        }

        return localizationKey;
    }
    
    /// <summary>
    /// Uses the same conversion without any swap, then looks each term up with I2
    /// LocalizationManager.GetTranslation, so this returns translated text rather than term keys.
    /// </summary>
    private static List<string> LocalizeFromDbKeys(List<string> dbKeys) => 
        dbKeys.Select(key => string.IsNullOrEmpty(key) ? key : LOCALIZATION_CATEGORY + key.ToLower().Replace(" ","_").Replace("/","_"))
        .Select(localizationKey => string.IsNullOrEmpty(localizationKey) ? localizationKey : I2.Loc.LocalizationManager.GetTranslation(localizationKey)).ToList();

    #endregion
}
