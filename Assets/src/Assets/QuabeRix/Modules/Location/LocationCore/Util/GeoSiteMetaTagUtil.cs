/*
 * Marks a GeolocationSite with string tags kept in its MetaData list, and checks for those tags.
 * The add methods ignore a null site and never add a tag twice. The check methods return false for
 * a null site or a null or empty list. MetaData is skipped by JSON serialization, so these tags
 * are not saved with a site.
 */
using Castle.Core.Internal;
using Assets.QuabeRix.Modules.Location.LocationCore.Models;
namespace Assets.QuabeRix.Modules.Location.LocationCore.Util
{
    static class GeoSiteMetaTagUtil
    {
        const string DiveSiteMetaTag = "DiveSite";
        const string ReadOnlyMetaTag = "ReadOnly";

        public static void AddDiveSiteMetaTag(GeolocationSite site)
        {
            if (site == null || site.MetaData.Contains(DiveSiteMetaTag))
            {
                return;
            }

            site.MetaData.Add(DiveSiteMetaTag);
        }

        /// <summary>
        /// Example: a site whose MetaData is ["ReadOnly"] returns false here but true from
        /// MetaContainsReadOnly.
        /// </summary>
        public static bool MetaContainsDiveSite(GeolocationSite site)
        {
            if (site == null || site.MetaData.IsNullOrEmpty())
            {
                return false;
            }

            return site.MetaData.Contains(DiveSiteMetaTag);
        }

        public static void AddReadOnlyMetaTag(GeolocationSite site)
        {
            if (site == null || site.MetaData.Contains(ReadOnlyMetaTag))
            {
                return;
            }

            site.MetaData.Add(ReadOnlyMetaTag);
        }

        public static bool MetaContainsReadOnly(GeolocationSite site)
        {
            if (site == null || site.MetaData.IsNullOrEmpty())
            {
                return false;
            }

            return site.MetaData.Contains(ReadOnlyMetaTag);
        }
    }
}
