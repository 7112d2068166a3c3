/*
 * Holds the two column containers of the tablet layout. It moves a frame's RectTransform into
 * either column, resets its scale and fits it to the column.
 */
using QuabeRix.TELBETEC.Frames;
using UnityEngine;

namespace QuabeRix.Modules.DiveDetails
{
    public class TabletDualColumn : MonoBehaviour
    {
        public RectTransform LeftColumn;
        public RectTransform RightColumn;
        /// <summary>
        /// Scale is reset because SetParent keeps world scale by default, which can leave an
        /// altered localScale before fitting.
        /// </summary>
        public void SetLeftColumn(RectTransform child)
        {
            child.SetParent(LeftColumn);
            child.localScale = Vector3.one;
            FitToParentRect.FitRectTransformToParent(child);
        }

        public void SetRightColumn(RectTransform child)
        {
            child.SetParent(RightColumn);
            child.localScale = Vector3.one;
            FitToParentRect.FitRectTransformToParent(child);
        }

        public static TabletDualColumn Load() 
        {
            Frame frameObj;
            TabletDualColumn dualColumn;
            FrameInstantiator.Load("FAB_Frame_Mobile_Root_TabletDualColumn", out frameObj, out dualColumn);
            return dualColumn;
        }
    }
}
