/*
 * Renders a dive's graph into a RenderTexture for a feed card, reusing cached textures and
 * cancelling older requests for the same card. RenderGraphToCardTask checks the texture cache
 * first. It then cancels any pending source for the card and stores a new one under
 * cancelDictLock. A background task collects the dive data, waits for updates, settles the card's
 * graph size, builds a plot model and hands it to the Vectrosity renderer. The renderer's
 * completion callback caches the texture. Init must run first, because it supplies the renderer
 * and the data collector.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.DiveLog.DataModel;
using Assets.Scripts.FileFormats.Import.DiveLogParser.Utility;
using Assets.Scripts.Persistence.LocalCache;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using Assets.QuabeRix.Modules.CardFeedDiveLogs.View;
using Assets.QuabeRix.Modules.Graph.Models;
using GraphSeriesType = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphModels.GraphSeriesType;
using Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.GraphOffscreenCameraRender;
using UnityEngine;
using UnityRenderingDecorator = Assets.Scripts.Graph.OxyPlotVectorcityRenderContext.UnityRenderingDecorator;
using GraphStyleModel = Assets.QuabeRix.Modules.Graphs.GraphCore.Style.GraphStyleModel;

namespace Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender
{
    public class GraphDiveLogImageHelper
    {
        /// <summary>
        /// Outcome passed to the completion callback: Complete after a fresh render,
        /// AlreadyRendered on a cache hit, and NoGraphAvailable when collection fails or yields no
        /// records.
        /// </summary>
        public enum RenderRequestResult
        {
            Complete,
            AlreadyRendered,
            NoGraphAvailable,
        }

        [SerializeField] private VectrosityGraphInstructionRendererMonobehaviour _vectrosityUnityRenderer;
        /// <summary>
        /// Holds the latest pending request for each card, and a newer request for the same card
        /// cancels and replaces the entry. Every access takes cancelDictLock, because the
        /// background task and its continuation also edit this dictionary.
        /// </summary>
        private readonly Dictionary<DiveFeedGraphComponent, CancellationTokenSource> _cardTargetCancelDict = new();
        private readonly RenderGraphTextureCache _renderGraphTextureCache = new(20);
        
        private GraphRawDiveLogDataCollector _graphRawDiveLogDataCollector;
        public object cancelDictLock = 1;
        
        /// <summary>
        /// Must be called before RenderGraphToCardTask, which uses both fields without checking
        /// them.
        /// </summary>
        public void Init(ILocalCache localCache, VectrosityGraphInstructionRendererMonobehaviour renderPipeline)
        {
            _vectrosityUnityRenderer = renderPipeline;
            _graphRawDiveLogDataCollector = new GraphRawDiveLogDataCollector(localCache);
        }

        /// <summary>
        /// Returns at once, and the result arrives through completeCallbackAction, which may be
        /// null. The cache lookup is keyed by dive id and the truncated size, so a 300.7 x 150.2
        /// request looks up 300 x 150.
        /// </summary>
        public void RenderGraphToCardTask(string diveId,DiveFeedGraphComponent diveCard, Graphs.DiveGraph.GraphRender.BitFlags<GraphSeriesType> seriesEnabledFlags, GraphStyleModel graphStyleModel, float width, float height, Action<string, Texture, RenderRequestResult> completeCallbackAction = null)
        {
            if (_renderGraphTextureCache.TryGetValue(diveId, (int)width, (int)height, out var renderTexture))
            {
                completeCallbackAction?.Invoke(diveId, renderTexture, RenderRequestResult.AlreadyRendered);
                return;
            }
         
            // Cancels the card's earlier request so that its task stops before rendering.
            lock (cancelDictLock)
            {
                if (_cardTargetCancelDict.ContainsKey(diveCard))
                {
                    _cardTargetCancelDict[diveCard].Cancel();
                }
            }
           
            var cts = new CancellationTokenSource();
            
            lock (cancelDictLock)
            {
                _cardTargetCancelDict[diveCard] = cts;
            }
            
            Task.Run(async () =>
            {
                var (success, diveLogData, diveLogRecords) = await _graphRawDiveLogDataCollector.CollectAsync(diveId, cts);

                // Failed or empty collection cancels this request. Its entry is removed only if it
                // still belongs to this request, so a newer request for the card keeps its source.
                if (!success || diveLogRecords == null || diveLogRecords.Count <= 0)
                {
                    lock (cancelDictLock)
                    {
                        cts.Cancel();
                        if (_cardTargetCancelDict.TryGetValue(diveCard, out var current) && current == cts)
                        {
                            _cardTargetCancelDict.Remove(diveCard);
                        }
                    }
                    
                    await new WaitForUpdate();
                    completeCallbackAction?.Invoke(diveId, renderTexture, RenderRequestResult.NoGraphAvailable);
                    return;
                }

                // A newer request for the same card cancelled this one during collection, so stop
                // without a callback and let only the newest result reach the card.
                if (cts.Token.IsCancellationRequested)
                {
                    return;
                }
                
                // Once the entry is gone, a later call finds nothing to cancel, so this render
                // runs to the end.
                lock (cancelDictLock)
                {
                    _cardTargetCancelDict.Remove(diveCard);
                }
              
                await new WaitForUpdate();

                // wait for full update so at the end of the frame the canvas is ready.

                await new WaitForUpdate();
           
                // The size falls back in order: the card's stored size, then the requested size,
                // then the image's RectTransform. For example, stored x 0 and requested width 0
                // leaves x at 0, so a 320.6-wide rect gives width 320. If that is also 0, the
                // error below ends the task with no callback.
                if (diveCard.GraphDimensions.x <= 0)
                {
                    diveCard.GraphDimensions.x = width;
                    diveCard.GraphDimensions.y = height;
                }

                if (diveCard.GraphDimensions.x <= 0)
                {
                    var rt = diveCard.GraphImage.GetComponent<RectTransform>();
                    width = (int)rt.rect.width;
                    height = (int)rt.rect.height;
                    diveCard.GraphDimensions.x = width;
                    diveCard.GraphDimensions.y = height;
                }
               
                if (diveCard.GraphDimensions.x <= 0)
                {
                    LogManager.Trace($"Unable to create render texture due to ui dimensions [w{width}:h{height}]", LogManager.LOGLEVEL.ERROR);
                    return;
                }

                var targetTexture = new RenderTexture((int)diveCard.GraphDimensions.x, (int)diveCard.GraphDimensions.y, 24, RenderTextureFormat.ARGB32);
                targetTexture.Create();

                var plotModelWithData = OffscreenPlotModelWithDataGenerator.GetPlotModelWithData(diveLogData, diveLogRecords, seriesEnabledFlags, graphStyleModel);
                plotModelWithData.RenderingDecorator = rc2 => new UnityRenderingDecorator(rc2, height, height);
               
                // When the render completes, the texture is cached under the dive id alone and
                // reported as Complete.
                _vectrosityUnityRenderer.Render(diveId, plotModelWithData, targetTexture, () =>
                {
                    _renderGraphTextureCache.CacheRenderTexture($"{diveId}", targetTexture);
                    completeCallbackAction?.Invoke(diveId, targetTexture, RenderRequestResult.Complete);
                });
                
            }, cts.Token).GetAwaiter().OnCompleted(() =>
            {
                // Runs whichever way the task ends, including cancellation before it starts. It
                // removes the entry only if it still maps to this request, leaving a newer
                // request's source in place.
                cts.Dispose();
                
                // safe to remove if not done already
                lock (cancelDictLock)
                {
                    if (!_cardTargetCancelDict.TryGetValue(diveCard, out var current) || current != cts)
                    {
                        return;
                    }
               
                    _cardTargetCancelDict.Remove(diveCard);
                }
            });
        }
    }
}
