/*
 * Plays a character's jump animation in stages by letting the clip run only up to a target
 * normalized time (_stopTime) and freezing it there. Update slows the Animator as the clip nears
 * that target. Callers then raise the target as the jump goes on: 0.12 on prepare, 0.2 to 0.75 in
 * flight, and 1 on landing, which ends the jump. The class also toggles the IsActive animator
 * flag, fires a one-time death trigger and picks a random voice sound.
 */
using Assets.Scripts.Utils.SoundSystem;
using UnityEngine;

namespace Assets.Scripts.Objects.Players
{
    public sealed class PlayerAvatar: MonoBehaviour, IPlayerAvatar, Avatars.IAvatarAnimation
    {
        private const string JumpAnimatorKey = "Jump";
        private const string IsActiveAnimatorKey = "IsActive";

        [Header("Links")]
        [SerializeField]
        private Animator animator;
        [Header("Sound")]
        [SerializeField]
        private SoundInfo[] voices;

        public Animator Animator => animator;

        /// <summary>
        /// Normalized clip time at which Update freezes the Animator, and 1 means finish the jump.
        /// </summary>
        private float _stopTime;
        private bool _isJumping;
        private bool _dead;

        private void Update()
        {
            if(_isJumping)
            {
                // Layer 0 only; normalizedTime is 0 at the clip start and 1 at its end.
                var currProgress = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                if(currProgress >= _stopTime)
                {
                    // Speed 0 holds the pose until a later call raises _stopTime.
                    animator.speed = 0;
                    // Only JumpEnd and Dead assign exactly 1, so only landing or death leaves the
                    // jump state here.
                    if(_stopTime == 1f)
                    {
                        _isJumping = false;
                        animator.ResetTrigger(JumpAnimatorKey);
                        animator.speed = 1;
                    }
                }
                else
                {
                    // Eases in toward the target: with the target at 0.75, progress 0.5 gives 2.5,
                    // clamped to 2; progress 0.7 gives 0.5; progress 0.74 gives 0.1.
                    animator.speed =  Mathf.Clamp((_stopTime - currProgress)*10, 0.1f, 2);
                }
            }
        }

        public void Activate()
        {
            _isJumping = false;
            gameObject.SetActive(true);
            animator.SetBool(IsActiveAnimatorKey, true);
        }

        public void Deactivate()
        {
            animator.SetBool(IsActiveAnimatorKey, false);
            gameObject.SetActive(false);
        }

        public void Jump()
        {
            // Uses the same 0.75 ceiling that JumpProgress clamps to.
            _stopTime = 0.75f;
        }

        public void JumpProgress(float progress)
        {
            // Progress 0 gives 0.2, progress 0.3 gives 0.5, and 0.55 or more gives 0.75.
            _stopTime = Mathf.Clamp(0.2f + progress, 0.2f, 0.75f);
        }

        public void PrepareToJump()
        {
            _isJumping = true;
            animator.SetTrigger(JumpAnimatorKey);
            _stopTime = 0.12f;
            // Restarts the current layer-0 state at time 0, so normalizedTime counts from the clip
            // start for the 0.12 hold.
            animator.Play(animator.GetCurrentAnimatorStateInfo(0).nameHash, 0, 0f);
        }

        public void JumpEnd()
        {
            _stopTime = 1f;
        }

        public void Dead()
        {
            // Makes death one-shot, so repeated calls from PlayerPart.Fall do nothing.
            if(!_dead)
            {
                animator.SetTrigger("Dead");
                _dead = true;
                _isJumping = false;
                _stopTime = 1;
                // A jump may have frozen the clip at a stop point.
                animator.speed = 1;
            }
        }

        public SoundInfo GetSound()
        {
            // With no voices configured, a default SoundInfo is returned.
            if (voices.Length > 0)
            {
                // The int overload of Random.Range excludes its maximum, so any index from 0 to
                // Length - 1 can come out.
                return voices[Random.Range(0, voices.Length)];
            }
            return new SoundInfo();
        }

        /// <summary>
        /// Unlike Activate, this leaves the GameObject's active state and the jump flag alone.
        /// </summary>
        public void ActivateAnimator()
        {
            animator.SetBool(IsActiveAnimatorKey, true);
        }

        public void DeactivateAnimator()
        {
            animator.SetBool(IsActiveAnimatorKey, false);
        }
    }
}
