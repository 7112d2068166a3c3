using System.Collections.Generic;

namespace Assets.Scripts.PanelInterfaces
{
  using DiveLog = DiveLog.DataModel.DiveLog;
  /// <summary>
  /// A details panel that also needs the dives' samples, which load in the background; it shows a
  /// loading state meanwhile. The sample lists pair with the dives by index.
  /// </summary>
  public interface IWannaDisplayTheseDivesWithSamples
  {
    void InitDisplayPanel();
    void SetLoadingDives();
    void DisplayDives(List<DiveLog> diveLogList, List<List<DiveLogSample>> diveLogSampleList);
    void HideDisplay();
  }
}
