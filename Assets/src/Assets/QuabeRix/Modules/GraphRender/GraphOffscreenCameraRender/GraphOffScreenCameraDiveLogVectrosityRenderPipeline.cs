/*
 * Drives an offscreen camera and canvas that draw dive graphs with Vectrosity into a
 * RenderTexture. Init builds the instruction-package pool, data collector, instruction factory and
 * package renderer, so it must run before either Render overload. The dive-id Render collects
 * data, builds a plot model, turns it into an instruction package, draws it and returns the
 * package to the pool. UpdateDimensions resizes the texture and canvas anchor to match a UI rect.
 * GetSprite captures the texture as a sprite.
 */
using System;
using Assets.Scripts.DiveLog.Helper;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using Assets.Scripts.Source.OxyPlot.Rendering.Utilities;
using Assets.QuabeRix.Modules.Graph.Models;
using Assets.QuabeRix.Modules.Graph.Util;
using Assets.QuabeRix.Utility;
using ThirdParty.Utils.Hierarchy;
using UnityEngine;
using UnityEngine.UI;
using OxyPlotVectorcityRenderContext = Assets.Scripts.Graph.OxyPlotVectorcityRenderContext;

namespace Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender
{
    public class GraphOffScreenCameraDiveLogVectrosityRenderPipeline : MonoBehaviour
    {
        private GraphRawDiveLogDataCollector _graphRawDiveLogDataCollector;
        private VectrosityRenderInstructionFactory _vectrosityRenderInstructionFactory;
        private VectrosityInstructionPackageRenderer _vectrosityInstructionPackageRenderer;
        private ObjectPool<VectrosityRenderInstructionPackage> _instructionPool;
       
        [SerializeField] private Camera _camera;
        [SerializeField] private Canvas _rootCanvas;
        [SerializeField] private RectTransform _canvasRectTransform;
        [SerializeField] private VectrosityReferencePackage _vectrosityReferencePackage;
        [SerializeField] private RenderTextureCapture _renderTextureCapture;
        [SerializeField] private RenderTexture _renderTexture;
        [SerializeField] private Image _background;
        
        void Start()
        {
        }
        
        public void Init(ILocalCache localCache)
        {
            // The pool creates packages on demand and hands them back out after Render returns
            // them.
            _instructionPool = new ObjectPool<VectrosityRenderInstructionPackage>(() => VectrosityRenderInstructionPackageUtils.Create(1000, 1000,100));
            _graphRawDiveLogDataCollector = new GraphRawDiveLogDataCollector(localCache);
            _vectrosityRenderInstructionFactory = new VectrosityRenderInstructionFactory(_instructionPool);
            _vectrosityInstructionPackageRenderer = new VectrosityInstructionPackageRenderer(_vectrosityReferencePackage);
        }

        /// <summary>
        /// Draws a package that is already built and calls back synchronously. The package is not
        /// returned to the pool here, so it stays with the caller.
        /// </summary>
        public void Render(VectrosityRenderInstructionPackage instructionPackage, Action completeCallback)
        {
            _vectrosityInstructionPackageRenderer.Render(instructionPackage);
            completeCallback.Invoke();
        }

        /// <summary>
        /// Returns silently when collection fails. The height, width and mask height are read from
        /// the scene's anchor and mask rects, so UpdateDimensions should already have sized them.
        /// </summary>
        public void Render(string diveId, BitFlags<GraphSeriesType> seriesEnabledFlags, GraphAxesSettings graphAxesSettings, GraphStyleModel graphStyleModel)
        {
            if (!_graphRawDiveLogDataCollector.Collect(diveId, out var diveLogData, out var diveLogRecords))
            {
                return;
            }
            
            var plotModelWithData = OffscreenPlotModelWithDataGenerator.GetPlotModelWithData(diveLogData, diveLogRecords, seriesEnabledFlags, graphAxesSettings, graphStyleModel);
            var height = _vectrosityReferencePackage.anchorRectTransform.rect.height;
            var width = _vectrosityReferencePackage.anchorRectTransform.rect.width;
            var maskHeight = _vectrosityReferencePackage.Mask.GetComponent<Mask>().rectTransform.rect.height;
            plotModelWithData.RenderingDecorator = rc2 => new OxyPlotVectorcityRenderContext.UnityRenderingDecorator(rc2, height, maskHeight);
           
            var instructionPackage = _vectrosityRenderInstructionFactory.GenerateInstructionPackage(plotModelWithData, width, height);
    
            // Also writes the package to a PNG at a fixed relative path before the scene draw.
            VectrocityInstructionSetBitmapRender.Render(instructionPackage, "TestData\\Vectrocity\\testRender2.png", (int)width, (int)height);
           
            // An error on the package is logged, but drawing and pool return still go ahead.
            if (!string.IsNullOrEmpty(instructionPackage.Error))
            {
                Debug.LogError(instructionPackage.Error);
            }
            
            _background.color = VectrocityRenderContextUtility.GetColorFromOxyColor(graphStyleModel.BackgroundColor);
            _vectrosityInstructionPackageRenderer.Render(instructionPackage);
            _instructionPool.Return(instructionPackage);
        }

        /// <summary>
        /// Callers get no task, only the callback, which fires after a one-second wait and is never
        /// called when no capture component is assigned.
        /// </summary>
        public async void GetSprite(Action<Sprite> captureCallback)
        {
            if (_renderTextureCapture != null)
            {
                await new WaitForSeconds(1);
                captureCallback.Invoke(_renderTextureCapture?.CaptureSprite(_renderTexture));
            }
        }
        
        /// <summary>
        /// The texture size is the rect size times the canvas scale factor, truncated, so a 400 x
        /// 200 rect at scale 2.5 gives 1000 x 500. The old texture is released before the camera
        /// targets the new one.
        /// </summary>
        public async void UpdateDimensions(RectTransform rectTransformDimensions, Action updateComplete)
        {
            if (_renderTexture != null)
            {
                _renderTexture.Release();
            }
            
            var width = (int)(rectTransformDimensions.rect.width * _rootCanvas.scaleFactor);
            var height = (int)(rectTransformDimensions.rect.height * _rootCanvas.scaleFactor);
            _renderTexture = new RenderTexture(width, height, 16, RenderTextureFormat.ARGB32);
            _renderTexture.Create();
            _camera.forceIntoRenderTexture = true;
            _camera.targetTexture = _renderTexture;
         
            // After the first update the anchor is scaled and sized from the canvas rect, and
            // updateComplete runs only after a second update.
            await new WaitForUpdate();
            _vectrosityReferencePackage.anchorRectTransform.localScale = rectTransformDimensions.localScale;
            _vectrosityReferencePackage.anchorRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _canvasRectTransform.sizeDelta.x);
            _vectrosityReferencePackage.anchorRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _canvasRectTransform.sizeDelta.y);

            await new WaitForUpdate();
            updateComplete.Invoke();
        }

        /// <summary>
        /// Size is rect size times lossyScale, and the origin is the position minus half that size.
        /// For example, a 100 x 50 rect at scale 2 placed at (500, 300) gives origin (400, 250) and
        /// size 200 x 100.
        /// </summary>
        public static Rect RectTransformToScreenSpace(RectTransform transform)
        {
            var size = Vector2.Scale(transform.rect.size, transform.lossyScale);
            return new Rect(transform.position - (Vector3)(size*0.5f), size);
        }
    }
}
