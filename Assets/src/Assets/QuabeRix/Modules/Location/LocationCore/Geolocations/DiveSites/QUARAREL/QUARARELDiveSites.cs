/*
 * Wraps a read-only seed database of dive sites as a supplemental location and dive-site source.
 * It tags every list result read-only, so DiveSiteRepository refuses to save or delete those
 * sites. The constructor makes sure the database folder exists, would copy the seed file from
 * resources into it, picks the inner search and then calls SyncIt. While _disableForNow is true
 * the copy is skipped and every query goes to a NullGeolocationSearch.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Assets.Scripts.Profile;
using Castle.Core.Internal;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.QUARAREL
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly.
    /// </summary>
    class QUARARELDiveSites : IWantAGeolocation, IWantADiveSite
    {
        //just reference name internally
        private const string SWDbName = "SWDiveSites.db";

        //pull from persistent data path
        private const string SourceFolder = "LocationSeeding";
        /// <summary>
        /// Joined with SourceFolder by Path.Combine to form the resource path. Unlike SWDbName, it
        /// carries no extension.
        /// </summary>
        private const string SourceFile = "SWDiveSites";

        //target, raw file in persistent data folder
        private string _targetFilePath;
        /// <summary>
        /// Folder passed to the constructor, created if absent. _targetFilePath is this folder
        /// joined with SWDbName, so a folder "Sites" gives "Sites/SWDiveSites.db".
        /// </summary>
        private string _databasePath;
        /// <summary>
        /// Every public query delegates to this search.
        /// </summary>
        private NullGeolocationSearch _quararelRepository;

        /// <summary>
        /// While true, no seed file is copied and the null search is used. Setting it false leaves
        /// _quararelRepository unassigned, so every query would throw.
        /// </summary>
        private bool _disableForNow = true;
        public QUARARELDiveSites(string databasePath)
        {
            _databasePath = databasePath;
            _targetFilePath = Path.Combine(_databasePath, SWDbName);
            // The folder has to exist before the seed file can be copied into it.
            EnsureDirectoryExists();
            CreateSeedingDiveSiteDatabase();
            CreateQuararelRespository();
            SyncIt();
        }

        private void EnsureDirectoryExists()
        {
            if (!Directory.Exists(_databasePath))
            {
                Directory.CreateDirectory(_databasePath);
            }
        }

        //This code should not be used currently
        private void CreateSeedingDiveSiteDatabase()
        {
            if (_disableForNow)
            {
                return;
            }
            // An existing file is kept, so the seed is copied at most once per folder.
            if (File.Exists(_targetFilePath))
            {
                return;
            }
            //otherwise copy initial table from a resource
            UserAccountFunctions.CopyResourceFile(Path.Combine(SourceFolder, SourceFile), _targetFilePath);
        }

        private void CreateQuararelRespository()
        {
            if(_disableForNow)
            {
                _quararelRepository = new NullGeolocationSearch();
            }
        }

        private void SyncIt()
        {
        }

        private void TagLocationsAsReadOnly(List<GeolocationSite> targetSites)
        {
            foreach (GeolocationSite site in targetSites)
            {
                GeoSiteMetaTagUtil.AddReadOnlyMetaTag(site);
            }
        }

        public async Task<List<GeolocationSite>> GetLocationsForCoordinates(GPSCoordinates coordinates, string languageCode = "en")
        {
            var result = await _quararelRepository.GetLocationsForCoordinates(coordinates, languageCode);
            // Tagging changes the returned site objects in place before the list is handed on.
            TagLocationsAsReadOnly(result);
            return result;
        }

        public async Task<List<GeolocationSite>> GetLocationsWithName(string targetName, string languageCode = "en")
        {
            var result = await _quararelRepository.GetLocationsWithName(targetName, languageCode);
            TagLocationsAsReadOnly(result);
            return result;
        }

        public GeolocationSite GetDiveSiteWithID(string siteID)
        {
            // Unlike the list queries, a site found by ID is returned without the read-only tag.
            return _quararelRepository.GetDiveSiteWithID(siteID);
        }

        public async Task<List<GeolocationSite>> GetAllSitesWithinRange(GPSCoordinates minCoordinates, GPSCoordinates maxCoordinates, string languageCode = "en")
        {
            var result = await _quararelRepository.GetAllSitesWithinRange(minCoordinates, maxCoordinates, languageCode);
            TagLocationsAsReadOnly(result);
            return result;
        }
    }
}
