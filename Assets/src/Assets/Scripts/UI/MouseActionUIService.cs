/*
 * Owns the tooltip hover display and right-click menu, initializing both in Awake and deactivating
 * the menu so it starts hidden; other components fetch them through the two getters. Both
 * serialized fields must be assigned in the inspector, or Awake throws.
 */
using Assets.QuabeRix.TELBETEC.Overlays;
using UnityEngine;

namespace Assets.Scripts.UI
{
    public class MouseActionUIService : MonoBehaviour
    {
        [SerializeField]
        private TELBETEC_TooltipHoverDisplay _tooltipHover;

        [SerializeField]
        private TELBETEC_RightClickMenu _rightClickMenu;

        void Awake()
        {
            _rightClickMenu.Init();
            _tooltipHover.Init();
            _rightClickMenu.gameObject.SetActive(false);
        }

        public TELBETEC_TooltipHoverDisplay GetHoverTooltip()
        {
            return _tooltipHover;
        }

        public TELBETEC_RightClickMenu GetRightClickMenu()
        {
            return _rightClickMenu;
        }
    }
}
