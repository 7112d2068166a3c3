/*
 * Encode narrows the latitude and longitude ranges by repeated halving, packing the resulting bits
 * into characters. DecodeBounds replays those halvings to recover a cell's box. GetNeighbors
 * decodes a cell, steps one cell width or height from its center, and re-encodes each probe at the
 * same length.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Assets.QuabeRix.Modules.Location.LocationCore.GeoHashing
{
    // geohash cells: base-32 strings that interleave longitude and latitude bisections, one character per 5 bits
    public static class GeoHasher
    {
        /// <summary>
        /// A symbol's index is its 5-bit value; DecodeBounds relies on IndexOf against this same
        /// string.
        /// </summary>
        private const string Base32 = "0123456789bcdefghjkmnpqrstuvwxyz";

        public static string Encode(double latitude, double longitude, int precision)
        {
            double minLat = -90, maxLat = 90, minLon = -180, maxLon = 180;
            var hash = new StringBuilder(precision);
            bool evenBit = true;
            int bit = 0, charIndex = 0;
            // Bits start with longitude and alternate, and a point exactly on a midpoint goes to
            // the upper half. For example, precision 1 at latitude 0, longitude 0 gives bits
            // 1,1,0,0,0, which is index 24, 's'. A precision of 0 or less returns an empty string.
            while (hash.Length < precision)
            {
                if (evenBit)
                {
                    double mid = (minLon + maxLon) / 2;
                    if (longitude >= mid) { charIndex = charIndex * 2 + 1; minLon = mid; }
                    else { charIndex *= 2; maxLon = mid; }
                }
                else
                {
                    double mid = (minLat + maxLat) / 2;
                    if (latitude >= mid) { charIndex = charIndex * 2 + 1; minLat = mid; }
                    else { charIndex *= 2; maxLat = mid; }
                }
                evenBit = !evenBit;
                // After five bits, the accumulated value picks the character and a new one starts.
                if (++bit == 5)
                {
                    hash.Append(Base32[charIndex]);
                    bit = 0;
                    charIndex = 0;
                }
            }
            return hash.ToString();
        }

        // returns the cell's bounds as (minLat, minLon, maxLat, maxLon)
        private static (double minLat, double minLon, double maxLat, double maxLon) DecodeBounds(string geohash)
        {
            double minLat = -90, maxLat = 90, minLon = -180, maxLon = 180;
            bool evenBit = true;
            // Case-insensitive; any character outside the alphabet throws ArgumentException.
            foreach (char c in geohash.ToLowerInvariant())
            {
                int index = Base32.IndexOf(c);
                if (index < 0)
                {
                    throw new ArgumentException("Invalid geohash: " + geohash);
                }
                // Reads each character's bits from most to least significant, keeping the same
                // longitude-first alternation as Encode.
                for (int n = 4; n >= 0; n--)
                {
                    int bitValue = (index >> n) & 1;
                    if (evenBit)
                    {
                        double mid = (minLon + maxLon) / 2;
                        if (bitValue == 1) minLon = mid; else maxLon = mid;
                    }
                    else
                    {
                        double mid = (minLat + maxLat) / 2;
                        if (bitValue == 1) minLat = mid; else maxLat = mid;
                    }
                    evenBit = !evenBit;
                }
            }
            return (minLat, minLon, maxLat, maxLon);
        }

        // the up to eight cells of the same precision around the given one (longitude wraps, nothing beyond the poles)
        public static List<string> GetNeighbors(string geohash)
        {
            var neighbors = new List<string>();
            var bounds = DecodeBounds(geohash);
            double latHeight = bounds.maxLat - bounds.minLat;
            double lonWidth = bounds.maxLon - bounds.minLon;
            double centerLat = (bounds.minLat + bounds.maxLat) / 2;
            double centerLon = (bounds.minLon + bounds.maxLon) / 2;
            // Each probe is the center shifted by whole cell sizes, so it lands inside the
            // adjacent cell.
            for (int dLat = -1; dLat <= 1; dLat++)
            {
                for (int dLon = -1; dLon <= 1; dLon++)
                {
                    if (dLat == 0 && dLon == 0) continue;
                    double lat = centerLat + dLat * latHeight;
                    // Rows beyond the poles are skipped, so a cell in the top or bottom row gets
                    // at most five neighbors.
                    if (lat > 90 || lat < -90) continue;
                    double lon = centerLon + dLon * lonWidth;
                    // Longitude wraps once, e.g. a probe at 185 becomes -175.
                    if (lon >= 180) lon -= 360;
                    if (lon < -180) lon += 360;
                    string neighbor = Encode(lat, lon, geohash.Length);
                    // Self-matches and repeats are dropped, so the list holds only distinct other
                    // cells.
                    if (neighbor != geohash && !neighbors.Contains(neighbor))
                    {
                        neighbors.Add(neighbor);
                    }
                }
            }
            return neighbors;
        }
    }
}
