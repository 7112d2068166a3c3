using System.Linq;
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    /// <summary>
    /// Moves the frame to the back of the sibling hierarchy.
    /// This is useful for frames that are stacked on top of each other.
    /// </summary>
    public class MoveFrameToBack : MonoBehaviour
    {
        /// <summary>
        /// Runs on Awake, Start and every OnEnable so the frame stays behind its sibling frames
        /// even when frames are added or re-enabled later.
        /// </summary>
        void Awake()
        {
            MoveFrame();
        }

        private void Start()
        {
            MoveFrame();
        }

        private void OnEnable()
        {
            MoveFrame();
        }

        public void MoveFrame()
        {
            if (transform.parent == null)
            {
                return;
            }

            // Get the lowest sibling index among the frames under the parent
            Frame[] frames = transform.parent.GetComponentsInChildren<Frame>();
            if (frames.Length == 0)
            {
                return;
            }

            int minIndex = frames.Min(f => f.transform.GetSiblingIndex());
            transform.SetSiblingIndex(minIndex);
        }
    }
}
