using System.Collections.Generic;

namespace Assets.Scripts.PanelInterfaces
{
  using DiveLog = DiveLog.DataModel.DiveLog;
  /// <summary>
  /// A details panel that shows the selected dives, or hides itself when none is selected.
  /// </summary>
  public interface IWannaDisplayTheseDives
  {
    void InitDisplayPanel();
    void DisplayDives(List<DiveLog> diveLogList);
    void HideDisplay();
  }
}
