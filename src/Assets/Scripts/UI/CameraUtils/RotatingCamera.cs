/*
 * Places a camera at a configured start pose and, after a delay, spins a pivot about the world up
 * axis each frame until IsDeactivated is set.
 */
using UnityEngine;

namespace Assets.Scripts.UI.CameraUtils
{
    public sealed class RotatingCamera : MonoBehaviour
    {
        /// <summary>
        /// Starts true so nothing rotates before Initialize has set the timer; CameraController
        /// clears it right after calling Initialize.
        /// </summary>
        public bool IsDeactivated { get; set; } = true;

        [Header("RotatingCameraTransform")]
        [SerializeField] private Vector3 _startingPosition;
        [SerializeField] private Vector3 _startingRotation;
        [Header("TargetLink")]
        [SerializeField] private Transform _cameraRotationTarget;
        [SerializeField] private Transform _targetCamera;
        [Header("RotatingParameters")]
        [SerializeField] private float _autoRotateStartTime = 0.5f;
        [SerializeField] private float _autoRotateSpeed;

        private float _timer;

        public void Initialize()
        {
            _timer = _autoRotateStartTime;
            _targetCamera.eulerAngles = _startingRotation;
            _targetCamera.localPosition = _startingPosition;
        }

        void Update()
        {
            if(IsDeactivated == false)
            {
                // The timer keeps counting below zero while active, and RotateAround only checks
                // its sign, so rotation begins once 0.5 s of active time (the default) has passed.
                _timer -= Time.deltaTime;
                RotateAround();
            }            
        }

        private void RotateAround()
        {
            if (_timer <= 0)
            {               
               _cameraRotationTarget.Rotate(Vector3.up * _autoRotateSpeed * Time.deltaTime);
            }
        }
    }
}
