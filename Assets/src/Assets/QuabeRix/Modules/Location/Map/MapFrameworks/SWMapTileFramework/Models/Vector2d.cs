/*
 * Double-precision 2D vector holding a longitude in x and a latitude in y, or fractional tile
 * coordinates, with component-wise arithmetic, dot product, length and interpolation.
 */
using System;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Models
{
    public struct Vector2d
    {
        public double x;
        public double y;

        public Vector2d(double lon, double lat)
        {
            x = lon;
            y = lat;
        }

        public override string ToString()
        {
            // Prints both parts with four decimals.
            return string.Format(" X={0:0.0000} Y={1:0.0000}", x, y);
        }

        /// <summary>
        /// Squared length, which avoids the square root when only comparing lengths.
        /// </summary>
        public double magnitudeSqr => x * x + y * y;
        public double magnitude => Math.Sqrt(x * x + y * y);

        /// <summary>
        /// t = 0 gives from and t = 1 gives to; t is not clamped, so values outside 0–1
        /// extrapolate.
        /// </summary>
        public static Vector2d Lerp(Vector2d from, Vector2d to, double t)
        {
            double ti = 1.0 - t;
            return new Vector2d(from.x * ti + to.x * t, from.y * ti + to.y * t);
        }

        public static Vector2d operator +(Vector2d v1, Vector2d v2) { return new Vector2d(v1.x + v2.x, v1.y + v2.y); }
        public static Vector2d operator -(Vector2d v1, Vector2d v2) { return new Vector2d(v1.x - v2.x, v1.y - v2.y); }
        public static Vector2d operator *(Vector2d v1, double k) { return new Vector2d(v1.x * k, v1.y * k); }
        public static Vector2d operator /(Vector2d v1, double k) { return new Vector2d(v1.x / k, v1.y / k); }
        public static double Dot(Vector2d v1, Vector2d v2) { return v1.x * v2.x + v1.y * v2.y; }
    }
}
