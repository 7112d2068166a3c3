// Stand-in for LitMotion.Extensions: binds a motion to a Transform's position.
using UnityEngine;

namespace LitMotion.Extensions
{
    public static class LitMotionTransformExtensions
    {
        public static MotionHandle BindToPosition(this MotionBuilder<Vector3> builder, Transform transform)
        {
            return builder.Bind(position => { if (transform != null) transform.position = position; });
        }
    }
}
