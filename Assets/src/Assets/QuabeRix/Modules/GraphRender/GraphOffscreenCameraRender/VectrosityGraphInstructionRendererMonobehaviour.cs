/*
 * Renders OxyPlot plot models into target render textures, one at a time, through an offscreen
 * camera. Render calls append to a queue in which each renderId appears at most once, and a single
 * coroutine drains that queue. For each entry the coroutine builds an instruction package at the
 * texture's size, points the camera at the texture, sizes the Vectrosity anchor to the canvas,
 * draws, waits a frame and invokes the entry's callback. Init must run first, since it creates the
 * renderer and instruction factory that the queue uses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.Renderers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails;
using OxyPlot;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender
{
    using VectrosityRenderInstructionPackage = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels.VectrosityRenderInstructionPackage;
    using VectrosityRenderInstructionPackageUtils = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails.VectrosityRenderInstructionPackageUtils;
    public class VectrosityGraphInstructionRendererMonobehaviour : MonoBehaviour
    {
        private VectrosityInstructionPackageRenderer _vectrosityInstructionPackageRenderer;
        private VectrosityRenderInstructionFactory _vectrosityRenderInstructionFactory;

        /// <summary>
        /// Pending renders as (renderId, plot, target texture, completion callback). Index 0 is
        /// processed next, and Render keeps the renderIds unique.
        /// </summary>
        private readonly List<(string, PlotModel, Texture, Action)> _queueList = new List<(string, PlotModel, Texture, Action)>();

        [Header("Dimensional sizing")]

        [SerializeField]
        private Camera _camera;

        [SerializeField]
        private Canvas _rootCanvas;

        [SerializeField]
        private RectTransform _canvasRectTransform;

        [SerializeField]
        private Transform _scalarTransform;

        [Header("Vectrosity render object references")]
        [SerializeField]
        private VectrosityReferencePackage _vectrosityReferencePackage;

        [SerializeField]
        private RenderTexture _onHoldRenderTexture;

        [Header("Background colour image")]
        [SerializeField]
        private Image _background;

        public void Init()
        {
            // Returning when the renderer already exists makes repeated Init calls do nothing, so
            // the factory and its package are built only once.
            if (_vectrosityInstructionPackageRenderer != null) return;
            WarmDimensions();
            _vectrosityInstructionPackageRenderer = new VectrosityInstructionPackageRenderer(_vectrosityReferencePackage);
            _vectrosityRenderInstructionFactory = new VectrosityRenderInstructionFactory(VectrosityRenderInstructionPackageUtils.Create(1000, 1000, 100));
        }

        private void WarmDimensions()
        {
            // The rect's width and height only decide whether an update runs; UpdateDimensions
            // takes the actual size from _canvasRectTransform.sizeDelta.
            UpdateDimensions(_canvasRectTransform.GetComponent<RectTransform>(), () => { });
        }

        /// <summary>
        /// Draws a package immediately, bypassing the queue and leaving the background colour and
        /// camera target unchanged.
        /// </summary>
        public void Render(VectrosityRenderInstructionPackage instructionPackage)
        {
            _vectrosityInstructionPackageRenderer.RenderInstructionPackage(instructionPackage);
        }

        /// <summary>
        /// Can render straight to RenderTexture. Only reason for using path.
        /// </summary>
        public void Render(string renderId, PlotModel plotModel, Texture targetTexture)
        {
            Render(renderId, plotModel, targetTexture, null);
        }

        public void Render(string renderId, PlotModel plotModel, Texture targetTexture, Action callback)
        {
            // A null target is logged and dropped without invoking the callback.
            if (targetTexture == null)
            {
                LogManager.Trace("VectrosityRenderThing.Render: No targetTexture");
                return;
            }

            int index = _queueList.FindIndex(tuple => tuple.Item1 == renderId);
            if (index != -1) // WARNING: any render with same renderId will erase earlier queued render — only one render will show (last one) 
            {
                LogManager.Trace($"Index exists, removing extra one... {renderId} {index}", LogManager.LOGLEVEL.WARNING);
                _queueList.RemoveAt(index);
            }

            // The new entry goes to the end, so replacing a queued renderId also moves it behind
            // the others. For example, a queue of A, B plus a new A becomes B, A.
            _queueList.Add((renderId, plotModel, targetTexture, callback));

            // Only one draining coroutine runs at a time. It clears _queueCoroutine when the list
            // empties, so the next Render starts a new one.
            if (_queueCoroutine == null)
            {
                _queueCoroutine = StartCoroutine(RenderQueueProcessList());
            }
        }

        private Coroutine _queueCoroutine;
        /// <summary>
        /// Canvas scale factor recorded at the last dimension update. A change of 0.1 or more
        /// forces another update.
        /// </summary>
        private float _lastScaleFactor;

        /// <summary>
        /// Takes entries first in first out; the target is cast to RenderTexture, and an entry whose
        /// texture is of another type, or whose package fails to generate, is logged and skipped.
        /// </summary>
        private IEnumerator RenderQueueProcessList()
        {
            // The list is read again on each pass, so entries added or removed while the coroutine
            // yields are picked up.
            while (_queueList.Count > 0)
            {
                (_, PlotModel plotModel, Texture targetTexture, Action completeCallbackAction) = _queueList[0];

                // The entry is removed before any yield. While it is being drawn,
                // IsRenderTextureInQueue reports false and RemoveQueueByRenderTexture cannot
                // cancel it.
                _queueList.RemoveAt(0);
                RenderTexture renderTexture;
                VectrosityRenderInstructionPackage instructionPackage;
                try
                {
                    // A target that is not a RenderTexture makes the cast throw, and the catch
                    // skips the entry without invoking its callback.
                    renderTexture = (RenderTexture)targetTexture;
                    instructionPackage = _vectrosityRenderInstructionFactory.GenerateInstructionPackage(plotModel, targetTexture.width, targetTexture.height);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    continue;
                }
                _background.color = instructionPackage.BackgroundColour;

                // A package that carries an error is still drawn after the error is logged.
                if (!string.IsNullOrEmpty(instructionPackage.Error))
                {
                    Debug.LogError(instructionPackage.Error);
                }
                // The camera is pointed at this entry's texture, and one frame passes before
                // resizing and drawing.
                _camera.targetTexture = renderTexture;
                yield return null;

                // This overload skips the size check, so the anchor is resized for every entry,
                // using the canvas size rather than the package size. The resize happens within
                // the call, and a Unity coroutine treats the yielded Task as a one-frame wait, so
                // the pair resizes twice one frame apart.
                yield return UpdateDimensions(instructionPackage.Width, instructionPackage.Height);
                yield return UpdateDimensions(instructionPackage.Width, instructionPackage.Height);

                _vectrosityInstructionPackageRenderer.RenderInstructionPackage(instructionPackage);

                // One frame passes after drawing before the completion callback runs.
                yield return null;

                completeCallbackAction?.Invoke();
            }
            _queueCoroutine = null;
        }

        /// <summary>
        /// Returns false only when the camera already targets a texture of the truncated width and
        /// height and the scale factor is within 0.1 of the last one recorded. For example, 512.7 ×
        /// 300 against a 512×300 target, with scale 2.05 against 2.0, needs no update. A
        /// nonpositive size is logged but still compared.
        /// </summary>
        public bool WillRequireDimensionUpdateCheck(float width, float height)
        {
            if (width <= 0 || height <= 0)
            {
                LogManager.Trace($"VectrosityGraphInstructionRenderer.WillRequireDimensionUpdateCheck: Unable to update Width[{width}] Height[{height}]", LogManager.LOGLEVEL.WARNING);
            }

            int newWidth = (int)width;
            int newHeight = (int)height;
            if (_camera.targetTexture != null && _camera.targetTexture.width == newWidth && _camera.targetTexture.height == newHeight && Math.Abs(_rootCanvas.scaleFactor - _lastScaleFactor) < 0.1f)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the anchor rect's width and height as UpdateDimensions last set them, in the
        /// anchor's local units before its scale is applied.
        /// </summary>
        public Vector2 GetDimensions()
        {
            var height = _vectrosityReferencePackage.anchorRectTransform.rect.height;
            var width = _vectrosityReferencePackage.anchorRectTransform.rect.width;
            _ = _vectrosityReferencePackage.Mask.GetComponent<Mask>().rectTransform.rect.height;

            return new Vector2(width, height);
        }

        public void UpdateDimensions(RectTransform rectTransformDimensions, Action updateComplete)
        {
            UpdateDimensions(rectTransformDimensions.rect.width, rectTransformDimensions.rect.height, updateComplete);
        }

        /// <summary>
        /// When no update is needed this returns early and never invokes updateComplete. Otherwise
        /// it calls back after the one-frame wait.
        /// </summary>
        public async void UpdateDimensions(float width, float height, Action updateComplete)
        {
            if (!WillRequireDimensionUpdateCheck(width, height))
            {
                return;
            }

            await UpdateDimensions(width, height);

            updateComplete();
        }

        /// <summary>
        /// Scales the anchor by the inverse of the canvas scale factor and sizes it to the canvas
        /// sizeDelta; at scale 2, for example, the anchor gets localScale 0.5. The width and height
        /// arguments only trigger the warning and do not set the size.
        /// </summary>
        public async Task UpdateDimensions(float width, float height)
        {
            if (width <= 0 || height <= 0)
            {
                LogManager.Trace($"VectrosityGraphInstructionRenderer.UpdateDimensions: Unable to update Width[{width}] Height[{height}]", LogManager.LOGLEVEL.WARNING);
            }

            var cachedScale = 1 / _rootCanvas.scaleFactor;
            _lastScaleFactor = _rootCanvas.scaleFactor;
            _vectrosityReferencePackage.anchorRectTransform.localScale = Vector3.one * cachedScale;
            _vectrosityReferencePackage.anchorRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _canvasRectTransform.sizeDelta.x);
            _vectrosityReferencePackage.anchorRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _canvasRectTransform.sizeDelta.y);

            // The UI layout needs a frame before the resized rects are stable.
            await new WaitForUpdate();
        }

        /// <summary>
        /// Removes only the first queued entry that holds this exact texture object. The entry
        /// already taken by the coroutine is not affected.
        /// </summary>
        public void RemoveQueueByRenderTexture(Texture targetTexture)
        {
            int index = _queueList.FindIndex(x => x.Item3 == targetTexture);
            if (index >= 0)
                _queueList.RemoveAt(index);
        }

        /// <summary>
        /// Matches by object reference and covers only entries still waiting, not the one being
        /// drawn.
        /// </summary>
        public bool IsRenderTextureInQueue(Texture targetTexture)
        {
            return _queueList.FindIndex(x => x.Item3 == targetTexture) >= 0;
        }
    }
}
