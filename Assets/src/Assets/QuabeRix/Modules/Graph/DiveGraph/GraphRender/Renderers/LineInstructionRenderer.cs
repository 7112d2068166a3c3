/*
 * Draws line instructions by taking VectorLine objects from a pool and copying each instruction's
 * type, width, points, joins and colour onto them. Each line gets its own material copy with mask
 * and dash settings, and the drawn line is moved under the first child of the mask object.
 * SetupLinePool has to run before ClearPool or DrawLine, since both use the pool it creates.
 * ClearPool only deactivates the pooled lines, and later draws fill them again.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.Renderers;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using EZObjectPools;
using Vectrosity;
using UnityEngine;
using VectorLineObjectPoolFactory = Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.Renderers.VectorLineObjectPoolFactory;
using VectrocityLineInstruction = Assets.QuabeRix.Modules.GraphRender.LineInstruction;


namespace Assets.QuabeRix.Modules.Graph.DiveGraph.GraphRender.Renderers
{
    internal class LineInstructionRenderer
    {
        private VectrosityReferencePackage _vectrosityReferencePackage;
        private RectTransform _maskRect;
        private GenericObjectPool<VectorLine> _linePool;

        public LineInstructionRenderer(VectrosityReferencePackage vectrosityReferencePackage, RectTransform maskRect)
        {
            _vectrosityReferencePackage = vectrosityReferencePackage;
            _maskRect = maskRect;
        }

        public void ClearPool()
        {
            foreach (VectorLine line in _linePool.ObjectList)
            {
                line.active = false;
            }
        }

        public void SetupLinePool()
        {
            _linePool = VectorLineObjectPoolFactory.CreateObjectPool(_vectrosityReferencePackage.VectorCanvas, 5, true);
            _linePool.InstantiatePool();
        }

        public void DrawLines(VectrosityRenderInstructionPackage instructionPackage)
        {
            // Only the first LineInstructionCount entries are drawn, so the instruction array may
            // be longer than the count; the interactable flag decides whether lines are clipped to
            // the mask.
            for (int i = 0, iCount = instructionPackage.LineInstructionCount; i < iCount; i++)
            {
                DrawLine(instructionPackage.LineInstructions[i], instructionPackage.IsUserInteractable, instructionPackage.RenderWithAnimation);
            }
        }

        public void DrawLine(VectrocityLineInstruction instruction, bool setShaderBoundaries, bool newAnimationRequired)
        {
            // When the pool can hand out no line, the failure is logged and that instruction is
            // skipped, while the rest of the package is still drawn.
            if (!_linePool.TryGetNextObject(out VectorLine line))
            {
                Debug.LogError("Couldn't get new line");
                return;
            }
            
            line.lineType = instruction.LineType;
            line.Resize(instruction.Resize);
            line.SetWidth(instruction.Width);
            line.points2 = instruction.Points2;
            line.joins = instruction.Joins;
            line.continuousTexture = true;
            line.color = instruction.Colour;

            if (UnityEngine.Application.isEditor)
            {
                line.name = $"Pooled Line ({instruction.Points2.Count})";
            }

            SetLineMaterial(line, instruction, setShaderBoundaries);

            line.Draw();
            // After drawing, the line is reparented under the first child of the mask object, so
            // that child has to exist.
            line.rectTransform.SetParent(_vectrosityReferencePackage.Mask.transform.GetChild(0).transform);

            if (newAnimationRequired)
            {
                VectrocityRenderShaderUtil.StartAnimation(line.material);
            }
        }

        private void SetLineMaterial(VectorLine myLine, VectrocityLineInstruction instruction, bool setShaderBoundaries)
        {
            // Each pooled line gets its own copy of the dashed material on first use and keeps it,
            // so shader values set here affect only this line.
            if (myLine.material == null)
            {
                Material thisLineMaterial = new Material(_vectrosityReferencePackage.DashedLineMaterial);
                myLine.material = thisLineMaterial;
            }

            if (setShaderBoundaries)
            {
                VectrocityRenderShaderUtil.SetMaskBoundaries(myLine.material, _maskRect);
            }
            else
            {
                VectrocityRenderShaderUtil.ResetShaderBoundaries(myLine.material);
            }

            // A one-entry dash array supplies the dash size, while null or more than one entry
            // gives 0, a solid line; for example {4} gives 4 and {4, 2} gives 0.
            double numberOfDashes = instruction.dashes == null ? 0 : instruction.dashes[0];
            if (instruction.dashes?.Length > 1)
            {
                numberOfDashes = 0;//This is a proper solid line
            }
  
            myLine.material.SetFloat(VectrocityRenderShaderUtil.SHADER_DASH_SIZE_KEY, (float)numberOfDashes);
        }
    }
}
