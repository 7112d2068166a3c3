/*
 * Forwards Unity mouse input to the plot view's OxyPlot controller each frame, but only while the
 * view accepts user input. Update reads the modifier keys once and stores them, so every event
 * built in that frame shares them. Hover handling runs before button and wheel handling. Hover
 * compares the cursor with the position saved at the end of the previous frame to raise enter,
 * move and leave. Buttons and the wheel are forwarded wherever the cursor is.
 */
using System;
using Assets.Scripts.VectrocityOxyplot;
using Assets.Scripts.VectrocityOxyplot.PlotView;
using OxyPlot;
using UnityEngine;

namespace Assets.Scripts.Graph.VectrocityOxyplot.PloteView.VectrocityUserInput {
  [RequireComponent(typeof(VectrocityPlotView))]
  public class VectrocityMouseInput : MonoBehaviour {
    /// <summary>
    /// Holds the cursor position from the previous frame. Because it starts at the origin, the
    /// first frame raises an enter if the cursor is already over the plot and the origin is not.
    /// </summary>
    private Vector3 _oldMousePosition = new Vector3(0, 0, 0);
    private VectrocityPlotView _vectrocityPlotView;
    private OxyModifierKeys _modifierKeys;

    private void Awake() {
      _vectrocityPlotView = GetComponent<VectrocityPlotView>();
    }

    private void Update() {
      if (_vectrocityPlotView.CanRenderUserInput()) {
        _modifierKeys = VectrocityModifierKeys.GetModifierKeys();
        HandleMouseHover();
        HandleMouseActions();
      }
    }

    private void HandleMouseHover() {
      var position = UnityEngine.Input.mousePosition;
      var mouseIsOverPlotCurrently = MousePositionIsWithinRectBounds(position);
      var mouseIsOverPlotOld = MousePositionIsWithinRectBounds(_oldMousePosition);
      var mouseHasMoved = position != _oldMousePosition;
      
      if (mouseIsOverPlotCurrently) {
        if (!mouseIsOverPlotOld) {
          _vectrocityPlotView.ActualController.HandleMouseEnter(_vectrocityPlotView, GetMouseArgs());
        }
        if (mouseHasMoved) { 
          _vectrocityPlotView.ActualController.HandleMouseMove(_vectrocityPlotView, GetMouseArgs());
        }
      }

      // Leave fires once, on the frame the cursor crosses out; movement outside the plot is not
      // forwarded.
      if (!mouseIsOverPlotCurrently && mouseIsOverPlotOld) {
        _vectrocityPlotView.ActualController.HandleMouseLeave(_vectrocityPlotView, GetMouseArgs());
      }
    }

    /// <summary>
    /// The Vector3 mouse position converts implicitly, dropping z. A missing camera is only logged,
    /// and the bounds check still runs with a null camera.
    /// </summary>
    private bool MousePositionIsWithinRectBounds(Vector2 mousePosition) {
      if (_vectrocityPlotView.VectrosityReferencePackage.ScreenSpaceCamera == null) {
        Debug.Log("Screen space camera is null in VectrocityMouseInput! Check VectrocityReferencePackage has proper references.");
      }

      return RectTransformUtility.RectangleContainsScreenPoint(_vectrocityPlotView.anchorRectTransform,
                                  new Vector2(mousePosition.x, mousePosition.y), _vectrocityPlotView.VectrosityReferencePackage.ScreenSpaceCamera);
    }

    private OxyMouseEventArgs GetMouseArgs() {
      return new OxyMouseEventArgs() {
        ModifierKeys = _modifierKeys,
        Position = UnityEngine.Input.mousePosition.ToScreenPoint(_vectrocityPlotView.anchorRectTransform,
                                                                 _vectrocityPlotView.VectrosityReferencePackage.ScreenSpaceCamera),
      };
    }

    private void HandleMouseActions() {
      HandleMouseClick(0, OxyMouseButton.Left);
      HandleMouseClick(1, OxyMouseButton.Right);
      HandleMouseClick(2, OxyMouseButton.Middle);
      HandleButtonRelease();
      HandleMouseScroll();
      // Saved last, after HandleMouseHover has compared against it earlier in the same Update, so
      // the next frame sees this position as the old one.
      _oldMousePosition = UnityEngine.Input.mousePosition;
    }


    private void HandleMouseClick(Int32 buttonIndex, OxyMouseButton mouseButton) {
      // Indexes 0, 1 and 2 are Unity's left, right and middle buttons. ClickCount is fixed at 1,
      // so each press is reported as a single click.
      if (UnityEngine.Input.GetMouseButtonDown(buttonIndex)) {
        var mouseDownArgs
          = new OxyMouseDownEventArgs() {
            ChangedButton = mouseButton,
            ClickCount = 1,
            Position = UnityEngine.Input.mousePosition.ToScreenPoint(_vectrocityPlotView.anchorRectTransform,
                                                                       _vectrocityPlotView.VectrosityReferencePackage.ScreenSpaceCamera),
            ModifierKeys = _modifierKeys,
          };
        _vectrocityPlotView.ActualController.HandleMouseDown(_vectrocityPlotView, mouseDownArgs);
      }
    }

    private void HandleButtonRelease() {
      // One up event covers any of the three buttons and does not say which; releasing two buttons
      // in the same frame sends a single event.
      if (UnityEngine.Input.GetMouseButtonUp(0) || UnityEngine.Input.GetMouseButtonUp(1) || UnityEngine.Input.GetMouseButtonUp(2)) {
        var mouseButtonUpArgs = new OxyMouseEventArgs() {
          Position = UnityEngine.Input.mousePosition.ToScreenPoint(_vectrocityPlotView.anchorRectTransform,
                                                                     _vectrocityPlotView.VectrosityReferencePackage.ScreenSpaceCamera),
          ModifierKeys = _modifierKeys,
        };
        _vectrocityPlotView.ActualController.HandleMouseUp(_vectrocityPlotView, mouseButtonUpArgs);
      }
    }

    private void HandleMouseScroll() {
      // The axis value is scaled by 100 and must exceed 0.9, so the raw value must be above 0.009.
      // Delta truncates the scaled value: a raw 0.1 becomes 10 and -0.25 becomes -25.
      if (Math.Abs(UnityEngine.Input.GetAxis("Mouse ScrollWheel") * 100.0f) > 0.9) {
        var mouseWheelEventArgs = new OxyMouseWheelEventArgs() {
          Position = UnityEngine.Input.mousePosition.ToScreenPoint(_vectrocityPlotView.anchorRectTransform,
                                                                     _vectrocityPlotView.VectrosityReferencePackage.ScreenSpaceCamera
                                                                     ),
          Delta = (Int32)(UnityEngine.Input.GetAxis("Mouse ScrollWheel") * 100.0f),
          ModifierKeys = _modifierKeys,
        };
        _vectrocityPlotView.ActualController.HandleMouseWheel(_vectrocityPlotView, mouseWheelEventArgs);
      }
    }
  }
}
