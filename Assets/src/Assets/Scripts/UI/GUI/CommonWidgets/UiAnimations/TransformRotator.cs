/*
 * Spins _target at _rotateSpeed degrees per second about an axis built from the three axis flags,
 * using a coroutine that runs while _rotateActive is true. StartRotate can be triggered from Start
 * or OnEnable through the serialized flags, or called directly. StopRotate and OnDisable only
 * clear the flag, and the coroutine exits at its next loop check.
 */
using System.Collections;
using Assets.Scripts.Utility;
using UnityEngine;

namespace Assets.Scripts.UI.GUI.CommonWidgets.UiAnimations
{
    public class TransformRotator : MonoBehaviour
    {
        [SerializeField] private bool _rotateZ = true;
        /// <summary>
        /// In degrees per second; the default of -100 about Z is roughly -1.67 degrees per frame at
        /// 60 fps.
        /// </summary>
        [SerializeField] private float _rotateSpeed = -100f;
        [SerializeField] private Transform _target;
        [SerializeField] private bool _rotateX;
        [SerializeField] private bool _rotateY;

        [SerializeField] private bool _rotateOnStart;
        [SerializeField] private bool _rotateOnEnable;


        private Vector3 _rotateVector = new Vector3(0, 0, 0);
        private bool _rotateActive;

        private void Start()
        {
            if (_rotateOnStart)
            {
                StartRotate();
            }
        }

        private void OnEnable()
        {
            if (_rotateOnEnable)
            {
                StartRotate();
            }
        }

        private void OnDisable()
        {
            StopRotate();
        }

        public void StartRotate()
        {
            // Stops a second coroutine from being started alongside one that is already running.
            if (_rotateActive)
            {
                return;
            }

            _rotateActive = true;
            StartCoroutine(RotateRoutine());
        }

        public void StopRotate()
        {
            _rotateActive = false;
        }

        private IEnumerator RotateRoutine()
        {
            while (_rotateActive)
            {
                // The axis flags are reread every frame, so they can be changed while the target
                // is spinning.
                _rotateVector.x = _rotateX ? 1 : 0;
                _rotateVector.y = _rotateY ? 1 : 0;
                _rotateVector.z = _rotateZ ? 1 : 0;
                _target.Rotate(_rotateVector, _rotateSpeed * Time.deltaTime);
                yield return null;
            }
        }
    }
}
