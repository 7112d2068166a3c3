/*
 * Draws a prepared instruction package by handing each kind of instruction to its own renderer.
 * All the renderers share one reference package. The line, polygon and rect batch renderers also
 * share the mask's RectTransform, which is re-anchored on each render to the package's clip
 * rectangle. A render first clears every renderer's pool and positions the mask. It then draws
 * segmented lines, polygons, the rect batch, lines and texts, in that order.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels;
using Assets.QuabeRix.Modules.Graph.DiveGraph.GraphRender.Renderers;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using UnityEngine;
using Vectrosity;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.Renderers
{
    public class VectrosityInstructionPackageRenderer
    {
        private VectrosityReferencePackage _vectrosityReferencePackage;
        private RectTransform _maskRect;
        private LineInstructionRenderer _lineRenderer;
        private SegmentedLineInstructionRenderer _segmentedLineRenderer;
        private PolygonInstructionRenderer _polygonRenderer;
        private TextInstructionRenderer _textRenderer;
        private RectBatchInstructionRenderer _rectBatchRenderer;

        public VectrosityInstructionPackageRenderer(VectrosityReferencePackage vectrosityReferencePackage)
        {
            Initialize(vectrosityReferencePackage);
        }

        private void Initialize(VectrosityReferencePackage vectrosityReferencePackage)
        {
            _vectrosityReferencePackage = vectrosityReferencePackage;
            // The Mask object must have a RectTransform. It is fetched once here and reused by
            // three renderers and by AnchorInternalGraphSpace.
            _maskRect = _vectrosityReferencePackage.Mask.GetComponent<RectTransform>();
            _lineRenderer = new LineInstructionRenderer(vectrosityReferencePackage, _maskRect);
            _segmentedLineRenderer = new SegmentedLineInstructionRenderer(vectrosityReferencePackage);
            _polygonRenderer = new PolygonInstructionRenderer(vectrosityReferencePackage, _maskRect);
            _textRenderer = new TextInstructionRenderer(vectrosityReferencePackage);
            _rectBatchRenderer = new RectBatchInstructionRenderer(vectrosityReferencePackage, _maskRect);
            // Must run after the renderers above are constructed, because it calls into them.
            SetUpObjectPools();
        }

        private void SetUpObjectPools()
        {
            // Only the line, text and polygon renderers get a pool set up here. The segmented line
            // and rect batch renderers are only cleared, in ClearPools.
            _lineRenderer.SetupLinePool();
            _textRenderer.SetupTextPool();
            _polygonRenderer.SetupPolygonPool();
        }

        /// <summary>
        /// Actual render
        /// </summary>
        /// <param name="instructionPackage"></param>
        public void RenderInstructionPackage(VectrosityRenderInstructionPackage instructionPackage)
        {
            // Runs before any drawing so that each renderer starts the frame from a cleared pool.
            ClearPools();
            _segmentedLineRenderer.ResetSegmentedBatchScale();
            // Anchoring at Vector3.zero puts both anchors at the parent's bottom-left corner. This
            // matches the bottom-up Y that SetClip stores in AnchoredPosition.
            AnchorInternalGraphSpace(instructionPackage, Vector3.zero, instructionPackage.AnchoredPosition.Y);
            _segmentedLineRenderer.DrawLineSegments(instructionPackage);
            _polygonRenderer.DrawPolygons(instructionPackage);
            _rectBatchRenderer.DrawRectangleBatch(instructionPackage);
            _lineRenderer.DrawLines(instructionPackage);
            _textRenderer.DrawTexts(instructionPackage);
        }

        private void ClearPools()
        {
            _lineRenderer.ClearPool();
            _textRenderer.ClearPool();
            _rectBatchRenderer.ClearPool();
            _segmentedLineRenderer.ClearPool();
            _polygonRenderer.ClearPool();
        }

        private void AnchorInternalGraphSpace(VectrosityRenderInstructionPackage instructionPackage, Vector3 anchor, float yPosition)
        {
            // With anchorMin equal to anchorMax, sizeDelta is the rect's actual size, and
            // anchoredPosition is an offset from that single anchor point.
            _maskRect.anchorMax = anchor;
            _maskRect.anchorMin = anchor;
            _maskRect.localScale = Vector3.one;
            // Example: a 400-high plot clipped at Left 50, Top 20 gives AnchoredPosition (50,
            // 380). The mask's pivot then sits 50 right of and 380 up from the parent's
            // bottom-left corner.
            _maskRect.anchoredPosition = new Vector2(instructionPackage.AnchoredPosition.X, yPosition);
            _maskRect.sizeDelta = new Vector2(instructionPackage.SizeDelta.X, instructionPackage.SizeDelta.Y);
        }
    }
}
