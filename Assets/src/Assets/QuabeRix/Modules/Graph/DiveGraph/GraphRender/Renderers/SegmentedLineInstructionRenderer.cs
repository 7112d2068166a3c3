/*
 * Draws segmented line data as one discrete VectorLine that the constructor creates on the vector
 * canvas. ClearPool empties its points, and each draw passes the package's segmented batch data to
 * the shared batch utility. No material or mask boundaries are set here.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using MaterialUI;
using Vectrosity;
using UnityEngine;


namespace Assets.QuabeRix.Modules.Graph.DiveGraph.GraphRender.Renderers
{
    internal class SegmentedLineInstructionRenderer
    {
        private VectrosityReferencePackage _vectrosityReferencePackage;
        private VectorLine _segmentedVectorLine;
        private RectTransform _segmentedLineBatchRectTransform;
        private const string SegmentedBatchId = "SegmentedBatch";

        public SegmentedLineInstructionRenderer(VectrosityReferencePackage vectrosityReferencePackage)
        {
            _vectrosityReferencePackage = vectrosityReferencePackage;
            _segmentedVectorLine = VectrosityLineBatchUtil.CreateVectrosityLine(SegmentedBatchId, vectrosityReferencePackage.VectorCanvas.gameObject, LineType.Discrete);
            GameObject vectorCanvasGobj = _vectrosityReferencePackage.VectorCanvas.gameObject;
            // The transform is looked up as a child of the vector canvas named SegmentedBatchId,
            // and it stays null if none is found.
            _segmentedLineBatchRectTransform = vectorCanvasGobj.gameObject.GetChildByName<RectTransform>(SegmentedBatchId);
        }

        public void ClearPool()
        {
            _segmentedVectorLine.points2.Clear();
        }

        public void DrawLineSegments(VectrosityRenderInstructionPackage instructionPackage)
        {
            VectrosityLineBatchUtil.DrawBatch(_segmentedVectorLine, instructionPackage.SegmentedLineBatchData);
        }

        public void ResetSegmentedBatchScale()
        {
            // With no transform found the reset does nothing; otherwise it puts the batch back at
            // its parent's origin at unit scale.
            if (_segmentedLineBatchRectTransform == null)
            {
                return;
            }
            _segmentedLineBatchRectTransform.localPosition = new Vector3(0, 0, 0);
            _segmentedLineBatchRectTransform.localScale = Vector3.one;
        }
    }
}
