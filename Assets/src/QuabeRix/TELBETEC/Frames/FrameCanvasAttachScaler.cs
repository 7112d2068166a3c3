/*
 * Registers this object's Canvas with the scene's ApplicationWatchDog on Start and removes it on
 * destroy. If no watchdog is found, both calls are skipped.
 */
using Assets.Scripts;
using UnityEngine;

namespace QuabeRix.TELBETEC.Frames
{
    public class FrameCanvasAttachScaler : MonoBehaviour
    {
        private Canvas _canvas;
        private ApplicationWatchDog _watchDog;

        private void Awake()
        {
            // Fetched in Awake so the canvas is known before Start hands it to the watchdog.
            _canvas = GetComponent<Canvas>();
        }

        public void Start()
        {
            _watchDog = FindObjectOfType<ApplicationWatchDog>();
            _watchDog?.AddCanvas(_canvas);
        }

        public void OnDestroy()
        {
            _watchDog?.RemoveCanvas(_canvas);
        }
    }
}
