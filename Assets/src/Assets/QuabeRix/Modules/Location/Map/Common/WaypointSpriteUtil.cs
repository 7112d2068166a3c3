/*
 * Picks the colour and sprite for a waypoint pin. Colours come from a fixed table keyed by
 * waypoint type. Sprites are loaded from Resources on the first sprite request. Dive sites get a
 * flag sprite, chosen by whether GeoSiteMetaTagUtil reports the site's meta tags as read-only, and
 * every other type gets the standard pin sprite.
 */
using System.Collections.Generic;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
using Assets.QuabeRix.Modules.Location.LocationCore.Util;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.Common
{
    public static class WaypointSpriteUtil
    {
        static Sprite _standardSprite;
        static Sprite _diveFlagSprite;
        static Sprite _guestFlagSprite;

        /// <summary>
        /// Used to set the color of the "pin" image
        /// </summary>
        private static readonly  Dictionary<MapWaypointType, Color> WaypointColors = new Dictionary<MapWaypointType, Color>()
        {
            { MapWaypointType.DiveEntry, new Color(0.1828f,  0.7924f, 0.1457f, 1.0f)},
            { MapWaypointType.DiveExit, new Color(0.8f, 0.4946f, 0.1569f) },
            { MapWaypointType.Custom, Color.yellow },
            { MapWaypointType.DiveSite, Color.white }
    };

        public static Color GetColourForWaypoint(MapWaypointType waypointType)
        {
            if (WaypointColors.ContainsKey(waypointType))
            {
                return WaypointColors[waypointType];
            }
            // Black is returned for any type with no entry in the table.
            return Color.black;
            
        }

        public static Sprite GetSpriteForWaypoint(MapWaypoint waypoint)
        {
            // Only two of the three sprites are checked, but LoadSprites reloads all three.
            // Resources.Load gives null for a missing asset, so a missing sprite triggers a reload
            // on each call.
            if(_standardSprite == null || _diveFlagSprite == null)
            {
                LoadSprites();
            }

            if (waypoint.MapWaypointInfo.MapWaypointType == MapWaypointType.DiveSite)
            {
                return GetDiveSiteFlag(waypoint.MapWaypointInfo.SiteInfo);
            }

            return _standardSprite;
        }

        /// <summary>
        /// This method does not load sprites itself, so before the first GetSpriteForWaypoint call
        /// it returns null.
        /// </summary>
        public static Sprite GetDiveSiteFlag(GeolocationSite site)
        {
            if(GeoSiteMetaTagUtil.MetaContainsReadOnly(site))
            {
                return _diveFlagSprite;
            }
            else
            {
                return _guestFlagSprite;
            }
        }

        static void LoadSprites()
        {
            _standardSprite = Resources.Load<Sprite>("TELBETECIcons/GPS/GPSWaypointMarker_NoLogo");
            _diveFlagSprite = Resources.Load<Sprite>("TELBETECIcons/GPS/GPSWaypointMarker_DiverFlag");
            _guestFlagSprite = Resources.Load<Sprite>("TELBETECIcons/GPS/GPSWaypointMarker_GuestFlag");
        }
    }
}
