/*
 * Decodes Albevia sample fields: pump status text, RMV and buoyancy scaling, tank pressure in bar,
 * and event timing. It also stores per-dive buoyancy, RMV and pressure extremes on the dive log.
 * Raw readings at or above a per-field threshold are not treated as measurements. They become 0 or
 * -1, or are left out of the extremes. Methods that read RawBytes[1] expect at least two raw
 * bytes. The caching and offset methods do nothing unless the dive is an Albevia dive.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DiveLogs.Utils.DiveLogSampleUtils;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Castle.Core.Internal;
using CoreParserUtilities;
using Assets.Scripts.DataModels.Variable_Classes;
using DiveLogModels;
using static CalraTo.SettingDefinitions;

namespace Assets.QuabeRix.Modules.OEMs.Albevia
{
  public static class AlbeviaUtil
  {
    /// <summary>
    /// Status 1 gives "Purging". Negative or too-large values, such as 9, fall back to the last
    /// entry, "None".
    /// </summary>
    public static string AlbeviaPumpstatusToString(int status) {
      if (status < 0 || status >= _pumpStatusStrings.Length)
      {
        return _pumpStatusStrings[_pumpStatusStrings.Length - 1];
      }
      return _pumpStatusStrings[status];
    }

    /// <summary>
    /// Values at or above 0xfff0 give 0. Other values are hundredths, so 1850 becomes 18.5.
    /// </summary>
    public static float GetInterpretedRMVValue(int recordedRMV) {
      if (RMVValueIsInMessageRange(recordedRMV))
      {
        return 0;
      }
      return recordedRMV / 100.0f;
    }

    /// <summary>
    /// Above-threshold values give 0. Otherwise the dive's user offset in grams is subtracted
    /// before scaling, so 2500 g with an offset of 500 gives 2.0 kg.
    /// </summary>
    public static float GetAdjustedBuoyancyInKg(int buoyancyInGrams, DiveLog diveLog)
    {
      if (BuoyancyValueIsInMessageRange(buoyancyInGrams))
      {
        return 0;
      }

      return (buoyancyInGrams - diveLog.DiveLogFooter.AlbeviaUserBuoyancyOffset) / 1000.0f;
    }

    public static bool RMVValueIsInMessageRange(int value)
    {
      return value >= 0xfff0;
    }

    public static bool BuoyancyValueIsInMessageRange(int value)
    {
      return value >= 0x7ff0;
    }

    /// <summary>
    /// Converts sensor 0's pressure to bar. It returns -1 when the battery and pressure pair parses
    /// to a tank message, so callers can drop that sample.
    /// </summary>
    public static float GetUsableSamplePressureValue(DiveLogSample sample, float lastPressureUsed)
    {
      var pressureToUseInCloud = CalraTo.UnitConverter.ConvertTankUnits(
        sample.WAISensor0Pressure,
        TankUnits.Bar);
      var message = DiveLogParserLocalizedUtil.ParseTankMessage(sample.WAISensor0Battery, sample.WAISensor0Pressure);
      if (!string.IsNullOrEmpty(message)) {
        return -1;
      }
      return pressureToUseInCloud;
    }

    /// <summary>
    /// Gives the seconds between the header's Unix start timestamp and the time stored in the
    /// event; an event 90 seconds into the dive gives 90. The null check must come first, because
    /// IsAlbeviaEvent reads RawBytes[1].
    /// </summary>
    public static float GetBuoyancyResetTimepoint(DiveLog diveLog, DiveLogSample sample)
    {
      if (sample.RawBytes == null)
      {
        return -1;
      }

      if (!IsAlbeviaEvent(diveLog, sample))
      {
        return -1;
      }

      var tagInfoEvent = TagInfoEvent.GetEventDataTime(sample.RawBytes);
      var diveDateTimeParsed = System.DateTimeOffset.FromUnixTimeSeconds(diveLog.DiveLogHeader.Timestamp).DateTime;
      var testTimeDiff = tagInfoEvent - diveDateTimeParsed;
      return (float)testTimeDiff.TotalSeconds;
    }

    /// <summary>
    /// Record type 0x36 counts for every product. Type 0x2f counts only when the final log's
    /// product is 0x08 or 0x0c.
    /// </summary>
    public static bool IsAlbeviaEvent(DiveLog diveLog, DiveLogSample sample)
    {
      if (sample.RawBytes[1] == 0x36)
      {
        // Type_UserEvent
        return true;
      }

      var isVelocityComputer = diveLog.FinalLog.Product == 0x08 || diveLog.FinalLog.Product == 0x0c;
      if (!isVelocityComputer)
      {
        return false;
      }

      return sample.RawBytes[1] == 0x2f;
    }

    /// <summary>
    /// Only samples without raw bytes that pass the depth threshold feed the statistics. If none
    /// qualify, the starting sentinels are stored: minimum buoyancy and RMV near int.MaxValue,
    /// maximum buoyancy near int.MinValue, and an average of 0.
    /// </summary>
    public static void CacheSampleValuesToDiveLog(
      DiveLog diveLog,
      List<DiveLogSample> samples)
    {
      if (!DiveLogModeUtils.IsAlbeviaDive(diveLog))
      {
        return;
      }

      int totalBuoyancyCount = 0;
      int totalBuoyancy = 0;
      int maxBuoyancy = int.MinValue + 10;  // Just to make sure it doesn't clash with - infinity on graphs
      int minBuoyancy = int.MaxValue - 10;  // Just to make sure it doesn't clash with + infinity on graphs
      float maxRmvValue = 0;
      float minRmvValue = int.MaxValue - 10;
      int maxPressureValue = 0;

      for (int i = 0; i < samples.Count; i++)
      {
        if (
          samples[i].RawBytes != null
          || !DiveLogDepthUtil.DepthIsWithinThresholdRequirements(samples[i].Depth, DiveLogDepthUtil.DepthUnitsAreMetric(diveLog)
        ))
        {
          continue;
        }
        // Don't include surface values in min/max/avg
        if (!BuoyancyValueIsInMessageRange(samples[i].AlbeviaBuoyancyGrams)) {
          totalBuoyancyCount++;
          totalBuoyancy += samples[i].AlbeviaBuoyancyGrams;
          minBuoyancy = samples[i].AlbeviaBuoyancyGrams < minBuoyancy ? samples[i].AlbeviaBuoyancyGrams : minBuoyancy;
          maxBuoyancy = samples[i].AlbeviaBuoyancyGrams > maxBuoyancy ? samples[i].AlbeviaBuoyancyGrams : maxBuoyancy;
        }

        if (!RMVValueIsInMessageRange(samples[i].AlbeviaRMV)) {
          var interpretedValue = GetInterpretedRMVValue(samples[i].AlbeviaRMV);
          // RMV readings of 0 are skipped so they do not pull the minimum down.
          if (interpretedValue > 0) {
            minRmvValue = interpretedValue < minRmvValue ? interpretedValue : minRmvValue;
            maxRmvValue = interpretedValue > maxRmvValue ? interpretedValue : maxRmvValue;
          }
        }

        var tankMessage = DiveLogParserLocalizedUtil.ParseTankMessage(
          samples[i].WAISensor0Battery,
          samples[i].WAISensor0Pressure);      
        if (tankMessage.IsNullOrEmpty() && samples[i].WAISensor0Pressure > maxPressureValue)
        {
          maxPressureValue = samples[i].WAISensor0Pressure;
        }
      }

      diveLog.InterpretedLogData.AlbeviaMaxPressure = maxPressureValue;
      diveLog.InterpretedLogData.AlbeviaMinBuoyancy = minBuoyancy;
      diveLog.InterpretedLogData.AlbeviaMaxBuoyancy = maxBuoyancy;
      // Integer division truncates, so a total of 1501 g over 2 samples stores 750.
      diveLog.InterpretedLogData.AlbeviaAverageBuoyancy = totalBuoyancyCount == 0 ? 0 : totalBuoyancy / totalBuoyancyCount;
      diveLog.InterpretedLogData.AlbeviaMinRMV = minRmvValue;
      diveLog.InterpretedLogData.AlbeviaMaxRMV = maxRmvValue;
    }

    // Some diveLogs omit/undersample the first bit of data corresponding to the previous dive, so we need to offset for that
    public static int GetTimestampOffsetOfFirstSample(DiveLog diveLog, List<DiveLogSample> samples)
    {
      if (!DiveLogModeUtils.IsAlbeviaDive(diveLog))
      {
        return 0;
      }
      // The rate is in whole seconds, so a 500 ms rate gives 0 and therefore an offset of 0.
      int sampleRateInSeconds = diveLog.DiveLogHeader.SampleRateMs / 1000;

      // The offset is the number of raw-free samples before the first 0x0b record, times the rate.
      // With a 10 s rate and 3 such samples, it returns 30.
      for (int i = 0; i < samples.Count; i++)
      {
        if (samples[i].RawBytes != null 
            && samples[i].RawBytes[1] == 0x0b) // LS_ConfigCcrLoop
        {
          var countOfEmptyDataPoints = samples.Take(i).Where(x => x.RawBytes == null).Count();
          return sampleRateInSeconds * countOfEmptyDataPoints;
        }
      }

      return 0;
    }

    /// <summary>
    /// Positions 0 to 3 match the status codes, and the last entry is also the fallback.
    /// </summary>
    private static string[] _pumpStatusStrings = { "Pumping", "Purging", "Dropout", "None" };
  }
}
