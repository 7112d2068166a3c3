/*
 * Builds the UDDF profile data section from dive logs and their sample arrays. Each dive becomes a
 * diveType holding pre-dive details, post-dive details, tank data and samples. All dives go into
 * one repetition group. Tank data and samples come from UDDFTankDataExporter and
 * UDDFDiveSamplesExporter, and the pre-dive links point to IDs produced by other UDDF exporters.
 * Values are written in SI units: pascals, kelvin, meters and seconds.
 */
using DiveLogModels;
using Assets.Scripts.DataModels.Extensions;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.DiveLogs.Utils.Gases.Models;
using System;
using ExtendedCoreParserUtilities;
using I2.Loc;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using CoreParserUtilities;
using Castle.Core.Internal;
using uddf_3_2_3;

namespace Assets.QuabeRix.Modules.UDDF.UDDFExport
{
  public static class UDDFProfileDataExporter
  {
    /// <summary>
    /// Always returns a one-element array. When the samples are null, that element stays null and
    /// no dive is built.
    /// </summary>
    public static repetitiongroupType[] GetProfileDataForSingleDive(DiveLog diveLog, DiveLogSample[] diveLogRecords)
    {
      repetitiongroupType[] profiles = new repetitiongroupType[1];
      if (diveLogRecords == null)
      {
        return profiles;
      }

      repetitiongroupType singleDive = new repetitiongroupType
      {
        dive = new diveType[] { CreateDive(diveLog, diveLogRecords) },      
      };
      profiles[0] = singleDive;
      return profiles;
    }

    /// <summary>
    /// Pairs each log with the sample array at the same index, so diveLogRecordList must be at
    /// least as long as diveLogList. An empty list gives a group with an empty dive array.
    /// </summary>
    public static repetitiongroupType[] GetProfileDataForMultipleDives(List<DiveLog> diveLogList
      , List<DiveLogSample[]> diveLogRecordList
      , mixType[] gasDefinitions)
    {  
      repetitiongroupType[] profiles = new repetitiongroupType[1];

      repetitiongroupType singleProfileData = new repetitiongroupType
      {
        dive = new diveType[diveLogList.Count]
      };

      for (int i = 0; i < diveLogList.Count; i++)
      {
        diveType singleDive = CreateDive(diveLogList[i], diveLogRecordList[i]);
        singleProfileData.dive[i] = singleDive;
      }
      profiles[0] = singleProfileData;
      return profiles;
    }

    #region Dive Management

    /// <summary>
    /// The id is the same one used in the pre-dive "profile_" link.
    /// </summary>
    private static diveType CreateDive(DiveLog diveLog, DiveLogSample[] diveLogRecords)
    {
      var dive = new diveType
      {
        id = DiveLogSerialNumberUtil.GetDiveID(diveLog),
        applicationdata = new applicationdataType(),
        informationbeforedive = GetPreDiveInfo(diveLog),
        informationafterdive = GetPostDiveInfo(diveLog),
        tankdata = UDDFTankDataExporter.GetTankDataForDive(diveLog),
        samples = UDDFDiveSamplesExporter.GetSamplesFromDiveLog(diveLog, diveLogRecords)
      };

      return dive;
    }

    #endregion

    #region Dive Details

    private static informationbeforediveType GetPreDiveInfo(DiveLog diveLog)
    {
      informationbeforediveType preDive = new informationbeforediveType();

      preDive.divenumber = DiveLogMetaDataResolver.GetDiveNumber(diveLog);
      preDive.datetime = diveLog.DiveLogDetails.DiveDate;
      preDive.surfaceintervalbeforedive = GetSurfaceIntervalType(diveLog);
      // Surface pressure is stored in mbar and written in pascals; a stored 0 marks it as not
      // specified.
      preDive.surfacepressure = CalraTo.UnitConverter.mBarToPascal(diveLog.DiveLogHeader.SurfacePressure);
      preDive.surfacepressureSpecified = diveLog.DiveLogHeader.SurfacePressure != 0;
      // Air temperature is stored as text. Only a value that parses as a float is converted from
      // Celsius to kelvin and marked specified; otherwise it is left out.
      if (float.TryParse(diveLog.DiveLogDetails.AirTemperature.Value, out float parsedTemp))
      {
        preDive.airtemperatureSpecified = true;
        preDive.airtemperature = CalraTo.UnitConverter.CelsiusToKelvin(parsedTemp);
      }

      preDive.equipmentused = new informationbeforediveTypeEquipmentused()
      {
        link = new linkType[] { new linkType { @ref = UDDFDiverDetailsExporter.GetDiveComputerID(diveLog)} }        
      };

      // Null buddy, site and deco model IDs become empty strings, so the list always has four
      // links.
      preDive.link = new linkType[] {
        new linkType { @ref = "profile_" + DiveLogSerialNumberUtil.GetDiveID(diveLog) },
        new linkType { @ref = UDDFDiverDetailsExporter.GetBuddyID(diveLog) ?? "" },
        new linkType { @ref = UDDFDiveSiteExporter.GetDiveSiteID(diveLog) ?? ""},
        new linkType { @ref = UDDFDecoModelExport.GetDecoModelID(diveLog) ?? "" },    
      };

      return preDive;
    }

    private static informationafterdiveType GetPostDiveInfo(DiveLog diveLog)
    {
      informationafterdiveType postDive = new informationafterdiveType();
      // Each note is prefixed with its key, ends with a space and newline, and is written even
      // when its text is empty.
      postDive.notes = new string[]
      {
        UDDFNoteKeys.UDDFSummaryKey + " " + diveLog.DiveLogDetails.Notes.ValueOrEmpty() + " \n"
        , UDDFNoteKeys.UDDFEnvironmentKey + " " + diveLog.DiveLogDetails.EnvironmentNotes.ValueOrEmpty() + " \n"
        , UDDFNoteKeys.UDDFGasKey + " " + diveLog.DiveLogDetails.GasNotes.ValueOrEmpty() + " \n"
        , UDDFNoteKeys.UDDFGearKey + " " + diveLog.DiveLogDetails.GearNotes.ValueOrEmpty() + " \n"
        , UDDFNoteKeys.UDDFIssuesKey + " " + diveLog.DiveLogDetails.IssueNotes.ValueOrEmpty() + " \n"
      };
      // Depths stay in the log's units when it is metric; otherwise they are converted from feet
      // to meters.
      postDive.greatestdepth = DiveLogDepthUtil.DepthUnitsAreMetric(diveLog) ? diveLog.DiveLogFooter.MaxDiveDepth : CalraTo.UnitConverter.FeetToMeters(diveLog.DiveLogFooter.MaxDiveDepth);
      postDive.averagedepthSpecified = true;
      postDive.averagedepth = DiveLogDepthUtil.DepthUnitsAreMetric(diveLog) ? diveLog.InterpretedLogData.AverageDepth : CalraTo.UnitConverter.FeetToMeters(diveLog.InterpretedLogData.AverageDepth);
      postDive.diveduration = diveLog.DiveLogFooter.DiveTimeInSeconds;
      // Visibility is marked specified only when its text is non-empty.
      postDive.visibilitySpecified = !diveLog.DiveLogDetails.Visibility.Value.IsNullOrEmpty();
      postDive.visibility = diveLog.DiveLogDetails.Visibility.Value;
      postDive.anysymptoms = new string[][]
      {
        new string[] { diveLog.DiveLogDetails.Symptoms.Value }
      };
      postDive.observations = UDDFDiveModeExporter.GetDiveModeAsObservation(diveLog);
      return postDive;
    }
    #endregion

    #region Shared Methods

    /// <summary>
    /// Surface time is in minutes and is written as seconds in invariant culture, so 90 minutes
    /// gives "5400". Values of 65535 or more are written as infinity instead.
    /// </summary>
    private static surfaceintervalType GetSurfaceIntervalType(DiveLog diveLog)
    {
      int surfaceTime = diveLog.DiveLogHeader.SurfaceTime;
      var timespan = TimeSpan.FromMinutes(surfaceTime);
      var seconds = timespan.TotalSeconds;
      if (surfaceTime >= ushort.MaxValue)
      {
        return new surfaceintervalType()
        {
          ItemElementName = ItemChoiceType2.infinity
        };
      }
      else
      {
        return new surfaceintervalType()
        {
          ItemElementName = ItemChoiceType2.passedtime,
          Item = $"{seconds.ToString(CultureInfo.InvariantCulture)}"
        };
      }
    }
    #endregion
  }
}
