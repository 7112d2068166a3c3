/*
 * Base for the parts of a composite button that react to pointer events. Every hook is an empty
 * virtual, so subclasses override only the events they need.
 */
using UnityEngine;

namespace QuabeRix.TELBETEC.Buttons
{
    public abstract class ButtonComponentBase : MonoBehaviour
    {
        public virtual void OnButtonPressed()
        {
        }

        public virtual void OnButtonReleased()
        {
        }

        public virtual void OnButtonClicked()
        {
        }

        public virtual void OnButtonEnter()
        {
        }

        public virtual void OnButtonExit()
        {
        }
    }
}
