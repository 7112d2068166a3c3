/*
 * Uploads vertex, triangle and colour arrays into one Mesh that is created on first use and reused
 * on every later call, then hands it with a single material to the sibling CanvasRenderer.
 */
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graph.DiveGraph.GraphRender.Renderers
{
    [RequireComponent(typeof(CanvasRenderer))]
    public class CanvasRendererMeshDecorator : MonoBehaviour
    {
        Mesh mesh;
        private CanvasRenderer canvasRenderer;


        public void SetMesh(Vector3[] vertices, int[] triangles, Color[] colors, Material polygonMaterial)
        {
            // An empty vertex array leaves the mesh and the renderer untouched, so whatever was
            // drawn before stays visible.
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
            // Unity checks triangle indices against the vertex count when they are assigned, so a
            // larger vertex array goes in before the triangles and a smaller one after them;
            // growing from 4 to 8 vertices lets new indices up to 7 pass.
            if (vertices.Length > mesh.vertices.Length)
            {
                mesh.vertices = vertices;
                mesh.triangles = triangles;
                mesh.colors = colors;
            }
            else
            {
                mesh.triangles = triangles;
                mesh.vertices = vertices;
                mesh.colors = colors;
            }

            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
            
            canvasRenderer.SetMaterial(polygonMaterial, 0);
            canvasRenderer.SetMesh(mesh);
        }
    }
}
