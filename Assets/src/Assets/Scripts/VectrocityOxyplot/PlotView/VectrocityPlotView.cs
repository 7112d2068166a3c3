/*
 * Unity component that acts as an OxyPlot plot view, drawing the attached PlotModel through a
 * VectrocityRenderContext sized to anchorRectTransform. Changes come in through InvalidatePlot,
 * which clears the render context and sets a flag; Update also calls it when the rect's whole-unit
 * size changes. LateUpdate then renders at most once per frame, and only while the flag is set,
 * running the model update, render, batch transform and draw steps in that order. Start must run
 * before the first render, because it creates the render context. Input reaches the plot through
 * the controller returned by ActualController.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Graph.OxyPlotVectorcityRenderContext;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;

using OxyPlot;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Assets.Scripts.VectrocityOxyplot.PlotView
{
    public class VectrocityPlotView : MonoBehaviour, IPlotView
    {
        /// <summary>
        /// Last seen rect size, truncated to whole units; it starts at zero, so the first Update
        /// with a non-empty rect invalidates the plot.
        /// </summary>
        private Vector2 _dimensions = new Vector2(0,0);
        private Assets.Scripts.Graph.VectrocityOxyplot.PlotView.VectrocityInfoPanel.VectrocityInfoPanel _infoPanel;
        private bool _inputEnabled;
        
        private readonly object invalidateLock = new object();
        private readonly object modelLock = new object();
        private readonly object renderingLock = new object();

        /// <summary>
        /// The model this view is attached to, kept so OnModelChanged can detach it before
        /// attaching a replacement.
        /// </summary>
        [NonSerialized]
        private PlotModel currentModel;



        private PlotModel model;
        /// <summary>
        /// Starts true, so the first render refreshes the data. InvalidatePlot ORs into it, so
        /// InvalidatePlot(true) followed by InvalidatePlot(false) before LateUpdate still updates
        /// the data.
        /// </summary>
        private bool updateDataFlag = true;
        
        private bool isModelInvalidated;

        private const string OxyPlotCategory = "OxyPlot";
        
        private VectrocityRenderContext renderContext;
        private IPlotController defaultController;
        private Rect zoomRectangle = Rect.zero;

        private bool setUpClippingRect;
        public VectrosityReferencePackage VectrosityReferencePackage;
        public RectTransform anchorRectTransform;
        public Selectable InputHandlingSelectable;

        public void Start()
        {
            _infoPanel = GetComponent<Assets.Scripts.Graph.VectrocityOxyplot.PlotView.VectrocityInfoPanel.VectrocityInfoPanel>();
            renderContext = new VectrocityRenderContext();
            renderContext.Initialize(VectrosityReferencePackage);
            // Unity-wide setting: touches no longer raise mouse events, so touch and mouse input
            // arrive separately.
            Input.simulateMouseWithTouches = false;
        }

        public void Update()
        {
            // The check runs before the new size is stored, so it compares against the previous
            // frame; with the int casts, a width change from 300.2 to 300.8 does not count.
            if (DimensionsChanged)
            {
                InvalidatePlot();
            }
            _dimensions.x = (int) anchorRectTransform.rect.width;
            _dimensions.y = (int) anchorRectTransform.rect.height;
        }

        public void LateUpdate()
        {
            // LateUpdate runs after every Update, so invalidations made earlier in the frame are
            // drawn in that same frame.
            if (isActiveAndEnabled)
            {
                DoRender();
            }
        }

        public void OnEnable()
        {
            InvalidatePlot();
        }
        
        public async void SetMobileFullScreenMode()
        {
            // Touch-down pans and zooms, and the mouse wheel zooms.
            ActualController.BindTouchDown(PlotCommands.PanZoomByTouch);
            ActualController.BindMouseWheel(PlotCommands.ZoomWheel);
            EnableInput(true);
            HideTracker();
            // The plot is invalidated only after the end-of-frame wait, so the redraw happens in a
            // later frame's LateUpdate.
            await new WaitForEndOfFrame();
            InvalidatePlot();
        }
        
        public async void ExitMobileFullScreenMode()
        {
            // Binding null replaces the touch and wheel commands set by SetMobileFullScreenMode;
            // input stays enabled.
            ActualController.BindTouchDown(null);
            ActualController.BindMouseWheel(null);
            EnableInput(true);
            HideTracker();
            await new WaitForEndOfFrame();
            InvalidatePlot();
        }

        private bool DimensionsChanged
        {
            get { return !((int) _dimensions.x == (int) anchorRectTransform.rect.width
                           && (int) _dimensions.y == (int) anchorRectTransform.rect.height); }
        }

        private bool IsSelected()
        {
            // With no selectable or no EventSystem the view counts as selected, so keyboard input
            // is not blocked.
            if (InputHandlingSelectable == null)
                return true;
            if (EventSystem.current == null)
                return true;
            return EventSystem.current.currentSelectedGameObject == InputHandlingSelectable.gameObject;
        }

        public bool CanRenderUserInput()
        {
            return gameObject.activeInHierarchy && _inputEnabled && IsSelected();
        }
        
        public void EnableInput(bool isEnabled)
        {
            _inputEnabled = isEnabled;
        }

        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
            _infoPanel.ShowTracker(model, trackerHitResult);
        }

        public void HideTracker()
        {
            _infoPanel.HideTracker();
        }

        public void RefreshTracker()
        {
            // The mouse position is mapped into the plot's space and handed to the controller as
            // if the pointer had just entered.
            OxyMouseEventArgs mouseEventArgs = new OxyMouseEventArgs
            {
                Position = Input.mousePosition.ToScreenPoint(anchorRectTransform, VectrosityReferencePackage.ScreenSpaceCamera)
            };
            ActualController.HandleMouseEnter(this, mouseEventArgs);
            // Passing false redraws without requesting a data update.
            InvalidatePlot(false);
        }

        public void InvalidatePlot(bool updateData = true)
        {
            lock (invalidateLock)
            {
                // renderContext is null until Start runs, hence the null-conditional call.
                renderContext?.Clear();
                isModelInvalidated = true;
                updateDataFlag |= updateData;
            }
        }

        public void SetModel(PlotModel newModel)
        {
            // The decorator reads both heights each time OxyPlot invokes it, not when SetModel
            // runs.
            newModel.RenderingDecorator = rc2 =>
                new UnityRenderingDecorator(rc2, 
                    VectrosityReferencePackage.anchorRectTransform.rect.height, 
                    VectrosityReferencePackage.Mask.GetComponent<Mask>().rectTransform.rect.height);
            Model = newModel;
            setUpClippingRect = true;
            // This is set even when the same model is passed again and the Model setter skips
            // OnModelChanged, so the plot still redraws.
            isModelInvalidated = true;
        }

        [Browsable(false)]
        [DefaultValue(null)]
        [Category(OxyPlotCategory)]
        public PlotModel Model
        {
            get { return model; }

            set
            {
                // Reference comparison: assigning the current model again does not detach and
                // reattach it.
                if (model != value)
                {
                    model = value;
                    OnModelChanged();
                }
            }
        }


        public void OnModelChanged()
        {
            lock (modelLock)
            {
                // The old model drops this view before the new one is attached.
                if (currentModel != null)
                {
                    ((IPlotModel)currentModel).AttachPlotView(null);
                    currentModel = null;
                }

                if (Model != null)
                {
                    ((IPlotModel)Model).AttachPlotView(this);
                    currentModel = Model;
                }
            }
            InvalidatePlot();
        }

        Model IView.ActualModel
        {
            get { return Model; }
        }

        public PlotModel ActualModel
        {
            get { return Model; }
        }
        
        IController IView.ActualController
        {
            get { return ActualController; }
        }
        
        public OxyRect ClientArea
        {
            // Unity rect y grows upward, so yMax is passed as the OxyRect top.
            get { return new OxyRect(anchorRectTransform.rect.xMin, anchorRectTransform.rect.yMax, anchorRectTransform.rect.width, anchorRectTransform.rect.height); }
        }
        
        [Browsable(false)]
        [DefaultValue(null)]
        [Category(OxyPlotCategory)]
        public IPlotController Controller { get; set; }


        public IPlotController ActualController
        {
            // An assigned Controller wins; otherwise a CombinedPlotController is created on first
            // use and kept for later calls.
            get { return Controller ?? defaultController ?? (defaultController = new CombinedPlotController()); }
        }

        public void DoRender()
        {
            try
            {
                lock (invalidateLock)
                {
                    // The flag is cleared before the null-model check, so an invalidation with no
                    // model is consumed and not retried.
                    if (!isModelInvalidated) return;
                    isModelInvalidated = false;
                    if (model == null) return;
                    UpdateOxyPlotRender();
                }
            }
            catch (Exception e)
            {
                // Errors are logged instead of leaving LateUpdate; the flag is already cleared, so
                // a failed render waits for the next invalidation.
                StackTrace st = new StackTrace(e);
                LogManager.Trace($"VectrocityPlotView.DoRender: {e}\n{st}", LogManager.LOGLEVEL.ERROR);
            }
        }
        
        private void UpdateOxyPlotRender()
        {
            ((IPlotModel)model).Update(updateDataFlag);
            ((IPlotModel)model).Render(renderContext, anchorRectTransform.rect.width, anchorRectTransform.rect.height);
            // This runs after the model's Update and Render have filled the context; the batches
            // are transformed first, then drawn.
            renderContext.UpdateBatchTransforms();
            renderContext.DrawBatches();
            // Cleared only after drawing, so a frame that throws keeps the data-update request for
            // the next render.
            updateDataFlag = false;
            ResetMaskRender();
            // Any error text the context collected is logged after each render.
            if (!string.IsNullOrEmpty(renderContext.Error))
            {
                LogManager.Trace(renderContext.Error, LogManager.LOGLEVEL.ERROR);
            }
        }

        //        Hack to try to get Mask to render masks again
        private void ResetMaskRender()
        {
            // Turning the Mask off and on again makes Unity rerun its disable and enable handling
            // on that mask.
            var maskComponent = VectrosityReferencePackage.Mask.GetComponent<Mask>();
            maskComponent.enabled = false;
            maskComponent.enabled = true;
        }

        public void SetClipboardText(string text)
        {
            Debug.LogError("Set Clipboard Text!");
        }

        public void SetCursorType(CursorType cursorType)
        {
    
        }

        public void HideZoomRectangle()
        {
            Debug.LogError("Hide Zoom Rectangle!");
        }
        
        public void ShowZoomRectangle(OxyRect rectangle)
        {
            Debug.LogError("Show Zoom Rectangle!");
        }
    }
}
