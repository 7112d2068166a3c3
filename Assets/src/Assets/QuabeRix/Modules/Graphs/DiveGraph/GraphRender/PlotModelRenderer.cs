using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.Renderers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using CalraTo;
using System;
using System.Diagnostics;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender
{
    /// <summary>
    /// Owns the current PlotModel and turns it into Vectrosity draw calls through the instruction
    /// factory and the package renderer. Init must run before SetModel or RenderGraph.
    /// </summary>
    public class PlotModelRenderer : MonoBehaviour
    {
        [SerializeField] private VectrosityReferencePackage _vectrosityReferencePackage;
        private readonly object invalidateLock = new object();

        private readonly object modelLock = new object();

        private VectrosityRenderInstructionFactory _vectrosityRenderInstructionFactory;
        private VectrosityInstructionPackageRenderer _vectrosityInstructionPackageRenderer;
        private PlotModel _plotModel;

        // Responsible for composing a list of Render Instructions based on OxyPlot's Series.
        // Responsible for rendering the list of RenderInstructions via AbstractRenderer
        private RectTransform _maskRect;
        private bool _renderNextWithAnimation;
        private bool _preventUserGraphInteraction;

        public void Init(bool preventUserGraphInteraction)
        {
            _preventUserGraphInteraction = preventUserGraphInteraction;
            _maskRect = _vectrosityReferencePackage.Mask.GetComponent<RectTransform>();
            _vectrosityRenderInstructionFactory = new VectrosityRenderInstructionFactory();
            _vectrosityInstructionPackageRenderer = new VectrosityInstructionPackageRenderer(_vectrosityReferencePackage);
        }

        /// <summary>
        /// The decorator is set before the same-model check, so it is reapplied even when the model
        /// does not change.
        /// </summary>
        public void SetModel(PlotModel newPlotModel)
        {
            // The Unity canvas is flipped (y = zero means bottom of the canvas), so we need to apply
            // a decorating class around OxyPlot's rendering context to flip the point.
            // e.g. so that the UnityRenderingDecorator will flip the points about being within the mask rect.
            newPlotModel.RenderingDecorator = rc2 => new UnityRenderingDecorator(rc2, _vectrosityReferencePackage.GraphDisplayRect.rect.height, _maskRect.rect.height);
            // The animation preference is read on every SetModel call. Only the next render
            // consumes it.
            _renderNextWithAnimation = GraphPreferences.GetGraphAnimationPreference();
            lock (modelLock)
            {
                // Setting the same model again leaves the flag set but does not redraw, so the
                // animation plays on the next redraw instead.
                if (_plotModel == newPlotModel)
                {
                    return;
                }
                _plotModel = newPlotModel;
                RenderGraph();
            }
        }

        /// <summary>
        /// Errors are logged and swallowed, so a failed frame leaves the previous drawing in place
        /// instead of throwing out of Update or input handlers.
        /// </summary>
        public void RenderGraph()
        {
            try
            {
                lock (invalidateLock)
                {
                    if (_plotModel == null)
                    {
                        return;
                    }

                    ((IPlotModel)_plotModel).Update( updateData: true);
                    RenderGraphWithInstructions();
                }
            } catch (Exception ex)
            {
                var trace = new StackTrace(ex);
                LogManager.Trace(string.Format("GraphPlotViewController.DoRender: {0}\n{1}", ex, trace), LogManager.LOGLEVEL.Error);
            }
            
        }

        /// <summary>
        /// Render using render instructions to draw each line segment required, and mask for any series outside of the graph view.
        /// A line segment is chopped into pieces based on where it satisfies any conditions e.g. fonts or colour streaming, switching
        /// points for waypoints, and mode crossings.
        /// </summary>
        private void RenderGraphWithInstructions()
        {
            // Perform all calculations
            var renderInstructionPackage = _vectrosityRenderInstructionFactory.GenerateInstructionPackage(
                _plotModel,
                _vectrosityReferencePackage.GraphDisplayRect.rect.width,
                _vectrosityReferencePackage.GraphDisplayRect.rect.height
            );

            renderInstructionPackage.IsUserInteractable = !_preventUserGraphInteraction;
            renderInstructionPackage.RenderWithAnimation = _renderNextWithAnimation;
            // Animation plays once per SetModel. Pans, zooms and resizes redraw without it.
            _renderNextWithAnimation = false;

            //  Render the graph
            _vectrosityInstructionPackageRenderer.RenderInstructionPackage(renderInstructionPackage);
        }
    }
}
