/*
 * Contract for a view that shows one dive from its log and records, and hides again.
 */
using System.Collections.Generic;
using Assets.Scripts.DiveLog.DataModel;

namespace Assets.Scripts.PanelInterfaces
{
  public interface IWannaViewThisDive
  {
    void DisplayDive(DiveLog.DataModel.DiveLog diveLog, List<DiveLogRecord> diveLogRecords);
    void HideDisplay();
  }
}
