/*
 * Builds a render instruction package for one dive's graph. Init must run first: it creates a
 * collector over the local cache and an instruction factory over the given pool.
 * GenerateInstructions then loads the dive log and samples by id, builds an OxyPlot plot model
 * from them with the enabled series and style, and attaches a Unity rendering decorator. It passes
 * that model with the target width and height to the instruction factory.
 */
using System.Collections.Generic;
using Assets.Scripts.Persistence.LocalCache;
using Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.GraphOffscreenCameraRender;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails;
using Assets.QuabeRix.Modules.Graphs.GraphCore.Style;
using DiveLogModels;
using OxyPlot;

namespace Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender
{
    using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender;
    using VectrosityRenderInstructionPackage = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels.VectrosityRenderInstructionPackage;
    using OffscreenPlotModelWithDataGenerator = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.GraphOffscreenCameraRender.OffscreenPlotModelWithDataGenerator;
    using UnityRenderingDecorator = Assets.Scripts.Graph.OxyPlotVectorcityRenderContext.UnityRenderingDecorator;
    /// <summary>
    /// Keeps no per-call state besides the two helpers made in Init, so one instance can serve
    /// repeated GenerateInstructions calls.
    /// </summary>
    public class DiveLogGraphVectrosityInstructionFactory
    {
        /// <summary>
        /// Null until Init runs, so calling GenerateInstructions first fails on this field.
        /// </summary>
        private GraphRawDiveLogDataCollector _graphRawDiveLogDataCollector;

        /// <summary>
        /// Built over the pool passed to Init; turns a finished plot model into the returned
        /// package.
        /// </summary>
        private VectrosityRenderInstructionFactory _vectrosityRenderInstructionFactory;

        /// <summary>
        /// Calling Init again replaces both helpers, so later calls use the new cache and pool.
        /// </summary>
        public void Init(ILocalCache localCache, ObjectPool<VectrosityRenderInstructionPackage> pool)
        {
            _graphRawDiveLogDataCollector = new GraphRawDiveLogDataCollector(localCache);
            _vectrosityRenderInstructionFactory = new VectrosityRenderInstructionFactory(pool);
        }

        /// <summary>
        /// Returns null, after logging an error, when the dive log or its samples cannot be
        /// collected.
        /// </summary>
        public VectrosityRenderInstructionPackage GenerateInstructions(string diveId, float width, float height, BitFlags<GraphSeriesType> seriesEnabledFlags, GraphStyleModel graphStyleModel)
        {
            // Collect reports failure through its return value; on failure the method stops before
            // any plot work.
            if (!_graphRawDiveLogDataCollector.Collect(diveId, out var diveLog, out List<DiveLogSample> diveLogSamples))
            {
                UnityEngine.Debug.LogError("GenerateInstructionSet: Could not load dive log (id=" + diveId + ")");
                return null;
            }

            // Generate the plot model.
            var plotModel = OffscreenPlotModelWithDataGenerator.GetPlotModelWithData(diveLog, diveLogSamples, seriesEnabledFlags, graphStyleModel);
            // The decorator is given height for both of its size arguments, not width and height.
            plotModel.RenderingDecorator = rc2 => new UnityRenderingDecorator(rc2, height, height);

            // Width and height here set the rendered package size; the plot model itself carries
            // no size.
            return _vectrosityRenderInstructionFactory.GenerateInstructionPackage(plotModel, width, height);
        }
    }
}
