/*
 * Draws the rectangles of a render package through one discrete VectorLine, which the constructor
 * creates and parents under the mask object. ClearPool only empties the line's point list. Each
 * draw passes the package's rectangle batch data to the shared batch utility.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using UnityEngine;
using Vectrosity;


namespace Assets.QuabeRix.Modules.Graph.DiveGraph.GraphRender.Renderers
{
    internal class RectBatchInstructionRenderer
    {
        private VectrosityReferencePackage _vectrosityReferencePackage;
        private RectTransform _maskRect;
        private VectorLine _rectangleVectorLine;
        private const string RectBatchId = "RectBatch";
        

        public RectBatchInstructionRenderer(VectrosityReferencePackage vectrosityReferencePackage, RectTransform maskRect)
        {
            _vectrosityReferencePackage = vectrosityReferencePackage;
            _maskRect = maskRect;
            _rectangleVectorLine = VectrosityLineBatchUtil.CreateVectrosityLine(RectBatchId, vectrosityReferencePackage.Mask, LineType.Discrete);
            ManHandleRect();
        }

        private void ManHandleRect()
        {
            _rectangleVectorLine.rectTransform.SetParent(_vectrosityReferencePackage.Mask.transform);
            _rectangleVectorLine.rectTransform.anchoredPosition = Vector2.zero;
            var position = _rectangleVectorLine.rectTransform.localPosition;
            // The line is first centred on its anchor, then moved 10 local units down and set to z
            // 0.
            position.y -= 10;
            position.z = 0;
            _rectangleVectorLine.rectTransform.localPosition = position;
        }

        public void ClearPool()
        {
            _rectangleVectorLine.points2.Clear();
        }

        public void DrawRectangleBatch(VectrosityRenderInstructionPackage instructionPackage)
        {
            // The bar material is copied once and kept, so shader values set on it reach only this
            // line.
            if (_rectangleVectorLine.material == null)
            {
                Material thisLineMaterial = new Material(_vectrosityReferencePackage.BarMaterial);
                _rectangleVectorLine.material = thisLineMaterial;
            }
            // Unlike the line and polygon renderers, this one sets the mask boundaries on every
            // draw, whether or not the package is user interactable.
            VectrocityRenderShaderUtil.SetMaskBoundaries(_rectangleVectorLine.material, _maskRect);
            VectrosityLineBatchUtil.DrawBatch(_rectangleVectorLine, instructionPackage.RectLineBatchData);
            if (instructionPackage.RenderWithAnimation)
            {
                VectrocityRenderShaderUtil.StartAnimation(_rectangleVectorLine.material);
            }
        }
    }
}
