/*
 * Groups the points for a batch of Vectrosity lines with parallel lists of colours and widths,
 * plus one join style.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Graph.OxyPlotVectorcityRenderContext
{
  public struct VectrosityLineBatchData
  {
    public Vectrosity.Joins Joins;
    public List<Vector2> Points;
    public List<Color32> Colours;
    public List<float> Widths;
  }
}
