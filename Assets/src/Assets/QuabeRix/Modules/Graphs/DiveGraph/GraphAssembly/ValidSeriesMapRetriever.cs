/*
 * Builds a map from each graph series type to whether it can be drawn, for one dive or for a group
 * of dives. A single dive picks one of two fixed tables by its product value, then one map in that
 * table by its display mode; in the newer table, the pressure, SAC, CCR, CO2 and GF99 entries
 * follow the log's AI and GTR state, OEM and deco model. The Albevia entries are then written onto
 * that map. For several dives, each dive's map is built the same way and the maps are OR-merged,
 * so a series is on if any dive allows it. Every returned map is a new dictionary, so callers may
 * change it without touching other dives or the shared free-mode table.
 */
using System.Collections.Generic;
using CoreParserUtilities;
using DiveLogModels;
using Assets.Scripts.DiveLogs.Utils.DiveLogUtils;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphAssembly
{
	/// <summary>
	///     Responsible for evaluating and creating a valid map for graphable items for each type of dive
	/// </summary>
	public static class ValidSeriesMapRetriever
	{
		/// <summary>
		/// Dispatches on list size. A null list throws on Count, and an empty list falls through to
		/// the merge, which then returns an empty map.
		/// </summary>
		public static Dictionary<GraphSeriesType, bool> GetGraphValidityMap(List<DiveLog> diveLogList)
		{
			// One dive skips the merge and returns its own map as is, Albevia keys included.
			if (diveLogList.Count == 1)
				return GetGraphValidityMapForSingleDive(diveLogList[0]);
			
			return GetMergedValidityMap(diveLogList);
		}

		public static Dictionary<GraphSeriesType, bool> GetGraphValidityMapForSingleDive(DiveLog diveLog)
		{
			// A log with no FinalLog gets product -1, which GetValidityMap sends to the newer,
			// flag-driven table rather than the fixed one.
			var product = diveLog.FinalLog?.Product ?? -1;
			var aiEnabled = DiveLogAIUtil.IsAIEnabled(diveLog);

			// SAC is offered only when both GTR and AI are on. Albevia logs later force it off
			// whatever this gives.
			var sacEnabled = DiveLogGtrUtil.GtrEnabled(diveLog) && aiEnabled;
			// The display mode is a raw int matched against the PanelModel.PanelMode values. Any
			// value matching no case lands in the default branch of either table.
			var diveLogMode = diveLog.DiveLogHeader.DisplayMode;

			// The base map never holds the Albevia keys. AppendAlbeviaFields adds them, so it must run
			// after this call and not before.
			var validSeriesMap = GetValidityMap(product, diveLog.DiveLogHeader.Oem,
				aiEnabled, diveLogMode, diveLog.DiveLogHeader.DecoModel, sacEnabled);

			AppendAlbeviaFields(diveLog, validSeriesMap);
			return validSeriesMap;
		}

		/// <summary>
		/// Always writes all four Albevia keys, so every single-dive map carries them. Pumping status
		/// is forced to false whatever the log says.
		/// </summary>
		private static void AppendAlbeviaFields(DiveLog diveLog, Dictionary<GraphSeriesType, bool> validSeriesMap)
		{
			// The three data series follow the Albevia check, so non-Albevia logs still get these
			// keys, set to false.
			var isAlbeviaLog = DiveLogModeUtils.IsAlbeviaDive(diveLog);
			validSeriesMap[GraphSeriesType.AlbeviaBuoyancy] = isAlbeviaLog;
			validSeriesMap[GraphSeriesType.AlbeviaPercentAir] = isAlbeviaLog;
			validSeriesMap[GraphSeriesType.AlbeviaRMV] = isAlbeviaLog;
			validSeriesMap[GraphSeriesType.AlbeviaPumpingStatus] = false;
			
			// Albevia has its own sac rate system which should be disabled in this case
			if (isAlbeviaLog)
			{
				// Runs after the base map was built, so it overrides a true sacEnabled from
				// GetValidityMap.
				validSeriesMap[GraphSeriesType.Sac] = false;
			}
		}

		/// <summary>
		/// Chooses the table by product. For example, -1 and 3 go to the post-Predator table, while
		/// 0, 1, 2 and any negative other than -1 go to the fixed Predator-and-below table.
		/// </summary>
		private static Dictionary<GraphSeriesType, bool> GetValidityMap(
			int product, int oem, bool aiEnabled, int diveLogMode, int decoModel, bool sacEnabled)
		{
			if (product is -1 or > 2) 
				return GetValidityMapPostPredator(oem, aiEnabled, diveLogMode, decoModel, sacEnabled);
			
			return GetToggleValidityMapPredatorAndBelow(diveLogMode);
		}

		/// <summary>
		/// Returns a fresh map for the given mode. Only Pressure, PressureRate and Sac depend on
		/// the passed flags in every mode except Freemode, which ignores all inputs.
		/// </summary>
		public static Dictionary<GraphSeriesType, bool> GetValidityMapPostPredator(
			int oem, bool aiEnabled, int diveLogMode, int decoModel, bool sacEnabled)
		{
			switch (diveLogMode)
			{
				case (int) PanelModel.PanelMode.Freemode:
					// This copies the shared static map, so later writes such as the Albevia keys
					// never leak into other dives.
					return new Dictionary<GraphSeriesType, bool>(FreeModeValidityMap);
				case (int) PanelModel.PanelMode.Normal:
				case (int) PanelModel.PanelMode.Apnea:
					// CCR and CO2 depend on oem in this branch only; every other branch fixes them
					// to false. GF99 is on unless decoModel is 3. For example, oem 13 with
					// decoModel 3 gives CCR true, CO2 true and GF99 false.
					return new Dictionary<GraphSeriesType, bool>
					{
						{ GraphSeriesType.Depth, true },
						{ GraphSeriesType.Deco, true },
						{ GraphSeriesType.Temperature, true },
						{ GraphSeriesType.O2H2N2, true },
						{ GraphSeriesType.Pressure, aiEnabled },
						{ GraphSeriesType.PressureRate, aiEnabled },
						{ GraphSeriesType.CCR, oem == 13 },
						{ GraphSeriesType.Sac, sacEnabled },
						{ GraphSeriesType.O2Sensor, true },
						{ GraphSeriesType.Cns, true },
						{
							GraphSeriesType.GF99, decoModel != 3
						},
						{ GraphSeriesType.Ascent, true },
						{ GraphSeriesType.GasDensity, true },
						{ GraphSeriesType.CO2, oem == 13 },
						{ GraphSeriesType.GasSwitches, true },
						{ GraphSeriesType.Milestones, true },
						{ GraphSeriesType.Events, true },
						{ GraphSeriesType.NDL, true }
					};
				// Matches the Normal map except that CCR, O2Sensor and CO2 are always off.
				case (int) PanelModel.PanelMode.Bailout:
				case (int) PanelModel.PanelMode.Bailmask:
					return new Dictionary<GraphSeriesType, bool>
					{
						{ GraphSeriesType.Depth, true },
						{ GraphSeriesType.Deco, true },
						{ GraphSeriesType.Temperature, true },
						{ GraphSeriesType.O2H2N2, true },
						{ GraphSeriesType.Pressure, aiEnabled },
						{ GraphSeriesType.PressureRate, aiEnabled },
						{ GraphSeriesType.CCR, false },
						{ GraphSeriesType.Sac, sacEnabled },
						{ GraphSeriesType.O2Sensor, false },
						{ GraphSeriesType.Cns, true },
						{
							GraphSeriesType.GF99, decoModel != 3
						},
						{ GraphSeriesType.Ascent, true },
						{ GraphSeriesType.GasDensity, true },
						{ GraphSeriesType.CO2, false },
						{ GraphSeriesType.GasSwitches, true },
						{ GraphSeriesType.Milestones, true },
						{ GraphSeriesType.Events, true },
						{ GraphSeriesType.NDL, true }
					};
				// Only Depth, Temperature, Ascent, GasSwitches, Milestones and Events are fixed
				// on. GF99 is off here regardless of decoModel.
				case (int) PanelModel.PanelMode.Lightmode:
					return new Dictionary<GraphSeriesType, bool>
					{
						{ GraphSeriesType.Depth, true },
						{ GraphSeriesType.Deco, false },
						{ GraphSeriesType.Temperature, true },
						{ GraphSeriesType.O2H2N2, false },
						{ GraphSeriesType.Pressure, aiEnabled },
						{ GraphSeriesType.PressureRate, aiEnabled },
						{ GraphSeriesType.CCR, false },
						{ GraphSeriesType.Sac, sacEnabled },
						{ GraphSeriesType.O2Sensor, false },
						{ GraphSeriesType.Cns, false },
						{ GraphSeriesType.GF99, false },
						{ GraphSeriesType.Ascent, true },
						{ GraphSeriesType.GasDensity, false },
						{ GraphSeriesType.CO2, false },
						{ GraphSeriesType.GasSwitches, true },
						{ GraphSeriesType.Milestones, true },
						{ GraphSeriesType.Events, true },
						{ GraphSeriesType.NDL, false }
					};
				// Matches the Endmode map except that GasDensity is off.
				case (int) PanelModel.PanelMode.ExplorationCCR:
					return new Dictionary<GraphSeriesType, bool>
					{
						{ GraphSeriesType.Depth, true },
						{ GraphSeriesType.Deco, true },
						{ GraphSeriesType.Temperature, true },
						{ GraphSeriesType.O2H2N2, true },
						{ GraphSeriesType.Pressure, aiEnabled },
						{ GraphSeriesType.PressureRate, aiEnabled },
						{ GraphSeriesType.CCR, false },
						{ GraphSeriesType.Sac, sacEnabled },
						{ GraphSeriesType.O2Sensor, true },
						{ GraphSeriesType.Cns, true },
						{
							GraphSeriesType.GF99, decoModel != 3
						},
						{ GraphSeriesType.Ascent, true },
						{ GraphSeriesType.GasDensity, false },
						{ GraphSeriesType.CO2, false },
						{ GraphSeriesType.GasSwitches, true },
						{ GraphSeriesType.Milestones, true },
						{ GraphSeriesType.Events, true },
						{ GraphSeriesType.NDL, true }
					};
				// Identical to the default map, so editing one without the other makes Endmode
				// diverge from unknown modes.
				case (int) PanelModel.PanelMode.Endmode:
					return new Dictionary<GraphSeriesType, bool>
					{
						{ GraphSeriesType.Depth, true },
						{ GraphSeriesType.Deco, true },
						{ GraphSeriesType.Temperature, true },
						{ GraphSeriesType.O2H2N2, true },
						{ GraphSeriesType.Pressure, aiEnabled },
						{ GraphSeriesType.PressureRate, aiEnabled },
						{ GraphSeriesType.CCR, false },
						{ GraphSeriesType.Sac, sacEnabled },
						{ GraphSeriesType.O2Sensor, true },
						{ GraphSeriesType.Cns, true },
						{
							GraphSeriesType.GF99, decoModel != 3
						},
						{ GraphSeriesType.Ascent, true },
						{ GraphSeriesType.GasDensity, true },
						{ GraphSeriesType.CO2, false },
						{ GraphSeriesType.GasSwitches, true },
						{ GraphSeriesType.Milestones, true },
						{ GraphSeriesType.Events, true },
						{ GraphSeriesType.NDL, true }
					};
				default:
					return new Dictionary<GraphSeriesType, bool>
					{
						{ GraphSeriesType.Depth, true },
						{ GraphSeriesType.Deco, true },
						{ GraphSeriesType.Temperature, true },
						{ GraphSeriesType.O2H2N2, true },
						{ GraphSeriesType.Pressure, aiEnabled },
						{ GraphSeriesType.PressureRate, aiEnabled },
						{ GraphSeriesType.CCR, false },
						{ GraphSeriesType.Sac, sacEnabled },
						{ GraphSeriesType.O2Sensor, true },
						{ GraphSeriesType.Cns, true },
						{
							GraphSeriesType.GF99, decoModel != 3
						},
						{ GraphSeriesType.Ascent, true },
						{ GraphSeriesType.GasDensity, true },
						{ GraphSeriesType.CO2, false },
						{ GraphSeriesType.GasSwitches, true },
						{ GraphSeriesType.Milestones, true },
						{ GraphSeriesType.Events, true },
						{ GraphSeriesType.NDL, true }
					};
			}
		}

		/// <summary>
		/// Fixed table that takes only the mode, so AI, GTR, OEM and deco model have no effect
		/// here. Pressure, PressureRate, CCR, Sac, Cns, GF99 and CO2 are false in every branch,
		/// Freemode included.
		/// </summary>
		public static Dictionary<GraphSeriesType, bool> GetToggleValidityMapPredatorAndBelow(
			int mode)
		{
			switch (mode)
			{
				case (int) PanelModel.PanelMode.Freemode:
					return new Dictionary<GraphSeriesType, bool>(FreeModeValidityMap);
				case (int) PanelModel.PanelMode.Normal:
				case (int) PanelModel.PanelMode.Apnea:
				// The default label shares this body with Normal and Apnea, so any unlisted mode
				// gets this map. Its position in the middle of the switch does not change which
				// cases match first.
				default:
					return new Dictionary<GraphSeriesType, bool>
					{
						{ GraphSeriesType.Depth, true },
						{ GraphSeriesType.Deco, true },
						{ GraphSeriesType.Temperature, true },
						{ GraphSeriesType.O2H2N2, true },
						{ GraphSeriesType.Pressure, false },
						{ GraphSeriesType.PressureRate, false },
						{ GraphSeriesType.CCR, false },
						{ GraphSeriesType.Sac, false },
						{ GraphSeriesType.O2Sensor, true },
						{ GraphSeriesType.Cns, false },
						{ GraphSeriesType.GF99, false },
						{ GraphSeriesType.Ascent, true },
						{ GraphSeriesType.GasDensity, true },
						{ GraphSeriesType.CO2, false },
						{ GraphSeriesType.GasSwitches, true },
						{ GraphSeriesType.Milestones, true },
						{ GraphSeriesType.Events, true },
						{ GraphSeriesType.NDL, true }
					};
				// Same as the Normal map except that O2Sensor is off.
				case (int) PanelModel.PanelMode.Bailout:
				case (int) PanelModel.PanelMode.Bailmask:
					return new Dictionary<GraphSeriesType, bool>
					{
						{ GraphSeriesType.Depth, true },
						{ GraphSeriesType.Deco, true },
						{ GraphSeriesType.Temperature, true },
						{ GraphSeriesType.O2H2N2, true },
						{ GraphSeriesType.Pressure, false },
						{ GraphSeriesType.PressureRate, false },
						{ GraphSeriesType.CCR, false },
						{ GraphSeriesType.Sac, false },
						{ GraphSeriesType.O2Sensor, false },
						{ GraphSeriesType.Cns, false },
						{ GraphSeriesType.GF99, false },
						{ GraphSeriesType.Ascent, true },
						{ GraphSeriesType.GasDensity, true },
						{ GraphSeriesType.CO2, false },
						{ GraphSeriesType.GasSwitches, true },
						{ GraphSeriesType.Milestones, true },
						{ GraphSeriesType.Events, true },
						{ GraphSeriesType.NDL, true }
					};
				// Unlike the post-Predator Lightmode map, GasDensity is on here.
				case (int) PanelModel.PanelMode.Lightmode:
					return new Dictionary<GraphSeriesType, bool>
					{
						{ GraphSeriesType.Depth, true },
						{ GraphSeriesType.Deco, false },
						{ GraphSeriesType.Temperature, true },
						{ GraphSeriesType.O2H2N2, false },
						{ GraphSeriesType.Pressure, false },
						{ GraphSeriesType.PressureRate, false },
						{ GraphSeriesType.CCR, false },
						{ GraphSeriesType.Sac, false },
						{ GraphSeriesType.O2Sensor, false },
						{ GraphSeriesType.Cns, false },
						{ GraphSeriesType.GF99, false },
						{ GraphSeriesType.Ascent, true },
						{ GraphSeriesType.GasDensity, true },
						{ GraphSeriesType.CO2, false },
						{ GraphSeriesType.GasSwitches, true },
						{ GraphSeriesType.Milestones, true },
						{ GraphSeriesType.Events, true },
						{ GraphSeriesType.NDL, false }
					};
				// Same contents as the Normal and default map.
				case (int) PanelModel.PanelMode.ExplorationCCR:
					return new Dictionary<GraphSeriesType, bool>
					{
						{ GraphSeriesType.Depth, true },
						{ GraphSeriesType.Deco, true },
						{ GraphSeriesType.Temperature, true },
						{ GraphSeriesType.O2H2N2, true },
						{ GraphSeriesType.Pressure, false },
						{ GraphSeriesType.PressureRate, false },
						{ GraphSeriesType.CCR, false },
						{ GraphSeriesType.Sac, false },
						{ GraphSeriesType.O2Sensor, true },
						{ GraphSeriesType.Cns, false },
						{ GraphSeriesType.GF99, false },
						{ GraphSeriesType.Ascent, true },
						{ GraphSeriesType.GasDensity, true },
						{ GraphSeriesType.CO2, false },
						{ GraphSeriesType.GasSwitches, true },
						{ GraphSeriesType.Milestones, true },
						{ GraphSeriesType.Events, true },
						{ GraphSeriesType.NDL, true }
					};
				// Also the same as the Normal and default map.
				case (int) PanelModel.PanelMode.Endmode:
					return new Dictionary<GraphSeriesType, bool>
					{
						{ GraphSeriesType.Depth, true },
						{ GraphSeriesType.Deco, true },
						{ GraphSeriesType.Temperature, true },
						{ GraphSeriesType.O2H2N2, true },
						{ GraphSeriesType.Pressure, false },
						{ GraphSeriesType.PressureRate, false },
						{ GraphSeriesType.CCR, false },
						{ GraphSeriesType.Sac, false },
						{ GraphSeriesType.O2Sensor, true },
						{ GraphSeriesType.Cns, false },
						{ GraphSeriesType.GF99, false },
						{ GraphSeriesType.Ascent, true },
						{ GraphSeriesType.GasDensity, true },
						{ GraphSeriesType.CO2, false },
						{ GraphSeriesType.GasSwitches, true },
						{ GraphSeriesType.Milestones, true },
						{ GraphSeriesType.Events, true },
						{ GraphSeriesType.NDL, true }
					};
			}
		}

		/// <summary>
		/// Merges by logical OR over all dives. For example, if dive A has Pressure false and dive
		/// B has it true, the result is true. If A is an Albevia log with Sac forced false and B
		/// has Sac true, merged Sac is true, and merged AlbeviaBuoyancy is true from A.
		/// </summary>
		private static Dictionary<GraphSeriesType, bool> GetMergedValidityMap(List<DiveLog> diveLogList)
		{
			var validSeriesMap = new Dictionary<GraphSeriesType, bool>();
			foreach (var diveLog in diveLogList)
			{
				// Retrieve graph validity for each individual dive
				var currentMap = GetGraphValidityMapForSingleDive(diveLog);
				// Detects the first dive: every single-dive map carries the four Albevia keys, so
				// Count stays above zero afterwards.
				if (validSeriesMap.Count == 0)
				{
					// Adopts the first dive's map directly rather than copying it, since
					// GetGraphValidityMapForSingleDive returns a new dictionary on every call.
					validSeriesMap = currentMap;
				}
				else
				{ 
					// Update the graph validity map, for each graph available
					foreach (var graphAvailability in currentMap)
					{
						// False values never clear a true already set, and a key false in every
						// dive keeps the first dive's false, or stays absent if the first map
						// lacked it.
						if (!graphAvailability.Value)
							continue;

						// A key absent from the first map but true in a later one is added here,
						// for example CO2 when the first dive used the Freemode map.
						if (!validSeriesMap.ContainsKey(graphAvailability.Key))
							validSeriesMap.Add(graphAvailability.Key, true);
						else
							validSeriesMap[graphAvailability.Key] = true;
					}
				}
			}
			
			return validSeriesMap;
		}
		
		/// <summary>
		/// Shared by every Freemode branch and only ever copied into new dictionaries, never
		/// written by the shown code. It has no CO2 entry, unlike the other mode maps, so maps
		/// built from it carry no CO2 key. Static initialisation runs before any method reads it,
		/// so its place at the end of the class does not matter.
		/// </summary>
		private static readonly Dictionary<GraphSeriesType, bool> FreeModeValidityMap =
			new Dictionary<GraphSeriesType, bool>
			{
				{ GraphSeriesType.Depth, true },
				{ GraphSeriesType.Deco, false },
				{ GraphSeriesType.Temperature, true },
				{ GraphSeriesType.O2H2N2, false },
				{ GraphSeriesType.Pressure, false },
				{ GraphSeriesType.PressureRate, false },
				{ GraphSeriesType.CCR, false },
				{ GraphSeriesType.Sac, false },
				{ GraphSeriesType.O2Sensor, false },
				{ GraphSeriesType.Cns, false },
				{ GraphSeriesType.GF99, false },
				{ GraphSeriesType.Ascent, true },
				{ GraphSeriesType.GasDensity, false },
				{ GraphSeriesType.GasSwitches, true },
				{ GraphSeriesType.Milestones, true },
				{ GraphSeriesType.Events, true },
				{ GraphSeriesType.NDL, false }
			};
	}
}
