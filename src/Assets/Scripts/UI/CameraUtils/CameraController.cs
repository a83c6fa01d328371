/*
 * Sequences the three camera behaviours on the same object. At start, following is disabled, the
 * return pose is recorded and auto-rotation begins. StartCameraReturing stops rotation and starts
 * the return, and Update polls until ReturningCamera clears NeedToReturn, then sets IsReadyToPlay
 * and re-enables following.
 */
using UnityEngine;

namespace Assets.Scripts.UI.CameraUtils
{
    [RequireComponent(typeof(CameraFollow), typeof(ReturningCamera), typeof(RotatingCamera))]
    public sealed class CameraController : MonoBehaviour
    {
        public bool IsReadyToPlay { get; set; } = false;

        private CameraFollow _cameraFollow;
        private ReturningCamera _returningCamera;
        private RotatingCamera _rotatingCamera;
        /// <summary>
        /// Set only by StartCameraReturing, so the hand-over to following happens once per return
        /// request and not on every frame the camera is at rest.
        /// </summary>
        private bool _isReturningStart = false;

        public void Start()
        {
            _cameraFollow = GetComponent<CameraFollow>();
            _returningCamera = GetComponent<ReturningCamera>();
            _rotatingCamera = GetComponent<RotatingCamera>();

            _cameraFollow.enabled = false;
            // The pose is saved before Initialize moves the rotating camera to its start pose, so
            // if both components point at the same transform, the return targets the
            // scene-authored placement.
            _returningCamera.SavePositionOfReturning();
            _rotatingCamera.Initialize();
            _rotatingCamera.IsDeactivated = false;
        }

        void Update()
        {
            if (_isReturningStart == true && _returningCamera.NeedToReturn == false)
            {
                IsReadyToPlay = true;
                _isReturningStart = false;
                _cameraFollow.enabled = true;
            }
        }

        public void StartCameraReturing()
        {
            _rotatingCamera.IsDeactivated = true;
            _returningCamera.NeedToReturn = true;
            _isReturningStart = true;
        }
    }
}
