/*
 * Writes text instructions into a fixed set of pooled UI Text objects, so instruction i always
 * goes to pool object i. SetupTextPool creates the pool and takes 100 objects from it up front.
 * DrawTexts then reads the pool's object list by index instead of asking the pool, and ClearPool
 * deactivates every entry.
 */
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.InstructionModels;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using EZObjectPools;
using UnityEngine;
using UnityEngine.UI;
using VectrocityTextInstruction = Assets.QuabeRix.Modules.GraphRender.TextInstruction;


namespace Assets.QuabeRix.Modules.Graph.DiveGraph.GraphRender.Renderers
{
    internal class TextInstructionRenderer
    {
        private VectrosityReferencePackage _vectrosityReferencePackage;
        private EZObjectPool _textPool;

        public TextInstructionRenderer(VectrosityReferencePackage vectrosityReferencePackage)
        {
            _vectrosityReferencePackage = vectrosityReferencePackage;
        }

        public void ClearPool()
        {
           foreach(GameObject instruction in _textPool.ObjectList)
           {
                instruction.SetActive(false);
           }
        }

        public void SetupTextPool()
        {
            int preloadCount = 100;
            _textPool = EZObjectPool.CreateObjectPool(_vectrosityReferencePackage.LabelPrefab, "TextObjectPool", preloadCount, false, true, false);
            _textPool.InstantiatePool();
            // Preload the pool with some objects

            for (int i = 0; i < preloadCount; i++)
            {
                // Each of the 100 calls takes an object from the pool and discards it; later draws
                // reach those objects through ObjectList.
                _textPool.TryGetNextObject(Vector3.zero, Quaternion.identity, out _);
            }
        }

        public void DrawTexts(VectrosityRenderInstructionPackage instructionPackage)
        {
            int instructionCount = instructionPackage.TextInstructionCount;
            VectrocityTextInstruction[] textInstructions = instructionPackage.TextInstructions;

            for (int i = 0; i < instructionCount; i++)
            {
                DrawText(textInstructions[i], i);
            }
        }

        private void DrawText(VectrocityTextInstruction instruction, int index)
        {
            // An instruction whose index reaches the object count is logged and dropped, so with
            // 100 objects the instructions from index 100 on are not shown.
            if (index >= _textPool.ObjectList.Count)
            {
                Debug.Log("Warning: needs more cowbell... and textObjects to write to...");
                return;
            }
            GameObject newText = _textPool.ObjectList[index];
            Text newTextText = newText.GetComponent<Text>();

            RectTransform newTextRT = newText.GetComponent<RectTransform>();
            newText.transform.SetParent(_vectrosityReferencePackage.VectorCanvas.transform, false);
            // Vector3.back points along negative z, so a Rotation of 90 gives Euler angles (0, 0,
            // -90) and turns the label clockwise.
            newText.transform.eulerAngles = Vector3.back * instruction.Rotation;
            newTextText.text = instruction.Text;
            newTextText.alignment = instruction.Alignment;
            newTextText.fontSize = instruction.FontSize;
            // The style is reset to Normal first because a pooled object keeps its previous style;
            // a weight of 700 makes the text bold, and 400 leaves it normal.
            newTextText.fontStyle = FontStyle.Normal;
            if (instruction.FontWeight >= 700)
            {
                newTextText.fontStyle = FontStyle.Bold;
            }
            newTextText.color = instruction.Color;
            newTextRT.anchoredPosition = new Vector2(instruction.ScreenPoint.X, instruction.ScreenPoint.Y);
            newTextRT.anchorMax = Vector2.zero;
            newTextRT.anchorMin = Vector2.zero;
            // Zero anchors measure ScreenPoint from the parent's bottom-left corner. The rect is 1
            // wide and twice the font size tall, so size 12 gives 1 by 24.
            newTextRT.sizeDelta = new Vector2(1, instruction.FontSize * 2f);
            newTextRT.localScale = Vector3.one;
            newText.gameObject.SetActive(true);
        }
    }
}
