/*
 * Pushes caller-supplied vertex, triangle and colour arrays into a Unity Mesh and passes it, with
 * one material, to the CanvasRenderer on the same GameObject. The Mesh and the renderer are
 * fetched or created on the first non-empty call and reused on every later call.
 */
namespace Assets.OxyPlot.Scripts.Source.OxyPlot.Rendering.RenderContext {
    using UnityEngine;

    [RequireComponent(typeof(CanvasRenderer))]
    public class CanvasRendererMeshDecorator : MonoBehaviour {

        
        private Mesh           mesh;
        private CanvasRenderer canvasRenderer;

        public void SetMesh(Vector3[] vertices, int[] triangles, Color[] colors, Material polygonMaterial)
        {
            // An empty vertex array leaves the previous mesh and material in place.
            if (vertices.Length == 0)
            {
                return;
            }

            if (canvasRenderer == null)
            {
                canvasRenderer = GetComponent<CanvasRenderer>();
                canvasRenderer.materialCount = 1;
            }

            if (mesh == null)
            {
                mesh = new Mesh();
            }

            // Unity rejects triangle indices past the current vertex count, so a growing mesh
            // takes its vertices first and a shrinking or same-size one takes its triangles first.
            if (vertices.Length > mesh.vertices.Length)
            {
                mesh.vertices  = vertices;
                mesh.triangles = triangles;
                mesh.colors    = colors;
            }
            else
            {
                mesh.triangles = triangles;
                mesh.vertices  = vertices;
                mesh.colors    = colors;
            }

            mesh.RecalculateNormals();
            mesh.RecalculateBounds();

            canvasRenderer.SetMaterial(polygonMaterial, 0);
            canvasRenderer.SetMesh(mesh);
        }
    }
}
