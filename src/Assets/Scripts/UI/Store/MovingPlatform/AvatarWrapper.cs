/*
 * Spawns the two avatars of a pair side by side under a spawn point and slides the wrapper along
 * its own z axis. While it is activated, the avatars' animators are started and the wrapper moves
 * up to 3 units toward negative z at 20 units per second. When it is deactivated, the animators
 * are stopped and the wrapper returns to its rest pose at the same speed. Initilize must run
 * before Activate or Deactivate so that the avatar list is filled.
 */
using System.Collections.Generic;
using Assets.Scripts.Objects.Players.Avatars;
using UnityEngine;

namespace Assets.Scripts.UI.Store.MovingPlatform
{
    public sealed class AvatarWrapper : MonoBehaviour
    {
        [SerializeField] private Transform spawnPoint;

        private List<IAvatarAnimation> _avatars = new List<IAvatarAnimation>();
        private Animator _animator;
        private bool _isActivated;
        /// <summary>
        /// Spacing in world z between the two avatars; with the -0.5 start, index 0 sits at spawn z
        /// - 0.5 and index 1 at spawn z + 0.5.
        /// </summary>
        private float _offestBetweenObjs = 1;
        /// <summary>
        /// Distance travelled from the rest pose; Update keeps it between 0 and 3.
        /// </summary>
        private float position;

        public void Initilize(AvatarsPair pair)
        {
            InitAvatars(pair);
            _animator = GetComponent<Animator>();
        }

        private void InitAvatars(AvatarsPair pair)
        {
            InitAvatar(pair.First, 0);
            InitAvatar(pair.Second, 1);
            // The rotation comes after both avatars are parented, so it turns them around the
            // spawn point along with it.
            spawnPoint.Rotate(0f,90f,0f);
        }

        private void InitAvatar(GameObject prefab, int index)
        {
            Vector3 pos = new Vector3(spawnPoint.position.x,
                spawnPoint.position.y,
                spawnPoint.position.z - 0.5f + index * _offestBetweenObjs);

            var temp = Instantiate(prefab);
            _avatars.Add(temp.GetComponent<IAvatarAnimation>());
            temp.transform.position = pos;
            // Passing true keeps the world position computed above while the avatar is parented.
            temp.transform.SetParent(spawnPoint, true);
        }

        public void Activate()
        {
            _isActivated = true;
            foreach (var item in _avatars)
            {
                item.ActivateAnimator();
            }
        }

        private void Update()
        {
            if (_isActivated)
            {
                PlayRandomAnimation();
                if (position < 3)
                {
                    float vector = Time.deltaTime * 20f;
                    // Clamps the last step, so the wrapper stops exactly at 3. For example, at 2.9
                    // with a step of 0.3, the step is cut to 0.1.
                    if (position + vector > 3)
                    {
                        vector = 3 - position;
                    }

                    position += vector;
                    transform.Translate(0, 0, -vector);
                }

            }
            else
            {
                if (position > 0)
                {

                    // Mirror of the activated branch. The step is clamped so the wrapper stops
                    // exactly at the rest pose, never past it.
                    float vector = Time.deltaTime * 20f;
                    if (position - vector < 0)
                    {
                        vector = position;
                    }

                    position -= vector;
                    transform.Translate(0, 0, vector);
                }
            }

        }

        private void PlayRandomAnimation()
        {
            if (_animator != null)
            {
            }
        }

        public void Deactivate()
        {
            _isActivated = false;
            foreach (var item in _avatars)
            {
                item.DeactivateAnimator();
            }
        }
    }
}
