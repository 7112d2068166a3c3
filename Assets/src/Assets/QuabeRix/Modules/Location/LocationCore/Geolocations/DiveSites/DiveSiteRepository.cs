/*
 * Keeps an in-memory list of the user's own dive sites, loaded from an IStoreDiveSites store, and
 * writes each change through to that store. It answers lookups by ID, name, coordinates and
 * bounding box. Each lookup searches the cached user list first, then appends results from, or
 * falls back to, the supplemental sources given to the constructor, in array order. Every site
 * returned by a list search gets the dive-site meta tag, and save and delete refuse sites that
 * carry the read-only tag. The static DiveSitesUpdated event is raised after a load and after each
 * save.
 */
using Assets.QuabeRix.Modules.Location.LocationCore.GeoHashing;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using Castle.Core.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites
{
    /// <summary>
    /// Most of the time dive sites are cached liked this
    /// This class manages personalized dive sites
    /// </summary>
    public class DiveSiteRepository : IWantAGeolocation, IWantADiveSite
    {
        /// <summary>
        /// Static, so listeners hear updates from every repository instance, including the two
        /// built by the table migrator.
        /// </summary>
        public static event Action DiveSitesUpdated;

        private IStoreDiveSites _userDiveSiteDb;
        private List<GeolocationSite> _userDiveSites = new List<GeolocationSite>();
        /// <summary>
        /// Empty arrays rather than null let the search loops run without checks when no
        /// supplemental source is passed. Name and coordinate searches use these location sources;
        /// ID and range lookups use the dive-site sources below.
        /// </summary>
        private IWantAGeolocation[] _supplementalLocations = new IWantAGeolocation[0];
        private IWantADiveSite[] _supplementalDiveSites = new IWantADiveSite[0];

        public DiveSiteRepository(IStoreDiveSites userDiveSiteDb, IWantAGeolocation[] supplementalDatabases = null, IWantADiveSite[] supplementalDiveSite = null)
        {
            if (supplementalDatabases != null)
            {
                _supplementalLocations = supplementalDatabases;
            }
            if (supplementalDiveSite != null)
            {
                _supplementalDiveSites = supplementalDiveSite;
            }
            UpdatePersistencePath(userDiveSiteDb);
        }

        public void UpdatePersistencePath(IStoreDiveSites userDiveSiteDb)
        {            
            _userDiveSiteDb = userDiveSiteDb;
            // The load is started without being awaited, so the cached list may not be filled yet
            // when this returns; listeners should wait for DiveSitesUpdated.
            LoadUserDiveSites();
        }

        private async Task LoadUserDiveSites()
        {
            // Clear empties the old list instance before the field is pointed at the list from the
            // store, so a list handed out earlier by GetAllUserDiveSites ends up empty.
            _userDiveSites.Clear();
            _userDiveSites = await _userDiveSiteDb.GetAllDiveSites();
            DiveSitesUpdated?.Invoke();
        }

        /// <summary>
        /// Saves a site to the table
        /// </summary>
        /// <param name="site"></param>
        public void InsertOrUpdateDiveSite(GeolocationSite site)
        {
            // Read-only sites come from supplemental sources such as QUARARELDiveSites; they are
            // neither stored nor added to the cache.
            if (GeoSiteMetaTagUtil.MetaContainsReadOnly(site))
            {
                return;
            }
            _userDiveSiteDb.SaveDiveSite(site);
            // Contains relies on the site type's equality, so saving a site that is already in the
            // cache updates the store without adding a second entry.
            if (!_userDiveSites.Contains(site))
            {
                _userDiveSites.Add(site);
            }
            DiveSitesUpdated?.Invoke();
        }

        public void RemoveDiveSite(GeolocationSite site)
        {
            if (GeoSiteMetaTagUtil.MetaContainsReadOnly(site))
            {
                return;
            }
            // The cache is filtered by UniqueId rather than object equality, so a different
            // instance with the same ID still removes the cached entry. Listeners of
            // DiveSitesUpdated are not notified here.
            _userDiveSiteDb.DeleteDiveSite(site);
            _userDiveSites.RemoveAll((GeolocationSite targetSite) =>
            {
                return targetSite.UniqueId == site.UniqueId;
            });
        }

        public void RemoveDiveSiteTable()
        {
            // Only the store is cleared; the cached list keeps its entries until the next load.
            _userDiveSiteDb.ClearAll();
        }

        /// <summary>
        /// returns all UserDiveSites
        /// </summary>
        /// <returns></returns>
        public List<GeolocationSite> GetAllUserDiveSites()
        {
            // Returns the live cached list, not a copy, so changes the caller makes alter the
            // cache.
            return _userDiveSites;
        }

        /// <summary>
        /// //don't love this implementation, but needs to access DS repository without fullblown search
        /// </summary>
        /// <param name="siteID"></param>
        /// <returns></returns>
        public GeolocationSite GetDiveSiteWithID(string siteID)
        {
            // The first cached site with an exact UniqueId match wins. Otherwise each supplemental
            // dive-site source is asked in array order, and the first non-null result is returned,
            // or null when none has the ID.
            List<GeolocationSite> filteredResult = _userDiveSites.Where((GeolocationSite site) =>
            {
                return site.UniqueId == siteID;
            }).ToList();

            //fast return
            if (!filteredResult.IsNullOrEmpty())
            {
                return filteredResult.First();
            }
            //rely on supplemental data sources
            foreach (IWantADiveSite diveSiteDataBase in _supplementalDiveSites)
            {
                GeolocationSite diveSite = diveSiteDataBase.GetDiveSiteWithID(siteID);
                if (diveSite != null)
                {
                    return diveSite;
                }
            }
            return null;
        }

        /// <summary>
        /// Performs pure text search
        /// </summary>
        /// <param name="targetName"></param>                
        /// <param name="languageCode"></param>
        /// <returns></returns>
        public async Task<List<GeolocationSite>> GetLocationsWithName(string targetName, string languageCode = "en")
        {
            //we're not going to do shitty searches for less than 3
            if (targetName.Length < 3)
            {                
                // Example: "ab" returns an empty list without touching any source, while "abc" is
                // searched.
                return new List<GeolocationSite>();
            }
            List<GeolocationSite> applicableSites = _userDiveSites;
            // Each space-separated word narrows the previous result, so "blue hole" keeps only the
            // sites that pass the filter for "blue" and then the filter for "hole". A name with no
            // spaces runs the filter once.
            foreach (string searchSubstring in targetName.Split(' ', System.StringSplitOptions.None))
            {
                applicableSites = GeolocationSiteUtil.PerformSubstringFilter(applicableSites, searchSubstring);
            }

            foreach (IWantAGeolocation supplementalGeolocation in _supplementalLocations)
            {
                // Supplemental sources get the whole name rather than the separate words. Their
                // results are appended without removing duplicates.
                List<GeolocationSite> newResult = await supplementalGeolocation.GetLocationsWithName(targetName, languageCode);
                applicableSites.AddRange(newResult);
            }

            TagLocationsAsDivesites(applicableSites);            
            return applicableSites;
        }

        /// <summary>
        /// Only user Dive sites to start with, then back up to the other sources
        /// </summary>
        /// <param name="coordinates"></param>        
        /// <param name="languageCode"></param>
        /// <returns></returns>
        public async Task<List<GeolocationSite>> GetLocationsForCoordinates(GPSCoordinates coordinates, string languageCode = "en")
        {            
            List<string> applicableGeohashes = new List<string>();
            // Precision 7 gives a geohash cell of roughly 150 m by 150 m. Adding the neighbouring
            // cells catches sites just across a cell border from the coordinates.
            string hashKey = GeoHasher.Encode(coordinates.Latitude, coordinates.Longitude, 7);
            applicableGeohashes.Add(hashKey);

            List<string> siblingList = GeoHasher.GetNeighbors(hashKey);
            applicableGeohashes.AddRange(siblingList);

            // A user site matches only if its stored GeoHash string equals one of these keys
            // exactly, so only sites whose stored hash is one of these 7-character keys are found.
            List<GeolocationSite> applicableSites = _userDiveSites.Where((x) => applicableGeohashes.Contains(x.GeoHash)).ToList();

            foreach (IWantAGeolocation supplementalGeolocation in _supplementalLocations)
            {
                List<GeolocationSite> newResult = await supplementalGeolocation.GetLocationsForCoordinates(coordinates, languageCode); 
                applicableSites.AddRange(newResult);
            }

            TagLocationsAsDivesites(applicableSites);
            return applicableSites;
        }

        private void TagLocationsAsDivesites(List<GeolocationSite> targetSites)
        {
            foreach (GeolocationSite site in targetSites)
            {
                // Tags are added to the site objects themselves, so cached user sites and
                // supplemental results alike carry the tag afterwards.
                GeoSiteMetaTagUtil.AddDiveSiteMetaTag(site);
            }        
        }

        public async Task<List<GeolocationSite>> GetAllSitesWithinRange(GPSCoordinates minCoordinates, GPSCoordinates maxCoordinates, string languageCode = "en")
        {
            List<GeolocationSite> applicableSites = new List<GeolocationSite>();
            // Bounds are exclusive: with minimum latitude 10 and maximum 20, a site at latitude 10
            // is left out and one at 10.5 is kept.
            var localSites = _userDiveSites.Where(site => site.Latitude > minCoordinates.Latitude && site.Latitude < maxCoordinates.Latitude && site.Longitude > minCoordinates.Longitude && site.Longitude < maxCoordinates.Longitude);
            applicableSites.AddRange(localSites);
            // Unlike the name and coordinate searches, this range query asks the dive-site sources
            // rather than the location sources.
            foreach (IWantADiveSite supplementalGeolocation in _supplementalDiveSites)
            {
                List<GeolocationSite> newResult = await supplementalGeolocation.GetAllSitesWithinRange(minCoordinates, maxCoordinates, languageCode);                
                applicableSites.AddRange(newResult);
            }

            TagLocationsAsDivesites(applicableSites);
            return applicableSites;
        }
    }
}
