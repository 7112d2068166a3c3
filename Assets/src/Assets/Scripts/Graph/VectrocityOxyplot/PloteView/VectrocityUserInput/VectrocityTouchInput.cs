/*
 * Turns Unity touch input into OxyPlot controller touch and mouse calls for the plot view, one
 * frame at a time. Each frame the current touches are sorted by finger id and compared with the
 * set kept in _oldTouches. Sorting lines up index 0 and 1 with the same fingers across frames.
 * HandleTouch picks one handler according to how the finger counts changed. Every handler except
 * the single-finger one stores the current set as _oldTouches for the next frame.
 */
using System.Linq;
using Assets.Scripts.VectrocityOxyplot;
using Assets.Scripts.VectrocityOxyplot.PlotView;
using OxyPlot;
using UnityEngine;
using Input = UnityEngine.Input;

namespace Assets.Scripts.Graph.VectrocityOxyplot.PloteView.VectrocityUserInput {
  [RequireComponent(typeof(VectrocityPlotView))]
  public class VectrocityTouchInput : MonoBehaviour {
    /// <summary>
    /// Holds the touch set from the last frame a handler stored it. It starts empty, so the first
    /// touch counts as a start.
    /// </summary>
    private Touch[] _oldTouches = new Touch[0];
    private VectrocityPlotView _vectrocityPlotView;
    private Touch[] _touches = new Touch[0];
    private OxyModifierKeys _modifierKeys;


    private void Awake() {
      _vectrocityPlotView = GetComponent<VectrocityPlotView>();
    }


    private void Update() {
      if (_vectrocityPlotView.CanRenderUserInput()) {
        _touches = Input.touches.OrderBy(x => x.fingerId).ToArray();
        // Runs while fingers are down and for one more frame after they lift, so EndTouches can
        // report completion.
        if (_touches.Length > 0 || _oldTouches.Length > 0) {
          _modifierKeys = VectrocityModifierKeys.GetModifierKeys();
          HandleTouch();
        }
      }
    }

    
    /// <summary>
    /// Handle touch events.
    /// </summary>
    private void HandleTouch() {
      if (_oldTouches.Length == 0 && _touches.Length == 0) {
        return;
      }

      // touches ended.
      if (_oldTouches.Length > 0 && _touches.Length == 0) {
        EndTouches();
        return;
      }

      // touches started.
      if (_oldTouches.Length == 0 && _touches.Length > 0) {
        StartTouches();
        return;
      }

      // two finger touch
      if (_oldTouches.Length > 1 && _touches.Length > 1) {
        TwoFingerTouch();
        return;
      }

      // single finger touch.
      if (_touches.Length == 1) {
        SingleFingerTouch();
        return;
      }

      // default to last known transform behavior
      DefaultTouch();
    }


    /// <summary>
    /// Method called when there is no touch input.
    /// </summary>
    private void EndTouches() {
      _vectrocityPlotView.ActualController.HandleTouchCompleted(_vectrocityPlotView, new OxyTouchEventArgs());
      // _touches is empty here, so later frames with no touches are skipped in Update.
      _oldTouches = _touches;
    }


    /// <summary>
    /// Method called when there is touch input.
    /// </summary>
    private void StartTouches() {
      // No previous points are passed, so the start carries positions only, and modifier keys are
      // not set on these args.
      _vectrocityPlotView.ActualController.HandleTouchStarted(_vectrocityPlotView,
                                                              new OxyTouchEventArgs(_touches
                                                                  .Select(x => x.position.ToScreenPoint(_vectrocityPlotView.anchorRectTransform,
                                                                                  _vectrocityPlotView.VectrosityReferencePackage.VectorCanvas.worldCamera))
                                                                  .ToArray(), new ScreenPoint[0]));
      _oldTouches = _touches;
    }


    /// <summary>
    /// Method called when there is two finger touch input.
    /// </summary>
    private void TwoFingerTouch() {
      // Find the magnitude of the vector (distance) between the touches in each frame.
      var translation = _touches[0].position.ToScreenPoint(_vectrocityPlotView.anchorRectTransform,
                                                              _vectrocityPlotView.VectrosityReferencePackage.VectorCanvas.worldCamera)
                       - _oldTouches[0].position.ToScreenPoint(_vectrocityPlotView.anchorRectTransform,
                                                                 _vectrocityPlotView.VectrosityReferencePackage.VectorCanvas.worldCamera);

      // vector to scale by (needed to be non null.)
      var scale = new ScreenVector(1, 1);

      // TWO finger pinch zoom
      var deltaFingerMagnitude = (_touches[1].position - _touches[0].position).magnitude;
      // The pinch scale is the ratio of the finger spreads: spreads of 100 then 150 give 1.5,
      // while 100 then 300 give 3, which is clamped to 2. A previous spread of zero with a nonzero
      // current spread gives infinity, which also clamps to 2.
      var oldDeltaFingerMagnitude = (_oldTouches[1].position - _oldTouches[0].position).magnitude;

      // Find the difference in the distances between each frame.
      float scaleMultiplier = deltaFingerMagnitude / oldDeltaFingerMagnitude;

      // limit zoom by .5x
      if (scaleMultiplier < 0.5) {
        scaleMultiplier = 0.5f;
      }

      // limit zoom by 2x
      if (scaleMultiplier > 2f) {
        scaleMultiplier = 2f;
      }

      // The same factor is used on both axes, while the translation follows only the first finger.
      scale = new ScreenVector(scaleMultiplier, scaleMultiplier);
      
      _vectrocityPlotView.ActualController.HandleTouchDelta(_vectrocityPlotView, new OxyTouchEventArgs() {
        Position = _touches[0].position.ToScreenPoint(_vectrocityPlotView.anchorRectTransform, 
                                                          _vectrocityPlotView.VectrosityReferencePackage.VectorCanvas.worldCamera),
        ModifierKeys = _modifierKeys,
        DeltaTranslation = translation,
        DeltaScale = scale,
      });
      _oldTouches = _touches;
    }


    /// <summary>
    /// Method called when there is single finger touch input.
    /// </summary>
    private void SingleFingerTouch() {
      // A single finger is sent as a mouse move, not a touch delta. It reads Input.touches
      // directly and converts through ScreenSpaceCamera. _oldTouches is left unchanged, so the
      // next frame compares against the set stored by the last other handler.
      var singleTouchMouseEvent = new OxyMouseEventArgs();
      singleTouchMouseEvent.Position = Input.touches[0].position.ToScreenPoint(_vectrocityPlotView.anchorRectTransform,
                                                                                  _vectrocityPlotView.VectrosityReferencePackage.ScreenSpaceCamera);
      singleTouchMouseEvent.ModifierKeys = _modifierKeys;
      _vectrocityPlotView.ActualController.HandleMouseMove(_vectrocityPlotView, singleTouchMouseEvent);
    }


    /// <summary>
    /// Default touch behavior.
    /// </summary>
    private void DefaultTouch() {
      // Passes the current and previous point sets instead of an explicit translation and scale.
      _vectrocityPlotView.ActualController.HandleTouchDelta(_vectrocityPlotView, new OxyTouchEventArgs(_touches
                                                                  .Select(x => x.position.ToScreenPoint(_vectrocityPlotView.anchorRectTransform,
                                                                                  _vectrocityPlotView.VectrosityReferencePackage.VectorCanvas.worldCamera))
                                                                  .ToArray(), _oldTouches
                                                                  .Select(x => x.position.ToScreenPoint(_vectrocityPlotView.anchorRectTransform,
                                                                                  _vectrocityPlotView.VectrosityReferencePackage.VectorCanvas.worldCamera))
                                                                  .ToArray()));
      _oldTouches = _touches;
    }
  }
}
