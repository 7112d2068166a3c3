/*
 * Helpers for a line batch. CreateBatch makes empty point, colour and width lists, and callers
 * fill them. DrawBatch pushes those lists onto a Vectrosity line and draws it. ClearBatch empties
 * the lists for the next pass while keeping the same list objects.
 */
using System.Collections.Generic;
using Vectrosity;
using UnityEngine;
using VectrosityLineBatchData = Assets.Scripts.Graph.OxyPlotVectorcityRenderContext.VectrosityLineBatchData;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels
{
    public class VectrosityLineBatchUtil
    {
        public static VectrosityLineBatchData CreateBatch()
        {
            return new VectrosityLineBatchData()
            {
                Joins = Joins.Fill,
                Points = new List<Vector2>(),
                Colours = new List<Color32>(),
                Widths = new List<float>()
            };
        }

        public static VectorLine CreateVectrosityLine(string id, GameObject parentGameObject, LineType lineType)
        {
            var vectorLine = new VectorLine(id, new List<Vector2>(), 0.0f);
            // The parent must carry a Canvas component, whose render mode is switched to
            // ScreenSpaceCamera before the line is attached to it.
            parentGameObject.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            vectorLine.SetCanvas(parentGameObject, false);
            vectorLine.active = true;
            vectorLine.lineType = lineType;
            return vectorLine;
        }

        public static void ClearBatch(VectrosityLineBatchData batchData)
        {
            batchData.Colours.Clear();
            batchData.Points.Clear();
            batchData.Widths.Clear();
        }

        public static void DrawBatch(VectorLine line, VectrosityLineBatchData batchData)
        {
            // With fewer than two points nothing is assigned, so the Draw below uses whatever
            // points the line already had.
            if (batchData.Points.Count > 1)
            {
                line.points2 = batchData.Points;
                // An empty colour or width list is skipped, leaving the line's current colours or
                // widths in place.
                if (batchData.Colours.Count > 0)
                    line.SetColors(batchData.Colours);
                if (batchData.Widths.Count > 0)
                    line.SetWidths(batchData.Widths);
            }

            line.Draw();
        }
    }
}
