/*
 * Brings a camera and its pivot back to a pose captured by SavePositionOfReturning. While
 * NeedToReturn is true, each Update moves the camera's local position at a constant speed and
 * eases both rotations. Once the position and the pivot rotation are both within 0.05 of the saved
 * values, it snaps all three exactly and clears NeedToReturn, which CameraController polls to know
 * the return is done.
 */
using UnityEngine;

namespace Assets.Scripts.UI.CameraUtils
{
    public sealed class ReturningCamera : MonoBehaviour
    {
        [Header("CameraTransform")]
        [SerializeField] private Transform _targetCamera;
        [SerializeField] private Transform _rotationTarget;
        [Header("ReturningSpeed")]
        [SerializeField] private float _targetRotationReturningSpeed;
        [SerializeField] private float _cameraPositionReturningSpeed;
        [SerializeField] private float _cameraRotationReturningSpeed;

        private Vector3 _initialPosition;
        private Quaternion _initialTargetRotation;
        private Quaternion _initialCameraRotation;

        public bool NeedToReturn { get; set; }

        /// <summary>
        /// Call before setting NeedToReturn, since these saved values are the only targets
        /// MoveToInitPos moves toward.
        /// </summary>
        public void SavePositionOfReturning()
        {
            _initialTargetRotation = _rotationTarget.rotation;
            _initialCameraRotation = _targetCamera.localRotation;
            _initialPosition = _targetCamera.localPosition;
        }

        private void Update()
        {
            if (NeedToReturn)
            {
                MoveToInitPos();
            }
        }

        private void MoveToInitPos()
        {
            _targetCamera.localPosition = Vector3.MoveTowards(_targetCamera.localPosition, _initialPosition, Time.deltaTime * _cameraPositionReturningSpeed);
            _rotationTarget.rotation = Quaternion.Lerp(_rotationTarget.rotation, _initialTargetRotation, Time.deltaTime * _targetRotationReturningSpeed);
            _targetCamera.localRotation = Quaternion.Lerp(_targetCamera.localRotation, _initialCameraRotation, Time.deltaTime * _cameraRotationReturningSpeed);

            // The camera's own local rotation is not part of the check; it is snapped together
            // with the others once the position and the pivot rotation are close.
            if (Vector3.Distance(_targetCamera.localPosition, _initialPosition) < 0.05)
            {
                // The angle between the rotations is compared, as Euler angles can wrap (359.99
                // against 0).
                if (Quaternion.Angle(_rotationTarget.rotation, _initialTargetRotation) < 0.05)
                {
                    _rotationTarget.rotation = _initialTargetRotation;
                    _targetCamera.localPosition = _initialPosition;
                    _targetCamera.localRotation = _initialCameraRotation;
                    NeedToReturn = false;
                }
            }
        }
    }
}
