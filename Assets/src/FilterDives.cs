/*
 * Defines the four dive filter options and their localized labels, with one shared static field
 * holding the chosen option.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using RTLTMPro;
using UnityEngine.EventSystems;
using Vectrosity;
using Debug = UnityEngine.Debug;
using I2.Loc;


public class FilterDives
{
    public enum FilterOption
    {
        Number = 0,
        Date = 1,
        Time = 2,
        Depth = 3
    }

    public static FilterOption CurrentFilter;
    /// <summary>
    /// Builds a new array on each read; entry n labels the option whose value is n, so Depth (3)
    /// maps to the fourth entry.
    /// </summary>
    public static string[] FilterOptionTexts
    {
        get { return new[]
        {
            ScriptLocalization.clmn_name_dive_number,
            ScriptLocalization.clmn_name_date_time,
            ScriptLocalization.clmn_name_dive_length,
            ScriptLocalization.clmn_name_depth
        };
    }
}
}
