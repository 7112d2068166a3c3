/*
 * Resolves a dive-detail field id to a function that reads the matching XMLNode from a DiveLog's
 * DiveLogDetails. A static table, built once, pairs each DiveLogDetailFieldIds constant with its
 * reader. GetXmlNodeAction looks the id up in that table. For an id the table lacks, it logs a
 * trace and hands back a reader that yields a placeholder node instead of throwing. The returned
 * function reads the log only when the caller invokes it.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Persistence.Legacy.XMLRecords.Records;

namespace Assets.Scripts.UI.DiveDetails
{
  public class DiveDetailsXmlNodeAction
  {
    /// <summary>
    /// Keys are the DiveLogDetailFieldIds constants, and string keys compare ordinally and
    /// case-sensitively. The four Tank*AverageSac ids all read the same AverageSAC node.
    /// DiveLogDetailFieldIds.None has no entry, so it takes the fallback path.
    /// </summary>
    private static readonly Dictionary<string, Func<DiveLog.DataModel.DiveLog, XMLNode>> XmlNodeActionDictionary = new Dictionary<string, Func<DiveLog.DataModel.DiveLog, XMLNode>>
    {
      { DiveLogDetailFieldIds.DiveNumber, diveLog => diveLog.DiveLogDetails.DiveNumber },
      { DiveLogDetailFieldIds.Location, diveLog => diveLog.DiveLogDetails.Location },
      { DiveLogDetailFieldIds.Site, diveLog => diveLog.DiveLogDetails.Site },
      { DiveLogDetailFieldIds.Buddy, diveLog => diveLog.DiveLogDetails.Buddy },
      { DiveLogDetailFieldIds.Notes, diveLog => diveLog.DiveLogDetails.Notes },
      { DiveLogDetailFieldIds.AirTemperature, diveLog => diveLog.DiveLogDetails.AirTemperature},
      { DiveLogDetailFieldIds.Visibility, diveLog => diveLog.DiveLogDetails.Visibility},
      { DiveLogDetailFieldIds.EnvironmentNotes, diveLog => diveLog.DiveLogDetails.EnvironmentNotes },
      { DiveLogDetailFieldIds.Tank1PressureStart, diveLog => diveLog.DiveLogDetails.Tank1PressureStart},
      { DiveLogDetailFieldIds.Tank1PressureEnd, diveLog => diveLog.DiveLogDetails.Tank1PressureEnd},
      { DiveLogDetailFieldIds.Tank1AverageSac, diveLog => diveLog.DiveLogDetails.AverageSAC},
      { DiveLogDetailFieldIds.Tank2PressureStart, diveLog => diveLog.DiveLogDetails.Tank2PressureStart},
      { DiveLogDetailFieldIds.Tank2PressureEnd, diveLog => diveLog.DiveLogDetails.Tank2PressureEnd},
      { DiveLogDetailFieldIds.Tank2AverageSac, diveLog => diveLog.DiveLogDetails.AverageSAC},
      { DiveLogDetailFieldIds.Tank3PressureStart, diveLog => diveLog.DiveLogDetails.Tank3PressureStart},
      { DiveLogDetailFieldIds.Tank3PressureEnd, diveLog => diveLog.DiveLogDetails.Tank3PressureEnd},
      { DiveLogDetailFieldIds.Tank3AverageSac, diveLog => diveLog.DiveLogDetails.AverageSAC},
      { DiveLogDetailFieldIds.Tank4PressureStart, diveLog => diveLog.DiveLogDetails.Tank4PressureStart},
      { DiveLogDetailFieldIds.Tank4PressureEnd, diveLog => diveLog.DiveLogDetails.Tank4PressureEnd},
      { DiveLogDetailFieldIds.Tank4AverageSac, diveLog => diveLog.DiveLogDetails.AverageSAC},
      { DiveLogDetailFieldIds.GasNotes, diveLog => diveLog.DiveLogDetails.GasNotes },
      { DiveLogDetailFieldIds.TankSize, diveLog => diveLog.DiveLogDetails.TankSize},
      { DiveLogDetailFieldIds.Weight, diveLog => diveLog.DiveLogDetails.Weight},
      { DiveLogDetailFieldIds.GearNotes, diveLog => diveLog.DiveLogDetails.GearNotes },
      { DiveLogDetailFieldIds.ProblemsNotes, diveLog => diveLog.DiveLogDetails.IssueNotes}
    };
    public static Func<DiveLog.DataModel.DiveLog, XMLNode> GetXmlNodeAction(string fieldValueId)
    {
      try
      {
        // The indexer throws KeyNotFoundException for an unknown id and ArgumentNullException for
        // a null one; both derive from SystemException and are caught below.
        return XmlNodeActionDictionary[fieldValueId];
      }
      catch (SystemException exception)
      {
        LogManager.Trace($"DiveDetailsWindowUI.InitAutoCompleteFields: Probably missing getXMLNodeAction for {fieldValueId}\n{exception}");
      }

      // The fallback reader ignores the log: for id "Foo" it returns a new node whose Value is
      // "FAIL: Foo", so the missing mapping shows up in the field rather than throwing.
      return (log) => new XMLNode() {Value = "FAIL: " + fieldValueId };
    }
  }
}
