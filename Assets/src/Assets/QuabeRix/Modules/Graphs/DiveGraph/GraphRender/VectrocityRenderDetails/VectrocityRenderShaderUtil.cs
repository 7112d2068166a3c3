/*
 * Writes float properties onto a line material for shader-side masking and a fade-in animation.
 * SetMaskBoundaries turns the mask's world corners into screen fractions between 0 and 1.
 * ResetShaderBoundaries writes the full 0 to 1 range, and StartAnimation sets the animation's
 * starting values. Each key string must match a property name in the material's shader, or
 * SetFloat has nothing to set.
 */
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender.VectrocityRenderDetails
{
    // Responsible for interpreting LineCurveStyle data for INSIDE the plot model.
    // (i.e. only needs to be concerned with shaders as any thing off plot gets masked).

    public static class VectrocityRenderShaderUtil
    {
        /// <summary>
        /// The only public key, and it is not written anywhere in this class.
        /// </summary>
        public static readonly string SHADER_DASH_SIZE_KEY = "DashSize";
        private static readonly string SHADER_MAX_SCREEN_X_POSITION_KEY = "MaxScreenXPos";
        private static readonly string SHADER_MIN_SCREEN_X_POSITION_KEY = "MinScreenXPos";
        private static readonly string SHADER_MAX_SCREEN_Y_POSITION_KEY = "MaxScreenYPos";
        private static readonly string SHADER_MIN_SCREEN_Y_POSITION_KEY = "MinScreenYPos";
        private static readonly string SHADER_ANIMATION_START_TIME_KEY = "AnimationStartTime";
        private static readonly string SHADER_ANIMATION_PROGRESS_KEY = "AnimationProgress";
        private static readonly string SHADER_ANIMATION_MIN_ALPHA_KEY = "AnimationMinAlpha";

        public static void SetMaskBoundaries(Material material, RectTransform maskRectTransform)
        {
            Vector3[] corners = new Vector3[4];
            // The corners array must hold four entries for GetWorldCorners to fill.
            maskRectTransform.GetWorldCorners(corners);// 0 bottom left, 1 top left, 2 top right, 3 bottom right

            // Camera.main must exist. The whole vector is divided, but only x is used from the
            // width-divided values and only y from the height-divided ones; for example, a corner
            // at screen x 250 on a 1000-pixel-wide screen gives 0.25.
            Vector3 minWidthScreenPosition = Camera.main.WorldToScreenPoint(corners[0]) / (float)Screen.width;
            Vector3 maxWidthScreenPosition = Camera.main.WorldToScreenPoint(corners[2]) / (float)Screen.width;
            Vector3 minHeightScreenPosition = Camera.main.WorldToScreenPoint(corners[0]) / (float)Screen.height;
            Vector3 maxHeightScreenPosition = Camera.main.WorldToScreenPoint(corners[2]) / (float)Screen.height;

            material.SetFloat(SHADER_MIN_SCREEN_X_POSITION_KEY, minWidthScreenPosition.x);
            material.SetFloat(SHADER_MAX_SCREEN_X_POSITION_KEY, maxWidthScreenPosition.x);
            material.SetFloat(SHADER_MIN_SCREEN_Y_POSITION_KEY, minHeightScreenPosition.y);
            material.SetFloat(SHADER_MAX_SCREEN_Y_POSITION_KEY, maxHeightScreenPosition.y);
        }

        public static void ResetShaderBoundaries(Material material)
        {
            // 0 to 1 on both axes spans the whole screen, which matches no mask.
            material.SetFloat(SHADER_MIN_SCREEN_X_POSITION_KEY, 0);
            material.SetFloat(SHADER_MAX_SCREEN_X_POSITION_KEY, 1);
            material.SetFloat(SHADER_MIN_SCREEN_Y_POSITION_KEY, 0);
            material.SetFloat(SHADER_MAX_SCREEN_Y_POSITION_KEY, 1);
        }

        public static void StartAnimation(Material material)
        {
            // The start time is written last from Time.time, so calling this again restarts with
            // the same initial minimum alpha and progress.
            material.SetFloat(SHADER_ANIMATION_MIN_ALPHA_KEY, 0.3f);
            material.SetFloat(SHADER_ANIMATION_PROGRESS_KEY, -0.15f);
            material.SetFloat(SHADER_ANIMATION_START_TIME_KEY, Time.time);
        }
    }
}
