/*
 * Runs one player part through a scripted jump. Jump records the start point and begins rising.
 * Update then steps a state machine: rise until the target height, move forward until 40% of the
 * distance is left, then descend while finishing the rest. Each forward step moves this part by
 * half and pushes the other parts and the field back by the other half. OnCollisionEnter handles
 * landing: a CollisionTrigger scores and may slide the part up to the target or kill it for
 * falling short, while a DeathTrigger or another part ends the game. Death, whether from drowning,
 * leaving camera view or a bad landing, freezes physics and sinks the part with growing speed.
 */
using Assets.Scripts.Objects.FieldObjects.Blocks;
using Assets.Scripts.Objects.Players.Enums;
using Assets.Scripts.Objects.Players.PlayerParts;
using Assets.Scripts.UI.CameraUtils;
using UnityEngine;

namespace Assets.Scripts.Objects.Players
{
    public abstract class PlayerPart : MonoBehaviour
    {
        /// <summary>
        /// Used both as the minimum forward-speed factor in MoveHorizontal and as the landing
        /// tolerance on X in CheckTargetDistance.
        /// </summary>
        private const float DeltaPos = .2f;

        [Header("Links")] 
        [SerializeField]
        protected CameraFollow cameraFollow;
        
        /// <summary>
        /// Horizontal distance still to cover; maxDistance keeps the full jump distance for ratios,
        /// so it must be non-zero.
        /// </summary>
        protected float distance;
        protected float maxDistance;

        protected PlayerController playerController;

        protected GameManager gameManager;

        protected float horizontalSpeed;
        private float _verticalSpeed;

        private float _height;

        private Vector3 _startPosition;

        private PlayerState _currPlayerState;

        /// <summary>
        /// Sinking and descent speed, which grows by _fallSpeedAdd (2) per second.
        /// </summary>
        private float _fallSpeed;
        private float _fallSpeedAdd = 2f;

        /// <summary>
        /// Distance left to slide after landing just short of a target, set by CheckTargetDistance
        /// and used up in MoveHorizontalGround.
        /// </summary>
        private float _groundTravelDistance;

        private bool _dead;

        private DrownTrigger _drownTrigger;
        
        private Rigidbody mainRigidbody;

        public IPlayerAvatar Avatar { get; set; }
        
        public bool IsNowJumping { get; private set; }

        public bool IsMain { get; set; }
        
        /// <summary>
        /// Set once the part starts rising and not reset in this class; WaterController waits for
        /// every part to set it.
        /// </summary>
        public bool JumpStart { get; private set; }
        public bool JumpWasPressed { get; set; }

        public float PlayerHeight => transform.lossyScale.y;

        public Vector3 PlayerPosition => transform.position;

        public void Awake()
        {
            mainRigidbody = gameObject.GetComponent<Rigidbody>();
            _drownTrigger = gameObject.GetComponentInChildren<DrownTrigger>();
            gameManager = FindObjectOfType<GameManager>();
        }

        public void Initilize(PlayerController playerController)
        {
            this.playerController = playerController;
        }

        /// <summary>
        /// Unity calls this when no camera renders this object any more, which ends the game.
        /// </summary>
        private void OnBecameInvisible()
        {
            cameraFollow.IsNeedToMove = false;
            gameManager.EndGame();
        }

        private void Update()
        {
            HasDrowned();

            if(mainRigidbody != null)
            {
                var constraints = mainRigidbody.constraints;
                // While jumping or dead, the script moves the transform directly, so all physics
                // motion is frozen. On the ground only Y movement stays free, so gravity can still
                // act.
                if (IsNowJumping || _dead)
                {
                    constraints = RigidbodyConstraints.FreezeAll;
                }
                else
                {
                    constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
                }
                mainRigidbody.constraints = constraints;
            }

            if(_dead)
            {
                // Sinking starts at .01 per second, the value Fall sets, and speeds up every
                // frame.
                _fallSpeed += Time.deltaTime * _fallSpeedAdd;
                transform.position = new Vector3(transform.position.x, transform.position.y - Time.deltaTime * _fallSpeed, transform.position.z);
            }
            else if (IsNowJumping)
            {
                // In the Stay state nothing moves until Jump is called again.
                switch (_currPlayerState)
                {
                    case PlayerState.MoveHorizontal:
                        MoveHorizontal(1);
                        CheckDistance();
                        break;
                    case PlayerState.MoveVerticalUp:
                        MoveVertical(false);
                        CheckHeight();
                        JumpStart = true;
                        break;
                    case PlayerState.MoveVerticalDown:
                        MoveVertical(true);
                        break;
                }
            }
            else if (_groundTravelDistance > 0)
            {
                MoveHorizontalGround();
            }
        }

        private void HasDrowned()
        {
            // Fall sets _dead, so drowning ends the game only once.
            if(_drownTrigger.IsAlreadyDrowned && !_dead)
            {
                cameraFollow.IsNeedToMove = false;
                Fall();
                gameManager.EndGame();
            }
        }

        /// <summary>
        /// height must be non-zero, because AnimateJump divides by _height.
        /// </summary>
        public void Jump(float height, float jumpDistance, float verticalSpeed, float horizontalSpeed)
        {
            _verticalSpeed = verticalSpeed;
            this.horizontalSpeed = horizontalSpeed;

            _currPlayerState = PlayerState.MoveVerticalUp;
            distance = jumpDistance;
            maxDistance = jumpDistance;
            IsNowJumping = true;

            _startPosition = transform.position;
            _height = height;
        }

        private void MoveCurve()
        {
            switch (_currPlayerState)
            {
                case PlayerState.Stay:
                    break;
            }
        }

        protected virtual void MoveHorizontal(float modifier = 1)
        {
            if(distance <= 0)
            {
                return;
            }
            // The forward factor drops as distance runs out: at full distance it is 0.2 + 0.8 = 1,
            // at half it is 0.6, and near 0 it is 0.2.
            modifier *= Mathf.Clamp01(DeltaPos + (distance / maxDistance) * 0.8f);
            distance -= horizontalSpeed * modifier * Time.deltaTime;
            AnimateJump();
            // The part itself advances half the step; MoveOtherPlayers and MoveField receive the
            // other half as a per-second speed.
            transform.position = new Vector3(transform.position.x + horizontalSpeed * modifier * Time.deltaTime / 2, transform.position.y, transform.position.z);
            playerController.MoveOtherPlayers(this, horizontalSpeed * modifier / 2);
            gameManager.MoveField(horizontalSpeed * modifier / 2);
        }

        protected virtual void MoveHorizontalGround()
        {
            // The slide runs at a quarter of the jump's horizontal speed, and it can overshoot the
            // remaining distance by up to one frame's step.
            var modifier = 0.25f;
            _groundTravelDistance -= horizontalSpeed * modifier * Time.deltaTime;
            transform.position = new Vector3(transform.position.x + horizontalSpeed * modifier * Time.deltaTime / 2, transform.position.y, transform.position.z);
            playerController.MoveOtherPlayers(this, horizontalSpeed * modifier / 2);
            gameManager.MoveField(horizontalSpeed * modifier / 2);
        }

        private void CheckHeight()
        {
            // Reaching the height switches to forward movement and sets gameManager.IsNeedToMove
            // until CheckDistance clears it.
            if (transform.position.y - _startPosition.y >= _height)
            {
                _currPlayerState = PlayerState.MoveHorizontal;
                PlayAnimaton();
                gameManager.IsNeedToMove = true;
            }
        }

        private void CheckDistance()
        {
            // The last 40% of the distance is covered during descent, since MoveVertical keeps
            // calling MoveHorizontal.
            if (distance <= maxDistance * .4f)
            {
                EndAnimaton();
                _currPlayerState = PlayerState.MoveVerticalDown;
                gameManager.IsNeedToMove = false;
            }
        }

        private void OnCollisionEnter(Collision collision)
        {
            var collisionTrigger = collision.gameObject.GetComponent<CollisionTrigger>();
            var deathTrigger = collision.gameObject.GetComponent<DeathTrigger>();
            var playerPart = collision.gameObject.GetComponent<PlayerPart>();

            // Touching any of these three kinds of object counts as the end of a jump.
            if (collisionTrigger || deathTrigger || playerPart)
            {
                // The landing animation and sound play only when descending onto a
                // CollisionTrigger.
                if (_currPlayerState == PlayerState.MoveVerticalDown && collisionTrigger)
                {
                    Avatar.JumpEnd();
                    AudioManager.Instance.PlayLandSound();
                }

                _currPlayerState = PlayerState.Stay;
                IsNowJumping = false;
                // This replays a touch that was held during the jump; OnTouchStart is invoked
                // without a null check, so it needs a subscriber here.
                if (JumpWasPressed)
                {
                    playerController.OnTouchStart.Invoke();
                }

                if (collisionTrigger != null)
                {
                    CheckTargetDistance(collisionTrigger);
                    gameManager.IncreseScore();
                }
                else if(deathTrigger != null || playerPart != null)
                {
                    cameraFollow.IsNeedToMove = false;
                    Fall();
                    gameManager.EndGame();
                }
            }
        }

        private void CheckTargetDistance(CollisionTrigger triggerObj)
        {
            // dx is the target's X minus this part's X. At 0.2 or less nothing happens, above 0.5
            // the part dies, and in between it slides dx - 0.2 (dx 0.35 slides 0.15). A landing
            // past the target, with negative dx, is accepted.
            if (triggerObj.gameObject.transform.position.x - transform.position.x > DeltaPos)
            {
                if(triggerObj.gameObject.transform.position.x - transform.position.x > .5f)
                {
                    cameraFollow.IsNeedToMove = false;
                    Fall();
                    gameManager.EndGame();
                }
                else
                {
                    _groundTravelDistance = triggerObj.gameObject.transform.position.x - transform.position.x - DeltaPos;
                }
            }
        }

        private void Fall()
        {
            // The sink speed is set only the first time, while Avatar.Dead is called on each call
            // and guards itself.
            if(!_dead)
            {
                _dead = true;
                _fallSpeed = .01f;
            }
            Avatar.Dead();
        }

        private void PlayAnimaton() { }

        private void EndAnimaton() { }

        private void AnimateJump()
        {
            // Progress is 0.3 times the height fraction plus 0.25 times the distance fraction. At
            // the peak, before moving forward, that gives 0.3, which JumpProgress turns into 0.5;
            // at the start of descent it gives 0.3 + 0.15 = 0.45, which becomes 0.65.
            Avatar.JumpProgress((transform.position.y - _startPosition.y) / _height * 0.3f + 0.25f * (maxDistance - distance) / maxDistance);
        }

        private void MoveVertical(bool isNeedToReverseMove)
        {
            var verticalSpeed = isNeedToReverseMove ? _verticalSpeed * -1 : _verticalSpeed;
            var modifier = 0f;
            // Within the last 2 units of the rise, m runs from 0 to 1 and modifier = (m² + m)/2
            // also runs from 0 to 1. For example, 1 unit below the peak gives m 0.5 and modifier
            // 0.375, so the part starts drifting forward.
            if (!isNeedToReverseMove && transform.position.y - _startPosition.y >= _height - 2)
            {
                modifier = (transform.position.y - _startPosition.y - _height + 2)/2;
                modifier = (modifier*modifier + modifier) / 2f;
                MoveHorizontal(modifier);
                // Resets the descent easing so _fallSpeed starts small when descent begins.
                _fallSpeed = .01f;
            }
            if (isNeedToReverseMove)
            {
                // _fallSpeed grows by 2 per second, clamped to 1, so the descent speeds up from
                // almost 0 to full vertical speed in about half a second.
                _fallSpeed += Time.deltaTime * _fallSpeedAdd;
                _fallSpeed = Mathf.Clamp01(_fallSpeed);
                MoveHorizontal();
                verticalSpeed *= _fallSpeed;
            }
            AnimateJump();

            // Near the peak the rise slows: at modifier 1 the vertical speed is halved, while
            // during descent modifier stays 0.
            verticalSpeed /= 1f + modifier;
            transform.position = new Vector3(transform.position.x, transform.position.y + verticalSpeed * Time.deltaTime, transform.position.z);
        }
    }
}
