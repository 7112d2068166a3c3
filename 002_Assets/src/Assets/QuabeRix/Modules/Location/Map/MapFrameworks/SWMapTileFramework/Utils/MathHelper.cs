using System.Collections.Generic;
using System;

namespace Assets.QuabeRix.Modules.Location.Map.MapFrameworks.SWMapTileFramework.Utils
{
    public static class MathHelper
    {
        public static IEnumerable<(int, int)> GetSpiralFromCenter(int width, int height)
        {
            return GetSpiralFromCenter(0, 0, width, height);
        }

        /// <summary>
        /// Yields every cell of the width×height rectangle at (startX, startY) in rings of growing
        /// radius around its middle cell, each cell once. Example: start 0,0, 3×3 gives (1,1), then
        /// (1,0),(1,2),(2,0),(2,2),(0,0),(0,2),(0,1),(2,1). A zero width or height yields nothing.
        /// </summary>
        public static IEnumerable<(int, int)> GetSpiralFromCenter(int startX, int startY, int width, int height)
        {
            int startX2 = startX;
            int startY2 = startY;
            // Half the larger side is enough to reach every edge, even for even sizes where the
            // middle cell sits right of centre.
            int maxRadius = Math.Max(width, height) / 2;
            int x = startX2 + width / 2;
            int y = startY2 + height / 2;
            int boundX = startX2 + width;
            int boundY = startY2 + height;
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

                    // At i = 0 the left and right cells would repeat the middle column.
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

                // Side columns skip the corner rows, which the top and bottom rows already
                // yielded.
                for (int for2 = 0; for2 < radius; for2++)
                {
                    if (TryOutputResultForS(leftX, y + for2, out s))
                    {
                        yield return s;
                    }

                    if (TryOutputResultForS(rightX, y + for2, out s))
                    {
                        yield return s;
                    }

                    if (for2 <= 0)
                    {
                        continue;
                    }

                    if (TryOutputResultForS(leftX, y - for2, out s))
                    {
                        yield return s;
                    }

                    if (TryOutputResultForS(rightX, y - for2, out s))
                    {
                        yield return s;
                    }
                }
            }

            // point is set even when out of range, so only the return value says whether to yield
            // it.
            bool TryOutputResultForS(int xx, int yy, out (int, int) point)
            {
                point = (xx, yy);
                return xx >= startX2 && xx < boundX && yy >= startY2 && yy < boundY;
            }
        }
    }
}
