using System.Collections.Generic;
using DiveLogModels;

namespace Assets.Scripts.PanelInterfaces
{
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
