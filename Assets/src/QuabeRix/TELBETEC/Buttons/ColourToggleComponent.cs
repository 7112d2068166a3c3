/*
 * Shows a toggle state on one Graphic: the ColorBlock's selected colour when on, its normal colour
 * when off. ButtonToggleHandler calls OnToggle through IToggleable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Buttons
{
    public class ColourToggleComponent : ButtonComponentBase, IToggleable
    {
        [SerializeField]
        private Graphic _targetGraphic;

        public ColorBlock _colorBlock;

        public void OnToggle(bool isOn)
        {
            _targetGraphic.color = isOn ? _colorBlock.selectedColor : _colorBlock.normalColor;
        }
    }
}
