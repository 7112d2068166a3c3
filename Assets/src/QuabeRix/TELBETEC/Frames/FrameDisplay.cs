using UnityEngine;
using UnityEngine.UI;

namespace QuabeRix.TELBETEC.Frames
{
    /// <summary>
    /// FrameDisplay
    /// Shows and hides a frame either by toggling a canvas and its raycaster
    /// or by toggling a target game object.
    /// 
    /// Toggling the frame's own game object is not enough when a main canvas and its
    /// subcanvases all share the same root game object.
    /// </summary>
    public class FrameDisplay : MonoBehaviour
    {
        /// <summary>
        /// Canvas mode toggles the canvas and raycaster, which leaves sub-canvases under the same
        /// root intact; GameObject mode toggles the target object.
        /// </summary>
        public enum FrameType
        {
            GameObject,
            Canvas
        }

        [SerializeField]
        private FrameType _frameType = FrameType.Canvas;

        [Tooltip("The target game object that will be enabled/disabled")]
        [SerializeField]
        private GameObject _gameObject;
        public GameObject ContainerObject => _gameObject as GameObject;

        [Tooltip("The target canvas & raycaster that will be enabled/disabled")]
        [SerializeField]
        private Canvas _canvas;
        [SerializeField]
        private GraphicRaycaster _raycaster;

        /// <summary>
        /// A missing target reads as hidden instead of throwing.
        /// </summary>
        public bool IsVisible => (_frameType == FrameType.Canvas) ? (_canvas?.enabled ?? false) : (_gameObject?.activeSelf ?? false);

        public void Show()
        {
            if(_frameType == FrameType.Canvas)
            {
                // Both must be set in canvas mode; Show does not check for null.
                _canvas.enabled = true;
                _raycaster.enabled = true;
                return;
            }

            _gameObject.SetActive(true);
        }

        public void Hide()
        {
            if (_frameType == FrameType.Canvas)
            {
                _canvas.enabled = false;
                _raycaster.enabled = false;
                return;
            }
            
            if (_gameObject != null)
            {                
                _gameObject.SetActive(false);
            }
        }
    }
}
