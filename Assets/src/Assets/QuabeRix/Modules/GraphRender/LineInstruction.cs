/*
 * One line-drawing request for Vectrosity: its points, line type, joins, width, colour, dash
 * pattern and a resize value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.QuabeRix.Modules.GraphRender
{
  public struct LineInstruction
  {
    public Vectrosity.LineType LineType;
    public int Resize;
    public List<Vector2> Points2;
    public Vectrosity.Joins Joins;
    public float Width;
    public Color Colour;
    public double[] dashes;
  }
}
