/*
 * Tints one Graphic from a ColorBlock as pointer events arrive. It shows the highlighted colour on
 * enter and the pressed colour on press, and goes back to normal on exit, release or click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Buttons
{
    public class ColourButtonComponent : ButtonComponentBase
    {
        [SerializeField]
        private Graphic _targetGraphic;

        /// <summary>
        /// Only the normal, highlighted and pressed colours of this block are used; its fade
        /// duration and colour multiplier have no effect here.
        /// </summary>
        public ColorBlock _colorBlock;

        public override void OnButtonEnter()
        {
            _targetGraphic.color = _colorBlock.highlightedColor;
        }

        public override void OnButtonExit()
        {
            _targetGraphic.color = _colorBlock.normalColor;
        }

        public override void OnButtonPressed()
        {
            _targetGraphic.color = _colorBlock.pressedColor;
        }

        public override void OnButtonReleased()
        {
            // This restores the normal colour even while the pointer is still over the graphic, so
            // the highlight returns only on the next enter.
            _targetGraphic.color = _colorBlock.normalColor;
        }

        public override void OnButtonClicked()
        {
            _targetGraphic.color = _colorBlock.normalColor;
        }
    }
}
