/*
 * Mesh data for one filled polygon: vertices, triangle indices and per-vertex colours.
 */
using UnityEngine;

namespace Assets.QuabeRix.Modules.GraphRender
{
  public struct PolygonInstruction
  {
    public Vector3[] Vertices;
    public int[] Indices;
    public Color[] Colors;
  }
}
