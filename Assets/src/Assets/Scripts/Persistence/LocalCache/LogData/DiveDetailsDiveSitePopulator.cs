/*
 * Fills in missing dive site data for a stored dive. The constructor builds a waypoint dive site
 * generator from a PositionStack-backed location search and passes the repository's
 * InsertOrUpdateDiveSite to it as a callback. PopulateDiveSitesFromDive loads the dive log for a
 * log_data row, attaches the given details, and lets a waypoint container fill the gaps through
 * that generator.
 */
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMap.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.GeocodingSearch.PositionStack;
using DiveLogModels;

namespace Assets.Scripts.Persistence.LocalCache.LogData
{
	using DiveLog = DiveLog.DataModel.DiveLog;
	internal class DiveDetailsDiveSitePopulator
	{
		private LogDataDiveLogRetrieval _logDataDiveLogs;

		private DiveSiteRepository _diveSiteRepository;

		private WaypointDiveSiteGenerator _waypointDiveSiteGenerator;

		public DiveDetailsDiveSitePopulator(LogDataDiveLogRetrieval logDataDiveLogs, DiveSiteRepository diveSiteRepository)
		{
			_logDataDiveLogs = logDataDiveLogs;
			_diveSiteRepository = diveSiteRepository;
			_waypointDiveSiteGenerator = new WaypointDiveSiteGenerator(new LocationDataSearch(new PositionStackFramework(), _diveSiteRepository), _diveSiteRepository.InsertOrUpdateDiveSite);
		}

		public bool PopulateDiveSitesFromDive(log_data logData, DiveLogDetails diveLogDetails)
		{
			DiveLog diveLog = _logDataDiveLogs.GetDiveLog(logData);
			diveLog.DiveLogDetails = diveLogDetails;
			new DiveLogWaypointContainer(diveLog, null).UpdateMissingDiveSiteData(_waypointDiveSiteGenerator);
			// Returns true whenever it completes; failures surface as exceptions rather than as
			// false.
			return true;
		}
	}
}
