/*
 * Raises a water volume by growing its local Y scale and scrolls its material texture every frame.
 * Rising starts once every player part has begun a jump. After that, the rise speed is recomputed
 * each frame from elapsed flood time and from the gap between the water surface and the lowest
 * part. A larger gap makes the water rise faster, the speed grows after _floodFastTime, and it is
 * damped before _floodNormalTime. The same gap sets the water sound volume.
 */
using Assets.Scripts.Objects.Players;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Objects.Water
{
    public sealed class WaterController: MonoBehaviour
    {
        [SerializeField]
        private float _fallBehindDistance = 5;

        [SerializeField]
        private bool _moveStream = true;

        [Header("FloodParameters")]
        [SerializeField]
        private float _initialFloodingTime;
        [SerializeField]
        private float _floodNormalSpeed;
        [SerializeField]
        private float _floodNormalTime;
        [SerializeField]
        private float _floodFastTime;
        public bool CanStartFlooding { get; set; }

        [Header("StreamParameters")]
        [SerializeField]
        private MeshRenderer _meshRender;
        [SerializeField]
        private Vector2 _streamSpeedDirection;
        private Vector2 _textureOffset;

        private float _currentTime;
        private float _timer;

        private Vector3 _initScale;

        private float _floodSpeed;

        private List<PlayerPart> _parts;
        private PlayerController _playerController;
        private float _startYPos;
        private bool _waterStart;

        private void Awake()
        {
            _startYPos = transform.position.y;
            _playerController = FindObjectOfType<PlayerController>();
            _floodSpeed = _floodNormalSpeed;
            _timer = _initialFloodingTime;
            _initScale = transform.localScale;
        }

        private void Update()
        {
            MoveWaterStream();
            // With _moveStream off, the texture still scrolls but the water never rises.
            if(!_moveStream)
            {
                return;
            }

            if (CanStartFlooding)
            {
                _timer -= Time.deltaTime;
            }

            if(_waterStart)
            {
                // X and Z are forced back to their initial values while only Y grows.
                transform.localScale = new Vector3(_initScale.x, transform.localScale.y + _floodSpeed * Time.deltaTime, _initScale.z);
                _currentTime += Time.deltaTime;
            }
            else if(CanStartWater())
            {
                // The rise starts on the frame after this check succeeds.
                _waterStart = true;
            }

            float distanceToPlayer = GetMinDistanceToCharacter();
            float modifier = 1;
            if(_floodFastTime<_currentTime)
            {
                // Acceleration grows with the square root of the overtime: 4 seconds past
                // _floodFastTime gives 1 + 2/16 = 1.125.
                modifier = 1f + Mathf.Sqrt(_currentTime - _floodFastTime) / 16f;
            }
            // A gap of 1 gives 0.4, 0.25 or less gives 1, and 5 gives 0.24.
            AudioManager.Instance.ChangeWaterVolume(Mathf.Clamp01(0.2f/Mathf.Abs(distanceToPlayer) + 0.2f));
            // Parts above the surface add 3 speed per unit of gap, up to 30 at a gap of 10; a
            // negative gap adds nothing.
            _floodSpeed = _floodNormalSpeed * modifier + Mathf.Clamp(distanceToPlayer,0,10)*3;
            if(_currentTime < _floodNormalTime)
            {
                // With 2 or more seconds left before _floodNormalTime the speed is halved, and
                // with 1 second left it is multiplied by 0.75.
                _floodSpeed *= (1 - 0.5f * Mathf.Clamp01(((_floodNormalTime - _currentTime) * 0.5f)));
            }


        }

        public float GetMinDistanceToCharacter()
        {
            // The surface height is taken as the starting Y plus the world Y scale.
            float height = transform.lossyScale.y + _startYPos;
            // Starting from _fallBehindDistance caps the result; a part below the surface gives a
            // negative value.
            float dist = _fallBehindDistance;
            // Cached lazily, so PlayerController.Awake has already run by the first Update.
            if (_parts == null)
            {
                _parts = _playerController.PlayerParts;
            }
            foreach (var item in _parts)
            {
                float partDistance = item.transform.position.y - height;
                if(partDistance<dist)
                {
                    dist = partDistance;
                }
            }
            return dist;
        }

        /// <summary>
        /// Returns true only when every part has JumpStart set, and also returns true for an empty
        /// list.
        /// </summary>
        public bool CanStartWater()
        {
            if (_parts == null)
            {
                _parts = _playerController.PlayerParts;
            }
            foreach (var item in _parts)
            {
                if (!item.JumpStart)
                {
                    return false;
                }
            }
            return true;
        }

        private void MoveWaterStream()
        {
            _textureOffset.x += (Time.deltaTime * _streamSpeedDirection.x);
            _textureOffset.y += (Time.deltaTime * _streamSpeedDirection.y);
            _meshRender.material.mainTextureOffset = _textureOffset;
            // The wrap happens after the offset is applied and only for values above 1, so a
            // negative stream speed never wraps.
            if (_textureOffset.x > 1f)
            {

                _textureOffset.x = 0;
            }
            if (_textureOffset.y > 1f)
            {

                _textureOffset.y = 0;
            }
        }
    }
}
