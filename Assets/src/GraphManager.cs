/*
 * Builds and shows a dive-log graph in a Unity panel: a context model gathers the log, its
 * records, grid style, axes settings and series colours, a factory turns it into an OxyPlot
 * PlotModel, and the model goes to a VectrocityPlotView. Awake must run before any load, because
 * it fills the toggle dictionaries and the context. The last loaded log and records are kept, so
 * that Refresh (subscribed to Settings.SettingsChanged) and the orientation switches can rebuild
 * the graph. Which toggles are shown comes from a per-log validity map, and each series is visible
 * only when its toggle is on and the map allows it. Fullscreen switching moves the plot and the
 * toggles between landscape and portrait containers after a frame wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Graph;
using Assets.Scripts.Graph.Style;
using Assets.Scripts.VectrocityOxyplot;
using Assets.Scripts.VectrocityOxyplot.PlotView;
using GraphStyleModel = Assets.QuabeRix.Modules.Graphs.GraphCore.Style.GraphStyleModel;
using Assets.QuabeRix.Modules.GraphRender;
using Assets.QuabeRix.Modules.GraphRender.GraphScriptSO;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using OxyPlot;
using UnityEngine;
using UnityEngine.UI;

public class GraphManager: MonoBehaviour
{
    /// <summary>
    /// Seconds InitGraphsCoroutine waits before it claims the Instance slot.
    /// </summary>
    public const float SMALL_DELAY = 0.005f;

    // ReSharper disable once InconsistentNaming
    public static GraphManager Instance;
    private delegate PlotModel GetDiveLogPlotModel(DiveLogContextModel context);
    /// <summary>
    /// LoadDiveGraphObjects calls the model builder only through this field, and each call returns
    /// a new PlotModel.
    /// </summary>
    private readonly GetDiveLogPlotModel _processRecordDataAndGetDiveLogModel =
        (context) => DiveLogDesktopModelFactory.GetDiveLogModel(context);

    [Header("Data Driven Graph Scriptable Objects")]
    public GraphStyleModelSO _styleGraphSettings;
    public GraphAxesSettingsSO _graphAxesSettingsSo;

    [Header("Scene References")]
    public Button FullScreenButton;
    public Button PortraitScreenButton;
    
    [Header("References to enable/disable when no Graph is available")]
    public GameObject OxyPlotPanel;
    public GameObject NoGraphAvailableObject;

    [Header("Toggles")]
    public Toggle depthToggle;
    public Toggle tempToggle;
    public Toggle decoToggle;
    public Toggle cnsToggle;
    public Toggle gf99Toggle;
    public Toggle gassesToggle;
    public Toggle pressureToggle;
    public Toggle pressureXCCRToggle;
    public Toggle batteryToggle;
    public Toggle o2SensorToggle;
    public Toggle sacToggle;
    public Toggle ascentToggle;
    public Toggle gasDensityToggle;
    public Toggle co2Toggle;

    [Header("Repositioning references")]
    public Transform FullSizeGraph;
    public Transform FullSizeGraphContainer;
    public Transform TogglesParentPortraitModeTop;
    public Transform TogglesParentPortraitModeBottom;
    public Transform TogglesParentPortraitAdvancedOptions;
    public Transform TogglesParentLandscapeMode;
    
    [Header("Stuff")]
    public VectrocityPlotView PlotView;
    public RectTransform PlotViewRectTransform;

    /// <summary>
    /// Maps validity-map keys to the toggles whose GameObjects are shown or hidden per log.
    /// </summary>
    private Dictionary<string, Toggle> _visiblityKeyToToggles;
    /// <summary>
    /// Same 14 keys and toggles as _visiblityKeyToToggles in a different order; used to set series
    /// visibility.
    /// </summary>
    private Dictionary<string, Toggle> _platformToggleMap;
    /// <summary>
    /// Held by reference; when a load gets no records this list is cleared in place while
    /// _currentDiveLog keeps its value, so a later Refresh shows the no-graph object.
    /// </summary>
    private List<DiveLogRecord> _currentDiveLogRecords;
    private Assets.Scripts.DiveLog.DataModel.DiveLog _currentDiveLog;

    public Scrollbar scrollbar;
    
    private DiveLogContextModel _diveLogContextModel;

    /// <summary>
    /// Looked up from the scriptable object on every read; only OnEnable uses them, to colour the
    /// gas toggle label.
    /// </summary>
    private Color PPO2_LINE_COLOR => _styleGraphSettings.UnitySeriesColourMap.GetColour("ppO2"); 
    private Color PPN2_LINE_COLOR => _styleGraphSettings.UnitySeriesColourMap.GetColour("ppN2"); 
    private Color PPHE_LINE_COLOR => _styleGraphSettings.UnitySeriesColourMap.GetColour("ppHe"); 
    public void Awake()
    {
        // The static style and colour tables are set up first; then both toggle dictionaries are
        // built from the inspector references.
        GraphGridLineStyleData.Initialize();
        GraphSeriesColours.Initialize("SeriesKeyColours");
        InitTogglePlatformValidityMap();
        InitVisibilityKeyToggles();

        // The context gets the common factory's AxesAssemblers and SeriesMap; per-load fields are
        // filled in LoadDiveGraphObjects.
        _diveLogContextModel = new DiveLogContextModel
        {
            AxesAssemblers = DiveLogCommonModelFactory.AxesAssemblers,
            SeriesMap = DiveLogCommonModelFactory.SeriesMap
        };

        // Stays hidden until a load finds no records.
        NoGraphAvailableObject.SetActive(false);
    }

    public void OnEnable()
    {
        // Example: a colour of Color32(255,128,0) becomes "FF8000", giving
        // "<color=#FF8000>O2</color>" in the rich-text label, ordered O2/He/N2.
        var o2HexColor = ColorToHex(PPO2_LINE_COLOR); 
        var n2HexColor = ColorToHex(PPN2_LINE_COLOR); 
        var heHexColor = ColorToHex(PPHE_LINE_COLOR);
        string gassesToggleLabels = $"<color=#{o2HexColor}>O2</color>/<color=#{heHexColor}>He</color>/<color=#{n2HexColor}>N2</color>";

        var materialCheckbox = gassesToggle.GetComponent<MaterialUI.MaterialCheckbox>();
        // The on and off labels are the same string, so the checkbox text does not change when
        // toggled.
        materialCheckbox.toggleOnLabel = gassesToggleLabels;
        materialCheckbox.toggleOffLabel = gassesToggleLabels;
        // Runs on every enable, so the depth toggle comes back on each time the panel is shown.
        depthToggle.isOn = true;
    }
    
    public void Start()
    {
        // Instance is not set during Start; the coroutine sets it after SMALL_DELAY.
        StartCoroutine(InitGraphsCoroutine());

        // Removed again in OnDestroy.
        Settings.SettingsChanged += Refresh;
        SetTechnicalDivePlotsTogglesVisibilityFromSettingsState();
        
        if (!FullScreenButton)
            return;

        FullScreenButton.onClick.AddListener(SwitchToFullScreenMode);
        PortraitScreenButton.onClick.AddListener(SwitchToNonFullscreenOrientationMode);
    }

    private void OnDestroy()
    {
        Settings.SettingsChanged -= Refresh;
    }
    /// <summary>
    /// After the delay the first GraphManager to get here becomes Instance; any later one destroys
    /// only this component, not its GameObject.
    /// </summary>
    private IEnumerator InitGraphsCoroutine()
    {
        yield return new WaitForSeconds(SMALL_DELAY);
        
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
            yield break;
        }    
    }

    /// <summary>
    /// Does nothing until a log has been loaded; otherwise it rebuilds the plot so that settings
    /// such as the grid style take effect.
    /// </summary>
    public void Refresh()
    {
        if (_currentDiveLog == null || _currentDiveLogRecords == null)
            return;
        
        LoadDiveGraphObjects(_currentDiveLog, _currentDiveLogRecords);
        SetTechnicalDivePlotsTogglesVisibilityFromSettingsState();
    }

    /// <summary>
    /// The advanced-options toggle parent is shown only when the technical plot setting is above
    /// zero.
    /// </summary>
    private void SetTechnicalDivePlotsTogglesVisibilityFromSettingsState()
    {
        if (TogglesParentPortraitAdvancedOptions == null)
            return;
        TogglesParentPortraitAdvancedOptions?.gameObject.SetActive(Settings.GraphTechnicalDivePlotToggleState > 0);
    }

    public void Disable()
    {
        PlotView.EnableInput(false);
    }

    /// <summary>
    /// Turns input on, then loads; done always receives true, even when there were no records.
    /// </summary>
    public void DisplayDiveGraph(Assets.Scripts.DiveLog.DataModel.DiveLog diveLog, List<DiveLogRecord> diveLogRecords, Action<bool> done = null, bool extendedDisplay = false)
    {
        PlotView.EnableInput(true);
        LoadDiveGraphObjects(diveLog, diveLogRecords);
        if (done != null)
            done.Invoke(true);
    }

    /// <summary>
    /// Color32 channels are 0–255, so each one becomes two hex digits and the result is six
    /// characters with no alpha.
    /// </summary>
    private string ColorToHex(Color32 color)
    {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }
    
    /// <summary>
    /// On null or empty records it shows the no-graph object and returns before anything is stored,
    /// so the previous log reference remains.
    /// </summary>
    public void LoadDiveGraphObjects(Assets.Scripts.DiveLog.DataModel.DiveLog divelog, List<DiveLogRecord> diveLogRecords)
    {
        bool noRecords = diveLogRecords == null || diveLogRecords.Count == 0;
        OxyPlotPanel.SetActive(!noRecords);
        NoGraphAvailableObject.SetActive(noRecords);
        if (noRecords)
        {
            _currentDiveLogRecords?.Clear();
            return;
        }

        _currentDiveLog = divelog;
        _currentDiveLogRecords = diveLogRecords;
        
        _diveLogContextModel.DiveLog = _currentDiveLog;
        _diveLogContextModel.DiveLogRecords = _currentDiveLogRecords;
        // Grid style is read from Settings on each load, which is what lets Refresh pick up a
        // change.
        _diveLogContextModel.GridLineModel = GraphGridLineStyleData.Get(Settings.GraphGridStyleState);
        _diveLogContextModel.GraphAxesSettings = _graphAxesSettingsSo;
        
        GraphStyleModel styleModel = _styleGraphSettings;
        _diveLogContextModel.SeriesColourMap = styleModel.SeriesColourMap;
    
        // The model is built from the context filled in above, so the assignments must come first.
        PlotModel plotModel = _processRecordDataAndGetDiveLogModel(_diveLogContextModel);
        PlotView.SetModel(plotModel);

        // Shows or hides the toggles first, then sets series visibility from the toggles' isOn
        // states and the same validity map.
        SetVisibleTogglesFromDiveLog(_currentDiveLog);
        SetVisibleSeriesFromToggles(_currentDiveLog);
    }
    private void InitVisibilityKeyToggles()
    {
        _visiblityKeyToToggles = new Dictionary<string, Toggle>
        {
            {"Depth", depthToggle},
            {"Temp", tempToggle},
            {"Deco", decoToggle},
            {"CNS", cnsToggle},
            {"GF99", gf99Toggle},
            {"Gas", gassesToggle},
            {"Pressure", pressureToggle},
            {"XCCR", pressureXCCRToggle},
            {"Battery", batteryToggle},
            {"O2", o2SensorToggle},
            {"SAC", sacToggle},
            {"Ascent", ascentToggle},
            {"GasDensity", gasDensityToggle},
            {"CO2", co2Toggle},
        }; 
    }
    private void InitTogglePlatformValidityMap()
    {
        _platformToggleMap = new Dictionary<string, Toggle>
        {
            {"Depth", depthToggle},
            {"Deco", decoToggle},
            {"Temp", tempToggle},
            {"CNS", cnsToggle},
            {"Gas", gassesToggle},
            {"Pressure", pressureToggle},
            {"XCCR", pressureXCCRToggle},
            {"Ascent", ascentToggle},
            {"Battery", batteryToggle},
            {"O2", o2SensorToggle},
            {"GasDensity", gasDensityToggle},
            {"CO2", co2Toggle},
            {"GF99", gf99Toggle},
            {"SAC", sacToggle},
        };
    }
    
    /// <summary>
    /// Example: Temp toggle on and validity false gives a hidden Temp series; both true gives a
    /// visible one. A key missing from SeriesMap or the validity map throws, is traced, and leaves
    /// that series as it was.
    /// </summary>
    private void SetVisibleSeriesFromToggles(Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
    {
        Dictionary<string,bool> validityMap = GraphValidityMap.GetValidityMap(diveLog);
        foreach(KeyValuePair<string, Toggle> pair in _platformToggleMap)
        {
            try
            {
                DiveLogCommonModelFactory.SeriesMap[pair.Key].IsVisible = pair.Value.isOn && validityMap[pair.Key];
            }
            catch (Exception ex)
            {
                LogManager.Trace($"GraphManager.SetVisibleSeriesFromToggles: {pair.Key} error\n{ex}");
            }
        } // ReSharper disable Unity.PerformanceAnalysis
    }

    

    private void SetVisibleTogglesFromDiveLog(Assets.Scripts.DiveLog.DataModel.DiveLog diveLog)
    {
        Dictionary<string, bool> validityMap = GraphValidityMap.GetValidityMap(diveLog);
        SetVisibilityTogglesDict(validityMap);
    }

    /// <summary>
    /// Iterates the validity map's keys, not the toggles; a key with no toggle entry throws and is
    /// traced, and toggles whose key is absent keep their current active state.
    /// </summary>
    private void SetVisibilityTogglesDict(Dictionary<string, bool> visibilityDictionary)
    {
        foreach (var visibilityKey in visibilityDictionary.Keys)
        {
            try
            {
                SetToggleVisibility(_visiblityKeyToToggles[visibilityKey], visibilityDictionary[visibilityKey]);
            }
            catch (Exception ex)
            {
                LogManager.Trace($"GraphManager.SetVisibilityTogglesDict: Error with {visibilityKey}\n{ex}");
            }
        }
    }

    /// <summary>
    /// Takes Component so any toggle type fits; Unity's null check skips unassigned references.
    /// </summary>
    private static void SetToggleVisibility(Component toggle, bool visibility)
    {
        if (toggle != null)
        {
            toggle.gameObject.SetActive(visibility);
        }
    }

    /// <summary>
    /// Flips the current IsVisible; the lookup here is outside the try, so an unknown axesId throws
    /// to the caller instead of being traced.
    /// </summary>
    public void ToggleGraph(string axesId)
    {
        ToggleSetGraph(axesId, !DiveLogCommonModelFactory.SeriesMap[axesId].IsVisible);
    }

    /// <summary>
    /// Sets the flag directly, ignoring the toggle's isOn and the validity map, then redraws with
    /// updated data.
    /// </summary>
    public void ToggleSetGraph(string axesId, bool toggleState)
    {
        try
        {
            DiveLogCommonModelFactory.SeriesMap[axesId].IsVisible = toggleState;
            PlotView.InvalidatePlot(true);
        }
        catch (Exception ex)
        {
            LogManager.Trace($"GraphManager.ToggleGraph: Error with axes[{axesId}]\n{ex}");
        }       
    }

    /// <summary>
    /// Each wrapper below passes one fixed key matching the toggle dictionaries; there is one
    /// wrapper per key.
    /// </summary>
    public void TogglePressureGraph()
    { 
        ToggleGraph("Pressure");
    }

    public void ToggleXCCRPressureGraph()
    {
        ToggleGraph("XCCR");    
    }

    public void ToggleDecoGraph()
    {
        ToggleGraph("Deco");
    }

    public void ToggleGassesGraph()
    {
        ToggleGraph("Gas");
    }

    public void ToggleO2ReadingsGraph()
    {
        ToggleGraph("O2");
    }

    public void ToggleDepthGraph()
    {
        ToggleGraph("Depth");
    }

    public void ToggleTempGraph()
    {
        ToggleGraph("Temp");
    }

    public void ToggleSacGraph()
    {
        ToggleGraph("SAC");
    }

    public void ToggleBatteryGraph()
    {
        ToggleGraph("Battery");
    }

    public void ToggleCNSGraph()
    {
        ToggleGraph("CNS");
    }

    public void ToggleGF99Graph()
    {
        ToggleGraph("GF99");
    }

    public void ToggleAscentGraph()
    {
        ToggleGraph("Ascent");
    }

    public void ToggleGasDensity()
    {
        ToggleGraph("GasDensity");
    }

    public void ToggleCO2()
    {
        ToggleGraph("CO2");
    }

    public void SwitchToFullScreenMode()
    {
        // Already landscape either way is kept; any other orientation is forced to LandscapeLeft.
        if (Screen.orientation != ScreenOrientation.LandscapeLeft
            && Screen.orientation != ScreenOrientation.LandscapeRight)
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }

        // Reloads the stored log, so with none loaded the no-graph object is shown.
        DisplayDiveGraph(_currentDiveLog, _currentDiveLogRecords, null, true);
        PlotView.RefreshTracker();
        // Not awaited: the reparenting runs after this method returns.
        FullscreenModeAsync();
    }

    public void SwitchToNonFullscreenOrientationMode()
    {
        // The stored setting is cast directly to ScreenOrientation.
        Screen.orientation = (ScreenOrientation)Settings.MobileDeviceOrientation;
        DisplayDiveGraph(_currentDiveLog, _currentDiveLogRecords, null, false);
        ExitFullScreenModeAsync();
    }
    
    public async void FullscreenModeAsync()
    {
        // Waits until the end of the frame before moving any UI.
        await new WaitForEndOfFrame();
        
        FullSizeGraph.gameObject.SetActive(true);
        PlotViewRectTransform.SetParent(FullSizeGraphContainer);

        // gf99Toggle and sacToggle are not moved here, so they keep their current parent.
        depthToggle.transform.SetParent(TogglesParentLandscapeMode);
        decoToggle.transform.SetParent(TogglesParentLandscapeMode);
        tempToggle.transform.SetParent(TogglesParentLandscapeMode);
        pressureToggle.transform.SetParent(TogglesParentLandscapeMode);
        pressureXCCRToggle.transform.SetParent(TogglesParentLandscapeMode);
        
        gassesToggle.transform.SetParent(TogglesParentLandscapeMode);
        
        cnsToggle.transform.SetParent(TogglesParentLandscapeMode);
        ascentToggle.transform.SetParent(TogglesParentLandscapeMode); 
        batteryToggle.transform.SetParent(TogglesParentLandscapeMode);
        
        o2SensorToggle.transform.SetParent(TogglesParentLandscapeMode);
        gasDensityToggle.transform.SetParent(TogglesParentLandscapeMode);
        co2Toggle.transform.SetParent(TogglesParentLandscapeMode);
        
        // Stretches the plot to fill its new container with no offset.
        PlotViewRectTransform.anchorMin = Vector2.zero;
        PlotViewRectTransform.anchorMax = Vector2.one;
        PlotViewRectTransform.sizeDelta = Vector2.zero;
        PlotViewRectTransform.anchoredPosition = Vector2.zero;
        // Touch pan/zoom and wheel zoom are bound only in fullscreen; ExitFullScreenModeAsync
        // unbinds them with null.
        PlotView.ActualController.BindTouchDown(PlotCommands.PanZoomByTouch);
        PlotView.ActualController.BindMouseWheel(PlotCommands.ZoomWheel);
        PlotView.EnableInput(true);
        PlotView.HideTracker();
        
        // A second frame wait before the redraw, after the layout changes above.
        await new WaitForEndOfFrame();
        PlotView.InvalidatePlot(true);
    }
    /// <summary>
    /// Puts the plot back under this GameObject, then splits the toggles: depth, deco, temp,
    /// pressure and XCCR go to the top; gases, CNS and ascent to the bottom; battery, O2, gas
    /// density and CO2 to advanced options.
    /// </summary>
    public async void ExitFullScreenModeAsync()
    {
        await new WaitForEndOfFrame();
        
        FullSizeGraph.gameObject.SetActive(false);
        PlotViewRectTransform.SetParent(transform);

        depthToggle.transform.SetParent(TogglesParentPortraitModeTop);
        decoToggle.transform.SetParent(TogglesParentPortraitModeTop);
        tempToggle.transform.SetParent(TogglesParentPortraitModeTop);
        pressureToggle.transform.SetParent(TogglesParentPortraitModeTop);
        pressureXCCRToggle.transform.SetParent(TogglesParentPortraitModeTop);
        
        gassesToggle.transform.SetParent(TogglesParentPortraitModeBottom);
        
        cnsToggle.transform.SetParent(TogglesParentPortraitModeBottom);
        ascentToggle.transform.SetParent(TogglesParentPortraitModeBottom); 
        
        batteryToggle.transform.SetParent(TogglesParentPortraitAdvancedOptions);
        o2SensorToggle.transform.SetParent(TogglesParentPortraitAdvancedOptions);
        gasDensityToggle.transform.SetParent(TogglesParentPortraitAdvancedOptions);
        co2Toggle.transform.SetParent(TogglesParentPortraitAdvancedOptions);

        // Rebuilds the layout of the top parent's parent at once rather than on the next layout
        // pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(TogglesParentPortraitModeTop.parent.GetComponent<RectTransform>());
        PlotViewRectTransform.anchorMin = Vector2.zero;
        PlotViewRectTransform.anchorMax = Vector2.one;
        PlotViewRectTransform.sizeDelta = Vector2.zero;
        PlotViewRectTransform.anchoredPosition = Vector2.zero;
        PlotView.ActualController.BindTouchDown(null);
        PlotView.ActualController.BindMouseWheel(null);
        PlotView.EnableInput(true);
        
        PlotView.HideTracker();
        await new WaitForEndOfFrame();
        PlotView.InvalidatePlot(true);
    }
}
