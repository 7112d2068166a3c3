/*
 * Stretches this object's RectTransform to fill its parent on Awake, Start and every enable, using
 * FitToParentRect.
 */
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    public class FitRectTransformToParent : MonoBehaviour
    {
        /// <summary>
        /// Repeating the fit in each callback re-applies it whenever the object is re-enabled or
        /// re-parented before Start.
        /// </summary>
        private void Awake()
        {
            FitToParent();
        }

        private void Start()
        {
            FitToParent();
        }

        private void OnEnable()
        {
            FitToParent();
        }

        public void FitToParent()
        {
            FitToParentRect.FitRectTransformToParent(GetComponent<RectTransform>());
        }
    }
}
