/*
 * Draws polygon instructions as pooled UI objects, and each object's CanvasRendererMeshDecorator
 * receives that instruction's vertices, indices and colours. SetupPolygonPool adds the pool as a
 * component on the mask object and must run before ClearPool or drawing. Every polygon shares the
 * one PolygonMaterial, so the mask boundaries and the animation start set for the last drawn
 * polygon apply to all of them.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using EZObjectPools;
using UnityEngine;
using VectrocityPolygonInstruction = Assets.QuabeRix.Modules.GraphRender.PolygonInstruction;


namespace Assets.QuabeRix.Modules.Graph.DiveGraph.GraphRender.Renderers
{
    internal class PolygonInstructionRenderer
    {
        private VectrosityReferencePackage _vectrosityReferencePackage;
        private RectTransform _maskRect;
        private EZObjectPool _polygonPool;
        /// <summary>
        /// This z of -1 is written to every polygon's anchoredPosition3D, which puts it one unit
        /// toward negative z from its anchor.
        /// </summary>
        private Vector3 _anchoredPositionLocationForPoly = new Vector3(0, 0, -1);

        public PolygonInstructionRenderer(VectrosityReferencePackage vectrosityReferencePackage, RectTransform maskRect)
        {
            _vectrosityReferencePackage = vectrosityReferencePackage;
            _maskRect = maskRect;
        }

        public void ClearPool()
        {
            // The pool is cleared and instantiated again, and then every object in it is
            // deactivated.
            _polygonPool.ClearPool();
            _polygonPool.InstantiatePool();

            foreach(GameObject poly in _polygonPool.ObjectList)
            {
                poly.SetActive(false);
            }
        }

        public void SetupPolygonPool()
        {
            _polygonPool = _vectrosityReferencePackage.Mask.AddComponent<EZObjectPool>();
            _polygonPool.SetProperties(_vectrosityReferencePackage.PolygonPrefab, 2, "PolygonObjectPool", true);
            _polygonPool.InstantiatePool();
        }

        public void DrawPolygons(VectrosityRenderInstructionPackage instructionPackage)
        {
            int instructionCount = instructionPackage.PolygonInstructionsCount;
            VectrocityPolygonInstruction[] polygonInstructions = instructionPackage.PolygonInstructions;

            for (int i = 0; i < instructionCount; i++)
            {
                DrawPolygon(polygonInstructions[i], instructionPackage.IsUserInteractable, instructionPackage.RenderWithAnimation);
            }
        }

        private void DrawPolygon(VectrocityPolygonInstruction instruction, bool setShaderBoundaries, bool newAnimationRequired)
        {
            // The return value is not read, so a null object is what signals an empty pool; that
            // instruction is logged and skipped.
            _polygonPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out GameObject newPoly);
            if (newPoly == null)
            {
                Debug.LogError("Could not get a polygon from the pool");
                return;
            }
            RectTransform polyTransform = newPoly.GetComponent<RectTransform>();
            polyTransform.anchoredPosition3D = _anchoredPositionLocationForPoly;
            // Zero anchors pin the polygon to its parent's bottom-left corner, and its size is
            // copied from the graph display rect.
            polyTransform.anchorMax = Vector2.zero;
            polyTransform.anchorMin = Vector2.zero;
            polyTransform.sizeDelta = _vectrosityReferencePackage.GraphDisplayRect.sizeDelta;
            polyTransform.localScale = Vector3.one;

            CanvasRendererMeshDecorator newPolyMeshHandler = newPoly.GetComponent<CanvasRendererMeshDecorator>();
            
            if (setShaderBoundaries)
            {
                VectrocityRenderShaderUtil.SetMaskBoundaries(_vectrosityReferencePackage.PolygonMaterial, _maskRect);
            }
            else
            {
                VectrocityRenderShaderUtil.ResetShaderBoundaries(_vectrosityReferencePackage.PolygonMaterial);
            }

            // SetMesh ignores an empty vertex array, so a pooled object given no vertices keeps
            // any mesh it already had.
            newPolyMeshHandler.SetMesh(instruction.Vertices, instruction.Indices, instruction.Colors, _vectrosityReferencePackage.PolygonMaterial);
            
            if (newAnimationRequired)
            {
                VectrocityRenderShaderUtil.StartAnimation(_vectrosityReferencePackage.PolygonMaterial);
            }
        }
    }
}
