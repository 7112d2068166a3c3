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
        /// The arrays are allocated once at a fixed size, and the factory drops any draw beyond
        /// that size.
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

        /// <summary>
        /// Counts are set back to zero and references are cleared so the pooled package does not
        /// keep arrays from the previous plot.
        /// </summary>
        public static void Reset(VectrosityRenderInstructionPackage vectrosityRenderInstructionPackage)
        {
            vectrosityRenderInstructionPackage.PolygonInstructionsCount = 0;
            // Array.ForEach changes the items themselves here, which only has an effect if the
            // instruction types are reference types; if they are structs it changes copies.
            Array.ForEach(vectrosityRenderInstructionPackage.PolygonInstructions, item =>
            {
                item.Vertices = null;
                item.Indices = null;
                item.Colors = null;
            });

            vectrosityRenderInstructionPackage.LineInstructionCount = 0;
            Array.ForEach(vectrosityRenderInstructionPackage.LineInstructions, item =>
            {
                item.Points2 = null;
                item.dashes = null;
            });
            // Text entries are not cleared; with the count at zero they are just overwritten
            // later.
            vectrosityRenderInstructionPackage.TextInstructionCount = 0;
            VectrosityLineBatchUtil.ClearBatch(vectrosityRenderInstructionPackage.RectLineBatchData);
            VectrosityLineBatchUtil.ClearBatch(vectrosityRenderInstructionPackage.SegmentedLineBatchData);
            VectrosityLineBatchUtil.ClearBatch(vectrosityRenderInstructionPackage.PlotLineBatchData);
        }
    }
}
