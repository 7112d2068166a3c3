/*
 * Holds a reusable set of line, polygon and text drawing instructions plus three line batches,
 * with helpers to allocate the set and to reset it. Create fixes the array capacities once.
 * Whoever fills the set records how many entries are in use through the count fields. Reset sets
 * those counts back to zero and clears the batches, so the same arrays can be refilled without
 * being allocated again.
 */
using System.Linq;
using System.Numerics;
using Assets.Scripts.Graph.OxyPlotVectorcityRenderContext;
using UnityEngine;
namespace Assets.QuabeRix.Modules.GraphRender
{
    public class VectrosityRenderInstructionPackageUtils
    {
        /// <summary>
        /// The three sizes become the fixed capacities of the instruction arrays. The arrays start
        /// out holding default elements.
        /// </summary>
        public static VectrosityRenderInstructionPackage Create(int lineInstructionSize, int polyInstructionSize, int textInstructionSize)
        {
            return new VectrosityRenderInstructionPackage
            {
                LineInstructions = new LineInstruction[lineInstructionSize],
                PolygonInstructions = new PolygonInstruction[polyInstructionSize],
                TextInstructions = new TextInstruction[textInstructionSize],
                SegmentedLineBatchData = VectrosityLineBatchUtil.CreateBatch(),
                RectLineBatchData = VectrosityLineBatchUtil.CreateBatch(),
                PlotLineBatchData = VectrosityLineBatchUtil.CreateBatch()
            };
        }

        public static void Reset(VectrosityRenderInstructionPackage vectrosityRenderInstructionPackage)
        {
            vectrosityRenderInstructionPackage.PolygonInstructionsCount = 0;

            vectrosityRenderInstructionPackage.PolygonInstructions.ToList().ForEach(item =>
            {
                item.Vertices = null;
                item.Indices = null;
                item.Colors = null;
            });

            vectrosityRenderInstructionPackage.LineInstructionCount = 0;

            vectrosityRenderInstructionPackage.LineInstructions.ToList().ForEach(item =>
            {
                item.Points2 = null;
            });

            vectrosityRenderInstructionPackage.TextInstructionCount = 0;
            // All three batches are cleared, matching the three that Create builds.
            VectrosityLineBatchUtil.ClearBatch(vectrosityRenderInstructionPackage.RectLineBatchData);
            VectrosityLineBatchUtil.ClearBatch(vectrosityRenderInstructionPackage.SegmentedLineBatchData);
            VectrosityLineBatchUtil.ClearBatch(vectrosityRenderInstructionPackage.PlotLineBatchData);

        }
    }
    public class VectrosityRenderInstructionPackage
    {
        public VectrosityLineBatchData RectLineBatchData;
        public VectrosityLineBatchData SegmentedLineBatchData;
        public VectrosityLineBatchData PlotLineBatchData;

        /// <summary>
        /// Number of leading entries in LineInstructions that are in use; the array length is only
        /// the capacity.
        /// </summary>
        public int LineInstructionCount;

        public LineInstruction[] LineInstructions;

        /// <summary>
        /// Number of leading entries in PolygonInstructions that are in use.
        /// </summary>
        public int PolygonInstructionsCount;
        public PolygonInstruction[] PolygonInstructions;

        /// <summary>
        /// Number of leading entries in TextInstructions that are in use.
        /// </summary>
        public int TextInstructionCount;
        public TextInstruction[] TextInstructions;

        /// <summary>
        /// Neither Create nor Reset touches these layout fields, so they keep the values from their
        /// last assignment.
        /// </summary>
        public float Width;
        public float Height;
        public Color BackgroundColour;

        /// <summary>
        /// Written with its full name because both UnityEngine and System.Numerics are imported and
        /// both define a Vector2.
        /// </summary>
        public System.Numerics.Vector2 AnchoredPosition;
        public System.Numerics.Vector2 SizeDelta;
        /// <summary>
        /// Reset does not clear this, so any earlier message stays in place until it is
        /// overwritten.
        /// </summary>
        public string Error;
    }    
}
