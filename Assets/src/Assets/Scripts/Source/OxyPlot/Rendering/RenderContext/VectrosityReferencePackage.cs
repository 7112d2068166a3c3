using UnityEngine;

namespace Assets.Scripts.Source.OxyPlot.Rendering.RenderContext
{
    /// <summary>
    /// The scene objects a Vectrosity graph draws into and with: the canvas and its camera, the
    /// display rect and mask the lines are clipped to, and the prefabs and materials of labels,
    /// cursors, tooltips, polygons and bars.
    /// </summary>
    public class VectrosityReferencePackage : MonoBehaviour
    {
        public Canvas VectorCanvas;
        public Camera ScreenSpaceCamera;
        public RectTransform GraphDisplayRect;
        public RectTransform anchorRectTransform;
        public GameObject Mask;

        public GameObject LabelPrefab;
        public GameObject CursorPrefab;
        public GameObject TooltipPrefab;
        public GameObject PolygonPrefab;

        public Material PolygonMaterial;
        public Material BarMaterial;
        public Material DashedLineMaterial;
    }
}
