/*
 * Triangulate fixes the winding through Area, then walks the remaining vertices. It tests each
 * corner with IsEar and InsideTriangle and clips one ear at a time until only two vertices are
 * left.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Splits a simple polygon into triangles by ear clipping; the result is three vertex indices a
/// triangle, into the points given.
/// </summary>
public class Triangulator
{
    private Vector2[] _points;

    /// <summary>
    /// Leaves no points, so Triangulate() returns an empty array until Triangulate(points) is
    /// called.
    /// </summary>
    public Triangulator()
    {
    }

    public Triangulator(Vector2[] points)
    {
        _points = points;
    }

    public int[] Triangulate(Vector2[] points)
    {
        _points = points;
        return Triangulate();
    }

    public int[] Triangulate()
    {
        var indices = new List<int>();
        // Null input, or fewer than three points, gives an empty array.
        var count = _points?.Length ?? 0;
        if (count < 3)
        {
            return indices.ToArray();
        }

        // Work on counter-clockwise order, so an ear is a convex corner with positive area.
        var remaining = new List<int>(count);
        var counterClockwise = Area() > 0;
        for (var i = 0; i < count; i++)
        {
            remaining.Add(counterClockwise ? i : count - 1 - i);
        }

        // Each pass clips one ear; a polygon with no ear left (degenerate or self-crossing) stops.
        var guard = 2 * count;
        // Take the square (0,0),(1,0),(1,1),(0,1). The first corner tried is 3,0,1, which is an
        // ear; clipping it leaves 1,2,3, also an ear. The indices then read 3,0,1,1,2,3.
        var v = remaining.Count - 1;
        while (remaining.Count > 2 && guard-- > 0)
        {
            var u = v >= remaining.Count ? 0 : v;
            v = u + 1 >= remaining.Count ? 0 : u + 1;
            var w = v + 1 >= remaining.Count ? 0 : v + 1;
            if (!IsEar(remaining, u, v, w))
            {
                continue;
            }

            indices.Add(remaining[u]);
            indices.Add(remaining[v]);
            indices.Add(remaining[w]);
            remaining.RemoveAt(v);
            // The guard resets after each clip. If it runs out with no ear found, the triangles
            // found so far are returned. Three collinear points never form an ear, so they give an
            // empty array.
            guard = 2 * remaining.Count;
        }

        // Reverses the whole list, so each triangle's vertex order flips and the square above
        // yields 3,2,1,1,0,3.
        indices.Reverse();
        return indices.ToArray();
    }

    private float Area()
    {
        var area = 0f;
        // Shoelace sum, positive for counter-clockwise points; the unit square sums to 2, which
        // halves to 1.
        for (int p = _points.Length - 1, q = 0; q < _points.Length; p = q++)
        {
            area += _points[p].x * _points[q].y - _points[q].x * _points[p].y;
        }

        return area * 0.5f;
    }

    private bool IsEar(List<int> remaining, int u, int v, int w)
    {
        var a = _points[remaining[u]];
        var b = _points[remaining[v]];
        var c = _points[remaining[w]];
        // A cross product that is zero or negative marks a reflex or collinear corner.
        if ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x) <= 0f)
        {
            return false;
        }

        for (var p = 0; p < remaining.Count; p++)
        {
            if (p == u || p == v || p == w)
            {
                continue;
            }

            if (InsideTriangle(a, b, c, _points[remaining[p]]))
            {
                return false;
            }
        }

        return true;
    }

    private static bool InsideTriangle(Vector2 a, Vector2 b, Vector2 c, Vector2 p)
    {
        var ab = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
        var bc = (c.x - b.x) * (p.y - b.y) - (c.y - b.y) * (p.x - b.x);
        var ca = (a.x - c.x) * (p.y - c.y) - (a.y - c.y) * (p.x - c.x);
        // A point on an edge counts as inside, so a vertex touching the candidate triangle blocks
        // that ear.
        return ab >= 0 && bc >= 0 && ca >= 0;
    }
}
