/*
 * Builds an EZObjectPools pool of Vectrosity lines, where each line's active flag records whether
 * it is free. The pool creates lines on one shared canvas and marks a line as in use by activating
 * it. Any inactive line counts as free.
 */
using System.Collections.Generic;
using Vectrosity;
using EZObjectPools;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.Renderers
{
    public static class VectorLineObjectPoolFactory
    {
        public static GenericObjectPool<VectorLine> CreateObjectPool(Canvas canvas, int size, bool autoResize)
        {
            // The lambda captures canvas, so every line this pool creates is attached to that same
            // canvas.
            return GenericObjectPool<VectorLine>.CreateObjectPool(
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
        }

        private static bool DestroyObjectFunc(VectorLine vectorLine)
        {
            // Destruction does no work on the line and only reports success.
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
            var vectorLine = new VectorLine("Pooled Line", new List<Vector2>(), 1.0f, LineType.Continuous, Joins.Weld);
            // Each newly created line sets the canvas render mode to ScreenSpaceCamera again
            // before attaching to it.
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            vectorLine.SetCanvas(canvas, false);

            return vectorLine;
        }
    }
}
