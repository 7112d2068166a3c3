/*
 * Builds an EZObjectPools pool of Vectrosity lines that all draw onto one given canvas. The pool
 * uses a line's active flag as its free marker: a line with active false can be handed out, and
 * enabling it sets active back to true.
 */
using EZObjectPools;
using UnityEngine;
using Vectrosity;

namespace Assets.Scripts.Source.OxyPlot.Rendering.RenderContext
{
    public static class VectorLineObjectPoolFactory
    {
        public static GenericObjectPool<VectorLine> CreateObjectPool(Canvas canvas, int size, bool autoResize)
        {
            // The canvas is captured by the lambda, so every line the pool creates later is
            // attached to that same canvas.
            GenericObjectPool<VectorLine> objectPool = GenericObjectPool<VectorLine>.CreateObjectPool(
                () => CreateObjectFunc(canvas), 
                EnableObjectFunc, 
                IsDisabledObjectFunc, 
                DestroyObjectFunc, 
                "Vectrocity Line Pool", 
                size, 
                autoResize,
                true,
                false
                );
            return objectPool;
        }

        private static bool DestroyObjectFunc(VectorLine vectorLine)
        {
            return true;
        }

        private static bool IsDisabledObjectFunc(VectorLine vectorLine)
        {
            return !vectorLine.active;
        }

        private static bool EnableObjectFunc(VectorLine vectorLine)
        {
            vectorLine.active = true;
            return vectorLine.active;
        }

        private static VectorLine CreateObjectFunc(Canvas canvas)
        {
            // A new line starts with no points, width 1, continuous type and welded joins.
            var vectorLine = new VectorLine("Pooled Line", new System.Collections.Generic.List<Vector2>(), 1.0f, LineType.Continuous, Joins.Weld);
            vectorLine.SetCanvas(canvas, false);
            return vectorLine;
        }
    }
}
