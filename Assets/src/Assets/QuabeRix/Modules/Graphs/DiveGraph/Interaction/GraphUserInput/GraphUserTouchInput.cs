/*
 * Turns two-finger touches on the graph into pinch zoom and horizontal pan. Touches are sorted by
 * fingerId so that the same index refers to the same finger across frames. The first frame with
 * two or more touches only seeds _oldTouches through HandleTouchDelta, and later frames are
 * compared against it. EndTouchesIfNeeded closes the gesture and resets the baseline once fewer
 * than two fingers remain.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Source.OxyPlot.Rendering.RenderContext;
using Assets.QuabeRix.Modules.Graphs.DiveGraph.GraphRender;
using OxyPlot;
using UnityEngine;

namespace Assets.QuabeRix.Modules.Graphs.DiveGraph.Interaction.GraphUserInput
{
    class GraphUserTouchInput : MonoBehaviour
    {
        [SerializeField]
        VectrosityReferencePackage _vectrosityReferencePackage;

        OxyplotRenderInterface _oxyplotRenderInterface;
        CameraStack _cameraStack;
        RectTransform _maskRect;
        Touch[] _oldTouches = new Touch[0];

        void Start()
        {
            _oxyplotRenderInterface = GetComponent<OxyplotRenderInterface>();
            _cameraStack = FindObjectOfType<CameraStack>();
            _maskRect = _vectrosityReferencePackage.Mask.GetComponent<RectTransform>();
        }

        public bool TwoFingerTouchInProgress()
        {
            return Input.touches.Length > 1;
        }

        public void HandleTouch()
        {
            if (!TwoFingerTouchInProgress())
            {   
                return;
            }

            var touches = Input.touches.OrderBy(x => x.fingerId).ToArray();

            if (_oldTouches.Length < 2)
            {
                StartTouches(touches);
            }
            else if (_oldTouches.Length > 1)
            {
                TwoFingerTouch(touches);
            }
        }


        void StartTouches(Touch[] touches)
        {
            var screenPoints = touches.Select(x => x.position.ToScreenPoint(_vectrosityReferencePackage.GraphDisplayRect, _cameraStack.GetSceneCamera())).ToArray();
            // The previous-point list is empty because this gesture has no earlier frame.
            _oxyplotRenderInterface.HandleTouchDelta(new OxyTouchEventArgs(screenPoints, new ScreenPoint[0]));
            _oldTouches = touches;
        }

        private void TwoFingerTouch(Touch[] touches)
        {
            var newScreenPoint = touches[0].position.ToScreenPoint(_vectrosityReferencePackage.GraphDisplayRect, _cameraStack.GetSceneCamera());
            var oldScreenPoint = _oldTouches[0].position.ToScreenPoint(_vectrosityReferencePackage.GraphDisplayRect, _cameraStack.GetSceneCamera());
            var vectorMovement = newScreenPoint - oldScreenPoint;

            // Returning here leaves _oldTouches unchanged, so small moves add up against the same
            // baseline until the first finger has moved at least 0.1 horizontally. The scale is
            // then measured against that same baseline.
            if (Math.Abs(vectorMovement.X) < 0.1) // prevent manipulation when only zooming
            {
                return;
            }

            var touch0Position = touches[1].position;
            var touch1Position = touches[0].position;
            var vectorActual = touch0Position - touch1Position;
            var magnitudeActual = vectorActual.magnitude;

            var touch0PositionOld = _oldTouches[1].position;
            var touch1PositionOld = _oldTouches[0].position;
            var vectorOld = touch0PositionOld - touch1PositionOld;
            var magnitude = vectorOld.magnitude;

            // This is the ratio of the current finger spacing to the baseline spacing, clamped to
            // 0.5 to 2: spacing going from 100 to 150 gives 1.5, and from 100 to 300 gives 2.
            var scale = magnitudeActual / magnitude;

            if (scale < 0.5)
            {
                scale = 0.5f;
            }
            if (scale > 2)
            {
                scale = 2;
            }

            var rawPosition = new Vector3(touches[0].position.x, touches[0].position.y, 0);
            var mousePosWorldPoint = _cameraStack.GetSceneCamera().ScreenToWorldPoint(rawPosition);
            // The zoom centre is the first finger's x relative to the mask, in mask widths from
            // its pivot, as in the mouse wheel zoom.
            var relativeScreenPos = _maskRect.InverseTransformPoint(mousePosWorldPoint) / _maskRect.sizeDelta.x;

            // The direction flag is true when the scale is above 1, and the scale itself is passed
            // along with it.
            _oxyplotRenderInterface.UserZoomedWithPinchGesture(scale > 1, relativeScreenPos.x, scale);
            _oxyplotRenderInterface.UserPanned(vectorMovement.X);
            _oldTouches = touches;
        }
        
        public void EndTouchesIfNeeded()
        {
            var touches = Input.touches;
            if (touches.Length < 2 && _oldTouches.Length > 1)
            {
                _oxyplotRenderInterface.ActualController.HandleTouchCompleted(_oxyplotRenderInterface, new OxyTouchEventArgs());
                _oxyplotRenderInterface.UserInteractionEnded();
                // Storing the current zero or one touches makes the next two-finger frame start a
                // new gesture through StartTouches.
                _oldTouches = touches;
            }
        }
    }
}
