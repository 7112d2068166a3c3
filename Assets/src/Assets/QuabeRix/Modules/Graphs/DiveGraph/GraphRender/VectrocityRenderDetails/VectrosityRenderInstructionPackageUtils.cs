/*
 * Allocates instruction packages and returns them to an empty state between renders. Create sizes
 * the three instruction arrays once and gives each package its own three empty batches. Reset
 * rewinds the counts, drops the arrays and lists held by old polygon and line entries, and empties
 * the batches. Every array and list object is kept for reuse.
 */
using System;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels;
using UnityEngine;
using Vectrosity;
using Vector2 = UnityEngine.Vector2;
using VectrocityLineInstruction = Assets.QuabeRix.Modules.GraphRender.LineInstruction;
using VectrocityPolygonInstruction = Assets.QuabeRix.Modules.GraphRender.PolygonInstruction;
using VectrocityTextInstruction = Assets.QuabeRix.Modules.GraphRender.TextInstruction;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails
{
    public class VectrosityRenderInstructionPackageUtils
    {
        /// <summary>
        /// Capacities are fixed here; the factory's Draw overrides drop anything past them rather
        /// than growing the arrays.
        /// </summary>
        public static VectrosityRenderInstructionPackage Create(int lineInstructionSize, int polyInstructionSize, int textInstructionSize)
        {
            return new VectrosityRenderInstructionPackage
            {
                LineInstructions = new VectrocityLineInstruction[lineInstructionSize],
                PolygonInstructions = new VectrocityPolygonInstruction[polyInstructionSize],
                TextInstructions = new VectrocityTextInstruction[textInstructionSize],
                SegmentedLineBatchData = VectrosityLineBatchUtil.CreateBatch(),
                RectLineBatchData = VectrosityLineBatchUtil.CreateBatch(),
                PlotLineBatchData = VectrosityLineBatchUtil.CreateBatch()
            };
        }

        public static void Reset(VectrosityRenderInstructionPackage vectrosityRenderInstructionPackage)
        {
            vectrosityRenderInstructionPackage.PolygonInstructionsCount = 0;
            // The entries are changed through their array slots, so struct entries are changed in
            // place rather than as copies.
            var polygonInstructions = vectrosityRenderInstructionPackage.PolygonInstructions;
            for (int i = 0; i < polygonInstructions.Length; i++)
            {
                // Nulling lets the previous render's vertex, index and colour arrays be collected.
                // The factory assigns new ones for each polygon it records.
                polygonInstructions[i].Vertices = null;
                polygonInstructions[i].Indices = null;
                polygonInstructions[i].Colors = null;
            }

            // Line entries are cleared the same way. Fields such as Width and Colour are left as
            // they are and are overwritten when a slot is used again.
            vectrosityRenderInstructionPackage.LineInstructionCount = 0;
            var lineInstructions = vectrosityRenderInstructionPackage.LineInstructions;
            for (int i = 0; i < lineInstructions.Length; i++)
            {
                lineInstructions[i].Points2 = null;
                lineInstructions[i].dashes = null;
            }
            // Text entries keep their old values and are overwritten as new texts are recorded;
            // the count alone marks which entries are current.
            vectrosityRenderInstructionPackage.TextInstructionCount = 0;
            VectrosityLineBatchUtil.ClearBatch(vectrosityRenderInstructionPackage.RectLineBatchData);
            VectrosityLineBatchUtil.ClearBatch(vectrosityRenderInstructionPackage.SegmentedLineBatchData);
            VectrosityLineBatchUtil.ClearBatch(vectrosityRenderInstructionPackage.PlotLineBatchData);
        }
    }
}
