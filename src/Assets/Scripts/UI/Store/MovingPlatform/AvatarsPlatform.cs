/*
 * Lays out one wrapper per avatar pair in a row along x, stretches the platform to fit them, and
 * shifts the platform so the selected wrapper sits at a fixed spot. The slot for index i rests
 * where the platform's x equals m_startPosX + (m_maxIndex - i) * offestBetweenObjs. Touch drags
 * move the platform gradually and switch the active wrapper once it is pushed more than half a
 * slot off the current slot. Swipes jump a whole slot, and Tuning eases the platform back to the
 * current slot's resting x. Initilize must run first, since it sets the start position and the
 * index bounds.
 */
using System.Collections.Generic;
using Assets.Scripts.Objects.Players.Avatars;
using UnityEngine;

namespace Assets.Scripts.UI.Store.MovingPlatform
{
    public sealed class AvatarsPlatform : MonoBehaviour
    {
        /// <summary>
        /// offestBetweenObjs is the slot width, speedPerFrame caps a single drag step, and
        /// tuningSpeed is the snap-back speed in units per second.
        /// </summary>
        [SerializeField] private float offestBetweenObjs, speedPerFrame, tuningSpeed;
        [SerializeField] private GameObject avatarsWrapper;

        private List<AvatarWrapper> _objs = new List<AvatarWrapper>();

        private int m_objectsAmount;
        private int m_maxIndex;
        /// <summary>
        /// World x of the first slot's centre, captured before the initial shift; every resting
        /// position is measured from it.
        /// </summary>
        private float m_startPosX;

        public int CurrIndex { get; private set; }

        public void Initilize(List<AvatarsPair> objs, int currIndex)
        {
            // currIndex must lie within 0 to objs.Count - 1, because it indexes the wrapper list.
            CurrIndex = currIndex;
            Debug.Log($"count objs {objs.Count}");
            m_objectsAmount = objs.Count;
            m_maxIndex = m_objectsAmount - 1;
            // SetSize runs before InitObjects because the layout reads the platform's lossyScale.x
            // as its total width.
            SetSize(m_objectsAmount);
            InitObjects(objs);
        }

        private void InitObjects(List<AvatarsPair> objs)
        {
            var transformPosition = transform.position;
            var localScale = transform.lossyScale;
            float width = localScale.x;
            // Example: a platform at x 0 with 3 pairs spaced 2 apart is 6 wide, so the first slot
            // centre is -3 + 1 = -2 and the slots sit at -2, 0 and 2.
            m_startPosX = transformPosition.x - width / 2 + offestBetweenObjs / 2;

            for (int i = 0; i < m_objectsAmount; i++)
            {
                Vector3 pos = new Vector3(m_startPosX +
                                          i * offestBetweenObjs, transformPosition.y,
                    transformPosition.z);

                var temp = Instantiate(avatarsWrapper);
                _objs.Add(temp.GetComponent<AvatarWrapper>());
                _objs[i].transform.position = pos;
                _objs[i].transform.SetParent(transform, true);
                _objs[i].Initilize(objs[i]);
            }
            // Shifts the platform so the CurrIndex slot lands at its resting x. In the example
            // with CurrIndex 0, the shift is 3 - 1 - 0 = 2, which matches -2 + (2 - 0) * 2 = 2.
            transform.Translate(transform.lossyScale.x / 2 - offestBetweenObjs / 2 - (offestBetweenObjs * CurrIndex), 0,
                0);
            _objs[CurrIndex].Activate();
        }

        private void SetSize(int ObjsAmount)
        {
            Vector3 localScale = gameObject.transform.lossyScale;
            gameObject.transform.localScale = new Vector3(ObjsAmount * offestBetweenObjs, localScale.y, localScale.z);
        }


        public int MovePlatofrmByTouch(float direction, float length)
        {
            // The cast truncates the direction, so only magnitudes of 1 or more select a
            // neighbour. A positive (rightward) direction moves toward a lower index.
            int path = (int)direction * -1;
            int newIndex = CurrIndex + path;
            Debug.Log($"<color=red>{newIndex}</color>");
            newIndex = Mathf.Clamp(newIndex, 0, m_maxIndex);
            if (newIndex != CurrIndex)
            {
                // The drag length is scaled by frame time and capped at speedPerFrame.
                length = Mathf.Clamp(length * Time.deltaTime, 0, speedPerFrame);
                float moveVector = direction * length;

                // Switches slots when the platform, after this step, would be more than half a
                // slot away from the current slot's resting x.
                if (Mathf.Abs((transform.position.x - moveVector) - (m_startPosX + (m_maxIndex - CurrIndex) * offestBetweenObjs)) >
                    offestBetweenObjs / 2)
                {
                    int nextIndex = CurrIndex + path;
                    nextIndex = Mathf.Clamp(nextIndex, 0, m_maxIndex);
                    if (nextIndex != CurrIndex)
                    {
                        _objs[CurrIndex].Deactivate();
                        CurrIndex = nextIndex;
                        _objs[CurrIndex].Activate();
                    }
                }

                Debug.Log($"<color=green>{CurrIndex}</color>");
                gameObject.transform.Translate(moveVector, 0, 0);
            }
            else if (CurrIndex == 0 || CurrIndex == m_maxIndex)
            {
                Tuning();
            }

            // Returns the index after the move so the caller can detect a change.
            return CurrIndex;
        }

        public void MovePlatformBySwipe(Vector2 direction)
        {
            int path = (int)direction.x * -1;
            int newIndex = CurrIndex + path;
            Debug.Log($"<color=red>{newIndex}</color>");
            newIndex = Mathf.Clamp(newIndex, 0, m_maxIndex);
            if (newIndex != CurrIndex)
            {
                CurrIndex = newIndex;
                Debug.Log($"<color=green>{CurrIndex}</color>");
                // Moves exactly one slot per swipe, unlike the gradual drag.
                gameObject.transform.Translate(offestBetweenObjs * direction.x, 0, 0);
            }
        }

        public void Tuning()
        {
            // Signed distance from the current slot's resting x; a positive value means the
            // platform is too far right and moves left.
            float deltaVectorX = transform.position.x - (m_startPosX + (m_maxIndex - CurrIndex) * offestBetweenObjs);
            if (Mathf.Abs(deltaVectorX) >= 0.1f)
            {
                // Steps of tuningSpeed * deltaTime while the gap is at least 0.1; below that the
                // platform is placed exactly at rest.
                transform.Translate(tuningSpeed * Time.deltaTime * (deltaVectorX < 0f ? 1 : -1) , 0, 0);
            }
            else
            {
                var transformPosition = transform.position;
                transform.position = new Vector3(m_startPosX + (m_maxIndex - CurrIndex) * offestBetweenObjs,
                    transformPosition.y, transformPosition.z);
            }
        }
    }
}
