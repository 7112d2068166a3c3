/*
 * Settings screen component that copies the global Settings values into paired UI toggles on Start
 * and writes toggle choices back through public handlers, which change Settings only when UI
 * events call them. Each toggle in a pair is set from its own comparison with one setting, so one
 * toggle is on when the setting equals one of the pair's values and both are off when it equals
 * neither.
 */
#region

using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;
using CalraTo;
#endregion

public class SettingsUI : MonoBehaviour
{
    [Header("Temperature")]

    public Toggle CelciusToggle;
    public Toggle FahrenheitToggle;

    [Header("Measurement")]

    public Toggle ImperialToggle;
    public Toggle MetricToggle;

    [Header("Pressure")]

    public Toggle BarToggle;
    public Toggle PSIToggle;

    [Header("Time Format")]

    public Toggle YMDToggle;
    public Toggle MDYToggle;
    public Toggle DMYToggle;
    public Toggle Clock12HourToggle;
    public Toggle Clock24HourToggle;

    [Header("Text Size")]

    public Toggle TextAutoToggle;
    public Toggle TextSmallToggle;
    public Toggle TextMediumToggle;
    public Toggle TextLargeToggle;

    [Header("Time Sync")]

    public Toggle SyncTimeToggle;

    // Use this for initialization
    void Start()
    {
        // Syncs the toggles first, then calls Initialize, whose body is empty.
        SetToggles();
        Initialize();
    }

    #region Toggles

    private void SetToggles()
    {
        SetTemperatureToggles();
        SetMeasurementToggles();
        SetPressureToggles();
        SetDateToggles();
        SetTimeToggles();

        SetToggleState(Clock12HourToggle, Settings.TimeFormat == SettingDefinitions.TimeUnits.Units_12, false);
        SetToggleState(Clock24HourToggle, Settings.TimeFormat == SettingDefinitions.TimeUnits.Units_24, false);

        SetToggleState(SyncTimeToggle, Settings.AutoUpdateTimeEnabled, false);
    }

    /// <summary>
    /// A null toggle is skipped, so a layout can leave any control unassigned; in Unity, assigning
    /// isOn raises the toggle's onValueChanged when the value changes, which runs whatever handler
    /// is wired to it.
    /// </summary>
    private static void SetToggleState(Toggle toggle, bool isOn, bool log = false)
    {
        if(toggle == null)
        {
            return;
        }

        if(log)
        {
            LogManager.Trace(string.Format("SettingsUI.SetToggleState: Toggle[{0}] state[{1}]", toggle.name, isOn));
        }

        toggle.isOn = isOn;
    }

    void SetTemperatureToggles()
    {
        var fahrenheit = Settings.TemperatureUnit == SettingDefinitions.TemperatureUnits.Fahrenheit;
        var celsius = Settings.TemperatureUnit == SettingDefinitions.TemperatureUnits.Celsius;

        SetToggleState(FahrenheitToggle, fahrenheit, false);
        SetToggleState(CelciusToggle, celsius, false);
    }

    void SetMeasurementToggles()
    {
        var imperial = Settings.LengthUnit == SettingDefinitions.LengthUnits.IMPERIAL;
        var metric = Settings.LengthUnit == SettingDefinitions.LengthUnits.METRIC;

        SetToggleState(ImperialToggle, imperial, false);
        SetToggleState(MetricToggle, metric, false);
    }

    void SetPressureToggles()
    {
        var bar = Settings.TankUnit == SettingDefinitions.TankUnits.Bar;
        var psi = Settings.TankUnit == SettingDefinitions.TankUnits.Psi;

        SetToggleState(BarToggle, bar, false);
        SetToggleState(PSIToggle, psi, false);
    }

    void SetTimeToggles()
    {
        var hours_12 = Settings.TimeFormat == SettingDefinitions.TimeUnits.Units_12;
        var hours_24 = Settings.TimeFormat == SettingDefinitions.TimeUnits.Units_24;

        SetToggleState(Clock12HourToggle, hours_12, false);
        SetToggleState(Clock24HourToggle, hours_24, false);        
    }

    void SetDateToggles()
    {
        var ymd = Settings.DateFormat == SettingDefinitions.DateTimeUnits.YearMonthDay;
        var dmy = Settings.DateFormat == SettingDefinitions.DateTimeUnits.DayMonthYear;
        var mdy = Settings.DateFormat == SettingDefinitions.DateTimeUnits.MonthDayYear;

        SetToggleState(YMDToggle, ymd, false);
        SetToggleState(DMYToggle, dmy, false);
        SetToggleState(MDYToggle, mdy, false);
    }

    #endregion

    #region Setters

    public void SetAutoUpdateTimeEnabled()
    {
        Settings.AutoUpdateTimeEnabled = SyncTimeToggle.isOn;
    }

	public void SetLengthUnits()
    {
        // Only MetricToggle is read: when it is off the unit becomes IMPERIAL whatever
        // ImperialToggle shows, so the two toggles must act as one group.
        Settings.SetLengthUnits(MetricToggle.isOn ? SettingDefinitions.LengthUnits.METRIC : SettingDefinitions.LengthUnits.IMPERIAL);
    }

    public void SetTemperatureUnits()
    {
        // Celsius when CelciusToggle is on, otherwise Fahrenheit.
        Settings.SetTemperatureUnit(CelciusToggle.isOn ? SettingDefinitions.TemperatureUnits.Celsius : SettingDefinitions.TemperatureUnits.Fahrenheit);
    }

    public void SetTankUnits()
    {
        // Here the PSI toggle decides: on gives Psi, off gives Bar.
        Settings.SetTankUnits(PSIToggle.isOn ? SettingDefinitions.TankUnits.Psi : SettingDefinitions.TankUnits.Bar);
    }

    public void SetDateUnits(int format)
    {
        // The int is cast straight to DateTimeUnits, so the event wiring must pass the underlying
        // value of the wanted member; no range check is made.
        Settings.SetDateUnits((SettingDefinitions.DateTimeUnits)format);
    }

    public void SetTimeFormat(int format)
    {
        // Same direct cast for TimeUnits, so the integer passed must be the underlying value of
        // Units_12 or Units_24.
        Settings.SetTimeFormat((SettingDefinitions.TimeUnits)format);
    }

    public void Initialize()
    {
    }

    #endregion
}
