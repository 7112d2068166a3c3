/*
 * Opens and closes the statistics window by toggling its GameObject; Initialize must supply the
 * statistics controller before Open, which renders the statistics after activating.
 */
using Assets.Scripts.DiveLogStatistics.Common;
using Assets.Scripts.UI.GUI.Mobile;
using UnityEngine;

public class StatsWindowController : MonoBehaviour, IMobileWindow {
    private DiveLogStatisticsController _diveLogStatisticsController;

    public void Initialize(DiveLogStatisticsController diveLogStatisticsController) {
        _diveLogStatisticsController = diveLogStatisticsController;
    }

    public void Open() {
        gameObject.SetActive(true);
        _diveLogStatisticsController.RenderDiveLogStatisticsWindow();
    }

    public void Close() {
        gameObject.SetActive(false);
    }

    public bool IsOpen() {
        // Uses activeInHierarchy, so the window reports closed while any parent is inactive.
        return gameObject.activeInHierarchy;
    }
}
