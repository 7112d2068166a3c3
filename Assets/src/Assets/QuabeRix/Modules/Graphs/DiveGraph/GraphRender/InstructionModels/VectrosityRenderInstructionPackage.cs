using Vectrosity;
using UnityEngine;
using VectrocityLineInstruction = Assets.QuabeRix.Modules.GraphRender.LineInstruction;
using VectrocityPolygonInstruction = Assets.QuabeRix.Modules.GraphRender.PolygonInstruction;
using VectrocityTextInstruction = Assets.QuabeRix.Modules.GraphRender.TextInstruction;
using VectrosityLineBatchData = Assets.Scripts.Graph.OxyPlotVectorcityRenderContext.VectrosityLineBatchData;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels
{
    public class VectrosityRenderInstructionPackage
    {
        public VectrosityLineBatchData RectLineBatchData;
        /// <summary>
        /// Contains two points per segment, with one width and one colour for each segment.
        /// </summary>
        public VectrosityLineBatchData SegmentedLineBatchData; //this is an additional batch to draw lines as segmented lines. Nice and fast.
        public VectrosityLineBatchData PlotLineBatchData; //this is an additional batch to draw plot lines that were specified to render with a batch with the same line id.

        public int LineInstructionCount = 0;
        public VectrocityLineInstruction[] LineInstructions; //contains line information

        public int PolygonInstructionsCount = 0;
        public VectrocityPolygonInstruction[] PolygonInstructions; //contains polygons

        public int TextInstructionCount = 0;
        public VectrocityTextInstruction[] TextInstructions; //contains all texts

        public float Width;
        public float Height;

        public Color BackgroundColour;

        /// <summary>
        /// System.Numerics vectors are used so the factory can write X and Y directly without
        /// converting to UnityEngine types.
        /// </summary>
        public System.Numerics.Vector2 AnchoredPosition;
        public System.Numerics.Vector2 SizeDelta;

        /// <summary>
        /// Reset does not clear this, so error text keeps adding up across generations of the same
        /// package.
        /// </summary>
        public string Error;

        public bool IsUserInteractable;
        public bool RenderWithAnimation;
    }
}
