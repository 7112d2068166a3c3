/*
 * Turns a frame's optional header and footer spacer objects on or off. Each Show method does
 * nothing when its object is not assigned, and ShowHeaderFooter applies one value to both.
 */
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    /// <summary>
    /// Holds a reference to repeating UI elements in a mobile frame.
    /// </summary>
    public class MobileFrameReferences : MonoBehaviour
    {
        [SerializeField]
        GameObject Header;

        [SerializeField]
        GameObject FooterSpacer;

        public void Start()
        {
        }

        public void ShowHeader(bool show = true)
        {
            // The explicit == null uses Unity's overloaded check, which also treats destroyed
            // objects as null; the ?. operator below does not use that check.
            if (Header == null)
            {
                return;
            }

            Header?.SetActive(show);
        }

        public void ShowFooter(bool show = true)
        {
            if (FooterSpacer == null)
            {
                return;
            }

            FooterSpacer?.SetActive(show);
        }

        public void ShowHeaderFooter(bool show = true)
        {
            ShowHeader(show);
            ShowFooter(show);
        }
    }
}
