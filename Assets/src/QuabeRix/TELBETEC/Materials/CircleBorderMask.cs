using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Materials
{
    /// <summary>
    /// Feeds inspector values to a per-object material using Custom/CircleBorderMaskShader.
    /// </summary>
    [DisallowMultipleComponent]
    public class CircleBorderMask : MonoBehaviour
    {
        [SerializeField]
        private Material _material;
        [Range(0,1)]
        public float borderBlend=0;   
        public Color baseColor = Color.white;
        public Color borderColor = Color.black;
        [Range(0, 0.5f)]
        public float borderThickness = 0.03f;
        [Range(0, 2f)]
        public float aspectRatio = 1f;

        /// <summary>
        /// Runs only in the editor when values change, so runtime changes to the fields do not
        /// reach the material.
        /// </summary>
        private void OnValidate()
        {
            CreateMatIfNeeded();
            
            _material.SetColor("_BaseColor", baseColor);
            _material.SetColor("_BorderColor", borderColor);
            _material.SetFloat("_BorderThickness", borderThickness);
            _material.SetFloat("_borderBlend", borderBlend);
            _material.SetFloat("_AspectRatio", aspectRatio);
        }

        /// <summary>
        /// Creates a new material unless the graphic already uses this shader with a material
        /// present; an old one that is not a project asset is destroyed first so it does not leak.
        /// </summary>
        private void CreateMatIfNeeded()
        {
            var maskableGraphic = GetComponent<MaskableGraphic>();
            if (_material != null && maskableGraphic.material != null && 
                maskableGraphic.material.shader == Shader.Find("Custom/CircleBorderMaskShader"))
                return;

#if UNITY_EDITOR
            if (_material != null && !UnityEditor.EditorUtility.IsPersistent(_material))
#else
            if (_material != null)
#endif
                DestroyImmediate(_material);
            _material = new Material(Shader.Find("Custom/CircleBorderMaskShader"));
            maskableGraphic.material = _material;
        }
    } 
}
