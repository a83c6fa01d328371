/*
 * Keeps the camera at a fixed offset from the midpoint of two targets, easing toward that point in
 * LateUpdate while IsNeedToMove is true.
 */
using UnityEngine;

namespace Assets.Scripts.UI.CameraUtils
{
    public sealed class CameraFollow : MonoBehaviour
    {
        [SerializeField] private float _smoothnessCoeff = 3.0f;
        [SerializeField] private float _smoothIncreasePerFrame = 1.0f;
        [SerializeField] private Transform target;
        [SerializeField] private Transform target2;
        private Vector3 _cameraStartPos;
        private Vector3 _offset;

        public bool IsNeedToMove { get; set; }

        private void Start()
        {
            // The offset is measured once from the starting layout, so the framing set in the
            // scene is kept as the targets move.
            _offset = transform.position - (target.position + target2.position) / 2;
            _cameraStartPos = _offset;
        }


        private void LateUpdate()
        {
            if (IsNeedToMove)
            {

                // The blend factor grows over time. With a coefficient of 3 and 1/60 s frames, t
                // is 0.05, and the coefficient keeps rising by deltaTime times the increase rate
                // until t clamps to 1 and the camera lands exactly on the goal.
                float t = _smoothnessCoeff * Time.deltaTime;
                t = Mathf.Clamp01(t);

                if (t < 1.0f)
                {
                    _smoothnessCoeff += Time.deltaTime * _smoothIncreasePerFrame;
                }
                transform.position = ((target.position + target2.position) / 2 + _offset) * t + transform.position * (1 - t);
            }
        }

    }
}
