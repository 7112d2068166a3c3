/*
 * Turns a dive's stored tank profile text into UDDF tank data entries, one per tank, with start
 * and end pressures converted from PSI to pascals.
 */
using System.Collections.Generic;
using Assets.Scripts.DiveLogs.Utils.Gases;
using Assets.Scripts.QuabeRix.Modules.Gases.Util.Models;
using DiveLogModels;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFExport
{
  class UDDFTankDataExporter
  {
    /// <summary>
    /// A tank profile that does not parse gives an empty array.
    /// </summary>
    public static tankdataType[] GetTankDataForDive(DiveLog diveLog)
    {
      List<tankdataType> tankDataArray = new List<tankdataType>();
      var tankProfileData = TankProfileSerializer.ConvertStringToTankProfileData(diveLog.DiveLogDetails.TankProfileData.Value);
      if (tankProfileData == null)
      {
        return tankDataArray.ToArray();
      }
      for (int i = 0; i < tankProfileData.TankData.Count; i++)
      {
        var tankData = CreateTankDataFromDive(tankProfileData.TankData[i]);
        if (tankData != null)
        {
          tankDataArray.Add(tankData);
        }
      }
      return tankDataArray.ToArray();
    }
   
    private static tankdataType CreateTankDataFromDive(DiveLogTankData tankData)
    {
      tankdataType result = new tankdataType();
      // A parsed pressure is truncated to whole PSI before conversion, so 3000.7 becomes 3000. A
      // start pressure that does not parse leaves the begin value unset.
      if (CalraTo.UnitConverter.ConvertUserGasStringToValue(tankData.StartPressurePSI, out float startPressure))
      {
        result.tankpressurebegin = CalraTo.UnitConverter.PsiToPascal((int)startPressure);
      }
      if (CalraTo.UnitConverter.ConvertUserGasStringToValue(tankData.EndPressurePSI, out float endPressure))
      {
        result.tankpressureend = CalraTo.UnitConverter.PsiToPascal((int)endPressure);
        // An empty or unparsed end pressure is left out rather than written as 0 Pa.
        result.tankpressureendSpecified = result.tankpressureend >= 0;
      }
      return result;
    }
  }
}
