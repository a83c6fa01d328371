/*
 * Starts the field pushed forward and then scrolls it back on request. Initialize shifts all
 * current field blocks by _offsetDistance. After StartFieldReturning, each Update moves the field
 * back at _returningSpeed, leaving the additional blocks in place, until the counted distance
 * reaches zero. At that point OnStartPosition becomes true and Update stops moving it.
 */
using Assets.Scripts.Objects.FieldObjects.Managers;
using UnityEngine;

namespace Assets.Scripts.Objects.FieldObjects
{
    public class DistanceField : MonoBehaviour
    {
        [SerializeField] 
        private float _offsetDistance;
        
        [SerializeField] 
        private float _returningSpeed;
        
        private float _currDistance;

        private FieldManager _fieldManager;

        private bool _startPressed;
        
        public bool OnStartPosition { get; private set; }
        
        public void Initialize(FieldManager fieldManager)
        {
            _fieldManager = fieldManager;
            _fieldManager.SetField(_offsetDistance);
            _currDistance = _offsetDistance;
        }

        public void StartFieldReturning()
        {
            _startPressed = true;
        }
        
        private void Update()
        {
            if (!OnStartPosition && _startPressed)
            {
                // The counter falls by the same amount MoveField shifts each frame. An offset of
                // 20 at speed 10 takes about 2 seconds.
                _currDistance -= _returningSpeed * Time.deltaTime;
                if (_currDistance > 0)
                {
                    _fieldManager.MoveField(_returningSpeed, false);
                }
                else
                {
                    OnStartPosition = true;
                }
            }
        }
    }
}
