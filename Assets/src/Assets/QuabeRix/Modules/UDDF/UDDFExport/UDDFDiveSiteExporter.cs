/*
 * Builds the UDDF divesite section from dive logs. Each log's GNSS entry string is parsed into a
 * map waypoint, and its LinkRefID is looked up in the user dive-site repository. A saved site
 * found there supplies the id, name, country, region and coordinates, while the log supplies the
 * location text. If no site is found, the site is built from the log's site and location text
 * instead, with its id taken from GetDiveSiteID. For several dives, sites are merged by id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.QuabeRix.Modules.Location.Integrations.DiveLogMaps.DiveLogMapUtils;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites;
using Assets.QuabeRix.Modules.Location.LocationCore.Geolocations.DiveSites.Persistence;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using CoreParserUtilities;
using Castle.Core.Internal;
using DiveLogModels;
using CalraTo;

namespace Assets.QuabeRix.Modules.UDDF.UDDFExport
{
    public static class UDDFDiveSiteExporter
    {
        /// <summary>
        /// The single entry is whatever CreateSiteType returns for the log.
        /// </summary>
        public static uddf_3_2_3.divesite GetDiveSiteDataFromSingleDive(DiveLog diveLog)
        {
            return new uddf_3_2_3.divesite()
            {
                site = new []{CreateSiteType(diveLog)}
            };
        }

        /// <summary>
        /// Logs with no usable site are skipped, and the first site seen for each id is kept in
        /// order. Logs linked to the same saved site share its UniqueId and merge into one entry.
        /// Unlinked logs merge only when both their site and location texts match.
        /// </summary>
        public static uddf_3_2_3.divesite GetDiveSiteDataFromMultipleDives(List<DiveLog> diveLogList)
        {
            var siteTypeList = new List<uddf_3_2_3.siteType>();
            var diveSiteKeyList = new List<string>();

            foreach (var diveLog in diveLogList)
            {
                var siteType = CreateSiteType(diveLog);
                
                if (siteType != null)
                {
                    if (!diveSiteKeyList.Contains(siteType.id))
                    {
                        diveSiteKeyList.Add(siteType.id);
                        siteTypeList.Add(siteType);
                    }
                }
            }

            return new uddf_3_2_3.divesite()
            {
                site = siteTypeList.ToArray()
            };
        }
        
        private static uddf_3_2_3.siteType CreateSiteType(DiveLog diveLog)
        {
            // The waypoint's LinkRefID is the key used to look up a saved dive site.
            var logMapWaypoint = MapWaypointSerializer.ConvertStringToMapWaypoint(diveLog.DiveLogDetails.GnssEntryLocation.Value);

            if (logMapWaypoint != null)
            {
                // A new repository over the user dive-site database is created for every log
                // processed.
                var waypointsDataStore = new DiveSiteRepository(DiveSiteDBFactory.CreateUserDiveSiteDB(), null, null);
                
                var diveSiteAtLogLocation = waypointsDataStore.GetDiveSiteWithID(logMapWaypoint.LinkRefID);

                if (diveSiteAtLogLocation != null)
                {
                    var siteType = CreateSiteTypeFromWaypointData(diveSiteAtLogLocation);
                    // CreateSiteTypeFromWaypointData leaves the location empty, so this fills it
                    // from the log's own location text.
                    siteType.geography.location = diveLog.DiveLogDetails.Location.Value;
                    
                    return siteType;
                }
            }

            // This fallback is taken when the GNSS string gives no waypoint or when no saved site
            // has its LinkRefID.
            return CreateSiteFromLegacyLocation(diveLog);
        }

        /// <summary>
        /// Coordinates are formatted with the invariant culture, so 49.5 is always written as
        /// "49.5", never "49,5". Both Specified flags are set so that latitude and longitude are
        /// written.
        /// </summary>
        private static uddf_3_2_3.siteType CreateSiteTypeFromWaypointData(GeolocationSite siteInfo)
        {
            var diveSiteName = siteInfo.Name;
            var diveSiteID = siteInfo.UniqueId;

            var siteType = new uddf_3_2_3.siteType()
            {
                id = diveSiteID,
                name = diveSiteName,
                geography = new uddf_3_2_3.geographyType()
                {
                    address = new uddf_3_2_3.addressType()
                    {
                        country = siteInfo.Country,
                        province = siteInfo.Region,
                        
                    },
                    latitude = siteInfo.Latitude.ToString(CultureInfo.InvariantCulture),
                    latitudeSpecified = true,
                    longitude = siteInfo.Longitude.ToString(CultureInfo.InvariantCulture),
                    longitudeSpecified = true
                }
            };

            return siteType;
        } 
        
        private static uddf_3_2_3.siteType CreateSiteFromLegacyLocation(DiveLog diveLog)
        {
            var diveSiteName = diveLog.DiveLogDetails.Site.Value;
            var diveSiteLocation = diveLog.DiveLogDetails.Location.Value;

            // Without a name or a location there is nothing to describe, so null is returned. The
            // multi-dive method drops null results.
            if (diveSiteName.IsNullOrEmpty() && diveSiteLocation.IsNullOrEmpty())
            {
                return null;
            }

            // A waypoint whose LinkRefID matched no saved site still takes that LinkRefID as its
            // id here, even though the name and location come from the log text.
            var diveSiteID = GetDiveSiteID(diveLog);
            
            var siteType = new uddf_3_2_3.siteType()
            {
                id = diveSiteID,
                name = diveSiteName,
                geography = new uddf_3_2_3.geographyType()
                {
                    location = diveSiteLocation,
                }
            };

            return siteType;
        }

        /// <summary>
        /// Without a linked site, the id is the site and location text joined by " : ". For
        /// example, site "North Reef" at location "Bay" gives "North Reef : Bay".
        /// </summary>
        public static string GetDiveSiteID(DiveLog diveLog)
        {
            // A dive linked to a saved site refers to that site by its id, the id its site entry is written with.
            var linkedSiteId = MapWaypointSerializer.ConvertStringToMapWaypoint(diveLog.DiveLogDetails.GnssEntryLocation.Value)?.LinkRefID;
            if (!linkedSiteId.IsNullOrEmpty())
            {
                return linkedSiteId;
            }

            var diveSiteName = diveLog.DiveLogDetails.Site.Value;
            var diveSiteLocation = diveLog.DiveLogDetails.Location.Value;

            return $"{diveSiteName} : {diveSiteLocation}";
        }
    }
}
