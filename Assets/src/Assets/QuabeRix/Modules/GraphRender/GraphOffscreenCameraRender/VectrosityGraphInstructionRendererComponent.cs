/*
 * Draws a prepared instruction package onto Vectrosity line objects and a background image, and
 * exposes a shared pool of reusable packages for callers. Init must run before Render, because it
 * builds both the pool and the renderer that Render uses.
 */
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuabeRix.Modules.GraphRender.GraphOffscreenCameraRender
{
    using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender;
    using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.Renderers;
    using VectrosityRenderInstructionPackage = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels.VectrosityRenderInstructionPackage;
    using VectrosityRenderInstructionPackageUtils = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails.VectrosityRenderInstructionPackageUtils;
    public class VectrosityGraphInstructionRendererComponent : MonoBehaviour
    {
        public ObjectPool<VectrosityRenderInstructionPackage> SharedInstructionPool { get; private set; }

        private VectrosityInstructionPackageRenderer _vectrosityInstructionPackageRenderer;

        [Header("Vectrosity render object references")]
        [SerializeField]
        private VectrosityReferencePackage _vectrosityReferencePackage;

        [Header("Background colour image")]
        [SerializeField]
        private Image _background;

        public float _scale = 1.000f;

        public void Init()
        {
            // Every package the pool creates comes from this lambda, so all of them share the same
            // Create arguments.
            SharedInstructionPool = new ObjectPool<VectrosityRenderInstructionPackage>
            (() => VectrosityRenderInstructionPackageUtils.Create(1000, 1000, 100));

            // The renderer is bound to the serialized reference package, so it draws into the line
            // objects assigned in the inspector.
            _vectrosityInstructionPackageRenderer = new VectrosityInstructionPackageRenderer(_vectrosityReferencePackage);
        }

        /// <summary>
        /// Sets the background colour from the package before the renderer draws its lines, so one
        /// call applies both.
        /// </summary>
        public void Render(VectrosityRenderInstructionPackage instructionPackage)
        {
            _background.color = instructionPackage.BackgroundColour;
            _vectrosityInstructionPackageRenderer.RenderInstructionPackage(instructionPackage);
        }
    }
}
