/*
 * Yields the cells of a rectangle ordered by square rings around its middle cell, with absolute
 * coordinates. Rings grow out to half the larger side and cells outside the rectangle are skipped,
 * so a 5 by 5 grid yields 1 + 8 + 16 = 25 cells.
 */
using System.Collections.Generic;
using System;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Utils
{
    public static class MathHelper
    {
        /// <summary>
        /// Same walk for a rectangle whose corner is at 0, 0.
        /// </summary>
        public static IEnumerable<(int, int)> GetSpiralFromCenter(int width, int height)
        {
            return GetSpiralFromCenter(0, 0, width, height);
        }

        public static IEnumerable<(int, int)> GetSpiralFromCenter(int startX, int startY, int width, int height)
        {
            // E.g. startX 10 and width 5 give middle 12, bounds [10, 15) and maxRadius 2; with an
            // even width of 4 the middle is start + 2 and ring 2 reaches start + 4, which is
            // outside the bounds and skipped.
            int maxRadius = Math.Max(width, height) / 2;
            int x = startX + width / 2;
            int y = startY + height / 2;
            int boundX = startX + width;
            int boundY = startY + height;
            if (TryOutputResultForS(x, y, out var s))
            {
                yield return s;
            }

            for (int radius = 1; radius <= maxRadius; radius++)
            {
                int leftX = x - radius;
                int topY = y - radius;
                int rightX = x + radius;
                int bottomY = y + radius;
                // Top and bottom rows run from leftX to rightX, corners included, so each yields 2
                // * radius + 1 cells.
                for (int i = 0; i <= radius; i++)
                {
                    if (TryOutputResultForS(x + i, topY, out s))
                    {
                        yield return s;
                    }

                    if (TryOutputResultForS(x + i, bottomY, out s))
                    {
                        yield return s;
                    }

                    // At i = 0 the mirrored cell equals x itself, so it is yielded only once.
                    if (i <= 0)
                    {
                        continue;
                    }

                    if (TryOutputResultForS(x - i, topY, out s))
                    {
                        yield return s;
                    }

                    if (TryOutputResultForS(x - i, bottomY, out s))
                    {
                        yield return s;
                    }
                }

                // The columns cover only rows between topY and bottomY, leaving out the corners
                // already yielded, so each ring has 8 * radius cells.
                for (int j = 0; j < radius; j++)
                {
                    if (TryOutputResultForS(leftX, y + j, out s))
                    {
                        yield return s;
                    }

                    if (TryOutputResultForS(rightX, y + j, out s))
                    {
                        yield return s;
                    }

                    if (j <= 0)
                    {
                        continue;
                    }

                    if (TryOutputResultForS(leftX, y - j, out s))
                    {
                        yield return s;
                    }

                    if (TryOutputResultForS(rightX, y - j, out s))
                    {
                        yield return s;
                    }
                }
            }

            // Always sets the point and reports whether it lies inside [startX, boundX) by
            // [startY, boundY).
            bool TryOutputResultForS(int xx, int yy, out (int, int) point)
            {
                point = (xx, yy);
                return xx >= startX && xx < boundX && yy >= startY && yy < boundY;
            }
        }
    }
}
