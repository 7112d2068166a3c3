/*
 * Turns Unity mouse input over the graph mask into OxyPlot controller events and zoom calls on the
 * sibling OxyplotRenderInterface. HandleMouseHover sends enter when the pointer comes inside the
 * mask, move while it stays there, and leave when it exits; _mouseWasHovering makes enter and
 * leave fire only when that state changes. HandleMouseActions handles the left press, the release
 * and the wheel, then stores the pointer position. Both methods refresh the modifier keys first,
 * because every event argument built here reads them from the field.
 */
using System;
using Assets.Scripts;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender;
using OxyPlot;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphUserInput
{
    class GraphUserMouseInput : MonoBehaviour
    {
        [SerializeField]
        VectrosityReferencePackage _vectrosityReferencePackage;

        OxyplotRenderInterface _oxyplotRenderInterface;
        CameraStack _cameraStack;
        RectTransform _maskRect;
        Vector3 _oldMousePosition = new Vector3(0,0,0);
        OxyModifierKeys _modifierKeys;
        bool _mouseWasHovering;

        /// <summary>
        /// Needs the serialized reference package and a CameraStack in the scene; the mask rect is
        /// the hit area for every check below.
        /// </summary>
        void Awake()
        {
            _oxyplotRenderInterface = GetComponent<OxyplotRenderInterface>();
            _cameraStack = FindObjectOfType<CameraStack>();
            _maskRect = _vectrosityReferencePackage.Mask.GetComponent<RectTransform>();
        }

        public void HandleMouseHover()
        {
            _modifierKeys = GraphOxyModifierKeys.GetModifierKeys();
            var hoveredOverRect = MousePositionIsWithinRectBounds(Input.mousePosition);
            var mouseMoving = Input.mousePosition != _oldMousePosition;

            if (hoveredOverRect)
            {
                if (!_mouseWasHovering)
                {
                    _mouseWasHovering = true;
                    _oxyplotRenderInterface.ActualController.HandleMouseEnter(_oxyplotRenderInterface, GetMouseArgs());
                }
                _oxyplotRenderInterface.ActualController.HandleMouseMove(_oxyplotRenderInterface, GetMouseArgs());
                return;
            }
            HandleMouseHoverComplete();
        }

        public void HandleMouseHoverComplete()
        {
            if (!_mouseWasHovering)
            {
                // when hovering was moved to screen edges, strange events where happening
                // needs to only happen when the state of the hover changes
                return;
            }

            _mouseWasHovering = false;

            _oxyplotRenderInterface.ActualController.HandleMouseLeave(_oxyplotRenderInterface, GetMouseArgs());

            // If the left button is still held as the pointer leaves, the render interface is told
            // that a user interaction has begun.
            if (Input.GetMouseButton(0))
            {
                _oxyplotRenderInterface.UserInteractionBegan();
            }
        }

        private bool MousePositionIsWithinRectBounds(Vector2 mousePosition)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(
                _maskRect,
                new Vector2(mousePosition.x, mousePosition.y),
                _cameraStack.GetSceneCamera());
        }

        /// <summary>
        /// Position is converted from screen pixels into the graph display rect's space through the
        /// scene camera, as in the press and release arguments.
        /// </summary>
        private OxyMouseEventArgs GetMouseArgs()
        {
            return new OxyMouseEventArgs
            {
                ModifierKeys = _modifierKeys,
                Position = Input.mousePosition.ToScreenPoint(_vectrosityReferencePackage.GraphDisplayRect, _cameraStack.GetSceneCamera())
            };
        }

        public void HandleMouseActions()
        {
                _modifierKeys = GraphOxyModifierKeys.GetModifierKeys();
                HandleMouseClick(0, OxyMouseButton.Left);
                HandleRightMouseClick();
                HandleButtonRelease();
                HandleMouseScroll();
            // Saved after all handlers run, so HandleMouseHover on a later call compares against
            // this position.
            _oldMousePosition = Input.mousePosition;
        }

        public void HandleMouseClick(int buttonIndex, OxyMouseButton mouseButton)
        {
            if (Input.GetMouseButtonDown(buttonIndex))
            {
                // Presses outside the mask are dropped, so no interaction begins there.
                if (!MousePositionIsWithinRectBounds(Input.mousePosition))
                {
                    return;
                }

                // Each press is reported as a single click; double clicks are not counted.
                var args = new OxyMouseDownEventArgs
                {
                    ChangedButton = mouseButton,
                    ClickCount = 1,
                    Position = Input.mousePosition.ToScreenPoint(_vectrosityReferencePackage.GraphDisplayRect, _cameraStack.GetSceneCamera()),
                    ModifierKeys = _modifierKeys,
                };

                _oxyplotRenderInterface.ActualController.HandleMouseDown(_oxyplotRenderInterface, args);
                _oxyplotRenderInterface.UserInteractionBegan();
            }
        }

        void HandleRightMouseClick()
        {
            if (!Input.GetMouseButtonDown(1))
            {
                return;
            }

            var hoveredOverRect = MousePositionIsWithinRectBounds(Input.mousePosition);
        }

        public void HandleButtonRelease()
        {
            // Release is not limited to the mask, so a drag that started inside still ends when
            // the button is let go outside.
            if (Input.GetMouseButtonUp(0))
            {
                var args = new OxyMouseEventArgs
                {
                    Position = Input.mousePosition.ToScreenPoint(_vectrosityReferencePackage.GraphDisplayRect, _cameraStack.GetSceneCamera()),
                    ModifierKeys = _modifierKeys
                };

                _oxyplotRenderInterface.ActualController.HandleMouseUp(_oxyplotRenderInterface, args);

                _oxyplotRenderInterface.UserInteractionEnded();
            }
        }

        void HandleMouseScroll()
        {
            var scrollAmount = Input.GetAxis("Mouse ScrollWheel");

            // Any nonzero wheel movement counts, and only its sign is passed on as the direction.
            if (Math.Abs(scrollAmount) > 0f)
            {
                if (!MousePositionIsWithinRectBounds(Input.mousePosition))
                {
                    return;
                }

                var mousePosWorldPoint = _cameraStack.GetSceneCamera().ScreenToWorldPoint(Input.mousePosition);
                // This is the pointer's x relative to the mask: the world point is moved into
                // mask-local space and divided by the mask width. For example, local x 200 on an
                // 800-wide mask gives 0.25, measured from the mask's pivot.
                var relativeScreenPos = _maskRect.InverseTransformPoint(mousePosWorldPoint) / _maskRect.sizeDelta.x; 
                _oxyplotRenderInterface.UserZoomedWithMouseWheel(scrollAmount > 0f, relativeScreenPos.x);
            }
        }
    }
}
